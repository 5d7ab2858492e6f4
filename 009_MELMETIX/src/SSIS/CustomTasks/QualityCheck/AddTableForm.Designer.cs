namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  partial class AddTableForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.lblTables = new System.Windows.Forms.Label();
      this.lstTables = new System.Windows.Forms.ListBox();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lblTables
      // 
      this.lblTables.AutoSize = true;
      this.lblTables.Location = new System.Drawing.Point(12, 9);
      this.lblTables.Text = "Table:";
      this.lblTables.Name = "lblTables";
      this.Controls.Add(this.lblTables);
      // 
      // lstTables
      // 
      this.lstTables.Location = new System.Drawing.Point(12, 28);
      this.lstTables.Size = new System.Drawing.Size(288, 200);
      this.lstTables.Sorted = true;
      this.lstTables.Name = "lstTables";
      this.Controls.Add(this.lstTables);
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(142, 240);
      this.btnOk.Size = new System.Drawing.Size(76, 27);
      this.btnOk.Text = "OK";
      this.btnOk.Name = "btnOk";
      this.Controls.Add(this.btnOk);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(224, 240);
      this.btnCancel.Size = new System.Drawing.Size(76, 27);
      this.btnCancel.Text = "Cancel";
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.Controls.Add(this.btnCancel);
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      this.lstTables.DoubleClick += new System.EventHandler(this.btnOk_Click);
      // 
      // AddTableForm
      // 
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(312, 279);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AddTableForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Add Table";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label lblTables;
    private System.Windows.Forms.ListBox lstTables;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
  }
}
