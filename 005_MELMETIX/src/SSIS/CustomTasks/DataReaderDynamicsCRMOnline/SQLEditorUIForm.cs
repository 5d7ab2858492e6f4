/*
 * Drives a modal editor that configures a pipeline data-reader component against a CRM service.
 * The constructor lists connection managers of the CRM type and, when the component already names
 * one, loads its entities and restores the saved entity, attributes, batch size and criteria from
 * the component's custom properties, in that order. Loading entities acquires a CRMLib service
 * from the selected manager; choosing an entity fills the attribute tree, whose node Tags hold the
 * attribute objects that querying, validating and saving read back. OK validates, writes the
 * properties through a design-time instance, releases the connection and rebuilds the output
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    public partial class SQLEditorUIForm : Form
    {
        private const char paramChar = '?';
        /// <summary>
        /// Selects what RunQuery does once its filter is built: Preview fills the preview grid with
        /// up to 100 rows, Validate fetches a single row so the service can reject bad input, and
        /// Reinitialize rebuilds the first output's columns from the checked attributes without
        /// fetching data.
        /// </summary>
        enum SQLQueryType { Validate, Preview, Reinitialize}

        /// <summary>
        /// Service acquired from the chosen connection manager; ReadEntities sets it on every load,
        /// ReadAttributes and RunQuery set it only while it is still null, and all queries share
        /// it.
        /// </summary>
        CRMLib.ICRMService service;
        /// <summary>
        /// Connection manager last read from the combo box; CloseApp releases its connection, and
        /// it stays null until a load, attribute read or query has run.
        /// </summary>
        ConnectionManager manager;
        /// <summary>
        /// Helper built over the package connections and variables; it parses the saved attribute
        /// and criteria strings, looks up attribute metadata by logical name and creates output
        /// columns.
        /// </summary>
        DataReaderData readerData;
        Connections connections;
        Variables variables;
        /// <summary>
        /// Attributes of the currently selected entity, replaced on each successful ReadAttributes
        /// call; it feeds the attribute tree, the data source of every criteria attribute cell, and
        /// the logical-name lookups in SetCriteria, ValidateForm and ButtonOK_Click.
        /// </summary>
        CRMLib.ICRMAttribute[] attributeArray;
        private IDTSComponentMetaData100 metaData;
        /// <summary>
        /// Design-time wrapper created on the first OK and reused if OK runs again on the same
        /// form.
        /// </summary>
        private CManagedComponentWrapper designTimeInstance;
        


        #region Constructor, Destructor and Windows Form designer generated code

        // constructor -- accepts the connections, the variables and the component metadata
        public SQLEditorUIForm(Connections cons, Variables vars,IDTSComponentMetaData100 md)
        {
            //initialize form
            variables = vars;
            connections = cons;
            metaData = md;
            // The reader helper exists before InitializeComponent, so it is ready when the restore
            // steps below parse the saved properties.
            readerData = new DataReaderData(connections, variables);
            InitializeComponent();

            //see if there already is a connection manager selected, and keep track
            string selectedConId = "";
            // Only the first runtime connection is considered; its manager ID is kept only when it
            // is non-empty and still present in the package's connections, otherwise selectedConId
            // stays empty and no manager is preselected.
            if (metaData.RuntimeConnectionCollection[0]!= null)
            {
                IDTSRuntimeConnection100 rCon = metaData.RuntimeConnectionCollection[0];
                if (rCon != null && rCon.ConnectionManagerID.Length > 0 && cons.Contains(rCon.ConnectionManagerID))
                {
                    selectedConId = cons[rCon.ConnectionManagerID].ID;
                }
            }
         

            //read all connection managers
            comboBoxConnectionManager2.DisplayMember = "Name";
            // Only managers whose creation name, upper-cased, equals the fixed type string are
            // listed; the ID comparison ignores case, so the saved manager is selected as soon as
            // it is added.
            foreach (ConnectionManager connection in cons)
            {
                if (connection.CreationName.ToUpper()== "MELMETIX - DYNAMICS CRM ONLINE")
                {
                    comboBoxConnectionManager2.Items.Add(connection);
                    if (string.Compare(connection.ID, selectedConId, true) == 0)
                    {
                        comboBoxConnectionManager2.SelectedItem = connection;
                    }
                }
            }

            //get list of entities
            if (comboBoxConnectionManager2.SelectedIndex != -1)
            {
                // Restoring runs only when a manager was preselected; entities must be loaded
                // first because SetEntity searches the entity combo's items.
                ErrorObject err = ReadEntities();
                if (!err.isError)
                {
                    //get existing properties
                    string selectedEntity = metaData.CustomPropertyCollection["Entity"].Value.ToString();
                    // The four custom property values are read as strings; an empty string in any
                    // of them means that part is not restored.
                    string selectedAttribs = metaData.CustomPropertyCollection["Attributes"].Value.ToString();
                    string rowsPerBatch = metaData.CustomPropertyCollection["BatchSize"].Value.ToString();
                    string selectedCriteria = metaData.CustomPropertyCollection["Criteria"].Value.ToString();

                    //restore batch size
                    if (rowsPerBatch != "")
                    {
                        // A saved batch size overrides the designer default of 1000; an empty
                        // value keeps that default.
                        textBoxBatchSize.Text = rowsPerBatch;
                    }

                    //populate entity
                    if (selectedEntity != string.Empty)
                    {
                        // Selecting the entity raises SelectedIndexChanged, which runs
                        // ReadAttributes, so the attribute tree and attributeArray are filled
                        // before attributes and criteria are restored below.
                        err = SetEntity(selectedEntity);
                    }

                    //populate attributes
                    if (!err.isError && selectedAttribs != string.Empty)
                    {
                        // Saved attributes arrive as a list of logical names; names that are
                        // missing are reported, while the ones found stay checked.
                        err = SetAttributes(readerData.GetAttributesFromList(selectedAttribs));
                    }

                    //populate filter
                    if (!err.isError)
                    {
                        if (selectedCriteria!= string.Empty)
                        {
                            // Criteria are restored only when the entity and attribute steps ended
                            // without error, because SetCriteria looks attributes up in
                            // attributeArray.
                            err = SetCriteria(readerData.getFilterFromList(selectedCriteria));
                        }
                    }
                    else
                    {
                        MessageBox.Show(err.errorText);
                    }

                    //error handling
                    if (err.isError)
                    {                        
                        // Shows the error left by the last restore step that ran; the form still
                        // opens with whatever was restored.
                        MessageBox.Show(err.errorText);
                    }
                }
                else
                {
                    // When entities cannot be loaded nothing else is restored and the form opens
                    // with only the manager selected.
                    MessageBox.Show(err.errorText);
                }

            }
        }
        #endregion Constructor, Destructor and Windows Form designer generated code

        #region Control events


        /// <summary>
        /// Runs a preview only after ValidateForm passes, so the query has a manager, an entity, at
        /// least one checked attribute, complete criteria rows and a positive batch size; the first
        /// error from either step is shown in a message box.
        /// </summary>
        private void ButtonPreview_Click(object sender, EventArgs e)
        {
            //validate and show preview
            ErrorObject err = new ErrorObject();
            err.setError(false, null);
            err = ValidateForm();
            if (!err.isError)
            {
                err = RunQuery(SQLQueryType.Preview);
            }
            if (err.isError)
            {
                MessageBox.Show(err.errorText);
            }
        }

        /// <summary>
        /// Loads the entity list for the selected manager and reports failure through the returned
        /// ErrorObject instead of throwing; an empty entity array counts as an error and leaves the
        /// combo unchanged.
        /// </summary>
        private ErrorObject ReadEntities()
        {
            // The wait cursor is reset at the end on every path, since exceptions are caught
            // inside.
            this.Cursor = Cursors.WaitCursor;
            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);

            try
            {
                // With no manager selected the cast gives null, so the next call throws and the
                // catch reports it as an entity read error.
                manager = (ConnectionManager)comboBoxConnectionManager2.SelectedItem;
                // Each connect acquires the service of the connection manager selected now; the
                // other methods reuse it.
                service = (CRMLib.ICRMService)manager.AcquireConnection(null);

                CRMLib.ICRMEntity[] entities = service.GetAllEntities();
                if (entities.Length > 0)
                {
                    // Once the entities are bound, the new list replaces them.
                    if (comboBoxEntity.DataSource == null)
                    {
                        // Items cannot be changed while the combo is data-bound, so this clear
                        // runs only before the first binding; later loads simply replace
                        // DataSource.
                        comboBoxEntity.Items.Clear();
                    }
                    comboBoxEntity.DataSource = entities;
                    // Entities are shown by Name, while LogicalName is what SetEntity matches and
                    // what is saved and queried.
                    comboBoxEntity.DisplayMember = "Name";
                    comboBoxEntity.ValueMember = "LogicalName";
                }
                else
                {
                    errObj.setError(true, "No Entities found.");
                }
            }
            catch (Exception ex)
            {
                errObj.setError(true, "Error reading list of Entities. The following error was returned:\r\n\r\n" + ex.Message);
            }

            this.Cursor = Cursors.Default;
            return errObj;
        }

        /// <summary>
        /// Selects the entity whose logical name matches exactly, case included, by scanning the
        /// bound items; the first match wins and selecting it triggers the attribute reload, while
        /// no match leaves the selection as it was and returns an error.
        /// </summary>
        private ErrorObject SetEntity(string logicalName)
        {
            this.Cursor = Cursors.WaitCursor;
            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);

            bool entityFound = false;
            foreach (CRMLib.ICRMEntity entity in comboBoxEntity.Items)
            {
                if (entity.LogicalName == logicalName)
                {
                    entityFound = true;
                    comboBoxEntity.SelectedItem = entity;
                    break;
                }
            }
            if (!entityFound)
            {
                errObj.setError(true, "Entity not found.");
            }

            this.Cursor = Cursors.Default;
            return errObj;
        }

        /// <summary>
        /// Appends one grid row per saved condition whose attribute exists in attributeArray, so
        /// ReadAttributes must have run for the entity first; conditions whose attribute is not
        /// found are skipped and listed in the returned error.
        /// </summary>
        private ErrorObject SetCriteria(CRMLib.IFilter filter)
        {
            this.Cursor = Cursors.WaitCursor;
            List<string> attrNotFound = new List<string>();
            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);

            foreach (CRMLib.ICondition con in filter.Conditions)
            {
                // Lookup is by logical name among the current entity's attributes; a null result
                // is handled as a missing attribute.
                CRMLib.ICRMAttribute attrib = readerData.GetAttributeMetadata(attributeArray, con.ColumnLogicalName);
                if (attrib!=null)
                {
                    int rowId = grdCriteria.Rows.Add();
                    // Each attribute cell gets the whole attribute array as its own data source,
                    // showing Name and storing LogicalName, the same setup buttonAddCriteria_Click
                    // uses.
                    DataGridViewComboBoxCell attribBox = (DataGridViewComboBoxCell)grdCriteria.Rows[rowId].Cells[0];
                    attribBox.DisplayMember = "Name";
                    attribBox.ValueMember = "LogicalName";
                    attribBox.DataSource = attributeArray;
                    attribBox.Value = attrib.LogicalName;

                    attribBox = (DataGridViewComboBoxCell)grdCriteria.Rows[rowId].Cells[1];
                    attribBox.DisplayMember = "OperatorName";
                    attribBox.ValueMember = "OperatorValue";
                    // Equality is the only operator offered, shown as = and stored as eq, so every
                    // restored row's operator cell holds eq.
                    OperatorItem operItem = new OperatorItem("=", "eq");
                    attribBox.Items.Add(operItem);
                    attribBox.Value = operItem.OperatorValue;

                    DataGridViewTextBoxCell valueBox = (DataGridViewTextBoxCell)grdCriteria.Rows[rowId].Cells[2];
                    if (attrib.DataType.GetDataType() == typeof(DateTime))
                    {
                        // Date values are saved in the sortable 's' pattern (yyyy-MM-ddTHH:mm:ss)
                        // and parsed exactly with it, then shown in the current culture's default
                        // format, the text ButtonOK_Click converts back on save.
                        DateTime dtime = DateTime.ParseExact(con.ColumnValue, "s", null);
                        valueBox.Value = dtime.ToString();
                    }
                    else
                    {
                        valueBox.Value = con.ColumnValue;
                    }
                }
                else
                {
                    attrNotFound.Add(con.ColumnLogicalName);
                }
            }

            if (attrNotFound.Count > 0)
            {
                // The message lists each missing name on its own line; the caller shows it, and
                // the grid keeps the rows that were found.
                string text = "The following expected criteria Attributes were not found:\r\n\r\n";
                foreach (string name in attrNotFound)
                {
                    text += name;
                    text += "\r\n";
                }
                text += "\r\nClick OK to update the metadata columns accordingly.";
                errObj.setError(true, text);
            }

            this.Cursor = Cursors.Default;
            return errObj;
        }

        /// <summary>
        /// Checks the tree node of each saved logical name by scanning the root nodes, so n names
        /// against m nodes take up to n×m comparisons; matching is case-sensitive, only the first
        /// matching node is checked, and a duplicate name just checks the same node again.
        /// </summary>
        private ErrorObject SetAttributes(List<string> attribList)
        {
            this.Cursor = Cursors.WaitCursor;
            List<string> attrNotFound = new List<string>();
            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);


            foreach (string attribName in attribList)
            {
                bool found = false;
                foreach (TreeNode node in treeViewAttributes.Nodes)
                {
                    CRMLib.ICRMAttribute attrib = (CRMLib.ICRMAttribute)node.Tag;
                    if (attribName == attrib.LogicalName)
                    {
                        found = true;
                        node.Checked = true;
                        break;
                    }
                }
                if (!found)
                {
                    attrNotFound.Add(attribName);
                }
            }

            if (attrNotFound.Count > 0)
            {
                string text = "The following expected Attributes were not found:\r\n\r\n";
                foreach (string name in attrNotFound)
                {
                    text += name;
                    text += "\r\n";
                }
                text += "\r\nClick OK to update the metadata and output columns accordingly.";
                errObj.setError(true, text);
            }

            this.Cursor = Cursors.Default;
            return errObj;
        }

        /// <summary>
        /// Fetches all attributes of the given entity and rebuilds the tree with one unchecked root
        /// node per attribute, storing the attribute object in the node's Tag for later reads.
        /// </summary>
        private ErrorObject ReadAttributes(CRMLib.ICRMEntity entity)
        {
            this.Cursor = Cursors.WaitCursor;
            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);

            manager = (ConnectionManager)comboBoxConnectionManager2.SelectedItem;
            // Unlike the fetch below, acquiring the service here sits outside the try, so an
            // exception from it reaches the caller instead of the ErrorObject.
            if (service == null)
            {
                service = (CRMLib.ICRMService)manager.AcquireConnection(null);
            }

            try
            {
                attributeArray = service.GetAllAttributes(entity);
                // The tree is cleared only after the fetch returns, so an exception keeps the
                // previous nodes and array, while an entity with no attributes leaves an empty
                // tree and returns an error.
                treeViewAttributes.Nodes.Clear();
                if (attributeArray.Length > 0)
                {
                    foreach (CRMLib.ICRMAttribute attrib in attributeArray)
                    {
                        TreeNode node = new TreeNode();
                        node.Text=attrib.Name;
                        node.Tag = attrib;
                        treeViewAttributes.Nodes.Add(node);
                    }
                }
                else
                {
                    errObj.setError(true, "No attributes found for the selected Entity.");
                }
            }
            catch (Exception ex)
            {
                errObj.setError(true, "Error reading list of Attribues. The following error was returned:\r\n\r\n" + ex.Message);
            }

            this.Cursor = Cursors.Default;
            return errObj;
        }

        /// <summary>
        /// Builds the checked attribute list and an And filter from the criteria grid, then
        /// previews rows, fetches one row, or recreates output columns depending on queryType;
        /// service and column errors come back in the ErrorObject.
        /// </summary>
        private ErrorObject RunQuery(SQLQueryType queryType)
        {
            this.Cursor = Cursors.WaitCursor;

            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);

            manager = (ConnectionManager)comboBoxConnectionManager2.SelectedItem;
            if (service == null)
            {
                service = (CRMLib.ICRMService)manager.AcquireConnection(null);
            }

            List<string> attribList = new List<string>();
            List<CRMLib.ICRMAttribute> attribMetaList = new List<CRMLib.ICRMAttribute>();
            CRMLib.ICRMAttribute attrib = null;
            // The tree order of checked nodes sets the order of attribList, and the preview
            // columns below are laid out in that same order.
            foreach (TreeNode node in treeViewAttributes.Nodes)
            {
                if (node.Checked)
                {
                    attrib = (CRMLib.ICRMAttribute)node.Tag;
                    attribList.Add(attrib.LogicalName);
                    attribMetaList.Add(attrib);

                }
            }


            //read filters
            CRMLib.IFilter filter = null;
            // With no criteria rows the filter stays null and is passed as such; otherwise each
            // row becomes one equality condition and all are joined by And, so rows A=1 and B=x
            // give A eq 1 and B eq x, both required.
            if (grdCriteria.RowCount > 0)
            {
                filter = new CRMLib.Filter();
                filter.DisplayType = "And";
                filter.InternalType = "and";

                int iy = 0;
                List<CRMLib.ICondition> conditions = new List<CRMLib.ICondition>();
                for (iy = 0; iy < grdCriteria.RowCount; iy++)
                {
                    CRMLib.ICondition condition = new CRMLib.Condition();

                    DataGridViewComboBoxCell attribBox = (DataGridViewComboBoxCell)grdCriteria.Rows[iy].Cells[0];
                    DataGridViewTextBoxCell valueBox = (DataGridViewTextBoxCell)grdCriteria.Rows[iy].Cells[2];
                    // Cell values are read with ToString, so they must be non-null, which
                    // ValidateForm checks before Preview and Validate; the attribute cell holds
                    // the logical name.
                    condition.ColumnLogicalName = attribBox.Value.ToString();
                    condition.ColumnValue = valueBox.Value.ToString();
                    condition.DisplayOperator = "=";
                    condition.InternalOperator = "eq";
                    conditions.Add(condition);
                }
                filter.Conditions = conditions.ToArray();
            }

            {
                //fetch data or create output columns
                try
                {
                    if (queryType == SQLQueryType.Preview)
                    {
                        //get top 100 rows
                        CRMLib.IResultQuery query = service.GetData(attribList.ToArray(), ((CRMLib.ICRMEntity)comboBoxEntity.SelectedItem).LogicalName, 
                                                                    100, 1, filter, null);

                        // Rows are cleared and ColumnCount is set to the number of checked
                        // attributes, adding or dropping columns so the loop below can rename each
                        // one by index.
                        DataGridViewPreview.Rows.Clear();
                        DataGridViewPreview.ColumnCount = attribList.Count;

                        int colIdx = 0;
                        foreach (TreeNode node in treeViewAttributes.Nodes)
                        {
                            if (node.Checked)
                            {
                                attrib = (CRMLib.ICRMAttribute)node.Tag;
                                DataGridViewPreview.Columns[colIdx].Tag = (CRMLib.ICRMAttribute)node.Tag;
                                DataGridViewPreview.Columns[colIdx].HeaderText = attrib.Name;
                                // Columns are named by the attribute's logical name, as result items
                                // are matched to columns by ColumnName; items with no matching
                                // column are skipped.
                                DataGridViewPreview.Columns[colIdx].Name = attrib.LogicalName;
                                DataGridViewPreview.Columns[colIdx].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                                colIdx++;
                            }
                        }

                        // Each result becomes one row; items are written by column name, so values
                        // land under the matching attribute in whatever order the service returns
                        // them.
                        foreach (CRMLib.IResult result in query.Results)
                        {
                            int rowid = DataGridViewPreview.Rows.Add();
                            foreach (CRMLib.IResultItem res in result.Items)
                            {
                                if (DataGridViewPreview.Columns.Contains(res.ColumnName))
                                {
                                    DataGridViewPreview.Rows[rowid].Cells[res.ColumnName].Value = res.Value;
                                }
                            }
                        }
                    }
                    else if (queryType == SQLQueryType.Validate)
                    {
                        // Fetches a single row only so the service can reject the entity,
                        // attributes or filter; the result is discarded.
                        service.GetData(attribList.ToArray(), ((CRMLib.ICRMEntity)comboBoxEntity.SelectedItem).LogicalName,
                                                                    1, 1, filter, null);
                    }
                    else
                    {
                        // Rebuilds the columns of the first output from the checked attributes'
                        // metadata and logical names; no data is fetched in this mode.
                        readerData.CreateColumnsFromDataTable( metaData.OutputCollection[0],  attribMetaList.ToArray(), attribList);
                    }

                   
                }
                catch (Exception ex)
                {
                    // Any exception from the service or from column creation becomes the returned
                    // error, and the cursor is reset afterwards either way.
                    errObj.setError(true, "Error fetching data. The following error occured:\r\n\r\n" + ex.Message);
                }
            }


            this.Cursor = Cursors.Default;
            return errObj;
        }

        /// <summary>
        /// Validates, serializes the selection into the component's custom properties, records the
        /// chosen manager on the first runtime connection, releases the connection, sets
        /// DialogResult to OK and then recreates the output columns.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {

            //validate the form
            ErrorObject err = ValidateForm();
            if (!err.isError)
            {
                //read attribtues
                String strAttribute = string.Empty;
                // Attributes are saved as the checked logical names joined by ';' in tree order,
                // for example a;b;c, the string the constructor later hands to
                // GetAttributesFromList.
                foreach (TreeNode node in treeViewAttributes.Nodes)
                {
                    if (node.Checked)
                    {
                        if (strAttribute!= string.Empty)
                        {
                            strAttribute += ";";
                        }
                        CRMLib.ICRMAttribute attrib = (CRMLib.ICRMAttribute)node.Tag;
                        strAttribute += attrib.LogicalName;
                    }
                }

                //read criteria
                String strCriteria = string.Empty;
                // Each criteria row is saved as logicalName,eq,value and rows are joined by ';',
                // so two rows give a,eq,1;b,eq,x, the string the constructor later passes to
                // getFilterFromList.
                if (grdCriteria.RowCount > 0)
                {
                    for (int iy = 0; iy < grdCriteria.RowCount; iy++)
                    {
                        if (strCriteria != string.Empty)
                        {
                            strCriteria += ";";
                        }
                        DataGridViewComboBoxCell cellAttrib = (DataGridViewComboBoxCell)grdCriteria.Rows[iy].Cells[0];
                        CRMLib.ICRMAttribute attrib = readerData.GetAttributeMetadata(attributeArray, cellAttrib.Value.ToString());
                        strCriteria += attrib.LogicalName;
                        strCriteria += ",";
                        strCriteria += "eq,";

                        DataGridViewTextBoxCell cellValue = (DataGridViewTextBoxCell)grdCriteria.Rows[iy].Cells[2];
                        //store datetime values in sortable format
                        if (attrib.DataType.GetDataType() == typeof(DateTime))
                        {
                            // Date text is converted with Convert.ChangeType, which uses the
                            // current culture, and written in the sortable 's' pattern so
                            // SetCriteria can parse it exactly on reopen.
                            DateTime dtime = (DateTime)Convert.ChangeType(cellValue.Value.ToString(), attrib.DataType.GetDataType());
                            strCriteria += dtime.ToString("s");
                        }
                        else
                        {
                            strCriteria += cellValue.Value.ToString();
                        }

                    }
                }

                //update properties
                if (designTimeInstance == null)
                {
                    // The instance is created once per form and cached in designTimeInstance, so
                    // pressing OK again reuses it.
                    designTimeInstance = metaData.Instantiate();
                } //get a cached instance 
                // The manager ID is written straight onto the runtime connection, while the four
                // custom properties go through SetComponentProperty on the design-time instance.
                metaData.RuntimeConnectionCollection[0].ConnectionManagerID = ((ConnectionManager)comboBoxConnectionManager2.SelectedItem).ID;


                ((IDTSDesigntimeComponent100)designTimeInstance).SetComponentProperty("Entity", ((CRMLib.ICRMEntity)comboBoxEntity.SelectedItem).LogicalName);
                ((IDTSDesigntimeComponent100)designTimeInstance).SetComponentProperty("BatchSize", textBoxBatchSize.Text);
                ((IDTSDesigntimeComponent100)designTimeInstance).SetComponentProperty("Attributes", strAttribute);
                ((IDTSDesigntimeComponent100)designTimeInstance).SetComponentProperty("Criteria", strCriteria);

                // Setting DialogResult on a modal form closes it, which raises FormClosing and
                // runs CloseApp again.
                CloseApp();

                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(err.errorText);
            }

            if (!err.isError)
            {
                // Runs within this handler after DialogResult is set, so the output columns are
                // rebuilt from the same checked attributes before the dialog returns.
                err = RunQuery( SQLQueryType.Reinitialize);
            }
        }

        /// <summary>
        /// Validates the form i.e. that it is filled out correctly.
        /// </summary>
        /// <returns>Error object describing the first problem found, if any</returns>
        private ErrorObject ValidateForm()
        {
            // Checks run in order and each later check is skipped once an error is set, so the
            // result holds only the first problem: manager, entity, at least one checked
            // attribute, every criteria cell filled and convertible, then a batch size of at least
            // 1.
            ErrorObject errObj = new ErrorObject();
            errObj.setError(false, null);

            //validate connection manager
            if (comboBoxConnectionManager2.SelectedIndex == -1)
            {
                errObj.setError(true, "A connection manager has not been set. Please set the connection manager.");
            }
            if (!errObj.isError &&(comboBoxEntity.SelectedIndex == -1))
            {
                errObj.setError(true, "An entity and at least one attribute must be selected to save the Data Reader settings.");
            }
            if (!errObj.isError)
            {
                //validate attribute selection
                bool oneChecked = false;
                foreach (TreeNode node in treeViewAttributes.Nodes)
                {
                    if (node.Checked)
                    {
                        oneChecked = true;
                        break;
                    }
                }
                if (!oneChecked)
                {
                    errObj.setError(true, "At least one attribute must be selected.");
                }
            }
            {
                //validate grid = no empty cells
                {
                    //validate grid
                    if (!errObj.isError && grdCriteria.RowCount > 0)
                    {
                        // The loop condition stops at the first bad row; row numbers in messages
                        // are 1-based, so grid index 0 is reported as row 1.
                        for (int iy = 0; iy < grdCriteria.RowCount && !errObj.isError; iy++)
                        {
                            DataGridViewComboBoxCell diffCell = (DataGridViewComboBoxCell)grdCriteria.Rows[iy].Cells[0];
                            if (diffCell.Value == null)
                            {
                                errObj.setError(true, "An attribute must be selected for criteria row number " + (iy + 1).ToString());
                            }
                            else
                            {
                                diffCell = (DataGridViewComboBoxCell)grdCriteria.Rows[iy].Cells[1];
                                if (diffCell.Value == null)
                                {
                                    errObj.setError(true, "An operator must be selected for criteria row number " + (iy + 1).ToString());
                                }
                                else
                                {
                                    DataGridViewTextBoxCell diffValCell = (DataGridViewTextBoxCell)grdCriteria.Rows[iy].Cells[2];
                                    if (diffValCell.Value == null)
                                    {
                                        errObj.setError(true, "A value must be entered for criteria row number " + (iy + 1).ToString());
                                    }
                                    else
                                    {
                                        try
                                        {
                                            diffCell = (DataGridViewComboBoxCell)grdCriteria.Rows[iy].Cells[0];
                                            // The value text must convert to the attribute's .NET
                                            // type with Convert.ChangeType in the current culture,
                                            // so for an integer attribute 12 passes and 12a fails;
                                            // any exception, including a failed lookup, becomes an
                                            // Illegal value message.
                                            CRMLib.ICRMAttribute attrib = readerData.GetAttributeMetadata(attributeArray, diffCell.Value.ToString());
                                            Type dataType = attrib.DataType.GetDataType();
                                            Convert.ChangeType(diffValCell.Value.ToString(), dataType);
                                        }
                                        catch
                                        {
                                            errObj.setError(true, "Illegal value for criteria row number " + (iy + 1).ToString());
                                        }

                                    }
                                }

                            }

                        }

                    }

                    //validate batch size
                    if (!errObj.isError)
                    {
                        try
                        {
                            // Convert.ToInt32 throws for non-numeric or out-of-range text, which
                            // the catch reports; 0 or -5 is rejected by the comparison, while 1000
                            // passes.
                            if (Convert.ToInt32(textBoxBatchSize.Text) < 1)
                            {
                                errObj.setError(true, "Rows per batch must be a valid integer value larger than 0.");
                            }
                        }
                        catch
                        {
                            errObj.setError(true, "Rows per batch must be a valid integer value larger than 0.");
                        }
                    }


                    return errObj;
                }
            }
        }



        #endregion Control events

        #region SQLEditorUIForm FormClosing and CloseApp
        //the connection manager is released
        private void CloseApp()
        {
            // Does nothing when no manager has been read yet.
            if (manager != null)
            {
                manager.ReleaseConnection(null);
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult Cancel, so the click also closes the
            // form and FormClosing runs CloseApp as well.
            CloseApp();
        }

        private void SQLEditorUIForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs whenever the form closes, whether through OK, Cancel or the window's close box,
            // so the connection is released as the form goes away.
            CloseApp();
        }
        #endregion SQLEditorUIForm FormClosing and CloseApp

        private void grdParameters_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits an edit as soon as the cell is dirty, so a combo choice raises
            // CellValueChanged at once instead of only when the cell is left.
            if (grdCriteria.IsCurrentCellDirty)
            {
                grdCriteria.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        // Mono's combo cells ignore DisplayMember and ValueMember: they list, show and store the
        // shown text. These handlers show the display member and store the value member, as .NET
        // does.
        private static object ComboMember(DataGridViewComboBoxCell cell, object value, bool toDisplay)
        {
            // Walks the cell's DataSource, or its Items when it has none, reading the
            // DisplayMember and ValueMember properties by reflection; toDisplay true maps a stored
            // value to its text, false maps text back to the stored value, so eq gives = and =
            // gives eq, and a value with no match gives null.
            foreach (object item in (System.Collections.IEnumerable)cell.DataSource ?? cell.Items)
            {
                object display = item.GetType().GetProperty(cell.DisplayMember).GetValue(item, null);
                object stored = item.GetType().GetProperty(cell.ValueMember).GetValue(item, null);
                // Uses object Equals, so matching is exact and type-sensitive: a stored string
                // never matches a boxed number.
                if (Equals(toDisplay ? stored : display, value))
                {
                    return toDisplay ? display : stored;
                }
            }
            return null;
        }

        private void grdCriteria_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridViewComboBoxCell cell = grdCriteria.CurrentCell as DataGridViewComboBoxCell;
            if (cell != null)
            {
                // The editing combo shows the display member, and its selection is set by finding
                // the exact display text of the cell's stored value; no match gives -1, which
                // leaves nothing selected.
                ComboBox combo = (ComboBox)e.Control;
                combo.DisplayMember = cell.DisplayMember;
                combo.SelectedIndex = combo.FindStringExact((string)ComboMember(cell, cell.Value, true));
            }
        }

        private void grdCriteria_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewComboBoxCell cell = grdCriteria.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewComboBoxCell;
            // Only the shown text changes while the cell keeps its stored value, so an operator
            // cell holding eq shows =; values with no match are left as they are.
            object display = cell == null ? null : ComboMember(cell, e.Value, true);
            if (display != null)
            {
                e.Value = display;
            }
        }

        private void grdCriteria_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewComboBoxCell cell = grdCriteria.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewComboBoxCell;
            // When a combo cell ends up holding display text, it is replaced by the matching
            // stored value, so RunQuery and ButtonOK_Click read logical names and eq.
            object stored = cell == null ? null : ComboMember(cell, cell.Value, false);
            if (stored != null)
            {
                cell.Value = stored;
            }
        }

        /// <summary>
        /// Reloads entities from the currently selected manager; on success the add-criteria button
        /// is enabled.
        /// </summary>
        private void buttonConnect_Click(object sender, EventArgs e)
        {
            //read entities
            ErrorObject err = ReadEntities();
            if (err.isError)
            {
                MessageBox.Show(err.errorText);
            }
            else
            {
                buttonAddCriteria.Enabled = true;
            }
           }

        private void comboBoxEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on every change of the entity selection, including the one SetEntity makes
            // during construction; the attribute tree is replaced, so earlier checks are lost,
            // while existing criteria rows keep their old data sources.
            ErrorObject err = ReadAttributes((CRMLib.ICRMEntity)comboBoxEntity.SelectedItem);
            if (err.isError)
            {
                MessageBox.Show(err.errorText);
            }
        }

        /// <summary>
        /// Appends a row whose attribute cell lists attributeArray, so an entity should be chosen
        /// first; the operator cell offers only = stored as eq, and the value cell starts empty,
        /// which ValidateForm rejects until filled.
        /// </summary>
        private void buttonAddCriteria_Click(object sender, EventArgs e)
        {
            buttonRemoveCriteria.Enabled = true;
            int rowId = grdCriteria.Rows.Add();
            DataGridViewComboBoxCell attribBox = (DataGridViewComboBoxCell) grdCriteria.Rows[rowId].Cells[0];
            attribBox.DisplayMember = "Name";
            attribBox.ValueMember = "LogicalName";
            attribBox.DataSource = attributeArray;

            attribBox = (DataGridViewComboBoxCell)grdCriteria.Rows[rowId].Cells[1];
            attribBox.DisplayMember = "OperatorName";
            attribBox.ValueMember = "OperatorValue";
            OperatorItem operItem = new OperatorItem("=", "eq");
            attribBox.Items.Add(operItem);
            // Adding the row may have put it in edit mode before its choices were set.
            grdCriteria.RefreshEdit();
        }

        private void buttonRemoveCriteria_Click(object sender, EventArgs e)
        {
            if (grdCriteria.RowCount > 0)
            {
                // Removes only the first selected row in index order, which with full-row
                // selection is the selected row; nothing happens when no row is selected.
                for (int idx = 0; idx < grdCriteria.RowCount; idx++)
                {
                    if (grdCriteria.Rows[idx].Selected)
                    {
                        grdCriteria.Rows.RemoveAt(idx);
                        break;
                    }
                }
            }
        }
    }
}
