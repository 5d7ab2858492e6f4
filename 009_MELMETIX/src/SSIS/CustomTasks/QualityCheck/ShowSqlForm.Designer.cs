namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  partial class ShowSqlForm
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
      this.txtSql = new System.Windows.Forms.TextBox();
      this.btnClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // txtSql
      // 
      this.txtSql.Font = new System.Drawing.Font("Courier New", 9F);
      this.txtSql.Location = new System.Drawing.Point(12, 12);
      this.txtSql.Multiline = true;
      this.txtSql.ReadOnly = true;
      this.txtSql.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.txtSql.Size = new System.Drawing.Size(560, 380);
      this.txtSql.WordWrap = false;
      this.txtSql.Name = "txtSql";
      this.Controls.Add(this.txtSql);
      // 
      // btnClose
      // 
      this.btnClose.Location = new System.Drawing.Point(496, 404);
      this.btnClose.Size = new System.Drawing.Size(76, 27);
      this.btnClose.Text = "Close";
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Name = "btnClose";
      this.Controls.Add(this.btnClose);
      // 
      // ShowSqlForm
      // 
      this.CancelButton = this.btnClose;
      this.ClientSize = new System.Drawing.Size(584, 443);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ShowSqlForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "SQL";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TextBox txtSql;
    private System.Windows.Forms.Button btnClose;
  }
}
