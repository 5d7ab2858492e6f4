namespace MELMETIX.SSIS.CustomTasks.QualityCheckPipeline
{
    partial class QualityCheckPipelineUIForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QualityCheckPipelineUIForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.textBoxExplanationText = new System.Windows.Forms.TextBox();
            this.textBoxExplanation = new System.Windows.Forms.TextBox();
            this.columnsDataGridView = new System.Windows.Forms.DataGridView();
            this.inputColColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.conditionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.replaceValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deleteButton = new System.Windows.Forms.DataGridViewImageColumn();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.columnInfoLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.columnsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxExplanationText
            // 
            this.textBoxExplanationText.BackColor = System.Drawing.Color.White;
            this.textBoxExplanationText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanationText.Location = new System.Drawing.Point(98, 38);
            this.textBoxExplanationText.Multiline = true;
            this.textBoxExplanationText.Name = "textBoxExplanationText";
            this.textBoxExplanationText.ReadOnly = true;
            this.textBoxExplanationText.ShortcutsEnabled = false;
            this.textBoxExplanationText.Size = new System.Drawing.Size(513, 102);
            this.textBoxExplanationText.TabIndex = 18;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = resources.GetString("textBoxExplanationText.Text");
            // 
            // textBoxExplanation
            // 
            this.textBoxExplanation.BackColor = System.Drawing.Color.White;
            this.textBoxExplanation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanation.Location = new System.Drawing.Point(98, 12);
            this.textBoxExplanation.Multiline = true;
            this.textBoxExplanation.Name = "textBoxExplanation";
            this.textBoxExplanation.ReadOnly = true;
            this.textBoxExplanation.ShortcutsEnabled = false;
            this.textBoxExplanation.Size = new System.Drawing.Size(654, 20);
            this.textBoxExplanation.TabIndex = 16;
            this.textBoxExplanation.TabStop = false;
            this.textBoxExplanation.Text = "MELMETIX Quality Check Transformation Task";
            // 
            // columnsDataGridView
            // 
            this.columnsDataGridView.AllowUserToAddRows = false;
            this.columnsDataGridView.AllowUserToDeleteRows = false;
            this.columnsDataGridView.AllowUserToResizeColumns = false;
            this.columnsDataGridView.AllowUserToResizeRows = false;
            this.columnsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.columnsDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.columnsDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.columnsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.columnsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.inputColColumn,
            this.conditionColumn,
            this.replaceValueColumn,
            this.deleteButton});
            this.columnsDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.columnsDataGridView.Location = new System.Drawing.Point(12, 146);
            this.columnsDataGridView.MultiSelect = false;
            this.columnsDataGridView.Name = "columnsDataGridView";
            this.columnsDataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.columnsDataGridView.RowHeadersVisible = false;
            this.columnsDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.columnsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.columnsDataGridView.ShowCellErrors = false;
            this.columnsDataGridView.ShowCellToolTips = false;
            this.columnsDataGridView.ShowEditingIcon = false;
            this.columnsDataGridView.ShowRowErrors = false;
            this.columnsDataGridView.Size = new System.Drawing.Size(600, 248);
            this.columnsDataGridView.TabIndex = 19;
            this.columnsDataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.columnsDataGridView_CellClick);
            this.columnsDataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.columnsDataGridView_CellValueChanged);
            this.columnsDataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.columnsDataGridView_CurrentCellDirtyStateChanged);
            this.columnsDataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.columnsDataGridView_RowEnter);
            // 
            // inputColColumn
            // 
            this.inputColColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.inputColColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.inputColColumn.HeaderText = "Column";
            this.inputColColumn.Name = "inputColColumn";
            this.inputColColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // conditionColumn
            // 
            this.conditionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.conditionColumn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.conditionColumn.HeaderText = "Replacement condition";
            this.conditionColumn.Name = "conditionColumn";
            this.conditionColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // replaceValueColumn
            // 
            this.replaceValueColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.replaceValueColumn.HeaderText = "Replacement value";
            this.replaceValueColumn.Name = "replaceValueColumn";
            this.replaceValueColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.replaceValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // deleteButton
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = ((object)(resources.GetObject("dataGridViewCellStyle3.NullValue")));
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(2);
            this.deleteButton.DefaultCellStyle = dataGridViewCellStyle3;
            this.deleteButton.HeaderText = "";
            this.deleteButton.Image = global::MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.Properties.Resources.Delete;
            this.deleteButton.MinimumWidth = 18;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.deleteButton.Width = 18;
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(516, 430);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(95, 24);
            this.ButtonCancel.TabIndex = 21;
            this.ButtonCancel.Text = "Cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // ButtonOK
            // 
            this.ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonOK.Location = new System.Drawing.Point(415, 430);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(95, 24);
            this.ButtonOK.TabIndex = 20;
            this.ButtonOK.Text = "OK";
            this.ButtonOK.UseVisualStyleBackColor = true;
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // dataGridViewImageColumn1
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.NullValue = ((object)(resources.GetObject("dataGridViewCellStyle4.NullValue")));
            dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(2);
            this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Image = global::MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.Properties.Resources.Delete;
            this.dataGridViewImageColumn1.MinimumWidth = 18;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn1.Width = 18;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = global::MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.Properties.Resources.SSIS64;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            // 
            // columnInfoLabel
            // 
            this.columnInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.columnInfoLabel.AutoEllipsis = true;
            this.columnInfoLabel.Font = new System.Drawing.Font("Tahoma", 8F);
            this.columnInfoLabel.Location = new System.Drawing.Point(12, 404);
            this.columnInfoLabel.Name = "columnInfoLabel";
            this.columnInfoLabel.Size = new System.Drawing.Size(599, 20);
            this.columnInfoLabel.TabIndex = 22;
            // 
            // QualityCheckPipelineUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(624, 466);
            this.Controls.Add(this.columnInfoLabel);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.columnsDataGridView);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxExplanation);
            this.Font = new System.Drawing.Font("Tahoma", 8.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(640, 504);
            this.Name = "QualityCheckPipelineUIForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MELMETIX Quality Check Transformation Task";
            ((System.ComponentModel.ISupportInitialize)(this.columnsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBoxExplanation;
        private System.Windows.Forms.DataGridView columnsDataGridView;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Button ButtonOK;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewComboBoxColumn inputColColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn conditionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn replaceValueColumn;
        private System.Windows.Forms.DataGridViewImageColumn deleteButton;
        private System.Windows.Forms.Label columnInfoLabel;
    }
}
