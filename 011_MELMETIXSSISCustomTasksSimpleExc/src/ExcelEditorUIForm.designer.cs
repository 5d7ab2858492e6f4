using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader
{
	partial class ExcelEditorUIForm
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelEditorUIForm));
            this.LabelSqlCommand = new System.Windows.Forms.Label();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.DataGridViewPreview = new System.Windows.Forms.DataGridView();
            this.LabelPreview = new System.Windows.Forms.Label();
            this.labelConnectionManager = new System.Windows.Forms.Label();
            this.sheetComboBox = new System.Windows.Forms.ComboBox();
            this.textBoxExplanation = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxExplanationText = new System.Windows.Forms.TextBox();
            this.fileTextBox = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.firstRowColumnNamesCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // LabelSqlCommand
            // 
            this.LabelSqlCommand.AutoSize = true;
            this.LabelSqlCommand.Location = new System.Drawing.Point( 9, 174);
            this.LabelSqlCommand.Margin = new System.Windows.Forms.Padding(3);
            this.LabelSqlCommand.Name = "LabelSqlCommand";
            this.LabelSqlCommand.Size = new System.Drawing.Size(35, 13);
            this.LabelSqlCommand.TabIndex = 1;
            this.LabelSqlCommand.Text = "Sheet";
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(242, 411);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(95, 30);
            this.ButtonOK.TabIndex = 5;
            this.ButtonOK.Text = "OK";
            this.ButtonOK.UseVisualStyleBackColor = true;
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(343, 411);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(95, 30);
            this.ButtonCancel.TabIndex = 6;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // DataGridViewPreview
            // 
            this.DataGridViewPreview.AllowUserToAddRows = false;
            this.DataGridViewPreview.AllowUserToDeleteRows = false;
            this.DataGridViewPreview.AllowUserToResizeRows = false;
            this.DataGridViewPreview.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
            this.DataGridViewPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewPreview.Location = new System.Drawing.Point(11, 279);
            this.DataGridViewPreview.MultiSelect = false;
            this.DataGridViewPreview.Name = "DataGridViewPreview";
            this.DataGridViewPreview.ReadOnly = true;
            this.DataGridViewPreview.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DataGridViewPreview.ShowCellToolTips = false;
            this.DataGridViewPreview.ShowEditingIcon = false;
            this.DataGridViewPreview.Size = new System.Drawing.Size(428, 117);
            this.DataGridViewPreview.TabIndex = 8;
            // 
            // LabelPreview
            // 
            this.LabelPreview.AutoSize = true;
            this.LabelPreview.Location = new System.Drawing.Point(12, 260);
            this.LabelPreview.Margin = new System.Windows.Forms.Padding(3);
            this.LabelPreview.Name = "LabelPreview";
            this.LabelPreview.Size = new System.Drawing.Size(194, 13);
            this.LabelPreview.TabIndex = 9;
            this.LabelPreview.Text = "Preview results (up to the first 100 rows)";
            // 
            // labelConnectionManager
            // 
            this.labelConnectionManager.AutoSize = true;
            this.labelConnectionManager.Location = new System.Drawing.Point(9, 119);
            this.labelConnectionManager.Margin = new System.Windows.Forms.Padding(3);
            this.labelConnectionManager.Name = "labelConnectionManager";
            this.labelConnectionManager.Size = new System.Drawing.Size(49, 13);
            this.labelConnectionManager.TabIndex = 10;
            this.labelConnectionManager.Text = "Excel file";
            // 
            // sheetComboBox
            // 
            this.sheetComboBox.FormattingEnabled = true;
            this.sheetComboBox.Location = new System.Drawing.Point(12, 193);
            this.sheetComboBox.Name = "sheetComboBox";
            this.sheetComboBox.Size = new System.Drawing.Size(426, 21);
            this.sheetComboBox.TabIndex = 11;
            this.sheetComboBox.SelectedIndexChanged += new System.EventHandler(this.sheetComboBox_SelectedIndexChanged);
            // 
            // textBoxExplanation
            // 
            this.textBoxExplanation.BackColor = System.Drawing.Color.White;
            this.textBoxExplanation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanation.Location = new System.Drawing.Point(102, 12);
            this.textBoxExplanation.Multiline = true;
            this.textBoxExplanation.Name = "textBoxExplanation";
            this.textBoxExplanation.ReadOnly = true;
            this.textBoxExplanation.Size = new System.Drawing.Size(337, 20);
            this.textBoxExplanation.TabIndex = 13;
            this.textBoxExplanation.TabStop = false;
            this.textBoxExplanation.Text = "Connect to Excel";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = global::MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader.Properties.Resources.SSIS64;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // textBoxExplanationText
            // 
            this.textBoxExplanationText.BackColor = System.Drawing.Color.White;
            this.textBoxExplanationText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanationText.Location = new System.Drawing.Point(102, 38);
            this.textBoxExplanationText.Multiline = true;
            this.textBoxExplanationText.Name = "textBoxExplanationText";
            this.textBoxExplanationText.ReadOnly = true;
            this.textBoxExplanationText.Size = new System.Drawing.Size(337, 51);
            this.textBoxExplanationText.TabIndex = 15;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = "Specify an Excel file and the sheet in which the desired data is found";
            // 
            // fileTextBox
            // 
            this.fileTextBox.Enabled = false;
            this.fileTextBox.Location = new System.Drawing.Point(11, 139);
            this.fileTextBox.Name = "fileTextBox";
            this.fileTextBox.Size = new System.Drawing.Size(394, 20);
            this.fileTextBox.TabIndex = 16;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(411, 138);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(27, 22);
            this.button1.TabIndex = 17;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // firstRowColumnNamesCheckBox
            // 
            this.firstRowColumnNamesCheckBox.AutoSize = true;
            this.firstRowColumnNamesCheckBox.Checked = true;
            this.firstRowColumnNamesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.firstRowColumnNamesCheckBox.Location = new System.Drawing.Point(12, 220);
            this.firstRowColumnNamesCheckBox.Name = "firstRowColumnNamesCheckBox";
            this.firstRowColumnNamesCheckBox.Size = new System.Drawing.Size(156, 17);
            this.firstRowColumnNamesCheckBox.TabIndex = 18;
            this.firstRowColumnNamesCheckBox.Text = "First row has column names";
            this.firstRowColumnNamesCheckBox.UseVisualStyleBackColor = true;
            this.firstRowColumnNamesCheckBox.CheckedChanged += new System.EventHandler(this.firstRowColumnNamesCheckBox_CheckedChanged);
            // 
            // ExcelEditorUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(451, 453);
            this.Controls.Add(this.firstRowColumnNamesCheckBox);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.fileTextBox);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxExplanation);
            this.Controls.Add(this.sheetComboBox);
            this.Controls.Add(this.labelConnectionManager);
            this.Controls.Add(this.LabelPreview);
            this.Controls.Add(this.DataGridViewPreview);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.LabelSqlCommand);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExcelEditorUIForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MELMETIX Simple Data Reader for Microsoft Excel";
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region Internal Fields

		
		private ExcelFileDatabase ExcelFileExecuter;
		private IDTSComponentMetaData100 metaData;
		private CManagedComponentWrapper designTimeInstance;
        
        private System.Windows.Forms.Label LabelSqlCommand;
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.DataGridView DataGridViewPreview;
		private System.Windows.Forms.Label LabelPreview;
        private System.Windows.Forms.Label labelConnectionManager;
        private System.Windows.Forms.ComboBox sheetComboBox;
        private System.Windows.Forms.TextBox textBoxExplanation;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.TextBox fileTextBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox firstRowColumnNamesCheckBox;

        #endregion
    }
}
