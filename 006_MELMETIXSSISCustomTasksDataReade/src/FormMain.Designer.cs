namespace MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics
{
	partial class FormMain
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.lblConnection = new System.Windows.Forms.Label();
			this.cbxConnection = new System.Windows.Forms.ComboBox();
			this.lblStartDate = new System.Windows.Forms.Label();
			this.txtStartDate = new System.Windows.Forms.TextBox();
			this.lblEndDate = new System.Windows.Forms.Label();
			this.txtEndDate = new System.Windows.Forms.TextBox();
			this.lblDateHelp = new System.Windows.Forms.Label();
			this.lblFields = new System.Windows.Forms.Label();
			this.treeFields = new System.Windows.Forms.TreeView();
			this.lblDays = new System.Windows.Forms.Label();
			this.txtDays = new System.Windows.Forms.TextBox();
			this.lblMaxRows = new System.Windows.Forms.Label();
			this.txtMaxRows = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblConnection
			// 
			this.lblConnection.AutoSize = true;
			this.lblConnection.Location = new System.Drawing.Point(12, 15);
			this.lblConnection.Text = "Connection:";
			this.lblConnection.Name = "lblConnection";
			this.Controls.Add(this.lblConnection);
			// 
			// cbxConnection
			// 
			this.cbxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxConnection.Location = new System.Drawing.Point(130, 12);
			this.cbxConnection.Size = new System.Drawing.Size(330, 21);
			this.cbxConnection.Name = "cbxConnection";
			this.Controls.Add(this.cbxConnection);
			// 
			// lblStartDate
			// 
			this.lblStartDate.AutoSize = true;
			this.lblStartDate.Location = new System.Drawing.Point(12, 45);
			this.lblStartDate.Text = "Start date:";
			this.lblStartDate.Name = "lblStartDate";
			this.Controls.Add(this.lblStartDate);
			// 
			// txtStartDate
			// 
			this.txtStartDate.Location = new System.Drawing.Point(130, 42);
			this.txtStartDate.Size = new System.Drawing.Size(150, 20);
			this.txtStartDate.Name = "txtStartDate";
			this.Controls.Add(this.txtStartDate);
			// 
			// lblEndDate
			// 
			this.lblEndDate.AutoSize = true;
			this.lblEndDate.Location = new System.Drawing.Point(12, 75);
			this.lblEndDate.Text = "End date:";
			this.lblEndDate.Name = "lblEndDate";
			this.Controls.Add(this.lblEndDate);
			// 
			// txtEndDate
			// 
			this.txtEndDate.Location = new System.Drawing.Point(130, 72);
			this.txtEndDate.Size = new System.Drawing.Size(150, 20);
			this.txtEndDate.Name = "txtEndDate";
			this.Controls.Add(this.txtEndDate);
			// 
			// lblDateHelp
			// 
			this.lblDateHelp.AutoSize = true;
			this.lblDateHelp.Location = new System.Drawing.Point(290, 58);
			this.lblDateHelp.Text = "yyyy-MM-dd or a DateTime\r\nvariable (User::Name)";
			this.lblDateHelp.Name = "lblDateHelp";
			this.Controls.Add(this.lblDateHelp);
			// 
			// lblFields
			// 
			this.lblFields.AutoSize = true;
			this.lblFields.Location = new System.Drawing.Point(12, 105);
			this.lblFields.Text = "Dimensions and metrics:";
			this.lblFields.Name = "lblFields";
			this.Controls.Add(this.lblFields);
			// 
			// treeFields
			// 
			this.treeFields.CheckBoxes = true;
			this.treeFields.Location = new System.Drawing.Point(12, 125);
			this.treeFields.Size = new System.Drawing.Size(448, 280);
			this.treeFields.Name = "treeFields";
			this.Controls.Add(this.treeFields);
			// 
			// lblDays
			// 
			this.lblDays.AutoSize = true;
			this.lblDays.Location = new System.Drawing.Point(12, 418);
			this.lblDays.Text = "Days per request:";
			this.lblDays.Name = "lblDays";
			this.Controls.Add(this.lblDays);
			// 
			// txtDays
			// 
			this.txtDays.Location = new System.Drawing.Point(130, 415);
			this.txtDays.Size = new System.Drawing.Size(80, 20);
			this.txtDays.Name = "txtDays";
			this.Controls.Add(this.txtDays);
			// 
			// lblMaxRows
			// 
			this.lblMaxRows.AutoSize = true;
			this.lblMaxRows.Location = new System.Drawing.Point(230, 418);
			this.lblMaxRows.Text = "Rows per page:";
			this.lblMaxRows.Name = "lblMaxRows";
			this.Controls.Add(this.lblMaxRows);
			// 
			// txtMaxRows
			// 
			this.txtMaxRows.Location = new System.Drawing.Point(330, 415);
			this.txtMaxRows.Size = new System.Drawing.Size(80, 20);
			this.txtMaxRows.Name = "txtMaxRows";
			this.Controls.Add(this.txtMaxRows);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(302, 450);
			this.btnOk.Size = new System.Drawing.Size(76, 27);
			this.btnOk.Text = "OK";
			this.btnOk.Name = "btnOk";
			this.Controls.Add(this.btnOk);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(384, 450);
			this.btnCancel.Size = new System.Drawing.Size(76, 27);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.Controls.Add(this.btnCancel);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// FormMain
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(472, 489);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormMain";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MELMETIX Data Reader for Google Analytics";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblConnection;
		private System.Windows.Forms.ComboBox cbxConnection;
		private System.Windows.Forms.Label lblStartDate;
		private System.Windows.Forms.TextBox txtStartDate;
		private System.Windows.Forms.Label lblEndDate;
		private System.Windows.Forms.TextBox txtEndDate;
		private System.Windows.Forms.Label lblDateHelp;
		private System.Windows.Forms.Label lblFields;
		private System.Windows.Forms.TreeView treeFields;
		private System.Windows.Forms.Label lblDays;
		private System.Windows.Forms.TextBox txtDays;
		private System.Windows.Forms.Label lblMaxRows;
		private System.Windows.Forms.TextBox txtMaxRows;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
	}
}
