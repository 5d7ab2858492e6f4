namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  partial class ValuePropertiesForm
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
      this.lblName = new System.Windows.Forms.Label();
      this.txtName = new System.Windows.Forms.TextBox();
      this.lblNumeric = new System.Windows.Forms.Label();
      this.txtNumeric = new System.Windows.Forms.TextBox();
      this.lblByte = new System.Windows.Forms.Label();
      this.txtByte = new System.Windows.Forms.TextBox();
      this.lblShort = new System.Windows.Forms.Label();
      this.txtShort = new System.Windows.Forms.TextBox();
      this.lblLong = new System.Windows.Forms.Label();
      this.txtLong = new System.Windows.Forms.TextBox();
      this.lblDate = new System.Windows.Forms.Label();
      this.dtpDate = new System.Windows.Forms.DateTimePicker();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lblName
      // 
      this.lblName.AutoSize = true;
      this.lblName.Location = new System.Drawing.Point(12, 15);
      this.lblName.Text = "Name:";
      this.lblName.Name = "lblName";
      this.Controls.Add(this.lblName);
      // 
      // txtName
      // 
      this.txtName.Location = new System.Drawing.Point(100, 12);
      this.txtName.Size = new System.Drawing.Size(200, 20);
      this.txtName.Name = "txtName";
      this.Controls.Add(this.txtName);
      // 
      // lblNumeric
      // 
      this.lblNumeric.AutoSize = true;
      this.lblNumeric.Location = new System.Drawing.Point(12, 45);
      this.lblNumeric.Text = "Numeric:";
      this.lblNumeric.Name = "lblNumeric";
      this.Controls.Add(this.lblNumeric);
      // 
      // txtNumeric
      // 
      this.txtNumeric.Location = new System.Drawing.Point(100, 42);
      this.txtNumeric.Size = new System.Drawing.Size(200, 20);
      this.txtNumeric.Name = "txtNumeric";
      this.Controls.Add(this.txtNumeric);
      // 
      // lblByte
      // 
      this.lblByte.AutoSize = true;
      this.lblByte.Location = new System.Drawing.Point(12, 75);
      this.lblByte.Text = "Byte:";
      this.lblByte.Name = "lblByte";
      this.Controls.Add(this.lblByte);
      // 
      // txtByte
      // 
      this.txtByte.Location = new System.Drawing.Point(100, 72);
      this.txtByte.Size = new System.Drawing.Size(200, 20);
      this.txtByte.Name = "txtByte";
      this.Controls.Add(this.txtByte);
      // 
      // lblShort
      // 
      this.lblShort.AutoSize = true;
      this.lblShort.Location = new System.Drawing.Point(12, 105);
      this.lblShort.Text = "Short:";
      this.lblShort.Name = "lblShort";
      this.Controls.Add(this.lblShort);
      // 
      // txtShort
      // 
      this.txtShort.Location = new System.Drawing.Point(100, 102);
      this.txtShort.Size = new System.Drawing.Size(200, 20);
      this.txtShort.Name = "txtShort";
      this.Controls.Add(this.txtShort);
      // 
      // lblLong
      // 
      this.lblLong.AutoSize = true;
      this.lblLong.Location = new System.Drawing.Point(12, 135);
      this.lblLong.Text = "Long:";
      this.lblLong.Name = "lblLong";
      this.Controls.Add(this.lblLong);
      // 
      // txtLong
      // 
      this.txtLong.Location = new System.Drawing.Point(100, 132);
      this.txtLong.Size = new System.Drawing.Size(200, 20);
      this.txtLong.Name = "txtLong";
      this.Controls.Add(this.txtLong);
      // 
      // lblDate
      // 
      this.lblDate.AutoSize = true;
      this.lblDate.Location = new System.Drawing.Point(12, 165);
      this.lblDate.Text = "Date:";
      this.lblDate.Name = "lblDate";
      this.Controls.Add(this.lblDate);
      // 
      // dtpDate
      // 
      this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.dtpDate.Location = new System.Drawing.Point(100, 162);
      this.dtpDate.Size = new System.Drawing.Size(200, 20);
      this.dtpDate.Name = "dtpDate";
      this.Controls.Add(this.dtpDate);
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(142, 200);
      this.btnOk.Size = new System.Drawing.Size(76, 27);
      this.btnOk.Text = "OK";
      this.btnOk.Name = "btnOk";
      this.Controls.Add(this.btnOk);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(224, 200);
      this.btnCancel.Size = new System.Drawing.Size(76, 27);
      this.btnCancel.Text = "Cancel";
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.Controls.Add(this.btnCancel);
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // ValuePropertiesForm
      // 
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(312, 239);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ValuePropertiesForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Value Properties";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.TextBox txtName;
    private System.Windows.Forms.Label lblNumeric;
    private System.Windows.Forms.TextBox txtNumeric;
    private System.Windows.Forms.Label lblByte;
    private System.Windows.Forms.TextBox txtByte;
    private System.Windows.Forms.Label lblShort;
    private System.Windows.Forms.TextBox txtShort;
    private System.Windows.Forms.Label lblLong;
    private System.Windows.Forms.TextBox txtLong;
    private System.Windows.Forms.Label lblDate;
    private System.Windows.Forms.DateTimePicker dtpDate;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
  }
}
