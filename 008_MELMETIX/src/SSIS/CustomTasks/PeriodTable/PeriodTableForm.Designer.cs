namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    partial class PeriodTableForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PeriodTableForm));
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.tabs = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.tabInput = new System.Windows.Forms.TabPage();
            this.tabOutput = new System.Windows.Forms.TabPage();
            this.tabTranslation = new System.Windows.Forms.TabPage();
            this.lblConnection = new System.Windows.Forms.Label();
            this.cbxConnection = new System.Windows.Forms.ComboBox();
            this.lblTableName = new System.Windows.Forms.Label();
            this.txtTableName = new System.Windows.Forms.TextBox();
            this.lblDateColumn = new System.Windows.Forms.Label();
            this.txtDateColumn = new System.Windows.Forms.TextBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.cbxLanguage = new System.Windows.Forms.ComboBox();
            this.grdInput = new System.Windows.Forms.DataGridView();
            this.chkSpan = new System.Windows.Forms.CheckBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.cbxFromMode = new System.Windows.Forms.ComboBox();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.numFromMonths = new System.Windows.Forms.NumericUpDown();
            this.lblTo = new System.Windows.Forms.Label();
            this.cbxToMode = new System.Windows.Forms.ComboBox();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.numToMonths = new System.Windows.Forms.NumericUpDown();
            this.grdOutput = new System.Windows.Forms.DataGridView();
            this.grdTranslation = new System.Windows.Forms.DataGridView();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.colInputName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colInputTable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOutputName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOutputType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colOutputFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTranslationItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTranslationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
            this.picLogo.Location = new System.Drawing.Point(12, 12);
            this.picLogo.Size = new System.Drawing.Size(51, 50);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.Name = "picLogo";
            this.Controls.Add(this.picLogo);
            // 
            // lblHeader
            // 
            this.lblHeader.AutoSize = true;
            this.lblHeader.Location = new System.Drawing.Point(69, 12);
            this.lblHeader.Text = "Configure the properties of the Period Table Task";
            this.lblHeader.Name = "lblHeader";
            this.Controls.Add(this.lblHeader);
            // 
            // tabs
            // 
            this.tabs.Location = new System.Drawing.Point(12, 70);
            this.tabs.Size = new System.Drawing.Size(520, 330);
            this.tabs.Name = "tabs";
            this.Controls.Add(this.tabs);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            this.tabGeneral.Name = "tabGeneral";
            this.tabs.Controls.Add(this.tabGeneral);
            // 
            // tabInput
            // 
            this.tabInput.Text = "Input";
            this.tabInput.UseVisualStyleBackColor = true;
            this.tabInput.Name = "tabInput";
            this.tabs.Controls.Add(this.tabInput);
            // 
            // tabOutput
            // 
            this.tabOutput.Text = "Output";
            this.tabOutput.UseVisualStyleBackColor = true;
            this.tabOutput.Name = "tabOutput";
            this.tabs.Controls.Add(this.tabOutput);
            // 
            // tabTranslation
            // 
            this.tabTranslation.Text = "Custom Translation";
            this.tabTranslation.UseVisualStyleBackColor = true;
            this.tabTranslation.Name = "tabTranslation";
            this.tabs.Controls.Add(this.tabTranslation);
            // 
            // lblConnection
            // 
            this.lblConnection.AutoSize = true;
            this.lblConnection.Location = new System.Drawing.Point(10, 18);
            this.lblConnection.Text = "Connection:";
            this.lblConnection.Name = "lblConnection";
            this.tabGeneral.Controls.Add(this.lblConnection);
            // 
            // cbxConnection
            // 
            this.cbxConnection.Location = new System.Drawing.Point(120, 15);
            this.cbxConnection.Size = new System.Drawing.Size(370, 21);
            this.cbxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxConnection.Name = "cbxConnection";
            this.tabGeneral.Controls.Add(this.cbxConnection);
            // 
            // lblTableName
            // 
            this.lblTableName.AutoSize = true;
            this.lblTableName.Location = new System.Drawing.Point(10, 48);
            this.lblTableName.Text = "Table name:";
            this.lblTableName.Name = "lblTableName";
            this.tabGeneral.Controls.Add(this.lblTableName);
            // 
            // txtTableName
            // 
            this.txtTableName.Location = new System.Drawing.Point(120, 45);
            this.txtTableName.Size = new System.Drawing.Size(370, 21);
            this.txtTableName.Name = "txtTableName";
            this.tabGeneral.Controls.Add(this.txtTableName);
            // 
            // lblDateColumn
            // 
            this.lblDateColumn.AutoSize = true;
            this.lblDateColumn.Location = new System.Drawing.Point(10, 78);
            this.lblDateColumn.Text = "Date column:";
            this.lblDateColumn.Name = "lblDateColumn";
            this.tabGeneral.Controls.Add(this.lblDateColumn);
            // 
            // txtDateColumn
            // 
            this.txtDateColumn.Location = new System.Drawing.Point(120, 75);
            this.txtDateColumn.Size = new System.Drawing.Size(370, 21);
            this.txtDateColumn.Name = "txtDateColumn";
            this.tabGeneral.Controls.Add(this.txtDateColumn);
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(10, 108);
            this.lblLanguage.Text = "Language:";
            this.lblLanguage.Name = "lblLanguage";
            this.tabGeneral.Controls.Add(this.lblLanguage);
            // 
            // cbxLanguage
            // 
            this.cbxLanguage.Location = new System.Drawing.Point(120, 105);
            this.cbxLanguage.Size = new System.Drawing.Size(370, 21);
            this.cbxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxLanguage.Name = "cbxLanguage";
            this.tabGeneral.Controls.Add(this.cbxLanguage);
            // 
            // grdInput
            // 
            this.grdInput.Location = new System.Drawing.Point(6, 6);
            this.grdInput.Size = new System.Drawing.Size(500, 170);
            this.grdInput.Name = "grdInput";
            this.tabInput.Controls.Add(this.grdInput);
            // 
            // chkSpan
            // 
            this.chkSpan.AutoSize = true;
            this.chkSpan.Location = new System.Drawing.Point(10, 185);
            this.chkSpan.Text = "Span dates";
            this.chkSpan.Name = "chkSpan";
            this.tabInput.Controls.Add(this.chkSpan);
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Location = new System.Drawing.Point(10, 218);
            this.lblFrom.Text = "From:";
            this.lblFrom.Name = "lblFrom";
            this.tabInput.Controls.Add(this.lblFrom);
            // 
            // cbxFromMode
            // 
            this.cbxFromMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFromMode.Location = new System.Drawing.Point(60, 215);
            this.cbxFromMode.Size = new System.Drawing.Size(100, 21);
            this.cbxFromMode.Name = "cbxFromMode";
            this.tabInput.Controls.Add(this.cbxFromMode);
            // 
            // dtpFrom
            // 
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFrom.Location = new System.Drawing.Point(170, 215);
            this.dtpFrom.Size = new System.Drawing.Size(120, 21);
            this.dtpFrom.Name = "dtpFrom";
            this.tabInput.Controls.Add(this.dtpFrom);
            // 
            // numFromMonths
            // 
            this.numFromMonths.Maximum = new decimal(new int[] { 1200, 0, 0, 0 });
            this.numFromMonths.Location = new System.Drawing.Point(300, 215);
            this.numFromMonths.Size = new System.Drawing.Size(80, 21);
            this.numFromMonths.Name = "numFromMonths";
            this.tabInput.Controls.Add(this.numFromMonths);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(10, 248);
            this.lblTo.Text = "To:";
            this.lblTo.Name = "lblTo";
            this.tabInput.Controls.Add(this.lblTo);
            // 
            // cbxToMode
            // 
            this.cbxToMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxToMode.Location = new System.Drawing.Point(60, 245);
            this.cbxToMode.Size = new System.Drawing.Size(100, 21);
            this.cbxToMode.Name = "cbxToMode";
            this.tabInput.Controls.Add(this.cbxToMode);
            // 
            // dtpTo
            // 
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpTo.Location = new System.Drawing.Point(170, 245);
            this.dtpTo.Size = new System.Drawing.Size(120, 21);
            this.dtpTo.Name = "dtpTo";
            this.tabInput.Controls.Add(this.dtpTo);
            // 
            // numToMonths
            // 
            this.numToMonths.Maximum = new decimal(new int[] { 1200, 0, 0, 0 });
            this.numToMonths.Location = new System.Drawing.Point(300, 245);
            this.numToMonths.Size = new System.Drawing.Size(80, 21);
            this.numToMonths.Name = "numToMonths";
            this.tabInput.Controls.Add(this.numToMonths);
            // 
            // grdOutput
            // 
            this.grdOutput.Location = new System.Drawing.Point(6, 6);
            this.grdOutput.Size = new System.Drawing.Size(500, 290);
            this.grdOutput.Name = "grdOutput";
            this.tabOutput.Controls.Add(this.grdOutput);
            // 
            // grdTranslation
            // 
            this.grdTranslation.AllowUserToAddRows = false;
            this.grdTranslation.AllowUserToDeleteRows = false;
            this.grdTranslation.Location = new System.Drawing.Point(6, 6);
            this.grdTranslation.Size = new System.Drawing.Size(500, 290);
            this.grdTranslation.Name = "grdTranslation";
            this.tabTranslation.Controls.Add(this.grdTranslation);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(370, 410);
            this.btnOk.Size = new System.Drawing.Size(76, 27);
            this.btnOk.Text = "OK";
            this.btnOk.Name = "btnOk";
            this.Controls.Add(this.btnOk);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(456, 410);
            this.btnCancel.Size = new System.Drawing.Size(76, 27);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Name = "btnCancel";
            this.Controls.Add(this.btnCancel);
            this.colInputName.HeaderText = "Column";
            this.colInputName.Name = "colInputName";
            this.colInputName.Width = 200;
            this.grdInput.Columns.Add(this.colInputName);
            this.colInputTable.HeaderText = "Table";
            this.colInputTable.Name = "colInputTable";
            this.colInputTable.Width = 200;
            this.grdInput.Columns.Add(this.colInputTable);
            this.colOutputName.HeaderText = "Name";
            this.colOutputName.Name = "colOutputName";
            this.colOutputName.Width = 160;
            this.grdOutput.Columns.Add(this.colOutputName);
            this.colOutputType.HeaderText = "Type";
            this.colOutputType.Name = "colOutputType";
            this.colOutputType.Width = 100;
            this.grdOutput.Columns.Add(this.colOutputType);
            this.colOutputFormat.HeaderText = "Format";
            this.colOutputFormat.Name = "colOutputFormat";
            this.colOutputFormat.Width = 180;
            this.grdOutput.Columns.Add(this.colOutputFormat);
            this.colTranslationItem.HeaderText = "Item";
            this.colTranslationItem.Name = "colTranslationItem";
            this.colTranslationItem.Width = 150;
            this.grdTranslation.Columns.Add(this.colTranslationItem);
            this.colTranslationName.HeaderText = "Name";
            this.colTranslationName.Name = "colTranslationName";
            this.colTranslationName.Width = 250;
            this.grdTranslation.Columns.Add(this.colTranslationName);
            this.colTranslationItem.ReadOnly = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // PeriodTableForm
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(544, 449);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PeriodTableForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Period Table Task Editor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.TabPage tabInput;
        private System.Windows.Forms.TabPage tabOutput;
        private System.Windows.Forms.TabPage tabTranslation;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.ComboBox cbxConnection;
        private System.Windows.Forms.Label lblTableName;
        private System.Windows.Forms.TextBox txtTableName;
        private System.Windows.Forms.Label lblDateColumn;
        private System.Windows.Forms.TextBox txtDateColumn;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.ComboBox cbxLanguage;
        private System.Windows.Forms.DataGridView grdInput;
        private System.Windows.Forms.CheckBox chkSpan;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.ComboBox cbxFromMode;
        private System.Windows.Forms.DateTimePicker dtpFrom;
        private System.Windows.Forms.NumericUpDown numFromMonths;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.ComboBox cbxToMode;
        private System.Windows.Forms.DateTimePicker dtpTo;
        private System.Windows.Forms.NumericUpDown numToMonths;
        private System.Windows.Forms.DataGridView grdOutput;
        private System.Windows.Forms.DataGridView grdTranslation;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colInputName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colInputTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOutputName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colOutputType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOutputFormat;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTranslationItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTranslationName;
    }
}
