using System;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.Enumeration
{
	/// <summary>
	/// Summary description for EnumerationForm.
	/// </summary>
	public partial class EnumerationForm : Form
	{
		private PictureBox picLogo;
		private Label label1;
		private Button btnHelp;
		private Button btnCancel;
		private Button btnOk;
		private Panel panel1;
		private ComboBox cbxConnectionManagers;
		private Label label5;
        private ContextMenuStrip mnuEnumerations;
        private ToolStripMenuItem mnuEnumerationsAdd;
        private ToolStripMenuItem mnuEnumerationsDelete;
        private System.ComponentModel.IContainer components;
        private ListView lstEnumerations;
        private ColumnHeader NameColumn;
        private RadioButton rdoTypeText;
        private RadioButton rdoTypeNumeric;
        private Label label4;
        private TextBox EnumTable;
        private Label label3;
        private TextBox EnumName;
        private Label label2;
        private DataGridView grdValues;
        private DataGridViewTextBoxColumn ID;
        private DataGridViewTextBoxColumn Value;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnumerationForm));
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.mnuEnumerations = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuEnumerationsAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEnumerationsDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rdoTypeText = new System.Windows.Forms.RadioButton();
            this.rdoTypeNumeric = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.EnumTable = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.EnumName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.grdValues = new System.Windows.Forms.DataGridView();
            this.ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbxConnectionManagers = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lstEnumerations = new System.Windows.Forms.ListView();
            this.NameColumn = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.mnuEnumerations.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdValues)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
            this.picLogo.InitialImage = null;
            this.picLogo.Location = new System.Drawing.Point(12, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(51, 50);
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(69, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(238, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Configure the properties of the Enumeration Task";
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Enabled = false;
            this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHelp.Location = new System.Drawing.Point(373, 373);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(76, 27);
            this.btnHelp.TabIndex = 5;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(285, 373);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 27);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(201, 373);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(76, 27);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // mnuEnumerations
            // 
            this.mnuEnumerations.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEnumerationsAdd,
            this.mnuEnumerationsDelete});
            this.mnuEnumerations.Name = "mnuEnumerations";
            this.mnuEnumerations.Size = new System.Drawing.Size(108, 48);
            this.mnuEnumerations.Opening += new System.ComponentModel.CancelEventHandler(this.mnuEnumerations_Opening);
            // 
            // mnuEnumerationsAdd
            // 
            this.mnuEnumerationsAdd.Name = "mnuEnumerationsAdd";
            this.mnuEnumerationsAdd.Size = new System.Drawing.Size(107, 22);
            this.mnuEnumerationsAdd.Text = "Add";
            this.mnuEnumerationsAdd.Click += new System.EventHandler(this.mnuEnumerationsAdd_Click);
            // 
            // mnuEnumerationsDelete
            // 
            this.mnuEnumerationsDelete.Name = "mnuEnumerationsDelete";
            this.mnuEnumerationsDelete.Size = new System.Drawing.Size(107, 22);
            this.mnuEnumerationsDelete.Text = "Delete";
            this.mnuEnumerationsDelete.Click += new System.EventHandler(this.mnuEnumerationsDelete_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.rdoTypeText);
            this.panel1.Controls.Add(this.rdoTypeNumeric);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.EnumTable);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.EnumName);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.grdValues);
            this.panel1.Location = new System.Drawing.Point(142, 97);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(306, 256);
            this.panel1.TabIndex = 2;
            // 
            // rdoTypeText
            // 
            this.rdoTypeText.AutoSize = true;
            this.rdoTypeText.Enabled = false;
            this.rdoTypeText.Location = new System.Drawing.Point(141, 55);
            this.rdoTypeText.Name = "rdoTypeText";
            this.rdoTypeText.Size = new System.Drawing.Size(46, 17);
            this.rdoTypeText.TabIndex = 3;
            this.rdoTypeText.Text = "Text";
            this.rdoTypeText.UseVisualStyleBackColor = true;
            // 
            // rdoTypeNumeric
            // 
            this.rdoTypeNumeric.AutoSize = true;
            this.rdoTypeNumeric.Checked = true;
            this.rdoTypeNumeric.Enabled = false;
            this.rdoTypeNumeric.Location = new System.Drawing.Point(48, 55);
            this.rdoTypeNumeric.Name = "rdoTypeNumeric";
            this.rdoTypeNumeric.Size = new System.Drawing.Size(62, 17);
            this.rdoTypeNumeric.TabIndex = 2;
            this.rdoTypeNumeric.TabStop = true;
            this.rdoTypeNumeric.Text = "Number";
            this.rdoTypeNumeric.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 57);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(34, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Type:";
            // 
            // EnumTable
            // 
            this.EnumTable.Enabled = false;
            this.EnumTable.Location = new System.Drawing.Point(46, 28);
            this.EnumTable.Name = "EnumTable";
            this.EnumTable.Size = new System.Drawing.Size(255, 20);
            this.EnumTable.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 31);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(37, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Table:";
            // 
            // EnumName
            // 
            this.EnumName.Enabled = false;
            this.EnumName.Location = new System.Drawing.Point(46, 4);
            this.EnumName.Name = "EnumName";
            this.EnumName.Size = new System.Drawing.Size(255, 20);
            this.EnumName.TabIndex = 0;
            this.EnumName.TextChanged += new System.EventHandler(this.EnumName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Name:";
            // 
            // grdValues
            // 
            this.grdValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdValues.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdValues.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grdValues.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.grdValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdValues.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ID,
            this.Value});
            this.grdValues.Enabled = false;
            this.grdValues.EnableHeadersVisualStyles = false;
            this.grdValues.Location = new System.Drawing.Point(6, 78);
            this.grdValues.MultiSelect = false;
            this.grdValues.Name = "grdValues";
            this.grdValues.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.grdValues.RowHeadersVisible = false;
            this.grdValues.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grdValues.Size = new System.Drawing.Size(295, 176);
            this.grdValues.TabIndex = 4;
            this.grdValues.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdValues_KeyDown);
            this.grdValues.KeyUp += new System.Windows.Forms.KeyEventHandler(this.grdValues_KeyUp);
            // 
            // ID
            // 
            this.ID.HeaderText = "ID";
            this.ID.Name = "ID";
            this.ID.Width = 85;
            // 
            // Value
            // 
            this.Value.HeaderText = "Value";
            this.Value.Name = "Value";
            this.Value.Width = 190;
            // 
            // cbxConnectionManagers
            // 
            this.cbxConnectionManagers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxConnectionManagers.FormattingEnabled = true;
            this.cbxConnectionManagers.Location = new System.Drawing.Point(142, 70);
            this.cbxConnectionManagers.Name = "cbxConnectionManagers";
            this.cbxConnectionManagers.Size = new System.Drawing.Size(305, 21);
            this.cbxConnectionManagers.Sorted = true;
            this.cbxConnectionManagers.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 73);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(64, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Connection:";
            // 
            // lstEnumerations
            // 
            this.lstEnumerations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumn});
            this.lstEnumerations.ContextMenuStrip = this.mnuEnumerations;
            this.lstEnumerations.FullRowSelect = true;
            this.lstEnumerations.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lstEnumerations.HideSelection = false;
            this.lstEnumerations.Location = new System.Drawing.Point(12, 97);
            this.lstEnumerations.MultiSelect = false;
            this.lstEnumerations.Name = "lstEnumerations";
            this.lstEnumerations.Size = new System.Drawing.Size(128, 255);
            this.lstEnumerations.TabIndex = 1;
            this.lstEnumerations.UseCompatibleStateImageBehavior = false;
            this.lstEnumerations.View = System.Windows.Forms.View.Details;
            this.lstEnumerations.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstEnumerations_ItemSelectionChanged);
            // 
            // NameColumn
            // 
            this.NameColumn.Text = "Name";
            this.NameColumn.Width = 106;
            // 
            // EnumerationForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 413);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstEnumerations);
            this.Controls.Add(this.cbxConnectionManagers);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.picLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EnumerationForm";
            this.Text = "Enumeration Task Editor";
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.mnuEnumerations.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdValues)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
