/*
 * Builds and lays out the editor's controls and wires their events to the handlers in the other
 * part of this class, so InitializeComponent must run before any control is touched. The table
 * detail tab control starts hidden and appears only after a tree node is selected. OK and Cancel
 * close the dialog through their DialogResult values, which the OK handler can reset to None to
 * keep the form open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  public partial class QualityCheckForm : Form
  {
    /// <summary>
    /// Set to false while saved update columns are being loaded into the list, so those Checked
    /// changes do not open the properties dialog or add the column a second time.
    /// </summary>
    protected bool editMode = true;

    /// <summary>
    /// Container for the context menus, so disposing it also releases them.
    /// </summary>
    private System.ComponentModel.IContainer components;

    protected override void Dispose(Boolean disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Layout is suspended while the controls are created and set up, then resumed at the end so
    /// the form lays out once.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QualityCheckForm));
      this.txtDescription = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.cbxConnectionManagers = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.picLogo = new System.Windows.Forms.PictureBox();
      this.btnOk = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnHelp = new System.Windows.Forms.Button();
      this.tbcPages = new System.Windows.Forms.TabControl();
      this.tabValues = new System.Windows.Forms.TabPage();
      this.lstValues = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
      this.mnuValues = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.mniValuesAdd = new System.Windows.Forms.ToolStripMenuItem();
      this.mniValuesCopyEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.mniValuesDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.mniValuesProperties = new System.Windows.Forms.ToolStripMenuItem();
      this.tabEmpty = new System.Windows.Forms.TabPage();
      this.lstExclude = new System.Windows.Forms.CheckedListBox();
      this.cbxEmptyValue = new System.Windows.Forms.ComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.chkEmptyTablesCheck = new System.Windows.Forms.CheckBox();
      this.tabTables = new System.Windows.Forms.TabPage();
      this.panel1 = new System.Windows.Forms.Panel();
      this.tbcTables = new System.Windows.Forms.TabControl();
      this.tabOuter = new System.Windows.Forms.TabPage();
      this.chkReferentialOnly = new System.Windows.Forms.CheckBox();
      this.lstUpdateColumns = new System.Windows.Forms.ListView();
      this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
      this.mnuUpdateColumns = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.mniUpdateColumnsAdd = new System.Windows.Forms.ToolStripMenuItem();
      this.mniUpdateColumnsRemove = new System.Windows.Forms.ToolStripMenuItem();
      this.mniUpdateColumnsProperties = new System.Windows.Forms.ToolStripMenuItem();
      this.lstKeyColumns = new System.Windows.Forms.ListView();
      this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
      this.label7 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.tabInner = new System.Windows.Forms.TabPage();
      this.grdKeyPairs = new System.Windows.Forms.DataGridView();
      this.clmFromColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clmFromDataType = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clmToColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clmToDataType = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.label8 = new System.Windows.Forms.Label();
      this.treTables = new System.Windows.Forms.TreeView();
      this.mnuTables = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.mniTablesAddTable = new System.Windows.Forms.ToolStripMenuItem();
      this.mniTablesAddRelation = new System.Windows.Forms.ToolStripMenuItem();
      this.mniTablesDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.lblInvalidConnection = new System.Windows.Forms.Label();
      this.btnShowSql = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
      this.tbcPages.SuspendLayout();
      this.tabValues.SuspendLayout();
      this.mnuValues.SuspendLayout();
      this.tabEmpty.SuspendLayout();
      this.tabTables.SuspendLayout();
      this.panel1.SuspendLayout();
      this.tbcTables.SuspendLayout();
      this.tabOuter.SuspendLayout();
      this.mnuUpdateColumns.SuspendLayout();
      this.tabInner.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdKeyPairs)).BeginInit();
      this.mnuTables.SuspendLayout();
      this.SuspendLayout();
      // 
      // txtDescription
      // 
      this.txtDescription.Location = new System.Drawing.Point(169, 102);
      this.txtDescription.Name = "txtDescription";
      this.txtDescription.Size = new System.Drawing.Size(490, 20);
      this.txtDescription.TabIndex = 0;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(9, 105);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(60, 13);
      this.label2.TabIndex = 26;
      this.label2.Text = "Description";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(9, 131);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(112, 13);
      this.label5.TabIndex = 25;
      this.label5.Text = "ADO.NET Connection";
      // 
      // cbxConnectionManagers
      // 
      this.cbxConnectionManagers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbxConnectionManagers.FormattingEnabled = true;
      this.cbxConnectionManagers.Location = new System.Drawing.Point(169, 128);
      this.cbxConnectionManagers.Name = "cbxConnectionManagers";
      this.cbxConnectionManagers.Size = new System.Drawing.Size(490, 21);
      this.cbxConnectionManagers.Sorted = true;
      this.cbxConnectionManagers.TabIndex = 1;
      this.cbxConnectionManagers.SelectedIndexChanged += new System.EventHandler(this.cbxConnectionManagers_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(166, 12);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(239, 13);
      this.label1.TabIndex = 22;
      this.label1.Text = "Configure the properties of the Quality Check Task";
      // 
      // picLogo
      // 
      this.picLogo.Image = global::MELMETIX.SSIS.CustomTasks.QualityCheck.Properties.Resources.SSIS64;
      this.picLogo.InitialImage = null;
      this.picLogo.Location = new System.Drawing.Point(12, 12);
      this.picLogo.Name = "picLogo";
      this.picLogo.Size = new System.Drawing.Size(64, 64);
      this.picLogo.TabIndex = 23;
      this.picLogo.TabStop = false;
      // 
      // btnOk
      // 
      this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnOk.Location = new System.Drawing.Point(421, 536);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(76, 27);
      this.btnOk.TabIndex = 3;
      this.btnOk.Text = "&OK";
      this.btnOk.UseVisualStyleBackColor = true;
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnCancel.Location = new System.Drawing.Point(505, 536);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(76, 27);
      this.btnCancel.TabIndex = 4;
      this.btnCancel.Text = "&Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Enabled = false;
      this.btnHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnHelp.Location = new System.Drawing.Point(593, 536);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(76, 27);
      this.btnHelp.TabIndex = 5;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      // 
      // tbcPages
      // 
      this.tbcPages.Controls.Add(this.tabValues);
      this.tbcPages.Controls.Add(this.tabEmpty);
      this.tbcPages.Controls.Add(this.tabTables);
      this.tbcPages.Location = new System.Drawing.Point(12, 158);
      this.tbcPages.Multiline = true;
      this.tbcPages.Name = "tbcPages";
      this.tbcPages.SelectedIndex = 0;
      this.tbcPages.Size = new System.Drawing.Size(657, 372);
      this.tbcPages.TabIndex = 2;
      // 
      // tabValues
      // 
      this.tabValues.BackColor = System.Drawing.SystemColors.Control;
      this.tabValues.Controls.Add(this.lstValues);
      this.tabValues.Location = new System.Drawing.Point(4, 22);
      this.tabValues.Name = "tabValues";
      this.tabValues.Padding = new System.Windows.Forms.Padding(3);
      this.tabValues.Size = new System.Drawing.Size(649, 346);
      this.tabValues.TabIndex = 0;
      this.tabValues.Text = "Values";
      // 
      // lstValues
      // 
      this.lstValues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
      this.lstValues.ContextMenuStrip = this.mnuValues;
      this.lstValues.FullRowSelect = true;
      this.lstValues.HideSelection = false;
      this.lstValues.Location = new System.Drawing.Point(7, 7);
      this.lstValues.Name = "lstValues";
      this.lstValues.Size = new System.Drawing.Size(636, 333);
      this.lstValues.TabIndex = 0;
      this.lstValues.UseCompatibleStateImageBehavior = false;
      this.lstValues.View = System.Windows.Forms.View.Details;
      this.lstValues.DoubleClick += new System.EventHandler(this.lstValues_DoubleClick);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Text = "Name";
      this.columnHeader1.Width = 125;
      // 
      // columnHeader2
      // 
      this.columnHeader2.Text = "Numeric";
      this.columnHeader2.Width = 55;
      // 
      // columnHeader3
      // 
      this.columnHeader3.Text = "Byte";
      this.columnHeader3.Width = 40;
      // 
      // columnHeader4
      // 
      this.columnHeader4.Text = "Short";
      this.columnHeader4.Width = 75;
      // 
      // columnHeader5
      // 
      this.columnHeader5.Text = "Long";
      this.columnHeader5.Width = 236;
      // 
      // columnHeader6
      // 
      this.columnHeader6.Text = "Date";
      this.columnHeader6.Width = 75;
      // 
      // mnuValues
      // 
      this.mnuValues.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniValuesAdd,
            this.mniValuesCopyEdit,
            this.mniValuesDelete,
            this.mniValuesProperties});
      this.mnuValues.Name = "contextMenuStrip1";
      this.mnuValues.Size = new System.Drawing.Size(167, 92);
      this.mnuValues.Opening += new System.ComponentModel.CancelEventHandler(this.mnuValues_Opening);
      // 
      // mniValuesAdd
      // 
      this.mniValuesAdd.Name = "mniValuesAdd";
      this.mniValuesAdd.Size = new System.Drawing.Size(166, 22);
      this.mniValuesAdd.Text = "Add...";
      this.mniValuesAdd.Click += new System.EventHandler(this.mniValuesAdd_Click);
      // 
      // mniValuesCopyEdit
      // 
      this.mniValuesCopyEdit.Name = "mniValuesCopyEdit";
      this.mniValuesCopyEdit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
      this.mniValuesCopyEdit.Size = new System.Drawing.Size(166, 22);
      this.mniValuesCopyEdit.Text = "Duplicate";
      this.mniValuesCopyEdit.Click += new System.EventHandler(this.mniValuesCopyEdit_Click);
      // 
      // mniValuesDelete
      // 
      this.mniValuesDelete.Name = "mniValuesDelete";
      this.mniValuesDelete.Size = new System.Drawing.Size(166, 22);
      this.mniValuesDelete.Text = "Delete";
      this.mniValuesDelete.Click += new System.EventHandler(this.mniValuesDelete_Click);
      // 
      // mniValuesProperties
      // 
      this.mniValuesProperties.Name = "mniValuesProperties";
      this.mniValuesProperties.Size = new System.Drawing.Size(166, 22);
      this.mniValuesProperties.Text = "Properties...";
      this.mniValuesProperties.Click += new System.EventHandler(this.mniValuesProperties_Click);
      // 
      // tabEmpty
      // 
      this.tabEmpty.BackColor = System.Drawing.SystemColors.Control;
      this.tabEmpty.Controls.Add(this.lstExclude);
      this.tabEmpty.Controls.Add(this.cbxEmptyValue);
      this.tabEmpty.Controls.Add(this.label4);
      this.tabEmpty.Controls.Add(this.label3);
      this.tabEmpty.Controls.Add(this.chkEmptyTablesCheck);
      this.tabEmpty.Location = new System.Drawing.Point(4, 22);
      this.tabEmpty.Name = "tabEmpty";
      this.tabEmpty.Padding = new System.Windows.Forms.Padding(3);
      this.tabEmpty.Size = new System.Drawing.Size(649, 346);
      this.tabEmpty.TabIndex = 1;
      this.tabEmpty.Text = "Empty";
      // 
      // lstExclude
      // 
      this.lstExclude.CheckOnClick = true;
      this.lstExclude.FormattingEnabled = true;
      this.lstExclude.Location = new System.Drawing.Point(67, 56);
      this.lstExclude.Name = "lstExclude";
      this.lstExclude.Size = new System.Drawing.Size(364, 274);
      this.lstExclude.Sorted = true;
      this.lstExclude.TabIndex = 2;
      // 
      // cbxEmptyValue
      // 
      this.cbxEmptyValue.DisplayMember = "Name";
      this.cbxEmptyValue.FormattingEnabled = true;
      this.cbxEmptyValue.Location = new System.Drawing.Point(67, 29);
      this.cbxEmptyValue.Name = "cbxEmptyValue";
      this.cbxEmptyValue.Size = new System.Drawing.Size(364, 21);
      this.cbxEmptyValue.TabIndex = 1;
      this.cbxEmptyValue.DropDown += new System.EventHandler(this.cbxEmptyValue_DropDown);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(6, 56);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(48, 13);
      this.label4.TabIndex = 1;
      this.label4.Text = "Exclude:";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(6, 32);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(37, 13);
      this.label3.TabIndex = 1;
      this.label3.Text = "Value:";
      // 
      // chkEmptyTablesCheck
      // 
      this.chkEmptyTablesCheck.AutoSize = true;
      this.chkEmptyTablesCheck.Location = new System.Drawing.Point(6, 6);
      this.chkEmptyTablesCheck.Name = "chkEmptyTablesCheck";
      this.chkEmptyTablesCheck.Size = new System.Drawing.Size(163, 17);
      this.chkEmptyTablesCheck.TabIndex = 0;
      this.chkEmptyTablesCheck.Text = "Perform Empty Tables Check";
      this.chkEmptyTablesCheck.UseVisualStyleBackColor = true;
      // 
      // tabTables
      // 
      this.tabTables.BackColor = System.Drawing.SystemColors.Control;
      this.tabTables.Controls.Add(this.panel1);
      this.tabTables.Controls.Add(this.treTables);
      this.tabTables.Location = new System.Drawing.Point(4, 22);
      this.tabTables.Name = "tabTables";
      this.tabTables.Padding = new System.Windows.Forms.Padding(3);
      this.tabTables.Size = new System.Drawing.Size(649, 346);
      this.tabTables.TabIndex = 2;
      this.tabTables.Text = "Tables";
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Control;
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel1.Controls.Add(this.tbcTables);
      this.panel1.ForeColor = System.Drawing.SystemColors.ControlText;
      this.panel1.Location = new System.Drawing.Point(199, 6);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(444, 334);
      this.panel1.TabIndex = 2;
      // 
      // tbcTables
      // 
      this.tbcTables.Alignment = System.Windows.Forms.TabAlignment.Bottom;
      this.tbcTables.Controls.Add(this.tabOuter);
      this.tbcTables.Controls.Add(this.tabInner);
      this.tbcTables.ItemSize = new System.Drawing.Size(42, 18);
      this.tbcTables.Location = new System.Drawing.Point(-1, -1);
      this.tbcTables.Name = "tbcTables";
      this.tbcTables.SelectedIndex = 0;
      this.tbcTables.Size = new System.Drawing.Size(444, 334);
      this.tbcTables.TabIndex = 2;
      this.tbcTables.TabStop = false;
      this.tbcTables.Visible = false;
      // 
      // tabOuter
      // 
      this.tabOuter.BackColor = System.Drawing.SystemColors.Control;
      this.tabOuter.Controls.Add(this.chkReferentialOnly);
      this.tabOuter.Controls.Add(this.lstUpdateColumns);
      this.tabOuter.Controls.Add(this.lstKeyColumns);
      this.tabOuter.Controls.Add(this.label7);
      this.tabOuter.Controls.Add(this.label6);
      this.tabOuter.Location = new System.Drawing.Point(4, 4);
      this.tabOuter.Name = "tabOuter";
      this.tabOuter.Padding = new System.Windows.Forms.Padding(3);
      this.tabOuter.Size = new System.Drawing.Size(436, 308);
      this.tabOuter.TabIndex = 0;
      this.tabOuter.Text = "Outer";
      // 
      // chkReferentialOnly
      // 
      this.chkReferentialOnly.AutoSize = true;
      this.chkReferentialOnly.Location = new System.Drawing.Point(9, 292);
      this.chkReferentialOnly.Name = "chkReferentialOnly";
      this.chkReferentialOnly.Size = new System.Drawing.Size(132, 17);
      this.chkReferentialOnly.TabIndex = 2;
      this.chkReferentialOnly.Text = "Referential check only";
      this.chkReferentialOnly.UseVisualStyleBackColor = true;
      // 
      // lstUpdateColumns
      // 
      this.lstUpdateColumns.CheckBoxes = true;
      this.lstUpdateColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader11,
            this.columnHeader12});
      this.lstUpdateColumns.ContextMenuStrip = this.mnuUpdateColumns;
      this.lstUpdateColumns.FullRowSelect = true;
      this.lstUpdateColumns.HideSelection = false;
      this.lstUpdateColumns.Location = new System.Drawing.Point(9, 143);
      this.lstUpdateColumns.MultiSelect = false;
      this.lstUpdateColumns.Name = "lstUpdateColumns";
      this.lstUpdateColumns.Size = new System.Drawing.Size(421, 145);
      this.lstUpdateColumns.TabIndex = 1;
      this.lstUpdateColumns.UseCompatibleStateImageBehavior = false;
      this.lstUpdateColumns.View = System.Windows.Forms.View.Details;
      this.lstUpdateColumns.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstUpdateColumns_ItemChecked);
      this.lstUpdateColumns.DoubleClick += new System.EventHandler(this.lstUpdateColumns_DoubleClick);
      // 
      // columnHeader9
      // 
      this.columnHeader9.Text = "Column";
      this.columnHeader9.Width = 77;
      // 
      // columnHeader10
      // 
      this.columnHeader10.Text = "Data Type";
      this.columnHeader10.Width = 91;
      // 
      // columnHeader11
      // 
      this.columnHeader11.Text = "Value";
      this.columnHeader11.Width = 118;
      // 
      // columnHeader12
      // 
      this.columnHeader12.Text = "Value Item";
      this.columnHeader12.Width = 108;
      // 
      // mnuUpdateColumns
      // 
      this.mnuUpdateColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniUpdateColumnsAdd,
            this.mniUpdateColumnsRemove,
            this.mniUpdateColumnsProperties});
      this.mnuUpdateColumns.Name = "mnuUpdateColumns";
      this.mnuUpdateColumns.Size = new System.Drawing.Size(137, 70);
      this.mnuUpdateColumns.Opening += new System.ComponentModel.CancelEventHandler(this.mnuUpdateColumns_Opening);
      // 
      // mniUpdateColumnsAdd
      // 
      this.mniUpdateColumnsAdd.Name = "mniUpdateColumnsAdd";
      this.mniUpdateColumnsAdd.Size = new System.Drawing.Size(136, 22);
      this.mniUpdateColumnsAdd.Text = "Add...";
      this.mniUpdateColumnsAdd.Click += new System.EventHandler(this.mniUpdateColumnsAdd_Click);
      // 
      // mniUpdateColumnsRemove
      // 
      this.mniUpdateColumnsRemove.Name = "mniUpdateColumnsRemove";
      this.mniUpdateColumnsRemove.Size = new System.Drawing.Size(136, 22);
      this.mniUpdateColumnsRemove.Text = "Remove";
      this.mniUpdateColumnsRemove.Click += new System.EventHandler(this.mniUpdateColumnsRemove_Click);
      // 
      // mniUpdateColumnsProperties
      // 
      this.mniUpdateColumnsProperties.Name = "mniUpdateColumnsProperties";
      this.mniUpdateColumnsProperties.Size = new System.Drawing.Size(136, 22);
      this.mniUpdateColumnsProperties.Text = "Properties...";
      this.mniUpdateColumnsProperties.Click += new System.EventHandler(this.mniUpdateColumnsProperties_Click);
      // 
      // lstKeyColumns
      // 
      this.lstKeyColumns.CheckBoxes = true;
      this.lstKeyColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader7,
            this.columnHeader8});
      this.lstKeyColumns.Location = new System.Drawing.Point(9, 22);
      this.lstKeyColumns.MultiSelect = false;
      this.lstKeyColumns.Name = "lstKeyColumns";
      this.lstKeyColumns.Size = new System.Drawing.Size(421, 93);
      this.lstKeyColumns.TabIndex = 0;
      this.lstKeyColumns.UseCompatibleStateImageBehavior = false;
      this.lstKeyColumns.View = System.Windows.Forms.View.Details;
      // 
      // columnHeader7
      // 
      this.columnHeader7.Text = "Column";
      this.columnHeader7.Width = 224;
      // 
      // columnHeader8
      // 
      this.columnHeader8.Text = "Data Type";
      this.columnHeader8.Width = 96;
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(6, 124);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(88, 13);
      this.label7.TabIndex = 0;
      this.label7.Text = "Update Columns:";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(6, 3);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(108, 13);
      this.label6.TabIndex = 0;
      this.label6.Text = "Primary Key Columns:";
      // 
      // tabInner
      // 
      this.tabInner.BackColor = System.Drawing.SystemColors.Control;
      this.tabInner.Controls.Add(this.grdKeyPairs);
      this.tabInner.Controls.Add(this.label8);
      this.tabInner.Location = new System.Drawing.Point(4, 4);
      this.tabInner.Name = "tabInner";
      this.tabInner.Padding = new System.Windows.Forms.Padding(3);
      this.tabInner.Size = new System.Drawing.Size(436, 308);
      this.tabInner.TabIndex = 1;
      this.tabInner.Text = "Inner";
      // 
      // grdKeyPairs
      // 
      this.grdKeyPairs.AllowUserToAddRows = false;
      this.grdKeyPairs.AllowUserToDeleteRows = false;
      this.grdKeyPairs.BackgroundColor = System.Drawing.SystemColors.Window;
      this.grdKeyPairs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.grdKeyPairs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmFromColumn,
            this.clmFromDataType,
            this.clmToColumn,
            this.clmToDataType});
      this.grdKeyPairs.Location = new System.Drawing.Point(9, 19);
      this.grdKeyPairs.Name = "grdKeyPairs";
      this.grdKeyPairs.RowHeadersVisible = false;
      this.grdKeyPairs.Size = new System.Drawing.Size(421, 283);
      this.grdKeyPairs.TabIndex = 0;
      this.grdKeyPairs.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.grdKeyPairs_EditingControlShowing);
      // 
      // clmFromColumn
      // 
      this.clmFromColumn.HeaderText = "OuterTable";
      this.clmFromColumn.Name = "clmFromColumn";
      this.clmFromColumn.ReadOnly = true;
      // 
      // clmFromDataType
      // 
      this.clmFromDataType.HeaderText = "Data Type";
      this.clmFromDataType.Name = "clmFromDataType";
      this.clmFromDataType.ReadOnly = true;
      // 
      // clmToColumn
      // 
      this.clmToColumn.HeaderText = "InnerTable";
      this.clmToColumn.Name = "clmToColumn";
      // 
      // clmToDataType
      // 
      this.clmToDataType.HeaderText = "Data Type";
      this.clmToDataType.Name = "clmToDataType";
      this.clmToDataType.ReadOnly = true;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(6, 3);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(109, 13);
      this.label8.TabIndex = 1;
      this.label8.Text = "Foreign Key Columns:";
      // 
      // treTables
      // 
      this.treTables.ContextMenuStrip = this.mnuTables;
      this.treTables.HideSelection = false;
      this.treTables.Location = new System.Drawing.Point(6, 6);
      this.treTables.Name = "treTables";
      this.treTables.Size = new System.Drawing.Size(187, 334);
      this.treTables.TabIndex = 0;
      this.treTables.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treTables_BeforeSelect);
      this.treTables.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treTables_AfterSelect);
      // 
      // mnuTables
      // 
      this.mnuTables.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mniTablesAddTable,
            this.mniTablesAddRelation,
            this.mniTablesDelete});
      this.mnuTables.Name = "contextMenuStrip1";
      this.mnuTables.Size = new System.Drawing.Size(152, 70);
      this.mnuTables.Opening += new System.ComponentModel.CancelEventHandler(this.mnuTables_Opening);
      // 
      // mniTablesAddTable
      // 
      this.mniTablesAddTable.Name = "mniTablesAddTable";
      this.mniTablesAddTable.Size = new System.Drawing.Size(151, 22);
      this.mniTablesAddTable.Text = "Add Table...";
      this.mniTablesAddTable.Click += new System.EventHandler(this.mniTablesAddTable_Click);
      // 
      // mniTablesAddRelation
      // 
      this.mniTablesAddRelation.Name = "mniTablesAddRelation";
      this.mniTablesAddRelation.Size = new System.Drawing.Size(151, 22);
      this.mniTablesAddRelation.Text = "Add Relation...";
      this.mniTablesAddRelation.Click += new System.EventHandler(this.mniTablesAddRelation_Click);
      // 
      // mniTablesDelete
      // 
      this.mniTablesDelete.Name = "mniTablesDelete";
      this.mniTablesDelete.Size = new System.Drawing.Size(151, 22);
      this.mniTablesDelete.Text = "Delete";
      this.mniTablesDelete.Click += new System.EventHandler(this.mniTablesDelete_Click);
      // 
      // lblInvalidConnection
      // 
      this.lblInvalidConnection.AutoSize = true;
      this.lblInvalidConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblInvalidConnection.ForeColor = System.Drawing.Color.Red;
      this.lblInvalidConnection.Location = new System.Drawing.Point(242, 543);
      this.lblInvalidConnection.Name = "lblInvalidConnection";
      this.lblInvalidConnection.Size = new System.Drawing.Size(136, 20);
      this.lblInvalidConnection.TabIndex = 27;
      this.lblInvalidConnection.Text = "Invalid connection";
      // 
      // btnShowSql
      // 
      this.btnShowSql.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnShowSql.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btnShowSql.Location = new System.Drawing.Point(12, 536);
      this.btnShowSql.Name = "btnShowSql";
      this.btnShowSql.Size = new System.Drawing.Size(76, 27);
      this.btnShowSql.TabIndex = 3;
      this.btnShowSql.Text = "&Show SQL";
      this.btnShowSql.UseVisualStyleBackColor = true;
      this.btnShowSql.Click += new System.EventHandler(this.btnShowSql_Click);
      // 
      // QualityCheckForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(681, 575);
      this.Controls.Add(this.lblInvalidConnection);
      this.Controls.Add(this.tbcPages);
      this.Controls.Add(this.btnOk);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.btnShowSql);
      this.Controls.Add(this.txtDescription);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.cbxConnectionManagers);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.picLogo);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "QualityCheckForm";
      this.Text = "Quality Check Task Editor";
      ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
      this.tbcPages.ResumeLayout(false);
      this.tabValues.ResumeLayout(false);
      this.mnuValues.ResumeLayout(false);
      this.tabEmpty.ResumeLayout(false);
      this.tabEmpty.PerformLayout();
      this.tabTables.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.tbcTables.ResumeLayout(false);
      this.tabOuter.ResumeLayout(false);
      this.tabOuter.PerformLayout();
      this.mnuUpdateColumns.ResumeLayout(false);
      this.tabInner.ResumeLayout(false);
      this.tabInner.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdKeyPairs)).EndInit();
      this.mnuTables.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    /// <summary>
    /// Selecting an item validates the connection and shows or hides the pages and the Show SQL
    /// button to match.
    /// </summary>
    public ComboBox cbxConnectionManagers;
    private TextBox txtDescription;
    private Label label2;
    private Label label5;
    private Label label1;
    private PictureBox picLogo;
    private Button btnOk;
    private Button btnCancel;
    private Button btnHelp;
    private TabControl tbcPages;
    private TabPage tabValues;
    private TabPage tabEmpty;
    private TabPage tabTables;
    private ListView lstValues;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
    private ColumnHeader columnHeader4;
    private ColumnHeader columnHeader5;
    private ColumnHeader columnHeader6;
    private ContextMenuStrip mnuValues;
    private ToolStripMenuItem mniValuesAdd;
    private ToolStripMenuItem mniValuesCopyEdit;
    private ToolStripMenuItem mniValuesDelete;
    private ToolStripMenuItem mniValuesProperties;
    private ComboBox cbxEmptyValue;
    private Label label4;
    private Label label3;
    private CheckBox chkEmptyTablesCheck;
    private CheckedListBox lstExclude;
    private TreeView treTables;
    private ContextMenuStrip mnuTables;
    private ToolStripMenuItem mniTablesAddTable;
    private ToolStripMenuItem mniTablesDelete;
    private Panel panel1;
    private TabControl tbcTables;
    private TabPage tabOuter;
    private TabPage tabInner;
    private Label label7;
    private Label label6;
    private CheckBox chkReferentialOnly;
    private Label label8;
    private ToolStripMenuItem mniTablesAddRelation;
    private ListView lstKeyColumns;
    private ColumnHeader columnHeader7;
    private ColumnHeader columnHeader8;
    private ListView lstUpdateColumns;
    private ColumnHeader columnHeader9;
    private ColumnHeader columnHeader10;
    private ColumnHeader columnHeader11;
    private ColumnHeader columnHeader12;
    private ContextMenuStrip mnuUpdateColumns;
    private ToolStripMenuItem mniUpdateColumnsAdd;
    private ToolStripMenuItem mniUpdateColumnsRemove;
    private ToolStripMenuItem mniUpdateColumnsProperties;
    private DataGridView grdKeyPairs;
    private DataGridViewTextBoxColumn clmFromColumn;
    private DataGridViewTextBoxColumn clmFromDataType;
    private DataGridViewComboBoxColumn clmToColumn;
    private DataGridViewTextBoxColumn clmToDataType;
    private Button btnShowSql;
    private Label lblInvalidConnection;
  }
}
