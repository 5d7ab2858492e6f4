namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  partial class UpdateColumnPropertiesForm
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
      this.lblColumnType = new System.Windows.Forms.Label();
      this.lblColumnTypeText = new System.Windows.Forms.Label();
      this.lblValue = new System.Windows.Forms.Label();
      this.cbxValue = new System.Windows.Forms.ComboBox();
      this.lblValueType = new System.Windows.Forms.Label();
      this.cbxValueType = new System.Windows.Forms.ComboBox();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lblColumnType
      // 
      this.lblColumnType.AutoSize = true;
      this.lblColumnType.Location = new System.Drawing.Point(12, 15);
      this.lblColumnType.Text = "Column type:";
      this.lblColumnType.Name = "lblColumnType";
      this.Controls.Add(this.lblColumnType);
      // 
      // lblColumnTypeText
      // 
      this.lblColumnTypeText.AutoSize = true;
      this.lblColumnTypeText.Location = new System.Drawing.Point(100, 15);
      this.lblColumnTypeText.Text = "";
      this.lblColumnTypeText.Name = "lblColumnTypeText";
      this.Controls.Add(this.lblColumnTypeText);
      // 
      // lblValue
      // 
      this.lblValue.AutoSize = true;
      this.lblValue.Location = new System.Drawing.Point(12, 45);
      this.lblValue.Text = "Value:";
      this.lblValue.Name = "lblValue";
      this.Controls.Add(this.lblValue);
      // 
      // cbxValue
      // 
      this.cbxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxValue.Location = new System.Drawing.Point(100, 42);
      this.cbxValue.Size = new System.Drawing.Size(200, 21);
      this.cbxValue.Name = "cbxValue";
      this.Controls.Add(this.cbxValue);
      // 
      // lblValueType
      // 
      this.lblValueType.AutoSize = true;
      this.lblValueType.Location = new System.Drawing.Point(12, 75);
      this.lblValueType.Text = "Value type:";
      this.lblValueType.Name = "lblValueType";
      this.Controls.Add(this.lblValueType);
      // 
      // cbxValueType
      // 
      this.cbxValueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxValueType.Location = new System.Drawing.Point(100, 72);
      this.cbxValueType.Size = new System.Drawing.Size(200, 21);
      this.cbxValueType.Name = "cbxValueType";
      this.Controls.Add(this.cbxValueType);
      // 
      // btnOk
      // 
      this.btnOk.Location = new System.Drawing.Point(142, 110);
      this.btnOk.Size = new System.Drawing.Size(76, 27);
      this.btnOk.Text = "OK";
      this.btnOk.Name = "btnOk";
      this.Controls.Add(this.btnOk);
      // 
      // btnCancel
      // 
      this.btnCancel.Location = new System.Drawing.Point(224, 110);
      this.btnCancel.Size = new System.Drawing.Size(76, 27);
      this.btnCancel.Text = "Cancel";
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Name = "btnCancel";
      this.Controls.Add(this.btnCancel);
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // UpdateColumnPropertiesForm
      // 
      this.AcceptButton = this.btnOk;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(312, 149);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "UpdateColumnPropertiesForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Update Column Properties";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label lblColumnType;
    private System.Windows.Forms.Label lblColumnTypeText;
    private System.Windows.Forms.Label lblValue;
    private System.Windows.Forms.ComboBox cbxValue;
    private System.Windows.Forms.Label lblValueType;
    private System.Windows.Forms.ComboBox cbxValueType;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
  }
}
