/*
 * Edits the FileName, Sheet and FirstRowColumnNames custom properties of an SSIS pipeline
 * component's metadata. The constructor reads those properties back, opens the workbook through
 * ExcelFileDatabase, fills the sheet list with LoadSheets and reselects the stored sheet. Choosing
 * another file or toggling the header checkbox reloads the sheets, and picking a sheet refreshes
 * the preview grid. OK validates the form, writes the three properties through a design-time
 * instance, then rebuilds the columns of the first output from the selected sheet's data.
 * ExcelFileExecuter and the dataTables cache are shared by every step and replaced on each reload.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

#endregion

namespace MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader
{
	public partial class ExcelEditorUIForm : Form
	{
		#region External Fields

        /// <summary>
        /// Used only by the OK handler, to turn the selected sheet's DataTable into output columns.
        /// </summary>
        SimpleExcelReaderData readerData;
        /// <summary>
        /// Cache of the sheets that have at least one column, searched by name in GetSheetTable. It
        /// stays null until LoadSheets has run once, so any lookup must come after a successful
        /// load.
        /// </summary>
        List<ExcelTable> dataTables;
        
		#endregion

		#region Constructors

        /// <summary>
        /// Создает форму для указанного компонента.
        /// </summary>
		public ExcelEditorUIForm( IDTSComponentMetaData100 md)
		{
			// ----------
			// Required to support the Windows Form Designer
			// ----------
			InitializeComponent( );

			#region Member function calls

			// Initialize data source
            readerData = new SimpleExcelReaderData();
			// ----------
			// Set external references
			// ----------
			this.metaData = md;

			// With no metadata the form opens empty, and no message is shown.
			if (this.metaData != null)
			{
                this.fileTextBox.Text = this.metaData.CustomPropertyCollection["FileName"].Value.ToString();
                if (this.fileTextBox.Text != "")
                {
                    if (System.IO.File.Exists(this.fileTextBox.Text))
                    {
                        // An empty stored value counts as true and "True" counts as true. Any
                        // other value, such as the "False" that OK writes, gives false.
                        this.ExcelFileExecuter = new ExcelFileDatabase(this.fileTextBox.Text, this.metaData.CustomPropertyCollection["FirstRowColumnNames"].Value.ToString() == "" ? true : this.metaData.CustomPropertyCollection["FirstRowColumnNames"].Value.ToString() == "True" ? true : false);
                        // Setting Checked to a value other than the designer default raises
                        // CheckedChanged, which runs LoadSheets once before the explicit call
                        // below.
                        this.firstRowColumnNamesCheckBox.Checked = this.ExcelFileExecuter.IsFirstRowHeader;
                        this.LoadSheets();
                        // FindStringExact gives -1 when the stored sheet name is not in the list.
                        int selectedIndex = sheetComboBox.FindStringExact(this.metaData.CustomPropertyCollection["Sheet"].Value.ToString());
                        if (selectedIndex == -1)
                        {
                            MessageBox.Show("The Excel sheet was not found. Please select a valid sheet to update the data reader meta data");
                        }
                        // When the index is -1 this clears the selection that LoadSheets made on
                        // the first sheet, so the user must choose a sheet again.
                        sheetComboBox.SelectedIndex = selectedIndex;
                        return; //do not show the message below
                    }
                    else
                    {
                        MessageBox.Show("The Excel file does not exist. Please select a valid file to update the data reader meta data");
                    }
                }
            }
			#endregion
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Обработчик события "OK" - сохранение всех изменений.
		/// </summary>
		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
            ErrorObject eo = ValidateForm();
            if (!eo.isError)
            {
                if (this.designTimeInstance == null)
                {
                    // Created on the first successful OK and reused on later clicks.
                    this.designTimeInstance = this.metaData.Instantiate();
                }
                this.designTimeInstance.SetComponentProperty("FileName", this.fileTextBox.Text);
                this.designTimeInstance.SetComponentProperty("Sheet", this.sheetComboBox.Text);
                // bool.ToString yields "True" or "False", the same strings the constructor parses
                // back.
                this.designTimeInstance.SetComponentProperty("FirstRowColumnNames", this.firstRowColumnNamesCheckBox.Checked.ToString());
                // Setting DialogResult on a modal form closes it once this handler returns.
                this.DialogResult = DialogResult.OK;

            }
            else
            {
                MessageBox.Show(eo.errorText);
            }
            
            // Runs after the properties are saved. A fresh executer is built with the current
            // header setting so the output columns match what was just stored.
            if (!eo.isError)
            {
                //update the metaData
                this.ExcelFileExecuter = new ExcelFileDatabase(this.fileTextBox.Text, this.firstRowColumnNamesCheckBox.Checked);
                this.ExcelFileExecuter.IsFirstRowHeader = this.firstRowColumnNamesCheckBox.Checked;
                // Validation has already confirmed that the sheet is cached with columns, so a
                // table is expected here.
                DataTable table = this.GetSelectedDataTable();
                this.readerData.CreateColumnsFromDataTable2(metaData.OutputCollection[0], table);
            }
            
			return;
		}
        /// <summary>
        /// Checks run in order, and each later check runs only if the earlier ones passed, so only
        /// the first failure is reported. For example, a missing file gives "File does not exist"
        /// without the sheet being checked.
        /// </summary>
        private ErrorObject ValidateForm()
        {
            ErrorObject eo = new ErrorObject();
            eo.setError(false, null);
            if (!System.IO.File.Exists(this.fileTextBox.Text))
            {
                eo.setError(true, "File does not exist");
            }
            if (!eo.isError)
            {
                if (this.sheetComboBox.SelectedIndex < 0)
                {
                    eo.setError(true, "A valid sheet must be selected");
                }
            }
            if (!eo.isError)
            {
                // The sheet is looked up by its displayed text, not by its index, because
                // dataTables may hold fewer entries than the combo box.
                ExcelTable table = this.GetSheetTable(this.sheetComboBox.Text);
                if (table == null || table.Columns.Count <= 0)
                {
                    eo.setError(true, "The selected sheet cannot be found or has no valid columns" );
                }
            }

            return eo;
        }
        /// <summary>
        /// Обработчик события выбора файла.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The using block disposes of the dialog whether or not a file is chosen.
            using (OpenFileDialog choofdlog = new OpenFileDialog())
            {
                choofdlog.Filter = "Microsoft Office Excel File |*.xls;*.xlsx";  
                choofdlog.InitialDirectory = "C:\\";
                if (choofdlog.ShowDialog() == DialogResult.OK)
                {
                    this.fileTextBox.Text = choofdlog.FileName;
                    this.sheetComboBox.Items.Clear();
                    ErrorObject eo = this.LoadSheets();
                    if (eo.isError)
                    {
                        MessageBox.Show(eo.errorText);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds both the combo items and dataTables. Every name from GetTables is listed, but
        /// only sheets that ReadTable returns with columns are cached, so a listed sheet can still
        /// fail validation. If no names come back, Items[0] throws and the catch reports it as an
        /// open failure.
        /// </summary>
        private ErrorObject LoadSheets() {
            ErrorObject eo = new ErrorObject();
            eo.setError(false, "");
            if (this.fileTextBox.Text == "" || !File.Exists(this.fileTextBox.Text))
            {
                eo.setError(true, "Excel file not found");
            }
            else
            {
                // The wait cursor is set back to the default after the try/catch, whether the load
                // succeeds or fails.
                Cursor.Current = Cursors.WaitCursor;
                this.sheetComboBox.Items.Clear();
                dataTables = new List<ExcelTable>();
                try {
                    this.ExcelFileExecuter = new ExcelFileDatabase(this.fileTextBox.Text, this.firstRowColumnNamesCheckBox.Checked);
                    this.ExcelFileExecuter.IsFirstRowHeader = this.firstRowColumnNamesCheckBox.Checked;
                    List<string> sheetNames = this.ExcelFileExecuter.GetTables(true);
                    foreach (string sn in sheetNames)
                    {
                        ErpTable rTable = this.ExcelFileExecuter.ReadTable(sn, true);
                        if (rTable != null && rTable.Columns.Count > 0)
                        {
                            ExcelTable excelTable = new ExcelTable(rTable);
                            excelTable.SheetName = sn;
                            excelTable.FileName = this.fileTextBox.Text;
                            dataTables.Add(excelTable);
                        }
                    }
                    this.sheetComboBox.Items.AddRange(sheetNames.ToArray());
                    // The first sheet becomes the default, and its preview is loaded straight
                    // away.
                    this.sheetComboBox.Text = this.sheetComboBox.Items[0].ToString();
                    this.LoadPreview();
                }
                catch (Exception ex){
                    eo.setError(true, "Unable to open Excel file:\n\n " + ex.Message);
                }
                Cursor.Current = Cursors.Default;
            }
            return eo;
        }
        /// <summary>
        /// Compares table.Name after trimming and lowercasing both sides, so "Sales " matches
        /// "sales". It returns null when nothing matches.
        /// </summary>
        private ExcelTable GetSheetTable(string TableName) {
            //try to find a data sheet from the already known columns
            ExcelTable returnTable = null;
            foreach (ExcelTable table in this.dataTables)
            {
                if (table.Name.ToLower().Trim() == TableName.ToLower().Trim())
                {
                    returnTable = table; //found table
                    break;
                }
            }
            return returnTable;
        }
        /// <summary>
        /// A new header setting changes the column names, so every sheet is reread. The previously
        /// shown sheet is then restored by its exact text, and the selection is cleared if that
        /// sheet is gone.
        /// </summary>
        private void firstRowColumnNamesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            String selectedText = this.sheetComboBox.Text;
            this.LoadSheets();
            if (this.sheetComboBox.SelectedIndex != -1)
            {
                this.LoadPreview();
            }
            int index = this.sheetComboBox.FindStringExact(selectedText);
            // Changing the index raises SelectedIndexChanged, which refreshes the preview for the
            // restored sheet.
            this.sheetComboBox.SelectedIndex = index;
        }
        private void sheetComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadPreview();
        }
        /// <summary>
        /// Binds the grid to the executer's preview of the cached sheet. If the sheet is unknown or
        /// has no columns, the grid is unbound instead.
        /// </summary>
        private void LoadPreview()
        {
            
            DataTable previewTable;
            ExcelTable table = this.GetSheetTable(this.sheetComboBox.Text);
            if (table != null && table.Columns.Count > 0)
            {
                previewTable = this.ExcelFileExecuter.PreviewTable(table.Name, null);
                this.DataGridViewPreview.DataSource = previewTable;
            }
            else
            {
                previewTable = null;
                this.DataGridViewPreview.DataSource = null;
            }
        }
        /// <summary>
        /// Does the same lookup and preview call as LoadPreview but returns the table instead of
        /// binding it. It returns null when the sheet is not cached or has no columns.
        /// </summary>
        private DataTable GetSelectedDataTable() {
            DataTable previewTable = null;
            ExcelTable table = this.GetSheetTable(this.sheetComboBox.Text);
            if (table != null && table.Columns.Count > 0)
            {
                previewTable = this.ExcelFileExecuter.PreviewTable(table.Name, null);
            }
            return previewTable;
        }
        #endregion
    }
}
