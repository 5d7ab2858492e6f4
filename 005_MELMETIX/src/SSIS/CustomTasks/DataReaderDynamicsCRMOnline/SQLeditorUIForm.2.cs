/*
 * Modal editor for the data reader's settings, working directly on the component metadata. The
 * constructor connects through the first runtime connection, loads all attributes of the entity
 * named in Entity, lists them with the ones saved in Attributes checked, and loads saved Criteria
 * entries. A filter is built from the selected attribute, an operator chosen from tables matched
 * to its data type, and a typed value, and each add, remove, clone, move or clear rewrites
 * Criteria at once. Checked attributes are written to Attributes only in btnOK_Click. Search text
 * and sort order rebuild the list through fillAttributeList, which keeps checks by logical name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Design;

using IDTSCustomProperty100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSCustomProperty100;
using IDTSExternalMetadataColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100;

using TaskHost = Microsoft.SqlServer.Dts.Runtime.TaskHost;
using IDtsConnectionService = Microsoft.SqlServer.Dts.Runtime.IDtsConnectionService;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Security.Principal;
using System.Security.AccessControl;
using MELMETIX.SSIS.CustomTasks.ConnectionDynamicsCRMOnline;

namespace MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline
{
    public partial class SQLEditorUIForm : Form
    {
        /// <summary>
        /// Cleared, together with disabling btnExecuteQuery, whenever the filters or the preview
        /// text change.
        /// </summary>
        private bool isValidated = false;
        /// <summary>
        /// Component metadata whose custom properties the form reads and writes directly, so
        /// Criteria changes stay even when the dialog is cancelled.
        /// </summary>
        private IDTSComponentMetaData100 outputMetaData = null;
        /// <summary>
        /// Metadata of every attribute of the entity; it becomes an empty array when the lookup
        /// fails, since getAttributes loops over it.
        /// </summary>
        private CRMLib.ICRMAttribute[] allAttributes;

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="Connections"></param>
        /// <param name="variables"></param>
        /// <param name="metaData"></param>
        public SQLEditorUIForm(Microsoft.SqlServer.Dts.Runtime.Connections Connections, Microsoft.SqlServer.Dts.Runtime.Variables variables, IDTSComponentMetaData100 metaData)
        {
            //Fill forms with data etc
            InitializeComponent();

            DataReaderData readerData;

            // Used here only to split the saved Attributes string.
            readerData = new DataReaderData(Connections, variables);

            //Create object of metaData
            outputMetaData = metaData;
            // Items show their display names, while Value keeps the logical name that is saved and
            // filtered on.
            lb_attributes.DisplayMember = "DisplayString";
            // Stays disabled until cbSearch is checked.
            txt_searchBox.Enabled = false;

            txt_entity.Text = outputMetaData.CustomPropertyCollection["Entity"].Value.ToString();
            allAttributes = null;
            {
                //Create connection
                ConnectionManager cm = DtsConvert.ToConnectionManager(outputMetaData.RuntimeConnectionCollection[0].ConnectionManager);
                CRMConnect conn = cm.InnerObject as CRMConnect;
                // The exception leaves the constructor, so Edit never shows the form for a
                // connection of another kind.
                if (conn == null)
                {
                    throw (new Exception("The ConnectionManager " + cm.Name + " is not a Dynamics CRM Online connection."));
                }
                else
                {
                    CRMLib.ICRMService service = conn.AcquireConnection(null) as CRMLib.ICRMService;
                    try {  
                        allAttributes = service.GetAllAttributes(txt_entity.Text);
                    }

                    catch (Exception e) {
                        // allAttributes is still null at this point; an empty list keeps
                        // getAttributes from throwing on its foreach.
                        allAttributes = new CRMLib.ICRMAttribute[0];
                        // Binds the empty list so the form still opens, with no attributes to
                        // pick.
                        fillAttributeList();

                        // Only the text box is cleared; the Entity property keeps its value.
                        txt_entity.Text = "";
                    }

                    }

            }
            // Ascending is set before fillAttributeList because getAttributes reads
            // DisplayValueDescending to choose the sort order.
            DisplayValueDescending.Checked = false;
            DisplayValueAscending.Checked = true;
            fillAttributeList();


            // Saved names are matched to listed items by logical name; a name not listed stays
            // unchecked and is dropped the next time btnOK_Click saves, so "name;gone;" becomes
            // "name;".
            foreach (string attribute in readerData.GetAttributesFromList(outputMetaData.CustomPropertyCollection["Attributes"].Value.ToString()))
            {
                //correspond selected attribute to existing one, then check box
                int counter = 0;
                // counter follows the item index that SetItemChecked needs.
                foreach (reportColumn col in lb_attributes.Items)
                {
                    if (col.Value == attribute)
                    {
                        lb_attributes.SetItemChecked(counter, true);
                        break;
                    }
                    counter++;
                }
            }


            // A fixed starting set of operators, replaced by a type-specific set when
            // btn_addFilter_Click runs.
            cb_operator.Items.Add(new OperatorItem(" is equal to ", "="));
            cb_operator.Items.Add(new OperatorItem(" is not equal to ", "!="));
            cb_operator.Items.Add(new OperatorItem(" contains the word ", "contains"));
            cb_operator.Items.Add(new OperatorItem(" does not contain the word ", "does not contain"));
            cb_operator.Items.Add(new OperatorItem(" starts with ", "begins with"));
            cb_operator.Items.Add(new OperatorItem(" ends with ", "ends with"));
            cb_operator.Items.Add(new OperatorItem(" is greater than ", ">"));
            cb_operator.Items.Add(new OperatorItem(" is lesser than ", "<"));
            cb_operator.Items.Add(new OperatorItem(" is greater than or equal to ", ">="));
            cb_operator.Items.Add(new OperatorItem(" is lesser than or equal to ", "<="));
            cb_operator.Items.Add(new OperatorItem(" is the same day as ", "eq-date"));
            cb_operator.Items.Add(new OperatorItem(" is not the same day as ", "ne-date"));
            cb_operator.Items.Add(new OperatorItem(" is after the date ", "gt-date"));
            cb_operator.Items.Add(new OperatorItem(" is before the date ", "lt-date"));
            cb_operator.Items.Add(new OperatorItem(" is after or equal to the date ", "ge-date"));
            cb_operator.Items.Add(new OperatorItem(" is before or equal to the date ", "le-date"));
            cb_operator.Items.Add(new OperatorItem(" is empty ", "null"));


            // Both stay hidden, even when loadFilterList adds saved entries, until
            // btnAddFilter_Click shows them.
            filterList.Hide();
            btnRemoveFilter.Hide();

            //Set correct dropdown item on operator dropdown
            loadFilterList();

            // Starts on " is equal to ", the first entry added above.
            cb_operator.SelectedIndex = 0;
        }

        /// <summary>
        /// Writes the checked attributes into Attributes before closing with OK; Criteria has
        /// already been saved by the filter handlers.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            saveSelectedAttributes();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Saves the selected attributes into a semicolon seperated list of entities
        /// </summary>
        private void saveSelectedAttributes()
        {
            // Each checked logical name is followed by a semicolon, in list order, as in
            // "name;createdon;"; GetAttributesFromList skips the empty part after the last one.
            string saveString = "";
            // Only items listed at this moment count, so checked attributes hidden by a search are
            // not saved.
            foreach (reportColumn selectedColumn in lb_attributes.CheckedItems)
            {

                saveString += selectedColumn.Value + ";";
            }
            outputMetaData.CustomPropertyCollection["Attributes"].Value = saveString;
        }

        /// <summary>
        /// Fills the list with attributes
        /// </summary>
        private void fillAttributeList()
        {
            //create list of level 1 attributes
            List<reportColumn> level1AttributeList = getAttributes(true, 0, forReport: false);

            //fill level 2 attribute list for onscreen display
            List<reportColumn> level2AttributeList = getAttributes(true, 1, forReport: false);

            //fill non-reportable attributelist for item selection
            List<reportColumn> level0AttributeList = getAttributes(true, 0, forReport: true);

            // Checks survive a refill (search or sort) for the attributes still listed.
            List<string> checkedValues = new List<string>();
            // Checks are collected by logical name before rebinding, because assigning DataSource
            // replaces every item together with its check state.
            foreach (reportColumn col in lb_attributes.CheckedItems)
            {
                checkedValues.Add(col.Value);
            }

            //attach selected attribute (report side)
            lb_attributes.DataSource = level0AttributeList;

            //attach filtered attribute (display side); a bound list's items cannot be changed
            // one by one
            lb_attributes.DataSource = level1AttributeList;
            // Example: with "Full Name" and "Email" checked, a search for "mail" leaves only
            // Email, still checked; clearing the search brings Full Name back unchecked, because
            // checkedValues is taken from listed items only.
            for (int i = 0; i < lb_attributes.Items.Count; i++)
            {
                lb_attributes.SetItemChecked(i, checkedValues.Contains(((reportColumn)lb_attributes.Items[i]).Value));
            }

        }

        /// <summary>
        /// Creates a list of attributes, checks what an attribute pass and returns it as nicely formatted REPORT-PRODUCTABLE list
        /// </summary>
        /// <returns>The list of attributes to be placed into the checkboxlist</returns>
        private List<reportColumn> getAttributes(bool filterColumns, int level = 0, bool forReport = false)
        {
            //Initialize returnlist
            List<reportColumn> returnList = new List<reportColumn>();

            //create an entry per attribute with nice and cleaned names
            foreach (CRMLib.ICRMAttribute attribute in allAttributes)
            {
                //validate whether this attribute has enough required values
                string displayName = attribute.DisplayName;
                // The logical name is what gets saved and used in filters.
                string logicalName = attribute.LogicalName;
                // The data type name, such as "String" or "DateTime", picks the filter operators
                // and the excluded types below; an empty one skips the attribute.
                string dataType = attribute.DataType.OrgName;
                // The attribute type name, tested against "System" below.
                string attributeType = attribute.AttributeType.OrgName;

                
                //these are usually inapplicable attributes such as virtual fields and product collectors
                if (dataType.Length < 1) continue;

                //create dummy attribute
                reportColumn newColumn = new reportColumn();

                //make sure to include:
                //name of field (physical database field)
                newColumn.Value = logicalName;

                //Displayed (FriendlyName/DisplayName) 
                newColumn.DisplayString = displayName;

                //Type of attribute for the object in the list
                newColumn.AttributeType = dataType;

                //Is it required to make an attribute an attribute of an entity
                newColumn.IsRequired = attribute.RequiredLevel.IsRequired;

                //filter attributes based on how deep in the system the entity resides (for when the report tool is used rather than the ETL plugin)
                if (filterColumns)
                {
                    // With filterColumns set, level 0 keeps System attributes and any other level
                    // skips them, so getAttributes(true, 1) lists only non-System ones.
                    if (attributeType == "System")
                    {
                        switch(level)
                        {
                            case 0:
                                //do nothing, system must be shown at this level
                                break;
                            default:
                                // attribute must not be displayed, so continue with next attribute
                                continue;
                        }
                    }
                }

                //when selectable/filterable list is generated, return only the ones that are flagged as such
                if(forReport)
                {
                    //save to clean list
                    returnList.Add(newColumn);
                }
                else
                {
                    //don't return these 
                    if(newColumn.AttributeType != "PartyList" && newColumn.AttributeType != "ManagedProperty" && newColumn.AttributeType != "Virtual")
                    {

                        //save to unclean list
                        if (txt_searchBox.Text != "") //when there is search text
                        {
                            // IndexOf with OrdinalIgnoreCase gives -1 when the text is absent, so
                            // a search for "name" keeps "Full Name" and "Account Name" but not
                            // "Email"; this search and the PartyList, ManagedProperty and Virtual
                            // exclusion apply only when forReport is false.
                            if(Convert.ToInt32(newColumn.DisplayString.IndexOf(txt_searchBox.Text, StringComparison.OrdinalIgnoreCase)) > -1)
                            {
                                returnList.Add(newColumn);
                            }
                        }
                        else
                        //with no search text simply add the entry
                        {
                            returnList.Add(newColumn);
                        }
                    }

                }
            }
            // Sorted by display name with the current culture's string comparison; the descending
            // branch swaps the arguments to reverse it.
            if (DisplayValueDescending.Checked == true)
            {
                returnList.Sort(delegate(reportColumn c1, reportColumn c2) { return c2.DisplayString.CompareTo(c1.DisplayString); });
            }
            else
            { 
                returnList.Sort(delegate(reportColumn c1, reportColumn c2) { return c1.DisplayString.CompareTo(c2.DisplayString); });
            }

            //return obtained list
            return returnList;
        }

        private void SQLEditorUIForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds cb_operator for the selected attribute's data type, always common operators
        /// first; SelectedValue is used as the reportColumn item itself.
        /// </summary>
        private void btn_addFilter_Click(object sender, EventArgs e)
        {
            // With no attribute selected there is no type to offer operators for.
            if (lb_attributes.SelectedValue == null)
            {
                return;
            }
            string siriusType = ((reportColumn)lb_attributes.SelectedValue).AttributeType;
            OperatorItem[] operators;

            cb_operator.Items.Clear();

            // default shares the String branch, so any type not listed, such as Lookup, Picklist
            // or Uniqueidentifier, gets the ten common and string operators.
            switch (siriusType)
            {
                default:
                case "String":
                case "Memo":
                    {
                        CommonOperators commonOperators = new CommonOperators();
                        operators = commonOperators.getCommonOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }

                        StringOperators stringOperators = new StringOperators();
                        operators = stringOperators.getStringOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }
                        break;
                    }
                // Numeric types get eight: the four common operators and four comparisons.
                case "Double":
                case "Integer":
                case "Decimal":
                case "Money":
                case "BigInt":
                case "Status":
                case "State":
                    {
                        CommonOperators commonOperators = new CommonOperators();
                        operators = commonOperators.getCommonOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }

                        NumericOperators numericOperators = new NumericOperators();
                        operators = numericOperators.getNumericOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }
                        break;
                    }
                // DateTime gets 39 entries: four common, four comparisons and all 31 date
                // operators, repeats included.
                case "DateTime":
                    {
                        CommonOperators commonOperators = new CommonOperators();
                        operators = commonOperators.getCommonOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }

                        NumericOperators numericOperators = new NumericOperators();
                        operators = numericOperators.getNumericOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }

                        DateOperators dateOperators = new DateOperators();
                        operators = dateOperators.getDateOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }
                        break;
                    }

                // Boolean gets six: four common plus "true" and "false".
                case "Boolean":
                    {
                        CommonOperators commonOperators = new CommonOperators();
                        operators = commonOperators.getCommonOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }

                        BooleanOperators booleanOperators = new BooleanOperators();
                        operators = booleanOperators.getBooleanOperators();
                        for (int i = 0; i < operators.Length; i++)
                        {
                            cb_operator.Items.Add(operators[i]);
                        }
                        break;
                    }
            }
            // No operator is preselected, so btnAddFilter_Click does nothing until the user picks
            // one.
            cb_operator.SelectedItem = null;
        }
        private void loadFilterList()
        {
            // Criteria is split on every semicolon, including one inside a quoted value, and empty
            // parts are skipped, so a Criteria of name,=,"x"; loads one entry.
            if (outputMetaData.CustomPropertyCollection["Criteria"].Value.ToString() != "")
            {
                foreach (string criterium in outputMetaData.CustomPropertyCollection["Criteria"].Value.ToString().Split(';'))
                {
                    if (criterium.Length > 0)
                    {
                        filterList.Items.Add(criterium);
                    }
                }
            }
        }

        private void saveFilterList()
        {
            // Criteria is rebuilt from the list on every call, each entry followed by a semicolon,
            // so two entries give "a,=,1;b,null,null;".
            outputMetaData.CustomPropertyCollection["Criteria"].Value = ""; //flush currently set values
            //now save the new properties
            foreach (string itemText in filterList.Items)
            {
                outputMetaData.CustomPropertyCollection["Criteria"].Value += itemText + ";";
            }
        }

        /// <summary>
        /// Checks only the items listed now, which a search may have narrowed.
        /// </summary>
        private void btn_CheckAll_Click(object sender, EventArgs e)
        {
            // Check all boxes
            for (int i = 0; i < lb_attributes.Items.Count; i++)
            {
                lb_attributes.SetItemChecked(i, true);
            }
        }

        private void btn_unCheckAll_Click(object sender, EventArgs e)
        {
            // UnCheck all boxes
            for (int i = 0; i < lb_attributes.Items.Count; i++)
            {
                lb_attributes.SetItemChecked(i, false);
            }
        }

        /// <summary>
        /// "null" disables the value box because btnAddFilter_Click stores "null" as its value;
        /// "not null" and every other operator keep the box enabled.
        /// </summary>
        private void cb_operator_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A cleared selection counts as no operator: the value box stays enabled.
            switch (((OperatorItem)cb_operator.SelectedItem)?.OperatorValue)
            {
                case "null":
                    rt_Filter.Enabled = false;
                    break;
                default:
                    rt_Filter.Enabled = true;
                    break;
            }
            // Any change of operator or typed value clears the selection in cbe_value.
            cbe_value.SelectedIndex = -1;
        }

        private void rt_Filter_TextChanged(object sender, EventArgs e)
        {
            cbe_value.SelectedIndex = -1;
        }

        private void cbe_value_KeyUp(object sender, KeyEventArgs e)
        {
            cbe_value.SelectedIndex = -1;
        }

        private void btn_ClearFilters_Click(object sender, EventArgs e)
        {
            // The list is emptied and an empty Criteria is written right away.
            filterList.Items.Clear();
            saveFilterList();
        }

        private void rtbAdvPreview_TextChanged(object sender, EventArgs e)
        {
            //Clear the find indicator to avoid the confusion
            lblFindAdvPreview.Visible = false;

            //Invalidate the query
            isValidated = false;

            //Disable execution query button
            btnExecuteQuery.Enabled = false;
        }

        /// <summary>
        /// Adds one "attribute,operator,value" entry from the selected attribute, the chosen
        /// operator and the value box, then saves Criteria at once.
        /// </summary>
        private void btnAddFilter_Click(object sender, EventArgs e)
        {
            string leftVal = "-1", rightVal = "";

            // A filter needs both an attribute and an operator.
            if (lb_attributes.SelectedValue == null || cb_operator.SelectedItem == null)
            {
                return;
            }

            // With an empty logical name, TryParse fails and leaves val at 0, so the item's
            // ToString() text becomes the attribute part; otherwise the logical name is used.
            if (String.IsNullOrEmpty(((reportColumn)lb_attributes.SelectedValue).Value))
            {
                Int32.TryParse(((reportColumn)lb_attributes.SelectedValue).Value, out Int32 val);
                if (val == 0)
                    leftVal = lb_attributes.SelectedValue.ToString();
            }
            else
                leftVal = ((reportColumn)lb_attributes.SelectedValue).Value;

            rightVal = rt_Filter.Text;

            rightVal.Trim();

            switch (((OperatorItem)cb_operator.SelectedItem).OperatorValue)
            {
                // Example: telephone1 with " is empty " gives the entry telephone1,null,null.
                case "null":
                    rightVal = ((OperatorItem)cb_operator.SelectedItem).OperatorValue;
                    break;
                default:
                    switch(((reportColumn)lb_attributes.SelectedValue).AttributeType)
                    {
                        case "String":
                        case "Memo":
                            // String and Memo values are quoted with inner quotes doubled, so
                            // Smith with contains gives name,contains,"Smith"; other types stay
                            // bare, as in revenue,>,1000.
                            rightVal = Corelib.StringEx.Quote(rightVal, '"');
                            break;
                        default:
                            break;
                    }
                    break;
            }

            // Duplicate entries are allowed; nothing compares the new entry with existing ones.
            filterList.Items.Add(leftVal + "," +
                                    ((OperatorItem)cb_operator.SelectedItem).OperatorValue + "," + 
                                    rightVal);

            // Save the filter to the filters for later retrieval
            saveFilterList();

            isValidated = false;

            btnExecuteQuery.Enabled = false;

            // Set the focus on the newly added filter
            filterList.SelectedItem = filterList.Items[filterList.Items.Count - 1];

            filterList.Show();
            btnRemoveFilter.Show();
            // Clears operator and value, ready for the next filter.
            cb_operator.SelectedItem = null;
            rt_Filter.Text = "";
        }

		/// <summary>
		/// Removes the selected entry, hides the list and button once it is empty, and saves
		/// Criteria even when nothing was selected.
		/// </summary>
		private void btnRemoveFilter_Click(object sender, EventArgs e)
		{
			if (filterList.SelectedIndex > -1) //you can not remove a deleted item a second time
			{
				filterList.Items.RemoveAt(filterList.SelectedIndex);
				if (filterList.Items.Count == 0)
				{
					filterList.Hide();
					btnRemoveFilter.Hide();
				}
			}

			saveFilterList();

			isValidated = false;
			//Disable execution query button
			btnExecuteQuery.Enabled = false;
		}

		private void cbAttributeList_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Appends a copy of the selected entry at the end and selects it, so the list may hold
		/// duplicates.
		/// </summary>
		private void btnClone_Click(object sender, EventArgs e)
		{
			if (filterList.SelectedIndex > -1) //you can not clone a deleted item
			{
				filterList.Items.Add((string)filterList.SelectedItem);
				filterList.SelectedIndex = filterList.Items.Count - 1;
			}
			saveFilterList();
		}

		private void btnUp_Click(object sender, EventArgs e)
		{
			// Example: with A, B, C and C selected, inserting at 1 gives A, C, B, C, removing
			// index 3 leaves A, C, B, and index 1 is selected.
			if (filterList.SelectedIndex > 0) //you can not move the first one up
			{
				int index = filterList.SelectedIndex;
				// Inserting above shifts the selected item down by one, so the old copy is removed
				// at the shifted index; that clears the selection, which goes to the moved copy.
				filterList.Items.Insert(filterList.SelectedIndex - 1, (string)filterList.SelectedItem);
				filterList.Items.RemoveAt(filterList.SelectedIndex);
				filterList.SelectedIndex = index - 1;
			}
			saveFilterList();
		}

		private void btnDown_Click(object sender, EventArgs e)
		{
			// Example: with A, B, C and A selected, inserting at 2 gives A, B, A, C, removing
			// index 0 leaves B, A, C, and index 1 is selected.
			if (filterList.SelectedIndex > -1 && filterList.SelectedIndex < filterList.Items.Count - 1) //you can not move the last one down
			{
				int index = filterList.SelectedIndex;
				// The copy goes below the next item, then the original is removed.
				filterList.Items.Insert(filterList.SelectedIndex + 2, (string)filterList.SelectedItem);
				filterList.Items.RemoveAt(filterList.SelectedIndex);
				filterList.SelectedIndex = index + 1;
			}
			saveFilterList();
		}

		/// <summary>
		/// Shows the not-found label in red and turns it back to black when hidden.
		/// </summary>
		private void lblFindAdvPreview_VisibleChanged(object sender, EventArgs e)
		{
			if (lblFindAdvPreview.Visible == true)
				lblFindAdvPreview.ForeColor = System.Drawing.Color.Red;
			else
				lblFindAdvPreview.ForeColor = System.Drawing.Color.Black;
		}

		private enum FindResult { NoResultAgain, NoResult, FindAgain, NewFind, Resumed };

		/// <summary>
		/// Decides a search outcome from the not-found label's visibility and the last keyword in
		/// keywordResult: the same keyword while the label shows gives NoResultAgain or FindAgain,
		/// and a different one hides the label and gives Resumed. Otherwise the keyword is stored
		/// and, with keywordResultColl empty, the label is shown and NoResult returned.
		/// </summary>
		private FindResult LogFindResult(string Keyword)
		{
			string sCaption = null;
			List<int> keywordResultColl = new List<int>();

			if (lblFindAdvPreview.Visible == true && keywordResult == Keyword)
				if (keywordResultColl.Count == 0)
					return FindResult.NoResultAgain;
				else
					return FindResult.FindAgain;
			else if (lblFindAdvPreview.Visible == true && keywordResult != Keyword)
			{
				lblFindAdvPreview.Visible = false;
				return FindResult.Resumed;
			}
			else
			{
				keywordResult = Keyword;

				if (keywordResultColl.Count == 0)
				{
					lblFindAdvPreview.Visible = true;
					return FindResult.NoResult;
				}
				else
					return FindResult.NewFind;
			}
		}

		private void m_CopyToClip_Click(Object sender, EventArgs e)
		{
		}

		private void cbe_value_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		private void btExpand_Click(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Enables the value box and then disables it again for Customer and Lookup attributes; a
        /// null or int SelectedValue clears the value text instead.
        /// </summary>
        private void lb_attributes_SelectedIndexChanged(object sender, EventArgs e)
        {
            rt_Filter.Enabled = true;

            // Get the object
            reportColumn value = new reportColumn();

            if (lb_attributes.SelectedValue == null || lb_attributes.SelectedValue.GetType() == typeof(int))
            {
                rt_Filter.Text = "";
            }
            else
            {
                value = (reportColumn)lb_attributes.SelectedValue;

                switch (value.AttributeType)
                {
                    case "Customer":
                    case "Lookup":
                        rt_Filter.Enabled = false;
                        break;
                    default:
                       rt_Filter.Enabled = true;
                        break;
                }
            }

        }

        private void btnExecuteQuery_Click(object sender, EventArgs e)
        {

        }

        private void btSave_Click(object sender, EventArgs e)
        {

        }

        private void ResetSelection()
        {
        }

        private void ImplementJoins()
        {
        }


        /// <summary>
        /// Closes with OK without writing the checked attributes, unlike btnOK_Click.
        /// </summary>
        private void btnOK_Click_1(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closes the dialog, but Criteria entries saved by the filter buttons stay in the
        /// metadata.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void label1_Click(object sender, EventArgs e)
        {
        }

		private void btExpandSearch_Click(object sender, EventArgs e)
		{
            // Rebuilds the attribute list with the current search text.
            fillAttributeList();
        }

		/// <summary>
		/// Unchecking only disables the box; its text still filters the list on the next rebuild.
		/// </summary>
		private void cbSearch_CheckedChanged(object sender, EventArgs e)
		{
			if (cbSearch.Checked == true)
			{
				txt_searchBox.Enabled = true;
			}
			else
			{
				txt_searchBox.Enabled = false;
			}
		}

		private void DisplayValueDescending_CheckedChanged(object sender, EventArgs e)
		{
            // Rebuilds the list in the new order, and fillAttributeList keeps the checks.
            fillAttributeList();
        }
	}
}
