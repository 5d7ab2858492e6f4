namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    partial class SQLEditorUIForm
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLEditorUIForm));
            this.labelCriteria = new System.Windows.Forms.Label();
            this.ButtonHelp = new System.Windows.Forms.Button();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonPreview = new System.Windows.Forms.Button();
            this.DataGridViewPreview = new System.Windows.Forms.DataGridView();
            this.LabelPreview = new System.Windows.Forms.Label();
            this.textBoxExplanation = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxExplanationText = new System.Windows.Forms.TextBox();
            this.grdCriteria = new System.Windows.Forms.DataGridView();
            this.clmAttribute = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clmOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clmValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.comboBoxConnectionManager2 = new System.Windows.Forms.ComboBox();
            this.labelConnectionManager2 = new System.Windows.Forms.Label();
            this.comboBoxEntity = new System.Windows.Forms.ComboBox();
            this.labelEntity = new System.Windows.Forms.Label();
            this.labelAttributes = new System.Windows.Forms.Label();
            this.treeViewAttributes = new System.Windows.Forms.TreeView();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.buttonAddCriteria = new System.Windows.Forms.Button();
            this.buttonRemoveCriteria = new System.Windows.Forms.Button();
            this.labelBatchSize = new System.Windows.Forms.Label();
            this.textBoxBatchSize = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCriteria)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCriteria
            // 
            this.labelCriteria.AutoSize = true;
            this.labelCriteria.Location = new System.Drawing.Point(406, 211);
            this.labelCriteria.Margin = new System.Windows.Forms.Padding(3);
            this.labelCriteria.Name = "labelCriteria";
            this.labelCriteria.Size = new System.Drawing.Size(58, 13);
            this.labelCriteria.TabIndex = 3;
            this.labelCriteria.Text = "Criteria List";
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Enabled = false;
            this.ButtonHelp.Location = new System.Drawing.Point(552, 582);
            this.ButtonHelp.Name = "ButtonHelp";
            this.ButtonHelp.Size = new System.Drawing.Size(95, 30);
            this.ButtonHelp.TabIndex = 4;
            this.ButtonHelp.Text = "Help";
            this.ButtonHelp.UseVisualStyleBackColor = true;
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(350, 582);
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
            this.ButtonCancel.Location = new System.Drawing.Point(451, 582);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(95, 30);
            this.ButtonCancel.TabIndex = 6;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // ButtonPreview
            // 
            this.ButtonPreview.CausesValidation = false;
            this.ButtonPreview.Location = new System.Drawing.Point(12, 380);
            this.ButtonPreview.Name = "ButtonPreview";
            this.ButtonPreview.Size = new System.Drawing.Size(95, 30);
            this.ButtonPreview.TabIndex = 7;
            this.ButtonPreview.Text = "Preview...";
            this.ButtonPreview.UseVisualStyleBackColor = true;
            this.ButtonPreview.Click += new System.EventHandler(this.ButtonPreview_Click);
            // 
            // DataGridViewPreview
            // 
            this.DataGridViewPreview.AllowUserToAddRows = false;
            this.DataGridViewPreview.AllowUserToDeleteRows = false;
            this.DataGridViewPreview.AllowUserToResizeRows = false;
            this.DataGridViewPreview.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
            this.DataGridViewPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewPreview.Location = new System.Drawing.Point(12, 444);
            this.DataGridViewPreview.MultiSelect = false;
            this.DataGridViewPreview.Name = "DataGridViewPreview";
            this.DataGridViewPreview.ReadOnly = true;
            this.DataGridViewPreview.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DataGridViewPreview.ShowCellToolTips = false;
            this.DataGridViewPreview.ShowEditingIcon = false;
            this.DataGridViewPreview.Size = new System.Drawing.Size(635, 122);
            this.DataGridViewPreview.TabIndex = 8;
            // 
            // LabelPreview
            // 
            this.LabelPreview.AutoSize = true;
            this.LabelPreview.Location = new System.Drawing.Point(12, 425);
            this.LabelPreview.Margin = new System.Windows.Forms.Padding(3);
            this.LabelPreview.Name = "LabelPreview";
            this.LabelPreview.Size = new System.Drawing.Size(223, 13);
            this.LabelPreview.TabIndex = 9;
            this.LabelPreview.Text = "Preview query results (up to the first 100 rows)";
            // 
            // textBoxExplanation
            // 
            this.textBoxExplanation.BackColor = System.Drawing.Color.White;
            this.textBoxExplanation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanation.Location = new System.Drawing.Point(102, 12);
            this.textBoxExplanation.Multiline = true;
            this.textBoxExplanation.Name = "textBoxExplanation";
            this.textBoxExplanation.ReadOnly = true;
            this.textBoxExplanation.Size = new System.Drawing.Size(518, 20);
            this.textBoxExplanation.TabIndex = 13;
            this.textBoxExplanation.TabStop = false;
            this.textBoxExplanation.Text = "Configure the properties used by a data flow to obtain data from MS Dynamics CRM Online.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = ((System.Drawing.Image)(global::MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline.Properties.Resources.SSIS64));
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
            this.textBoxExplanationText.Size = new System.Drawing.Size(518, 51);
            this.textBoxExplanationText.TabIndex = 15;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = "Select a MELMETIX for Dynamics CRM Online connection manager, click Load Entities and specify the Entity and Attributes to extract.\r\n";
            // 
            // grdCriteria
            // 
            this.grdCriteria.AllowUserToAddRows = false;
            this.grdCriteria.AllowUserToDeleteRows = false;
            this.grdCriteria.AllowUserToResizeColumns = false;
            this.grdCriteria.AllowUserToResizeRows = false;
            this.grdCriteria.BackgroundColor = System.Drawing.Color.White;
            this.grdCriteria.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grdCriteria.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.grdCriteria.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.grdCriteria.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmAttribute,
            this.clmOperator,
            this.clmValue});
            this.grdCriteria.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdCriteria.Location = new System.Drawing.Point(409, 230);
            this.grdCriteria.Name = "grdCriteria";
            this.grdCriteria.RowHeadersVisible = false;
            this.grdCriteria.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdCriteria.Size = new System.Drawing.Size(231, 134);
            this.grdCriteria.TabIndex = 16;
            this.grdCriteria.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdParameters_CurrentCellDirtyStateChanged);
            this.grdCriteria.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.grdCriteria_EditingControlShowing);
            this.grdCriteria.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grdCriteria_CellFormatting);
            this.grdCriteria.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdCriteria_CellValueChanged);
            // 
            // clmAttribute
            // 
            this.clmAttribute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.clmAttribute.HeaderText = "Attribute";
            this.clmAttribute.Name = "clmAttribute";
            this.clmAttribute.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmAttribute.Width = 103;
            // 
            // clmOperator
            // 
            this.clmOperator.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.clmOperator.HeaderText = "Operator";
            this.clmOperator.Name = "clmOperator";
            this.clmOperator.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmOperator.Width = 55;
            // 
            // clmValue
            // 
            this.clmValue.HeaderText = "Value";
            this.clmValue.Name = "clmValue";
            this.clmValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmValue.Width = 71;
            // 
            // comboBoxConnectionManager2
            // 
            this.comboBoxConnectionManager2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnectionManager2.FormattingEnabled = true;
            this.comboBoxConnectionManager2.Location = new System.Drawing.Point(12, 123);
            this.comboBoxConnectionManager2.Name = "comboBoxConnectionManager2";
            this.comboBoxConnectionManager2.Size = new System.Drawing.Size(501, 21);
            this.comboBoxConnectionManager2.TabIndex = 20;
            // 
            // labelConnectionManager2
            // 
            this.labelConnectionManager2.AutoSize = true;
            this.labelConnectionManager2.Location = new System.Drawing.Point(9, 104);
            this.labelConnectionManager2.Margin = new System.Windows.Forms.Padding(3);
            this.labelConnectionManager2.Name = "labelConnectionManager2";
            this.labelConnectionManager2.Size = new System.Drawing.Size(215, 13);
            this.labelConnectionManager2.TabIndex = 21;
            this.labelConnectionManager2.Text = "Dynamics CRM Online Connection Manager";
            // 
            // comboBoxEntity
            // 
            this.comboBoxEntity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEntity.FormattingEnabled = true;
            this.comboBoxEntity.Location = new System.Drawing.Point(12, 184);
            this.comboBoxEntity.Name = "comboBoxEntity";
            this.comboBoxEntity.Size = new System.Drawing.Size(634, 21);
            this.comboBoxEntity.TabIndex = 22;
            this.comboBoxEntity.SelectedIndexChanged += new System.EventHandler(this.comboBoxEntity_SelectedIndexChanged);
            // 
            // labelEntity
            // 
            this.labelEntity.AutoSize = true;
            this.labelEntity.Location = new System.Drawing.Point(9, 165);
            this.labelEntity.Margin = new System.Windows.Forms.Padding(3);
            this.labelEntity.Name = "labelEntity";
            this.labelEntity.Size = new System.Drawing.Size(33, 13);
            this.labelEntity.TabIndex = 23;
            this.labelEntity.Text = "Entity";
            // 
            // labelAttributes
            // 
            this.labelAttributes.AutoSize = true;
            this.labelAttributes.Location = new System.Drawing.Point(9, 211);
            this.labelAttributes.Margin = new System.Windows.Forms.Padding(3);
            this.labelAttributes.Name = "labelAttributes";
            this.labelAttributes.Size = new System.Drawing.Size(51, 13);
            this.labelAttributes.TabIndex = 24;
            this.labelAttributes.Text = "Attributes";
            // 
            // treeViewAttributes
            // 
            this.treeViewAttributes.BackColor = System.Drawing.Color.White;
            this.treeViewAttributes.CheckBoxes = true;
            this.treeViewAttributes.Location = new System.Drawing.Point(12, 230);
            this.treeViewAttributes.Name = "treeViewAttributes";
            this.treeViewAttributes.ShowLines = false;
            this.treeViewAttributes.ShowPlusMinus = false;
            this.treeViewAttributes.ShowRootLines = false;
            this.treeViewAttributes.Size = new System.Drawing.Size(382, 134);
            this.treeViewAttributes.TabIndex = 25;
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(530, 122);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(117, 23);
            this.buttonConnect.TabIndex = 26;
            this.buttonConnect.Text = "Load Entities";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // buttonAddCriteria
            // 
            this.buttonAddCriteria.Image = ((System.Drawing.Image)(global::MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline.Properties.Resources.plus));
            this.buttonAddCriteria.Location = new System.Drawing.Point(621, 235);
            this.buttonAddCriteria.Name = "buttonAddCriteria";
            this.buttonAddCriteria.Size = new System.Drawing.Size(14, 14);
            this.buttonAddCriteria.TabIndex = 27;
            this.buttonAddCriteria.UseVisualStyleBackColor = true;
            this.buttonAddCriteria.Click += new System.EventHandler(this.buttonAddCriteria_Click);
            // 
            // buttonRemoveCriteria
            // 
            this.buttonRemoveCriteria.Image = ((System.Drawing.Image)(global::MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline.Properties.Resources.minus));
            this.buttonRemoveCriteria.Location = new System.Drawing.Point(605, 235);
            this.buttonRemoveCriteria.Name = "buttonRemoveCriteria";
            this.buttonRemoveCriteria.Size = new System.Drawing.Size(14, 14);
            this.buttonRemoveCriteria.TabIndex = 28;
            this.buttonRemoveCriteria.UseVisualStyleBackColor = true;
            this.buttonRemoveCriteria.Click += new System.EventHandler(this.buttonRemoveCriteria_Click);
            // 
            // labelBatchSize
            // 
            this.labelBatchSize.AutoSize = true;
            this.labelBatchSize.Location = new System.Drawing.Point(12, 582);
            this.labelBatchSize.Name = "labelBatchSize";
            this.labelBatchSize.Size = new System.Drawing.Size(82, 13);
            this.labelBatchSize.TabIndex = 29;
            this.labelBatchSize.Text = "Rows per batch";
            // 
            // textBoxBatchSize
            // 
            this.textBoxBatchSize.Location = new System.Drawing.Point(102, 581);
            this.textBoxBatchSize.Name = "textBoxBatchSize";
            this.textBoxBatchSize.Size = new System.Drawing.Size(100, 20);
            this.textBoxBatchSize.TabIndex = 30;
            this.textBoxBatchSize.Text = "1000";
            // 
            // SQLEditorUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(658, 622);
            this.Controls.Add(this.textBoxBatchSize);
            this.Controls.Add(this.labelBatchSize);
            this.Controls.Add(this.buttonRemoveCriteria);
            this.Controls.Add(this.buttonAddCriteria);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.treeViewAttributes);
            this.Controls.Add(this.labelAttributes);
            this.Controls.Add(this.labelEntity);
            this.Controls.Add(this.comboBoxEntity);
            this.Controls.Add(this.labelConnectionManager2);
            this.Controls.Add(this.comboBoxConnectionManager2);
            this.Controls.Add(this.grdCriteria);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxExplanation);
            this.Controls.Add(this.LabelPreview);
            this.Controls.Add(this.DataGridViewPreview);
            this.Controls.Add(this.ButtonPreview);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.ButtonHelp);
            this.Controls.Add(this.labelCriteria);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(674, 660);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(674, 660);
            this.Name = "SQLEditorUIForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DataReader Source for MS Dynamics CRM Online";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SQLEditorUIForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCriteria)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelCriteria;
        private System.Windows.Forms.Button ButtonHelp;
        private System.Windows.Forms.Button ButtonOK;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Button ButtonPreview;
        private System.Windows.Forms.DataGridView DataGridViewPreview;
        private System.Windows.Forms.Label LabelPreview;
        private System.Windows.Forms.TextBox textBoxExplanation;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.DataGridView grdCriteria;
        private System.Windows.Forms.ComboBox comboBoxConnectionManager2;
        private System.Windows.Forms.Label labelConnectionManager2;
        private System.Windows.Forms.ComboBox comboBoxEntity;
        private System.Windows.Forms.Label labelEntity;
        private System.Windows.Forms.Label labelAttributes;
        private System.Windows.Forms.TreeView treeViewAttributes;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.Button buttonAddCriteria;
        private System.Windows.Forms.Button buttonRemoveCriteria;
        private System.Windows.Forms.Label labelBatchSize;
        private System.Windows.Forms.TextBox textBoxBatchSize;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmAttribute;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmValue;
    }
}
