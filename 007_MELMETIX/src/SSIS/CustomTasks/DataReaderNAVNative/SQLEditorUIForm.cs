/*
 * A dialog edits three settings of an SSIS data flow component: its SQL command, the variables
 * bound to each '?' in that command, and an ADO.NET ODBC connection manager. The constructor loads
 * the stored settings from the component metadata. Typing in the command box keeps one grid row
 * per '?'. CreateSQLCommand puts variable values into the text, and RunQuery runs the result
 * against the selected manager to validate, preview or rebuild output columns. OK validates,
 * writes the properties through a design-time instance, sets the runtime connection and rebuilds
 * the output columns; a failed rebuild keeps the dialog open.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Data.Odbc;
using System.Diagnostics;

namespace MELMETIX.SSIS.CustomTasks.DataReaderNAVNative
{

    public class SQLEditorUIForm : System.Windows.Forms.Form
    {

        /// <summary>
        /// Helper built from the same connections and variables; used for variable lookup, value
        /// formatting, text replacement and output column rebuilding.
        /// </summary>
        private DataReaderData readerData;
        private Connections connections;
        private Variables variables;
        private IDTSComponentMetaData100 metaData;
        /// <summary>
        /// Created lazily on the first successful OK and reused on later clicks.
        /// </summary>
        private CManagedComponentWrapper designTimeInstance;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Every occurrence of this character counts as a parameter, wherever it appears in the
        /// text, because counting is a plain character scan.
        /// </summary>
        const char paramChar = '?';
        private System.Windows.Forms.Label LabelSqlCommand;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ButtonHelp;
        private System.Windows.Forms.Button ButtonOK;
        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Button ButtonPreview;
        private System.Windows.Forms.DataGridView DataGridViewPreview;
        private System.Windows.Forms.Label LabelPreview;
        public System.Windows.Forms.TextBox TextBoxSqlCommand;
        private System.Windows.Forms.Label labelConnectionManager;
        private System.Windows.Forms.ComboBox comboBoxConnectionMgr;
        private System.Windows.Forms.TextBox textBoxExplanation;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBoxExplanationText;
        private System.Windows.Forms.DataGridView grdParameters;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmParameter;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmVariable;
        public System.Windows.Forms.TextBox TextBoxPreviewSqlCommand;
        private System.Windows.Forms.Label LabelPreviewSqlCommand;

        /// <summary>
        /// Selects which of RunQuery's three branches runs the command.
        /// </summary>
        private enum SQLQueryType
        {
            Validate = 0,
            Preview = 1,
            Reinitialize = 2
        }

        #region Constructor

        public SQLEditorUIForm(Connections cons, Variables vars, IDTSComponentMetaData100 md)
        {

            variables = vars;
            connections = cons;
            metaData = md; 
            readerData = new DataReaderData(connections, variables);

            InitializeComponent();


            //Get currently configured connection manager, if possible
            string selectedCxnMgrID = "";
            // Assumes the component metadata has a runtime connection at index 0.
            if (metaData.RuntimeConnectionCollection[0] != null)
            {
                IDTSRuntimeConnection100 componentRuntimeCxn = metaData.RuntimeConnectionCollection[0];
                if (componentRuntimeCxn != null)
                {

                    // An empty or unknown manager ID leaves nothing preselected, so ValidateForm
                    // reports a missing connection manager until the user picks one.
                    if ((componentRuntimeCxn.ConnectionManagerID.Length > 0) && (cons.Contains(componentRuntimeCxn.ConnectionManagerID)))
                    {
                        selectedCxnMgrID = cons[componentRuntimeCxn.ConnectionManagerID].ID;
                    }
                }
            }

            //list all compatible connection managers
            comboBoxConnectionMgr.DisplayMember = "Name";
            foreach (ConnectionManager thisCxn in cons)
            {
                // StartsWith is case-sensitive while the ODBCCONNECTION test ignores case;
                // RunQuery casts what these managers return to OdbcConnection.
                if (thisCxn.CreationName.StartsWith("ADO.NET") && thisCxn.CreationName.ToUpper().Contains("ODBCCONNECTION"))
                {
                    comboBoxConnectionMgr.Items.Add(thisCxn);
                    // IDs are compared ignoring case.
                    if (String.Compare(thisCxn.ID, selectedCxnMgrID, true) == 0)
                    {
                        comboBoxConnectionMgr.SelectedItem = thisCxn;
                    }
                }
            }

            // Setting Text raises TextChanged, which adds one grid row per '?', so the rows exist
            // before the next line fills them by position.
            TextBoxSqlCommand.Text = metaData.CustomPropertyCollection["SqlCommand"].Value.ToString();
            SetParameterMappingFromString(metaData.CustomPropertyCollection["ParameterMapping"].Value.ToString());
        }

        #endregion

        #region Event Handlers for Form

        /// <summary>
        /// Validation already runs the query schema-only, so Preview reaches the database twice.
        /// The command box is then shrunk to sit above the preview label: 315 - 193 - 6 = 116
        /// pixels with the designer layout.
        /// </summary>
        private void ButtonPreview_Click(System.Object sender, System.EventArgs e)
        {

            ErrorObject error = ValidateForm();
            if (!error.isError)
            {
                string SQL = CreateSQLCommand(TextBoxSqlCommand.Text);

                TextBoxPreviewSqlCommand.Text = SQL;
                TextBoxSqlCommand.Height = LabelPreviewSqlCommand.Top - TextBoxSqlCommand.Top - 6;

                error = RunQuery(SQL, SQLQueryType.Preview);
            }

            if (error.isError)
            {
                MessageBox.Show(error.errorText);
            }
        }

        /// <summary>
        /// Acquires a connection from the selected manager, runs the command in the requested mode
        /// and turns any exception during execution into an ErrorObject. Exceptions from
        /// AcquireConnection occur before the try block and reach the caller. Callers check first
        /// that a manager is selected.
        /// </summary>
        private ErrorObject RunQuery(string SQL, SQLQueryType queryType)
        {

            ErrorObject error = new ErrorObject();
            error.setError(false, null);

            //Process SQL Command
            ConnectionManager cxn = (ConnectionManager)comboBoxConnectionMgr.SelectedItem;
            OdbcConnection conn = (OdbcConnection)cxn.AcquireConnection(null);

            OdbcCommand cmd = new OdbcCommand();
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = SQL;

            if (!error.isError)
            {
                try
                {
                    if (queryType == SQLQueryType.Preview)
                    {
                        //Used to return preview recordset for evaluation
                        this.Cursor = Cursors.WaitCursor;
                        OdbcDataReader dr = cmd.ExecuteReader();
                        int PreviewCounter = 0;

                        DataGridViewPreview.Rows.Clear();
                        // The preview grid's columns are rebuilt on each preview to match the
                        // reader's field count, with headers taken from the field names.
                        DataGridViewPreview.ColumnCount = dr.FieldCount;

                        int i = 0;
                        for (i = 0; i < dr.FieldCount; i++)
                        {
                            DataGridViewPreview.Columns[i].HeaderText = dr.GetName(i).ToString();
                            DataGridViewPreview.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                        }

                        // Read is evaluated before the counter test, so after 100 shown rows one
                        // more row is read and then dropped when 100 < 100 fails.
                        while (dr.Read() && PreviewCounter < 100)
                        {

                            int rowInd = DataGridViewPreview.Rows.Add();
                            for (i = 0; i < dr.FieldCount; i++)
                            {

                                object val = null;

                                // NULL values show as empty text, and so does any value whose
                                // retrieval or conversion throws, so one bad column does not end
                                // the preview.
                                try
                                {
                                    val = dr.GetValue(i);
                                    if (val == DBNull.Value)
                                    {
                                        DataGridViewPreview.Rows[rowInd].Cells[i].Value = "";
                                    }
                                    else
                                    {
                                        DataGridViewPreview.Rows[rowInd].Cells[i].Value = val.ToString();
                                    }
                                }
                                catch
                                {
                                    DataGridViewPreview.Rows[rowInd].Cells[i].Value = "";
                                }

                            }

                            PreviewCounter += 1;
                        }
                        dr.Close();

                        this.Cursor = Cursors.Default;

                    }
                    else if (queryType == SQLQueryType.Validate)
                    {
                        //Used to validate query
                        cmd.ExecuteReader(System.Data.CommandBehavior.SchemaOnly).Close();
                    }
                    else
                    {
                        //Used to reinitialize metadata based on the contents of the data source
                        readerData.CreateColumnsFromDataTable(metaData.OutputCollection[0], cmd);
                    }
                }
                catch (Exception ex)
                {

                    // The same prefix is used for all three modes, including the Reinitialize run
                    // started by OK.
                    error.setError(true, "Error in SQL Command. N/ODBC returned the following error:\r\n\r\n" + ex.Message);

                }
                finally
                {
                    // Runs on success and on failure, so the connection always goes back to its
                    // manager once execution was attempted.
                    cmd.Dispose();
                    cxn.ReleaseConnection((System.Object)conn);
                }
            }
            return error;
        }

        /// <summary>
        /// The properties and runtime connection are written before the output columns are rebuilt.
        /// If the rebuild fails, the written values stay in place and only the dialog closing is
        /// cancelled.
        /// </summary>
        private void ButtonOK_Click(System.Object sender, System.EventArgs e)
        {

            ErrorObject error = ValidateForm();

            if (!error.isError)
            {
                //All the properties stored inside the component are done so through 
                //the design time instance, not the metadata object that is passed in.
                if (designTimeInstance == null)
                {
                    designTimeInstance = metaData.Instantiate();
                }

                designTimeInstance.SetComponentProperty("SqlCommand", TextBoxSqlCommand.Text);
                // Uses the format that SetParameterMappingFromString parses back when the dialog
                // reopens.
                designTimeInstance.SetComponentProperty("ParameterMapping", GetParameterMappingString());

                //set the connection manager as a runtime connection before closing
                metaData.RuntimeConnectionCollection[0].ConnectionManagerID = ((ConnectionManager)(comboBoxConnectionMgr.SelectedItem)).ID;

                // A modal form closes only after this handler returns, so the reset to None below
                // can still keep it open.
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                MessageBox.Show(error.errorText);
            }

            if (!error.isError)
            {
                // The rebuild uses the same variable-substituted SQL that validation just ran.
                error = RunQuery(CreateSQLCommand(TextBoxSqlCommand.Text), SQLQueryType.Reinitialize);
                // Output columns that could not be rebuilt keep the dialog open.
                if (error.isError)
                {
                    DialogResult = System.Windows.Forms.DialogResult.None;
                    MessageBox.Show(error.errorText);
                }
            }

        }

        #endregion

        /// <summary>
        /// Counts '?' characters and adds or removes rows at the end to match. For example, "a=?
        /// AND b=?" with three rows removes the last row, and earlier rows keep their mappings. New
        /// rows show their zero-based index and list every variable, showing QualifiedName and
        /// storing ID.
        /// </summary>
        private void TextBoxSqlCommand_TextChanged(System.Object sender, System.EventArgs e)
        {

            int counter = 0;
            string testString = TextBoxSqlCommand.Text.ToString();
            for (var element = 0; element < testString.Length; element++)
            {
                if (testString[element] == paramChar)
                {
                    counter += 1;
                }
            }

            //find out how many parameters we have
            if (counter > grdParameters.RowCount)
            {
                while (counter > grdParameters.RowCount)
                {
                    int rowInd = grdParameters.Rows.Add();
                    grdParameters.Rows[rowInd].Cells[0].Value = rowInd.ToString();

                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grdParameters.Rows[rowInd].Cells[1];
                    cell.DisplayMember = "QualifiedName";
                    cell.ValueMember = "ID";

                    foreach (Variable thisVar in variables)
                    {
                        cell.Items.Add(thisVar);
                    }
                }
            }
            else if (counter < grdParameters.RowCount)
            {
                while (counter < grdParameters.RowCount)
                {
                    grdParameters.Rows.RemoveAt(grdParameters.RowCount - 1);
                }
            }

        }

        /// <summary>
        /// Writes one entry per row as "ParameterN",value;. For example, rows holding {id0} and
        /// {id1} give "Parameter0",{id0};"Parameter1",{id1}; with the quotes included. An empty
        /// grid gives an empty string. Each cell needs a non-null value, which ValidateForm checks
        /// before OK runs.
        /// </summary>
        private string GetParameterMappingString()
        {
            if (grdParameters.RowCount > 0)
            {
                string output = "";
                foreach (DataGridViewRow thisRow in grdParameters.Rows)
                {
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)thisRow.Cells[1];
                    output = output + "\"" + "Parameter" + thisRow.Index.ToString() + "\",";
                    output = output + cell.Value.ToString() + ";";
                }
                return output;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Replaces each '?' in turn, left to right, with the value string of the variable chosen
        /// in the matching grid row. The done counter is shared across all ReplaceFirst calls by
        /// reference. The grid is expected to hold at least as many rows as there are '?', which
        /// TextChanged maintains.
        /// </summary>
        private string CreateSQLCommand(string SQL)
        {

            int counter = 0;
            string testString = SQL;
            for (var element = 0; element < testString.Length; element++)
            {
                if (testString[element] == paramChar)
                {
                    counter += 1;
                }
            }

            Variable thisVar = null;
            int i = 0;
            int done = 0;
            for (i = 0; i < counter; i++)
            {
                DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grdParameters.Rows[i].Cells[1];
                thisVar = readerData.GetVariable(cell.Value.ToString());

                SQL = (readerData.ReplaceFirst(SQL, paramChar.ToString(), readerData.GetParameterValueString(thisVar), ref done));
            }

            return SQL;

        }

        /// <summary>
        /// The mapping is split on ';', and empty pieces are skipped, such as the one after the
        /// trailing ';'. Each remaining piece yields the text from its first '{' through its first
        /// '}'. That text is placed in the next grid row in order. IDs that match no variable leave
        /// their cell empty and produce one message after the loop.
        /// </summary>
        private void SetParameterMappingFromString(string parameterMapping)
        {

            string[] thisMapping = parameterMapping.Split(';');
            int rowInd = 0;
            bool varNotFound = false;
            foreach (string thisSplit in thisMapping)
            {
                if (thisSplit != "")
                {
                    //extract the variable guid
                    string varGuid = thisSplit.Substring(thisSplit.IndexOf('{'), thisSplit.IndexOf('}') - thisSplit.IndexOf('{') + 1);

                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grdParameters.Rows[rowInd].Cells[1];
                    if (readerData.VariableExists(varGuid))
                    {
                        cell.Value = varGuid;
                    }
                    else
                    {
                        varNotFound = true;
                    }

                    rowInd += 1;
                }

            }

            if (varNotFound)
            {
                MessageBox.Show("One or more variables assigned as parameters do not exist. Please reassign variables to all parameters.");
            }

        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a manager is selected, then every
        /// parameter cell has a value, then the substituted query runs schema-only. The database is
        /// contacted only after the local checks pass.
        /// </summary>
        private ErrorObject ValidateForm()
        {
            ErrorObject error = new ErrorObject();
            error.setError(false, null);

            if (comboBoxConnectionMgr.SelectedIndex == -1)
            {
                error.setError(true, "A connection manager has not been set. Please set the connection manager.");
            }

            if (!error.isError && grdParameters.RowCount > 0)
            {
                for (var i = 0; i < grdParameters.RowCount && !error.isError; i++)
                {
                    DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grdParameters.Rows[i].Cells[1];
                    if (cell.Value == null)
                    {
                        error.setError(true, "All parameters need to be assigned. Please assign variables to all parameters.");
                    }

                }

            }

            if (!error.isError)
            {
                error = RunQuery(CreateSQLCommand(TextBoxSqlCommand.Text), SQLQueryType.Validate);
            }

            return error;
        }

        private void grdParameters_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {

            //Required to ensure the combo box selection is committed right away
            if (grdParameters.IsCurrentCellDirty)
            {
                // Committing here raises CellValueChanged as soon as an item is picked, so the
                // name-to-ID swap happens immediately.
                grdParameters.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        // Mono's combo cell ignores DisplayMember and ValueMember: it lists and stores the shown
        // text. These three handlers show the QualifiedName and store the ID, as .NET does.
        private void grdParameters_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((ComboBox)e.Control).DisplayMember = "QualifiedName";
        }

        /// <summary>
        /// Changes only what is shown: a column-1 value that is a known variable ID displays as its
        /// QualifiedName, and anything else displays unchanged.
        /// </summary>
        private void grdParameters_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            Variable thisVar = e.ColumnIndex == 1 && e.Value != null ? readerData.GetVariable(e.Value.ToString()) : null;
            if (thisVar != null)
                e.Value = thisVar.QualifiedName;
        }

        /// <summary>
        /// A value equal to a variable's QualifiedName is replaced by that variable's ID. The
        /// assignment raises this event again, this time with the ID as the value.
        /// </summary>
        private void grdParameters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            foreach (Variable thisVar in variables)
                if (e.ColumnIndex == 1 && thisVar.QualifiedName.Equals(grdParameters.Rows[e.RowIndex].Cells[1].Value))
                    grdParameters.Rows[e.RowIndex].Cells[1].Value = thisVar.ID;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates, positions and wires every control. Cancel closes the dialog through its
        /// DialogResult without a handler. Equal minimum and maximum sizes fix the coordinates that
        /// ButtonPreview_Click uses to resize the command box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLEditorUIForm));
            this.clmParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmVariable = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.TextBoxSqlCommand = new System.Windows.Forms.TextBox();
            this.LabelSqlCommand = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ButtonHelp = new System.Windows.Forms.Button();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonPreview = new System.Windows.Forms.Button();
            this.DataGridViewPreview = new System.Windows.Forms.DataGridView();
            this.LabelPreview = new System.Windows.Forms.Label();
            this.labelConnectionManager = new System.Windows.Forms.Label();
            this.comboBoxConnectionMgr = new System.Windows.Forms.ComboBox();
            this.textBoxExplanation = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBoxExplanationText = new System.Windows.Forms.TextBox();
            this.grdParameters = new System.Windows.Forms.DataGridView();
            this.TextBoxPreviewSqlCommand = new System.Windows.Forms.TextBox();
            this.LabelPreviewSqlCommand = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdParameters)).BeginInit();
            this.SuspendLayout();
            // 
            // clmParameter
            // 
            this.clmParameter.HeaderText = "Parameter";
            this.clmParameter.Name = "clmParameter";
            this.clmParameter.ReadOnly = true;
            this.clmParameter.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmParameter.Width = 71;
            // 
            // clmVariable
            // 
            this.clmVariable.HeaderText = "Variable";
            this.clmVariable.Name = "clmVariable";
            this.clmVariable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmVariable.Width = 158;
            // 
            // TextBoxSqlCommand
            // 
            this.TextBoxSqlCommand.Location = new System.Drawing.Point(12, 193);
            this.TextBoxSqlCommand.Multiline = true;
            this.TextBoxSqlCommand.Name = "TextBoxSqlCommand";
            this.TextBoxSqlCommand.Size = new System.Drawing.Size(391, 182);
            this.TextBoxSqlCommand.TabIndex = 0;
            this.TextBoxSqlCommand.TextChanged += new System.EventHandler(this.TextBoxSqlCommand_TextChanged);
            // 
            // LabelSqlCommand
            // 
            this.LabelSqlCommand.AutoSize = true;
            this.LabelSqlCommand.Location = new System.Drawing.Point(9, 174);
            this.LabelSqlCommand.Margin = new System.Windows.Forms.Padding(3);
            this.LabelSqlCommand.Name = "LabelSqlCommand";
            this.LabelSqlCommand.Size = new System.Drawing.Size(78, 13);
            this.LabelSqlCommand.TabIndex = 1;
            this.LabelSqlCommand.Text = "SQL Command";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(412, 174);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Parameter List";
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
            // 
            // ButtonPreview
            // 
            this.ButtonPreview.CausesValidation = false;
            this.ButtonPreview.Location = new System.Drawing.Point(12, 381);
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
            this.DataGridViewPreview.Location = new System.Drawing.Point(12, 449);
            this.DataGridViewPreview.MultiSelect = false;
            this.DataGridViewPreview.Name = "DataGridViewPreview";
            this.DataGridViewPreview.ReadOnly = true;
            this.DataGridViewPreview.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DataGridViewPreview.ShowCellToolTips = false;
            this.DataGridViewPreview.ShowEditingIcon = false;
            this.DataGridViewPreview.Size = new System.Drawing.Size(635, 117);
            this.DataGridViewPreview.TabIndex = 8;
            // 
            // LabelPreview
            // 
            this.LabelPreview.AutoSize = true;
            this.LabelPreview.Location = new System.Drawing.Point(9, 430);
            this.LabelPreview.Margin = new System.Windows.Forms.Padding(3);
            this.LabelPreview.Name = "LabelPreview";
            this.LabelPreview.Size = new System.Drawing.Size(223, 13);
            this.LabelPreview.TabIndex = 9;
            this.LabelPreview.Text = "Preview query results (up to the first 100 rows)";
            // 
            // labelConnectionManager
            // 
            this.labelConnectionManager.AutoSize = true;
            this.labelConnectionManager.Location = new System.Drawing.Point(9, 119);
            this.labelConnectionManager.Margin = new System.Windows.Forms.Padding(3);
            this.labelConnectionManager.Name = "labelConnectionManager";
            this.labelConnectionManager.Size = new System.Drawing.Size(157, 13);
            this.labelConnectionManager.TabIndex = 10;
            this.labelConnectionManager.Text = "ADO.NET Connection Manager";
            // 
            // comboBoxConnectionMgr
            // 
            this.comboBoxConnectionMgr.FormattingEnabled = true;
            this.comboBoxConnectionMgr.Location = new System.Drawing.Point(12, 138);
            this.comboBoxConnectionMgr.Name = "comboBoxConnectionMgr";
            this.comboBoxConnectionMgr.Size = new System.Drawing.Size(634, 21);
            this.comboBoxConnectionMgr.TabIndex = 11;
            // 
            // textBoxExplanation
            // 
            this.textBoxExplanation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanation.Location = new System.Drawing.Point(102, 12);
            this.textBoxExplanation.Multiline = true;
            this.textBoxExplanation.Name = "textBoxExplanation";
            this.textBoxExplanation.ReadOnly = true;
            this.textBoxExplanation.Size = new System.Drawing.Size(518, 20);
            this.textBoxExplanation.TabIndex = 13;
            this.textBoxExplanation.TabStop = false;
            this.textBoxExplanation.Text = "Configure the properties used by a data flow to obtain data from an ADO.NET for O" +
    "DBC provider.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Image = global::MELMETIX.SSIS.CustomTasks.DataReaderNAVNative.Properties.Resources.SSIS64;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            // 
            // textBoxExplanationText
            // 
            this.textBoxExplanationText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxExplanationText.Location = new System.Drawing.Point(102, 38);
            this.textBoxExplanationText.Multiline = true;
            this.textBoxExplanationText.Name = "textBoxExplanationText";
            this.textBoxExplanationText.ReadOnly = true;
            this.textBoxExplanationText.Size = new System.Drawing.Size(518, 51);
            this.textBoxExplanationText.TabIndex = 15;
            this.textBoxExplanationText.TabStop = false;
            this.textBoxExplanationText.Text = resources.GetString("textBoxExplanationText.Text");
            // 
            // grdParameters
            // 
            this.grdParameters.AllowUserToAddRows = false;
            this.grdParameters.AllowUserToDeleteRows = false;
            this.grdParameters.AllowUserToResizeColumns = false;
            this.grdParameters.AllowUserToResizeRows = false;
            this.grdParameters.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grdParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grdParameters.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.grdParameters.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.grdParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grdParameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmParameter,
            this.clmVariable});
            this.grdParameters.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grdParameters.Location = new System.Drawing.Point(415, 193);
            this.grdParameters.Name = "grdParameters";
            this.grdParameters.RowHeadersVisible = false;
            this.grdParameters.Size = new System.Drawing.Size(231, 182);
            this.grdParameters.TabIndex = 16;
            this.grdParameters.CurrentCellDirtyStateChanged += new System.EventHandler(this.grdParameters_CurrentCellDirtyStateChanged);
            this.grdParameters.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.grdParameters_EditingControlShowing);
            this.grdParameters.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grdParameters_CellFormatting);
            this.grdParameters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdParameters_CellValueChanged);
            // 
            // TextBoxPreviewSqlCommand
            // 
            this.TextBoxPreviewSqlCommand.Location = new System.Drawing.Point(12, 334);
            this.TextBoxPreviewSqlCommand.Multiline = true;
            this.TextBoxPreviewSqlCommand.Name = "TextBoxPreviewSqlCommand";
            this.TextBoxPreviewSqlCommand.ReadOnly = true;
            this.TextBoxPreviewSqlCommand.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TextBoxPreviewSqlCommand.Size = new System.Drawing.Size(391, 41);
            this.TextBoxPreviewSqlCommand.TabIndex = 17;
            // 
            // LabelPreviewSqlCommand
            // 
            this.LabelPreviewSqlCommand.AutoSize = true;
            this.LabelPreviewSqlCommand.Location = new System.Drawing.Point(12, 315);
            this.LabelPreviewSqlCommand.Margin = new System.Windows.Forms.Padding(3);
            this.LabelPreviewSqlCommand.Name = "LabelPreviewSqlCommand";
            this.LabelPreviewSqlCommand.Size = new System.Drawing.Size(156, 13);
            this.LabelPreviewSqlCommand.TabIndex = 18;
            this.LabelPreviewSqlCommand.Text = "Current Preview SQL Command";
            // 
            // SQLEditorUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(658, 622);
            this.Controls.Add(this.grdParameters);
            this.Controls.Add(this.textBoxExplanationText);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxExplanation);
            this.Controls.Add(this.comboBoxConnectionMgr);
            this.Controls.Add(this.labelConnectionManager);
            this.Controls.Add(this.LabelPreview);
            this.Controls.Add(this.DataGridViewPreview);
            this.Controls.Add(this.ButtonPreview);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.ButtonHelp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LabelSqlCommand);
            this.Controls.Add(this.TextBoxSqlCommand);
            this.Controls.Add(this.LabelPreviewSqlCommand);
            this.Controls.Add(this.TextBoxPreviewSqlCommand);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(674, 660);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(674, 660);
            this.Name = "SQLEditorUIForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DataReader Source for Microsoft Dynamics NAV Native - SQL Command and Parameters";
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdParameters)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }

}
