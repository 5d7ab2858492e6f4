/*
 * Modal dialog that edits the component's ColumnData custom property as a grid of rows, each
 * pairing an input column with a replacement condition and a replacement value. The constructor
 * loads the stored XML into a QualityCheckPipelineData built on the first input's virtual columns,
 * fills one row per stored item and ends with one blank row. Grid events keep a blank row
 * available, rebuild a row's condition list when its column changes, and show information about
 * the current row's column. OK validates every row, replaces the data's item list and writes its
 * XML back to the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using MELMETIX.SSIS.CustomTasks.QualityCheckPipeline.Properties;

namespace MELMETIX.SSIS.CustomTasks.QualityCheckPipeline
{
    public partial class QualityCheckPipelineUIForm : Form
    {
        /// <summary>
        /// Stays null until the first OK that passes validation, which creates it from the
        /// metadata.
        /// </summary>
        CManagedComponentWrapper designTimeInstance;
        IDTSComponentMetaData100 metaData;
        Variables variables;
        IDTSVirtualInput100 inputColumns;
        QualityCheckPipelineData data;

        /// <summary>
        /// Does not call InitializeComponent, so every control and field stays unset; only the
        /// other constructor yields a usable form.
        /// </summary>
        public QualityCheckPipelineUIForm()
        {
        }
        


        public QualityCheckPipelineUIForm(Variables vars, IDTSComponentMetaData100 md)
        {
            variables = vars;
            metaData = md;
            inputColumns = metaData.InputCollection[0].GetVirtualInput();
            data = new QualityCheckPipelineData(inputColumns);

            // Stored XML is parsed only when the property is non-empty; a validation problem is
            // reported in a message box, but the form still opens with whatever data remains.
            if(metaData.CustomPropertyCollection["ColumnData"].Value.ToString()!="") {
                data.ReadFromXML(metaData.CustomPropertyCollection["ColumnData"].Value.ToString());
                ErrorObject error = data.ValidateAndCleanLoadedColumnData();
                if (error.isError)
                {
                    MessageBox.Show(error.errorText);
                }
            }

            // InitializeComponent must run first because both row helpers use the grid; the blank
            // row is added last so it sits below the stored rows.
            InitializeComponent();
            AddExistingRows();
            AddEmptyRow();
        }

        /// <summary>
        /// Appends a row whose column list holds every virtual input column name and whose
        /// condition list comes from QualityCheckValidTypes with no column given, then returns the
        /// new row's index.
        /// </summary>
        private int AddEmptyRow()
        {
            int index = columnsDataGridView.Rows.Add();
            DataGridViewComboBoxCell inputCol = (DataGridViewComboBoxCell)columnsDataGridView.Rows[index].Cells[0];
            inputCol.DisplayMember = "Name";
            inputCol.ValueMember = "Name";
            inputCol.Items.Clear();
            foreach (IDTSVirtualInputColumn100 vcol in inputColumns.VirtualInputColumnCollection)
            {
                inputCol.Items.Add(vcol.Name);
            }

            DataGridViewComboBoxCell types = (DataGridViewComboBoxCell)columnsDataGridView.Rows[index].Cells[1];
            types.DisplayMember = "Name";
            types.ValueMember = "Name";
            types.Items.Clear();
            foreach (QualityCheckType type in data.QualityCheckValidTypes(null))
            {
                types.Items.Add(type.Name);
            }
            return index;
        }

        /// <summary>
        /// Sets the OK result, which closes the dialog, only after validation succeeds; on an error
        /// the message is shown and the form stays open.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            ErrorObject error = ValidateForm();
            if (!error.isError)
            {
                if (designTimeInstance == null)
                    designTimeInstance = metaData.Instantiate();
                // Serializes the item list that ValidateForm has just stored into the data.
                designTimeInstance.SetComponentProperty("ColumnData", data.CreateXML());
                DialogResult = DialogResult.OK;
            }
            else
                MessageBox.Show(error.errorText);
        }

        /// <summary>
        /// Walks the rows top to bottom, skipping rows with no column chosen, such as the trailing
        /// blank row, and stops at the first failing row. Checks run in this order: duplicate
        /// column, unsupported data type, missing condition or value, value not valid for the
        /// column's type. Items are gathered in a temporary list and assigned to the data only when
        /// every row passes, so a failed check leaves the earlier items untouched. Example: two
        /// rows both set to column Name fail on the second with the duplicate message.
        /// </summary>
        private ErrorObject ValidateForm()
        {
            ErrorObject error = new ErrorObject();
            error.setError(false, null);
            int i = 0;
            List<QualityCheckDataItem> dataTempStore = new List<QualityCheckDataItem>();
            List<string> columnNames = new List<string>();
            while (i < columnsDataGridView.Rows.Count && !error.isError)
            {
                DataGridViewComboBoxCell column = (DataGridViewComboBoxCell)columnsDataGridView.Rows[i].Cells[0];
                DataGridViewComboBoxCell type = (DataGridViewComboBoxCell)columnsDataGridView.Rows[i].Cells[1];
                DataGridViewTextBoxCell value = (DataGridViewTextBoxCell)columnsDataGridView.Rows[i].Cells[2];
                if (column.Value != null)
                {
                    if (!columnNames.Contains(column.Value.ToString()))
                        columnNames.Add(column.Value.ToString());
                    else
                    {
                        error.setError(true, "Column '" + column.Value.ToString() + "' has been configured more than once. Please remove all duplicate columns");
                        break;
                    }


                    // A main type of 0 from DataTypeHandler marks a data type this component
                    // cannot handle.
                    if (DataTypeHandler.GetMainType(data.GetVirtualInputColumn(column.Value.ToString()).DataType) == 0)
                    {
                        error.setError(true, "The '" + DataTypeHandler.DataTypeDisplayName(data.GetVirtualInputColumn(column.Value.ToString()).DataType, true) + "' data type for column '" + column.Value.ToString() + "' is not supported");
                        break;
                    }

                    if (type.Value == null || value.Value == null)
                    {
                        error.setError(true, "Please set condition and value for each selected column or remove unwanted columns from the list");
                        break;
                    }
                    if (!DataTypeHandler.ValidValue(data.GetVirtualInputColumn(column.Value.ToString()).DataType, value.Value.ToString()))
                    {
                        error.setError(true, "The value entered for column '" + column.Value.ToString() + "' is not valid. Make sure the value matches the column data type");
                        break;
                    }


                    QualityCheckType qcType = data.GetTypeByName(type.Value.ToString());
                    // Every item saved from the grid is marked Fixed, with the cell text as its
                    // value.
                    dataTempStore.Add(new QualityCheckDataItem(qcType, QualityCheckValueTypeEnum.Fixed, column.Value.ToString(), value.Value.ToString()));
                }
                i++;
            }
            if (!error.isError)
                data.QualityCheckItems = dataTempStore; // Save this data as the final product
            return error;
        }

        /// <summary>
        /// Committing at once makes a combo selection fire CellValueChanged immediately instead of
        /// when the cell is left. Afterwards a new blank row is added if no row is still empty, and
        /// the label is refreshed for the current row.
        /// </summary>
        private void columnsDataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (columnsDataGridView.IsCurrentCellDirty)
                columnsDataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);

            if (ValidateAddRow())
            {
                AddEmptyRow();
            }
            SetColumnInfoBox(columnsDataGridView.CurrentCell.RowIndex);
        }

        /// <summary>
        /// Returns false as soon as any row has no column chosen, so a new blank row is added only
        /// when none is left; an empty grid returns true.
        /// </summary>
        private bool ValidateAddRow()
        {
            bool canAdd = true;
            int i = 0;
            while (i < columnsDataGridView.RowCount && canAdd != false)
            {
                DataGridViewComboBoxCell inputCol = (DataGridViewComboBoxCell)columnsDataGridView.Rows[i].Cells[0];
                if (inputCol.Value == null)
                {
                    canAdd = false;
                    break;
                }
                i++;
            }
            return canAdd;
        }

        private void AddExistingRows()
        {
            // The handler is detached so the values set below do not trigger the condition rebuild
            // and default filling of CellValueChanged; it is reattached at the end.
            columnsDataGridView.CellValueChanged -= new DataGridViewCellEventHandler(columnsDataGridView_CellValueChanged);
            foreach (QualityCheckDataItem item in data.QualityCheckItems)
            {
                // Stored items whose column is no longer in the virtual input are not shown, and
                // so are dropped at the next successful OK.
                if (data.VirtualInputColumnsExists(item.Column))
                {
                    int currentIndex = -1;
                    // Each row goes in at the top, so the grid shows the items in reverse order:
                    // stored A, B, C appear as C, B, A.
                    columnsDataGridView.Rows.Insert(0, 1); // inserts new row

                    DataGridViewComboBoxCell inputCol = (DataGridViewComboBoxCell)columnsDataGridView.Rows[0].Cells[0];
                    inputCol.DisplayMember = "Name";
                    inputCol.ValueMember = "Name";
                    inputCol.Items.Clear();
                    foreach (IDTSVirtualInputColumn100 vcol in inputColumns.VirtualInputColumnCollection)
                    {
                        int index = inputCol.Items.Add(vcol.Name);
                        if (vcol.Name == item.Column)
                            currentIndex = index;
                    }
                    inputCol.Value = inputCol.Items[currentIndex];

                    // add type column
                    currentIndex = -1;
                    DataGridViewComboBoxCell types = (DataGridViewComboBoxCell)columnsDataGridView.Rows[0].Cells[1];
                    types.DisplayMember = "Name";
                    types.ValueMember = "Name";
                    types.Items.Clear();
                    // The stored condition is matched by its Type, not its name; if the column no
                    // longer offers it, the cell stays empty and ValidateForm rejects the row on
                    // OK.
                    foreach (QualityCheckType type in data.QualityCheckValidTypes(item.Column))
                    {
                        int index = types.Items.Add(type.Name);
                        if (type.Type == item.Type.Type)
                            currentIndex = index;
                    }
                    if (currentIndex >= 0)
                        types.Value = types.Items[currentIndex];

                    // add value column
                    DataGridViewTextBoxCell val = (DataGridViewTextBoxCell)columnsDataGridView.Rows[0].Cells[2];
                    val.Value = item.Value;
                }
            }
            // The first inserted row went into edit mode before its lists and values were set;
            // without a refresh Mono writes the empty edit back into it when the edit ends.
            columnsDataGridView.RefreshEdit();
            columnsDataGridView.CellValueChanged += new DataGridViewCellEventHandler(columnsDataGridView_CellValueChanged);
        }

        private void columnsDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 3 is the delete image column; a negative row index is the header and is
            // ignored. If the blank row is removed, a new one appears on the next cell edit.
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                if (MessageBox.Show("Are you sure you want to remove the selected column configuration?", "Confirm removal", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    columnsDataGridView.Rows.RemoveAt(e.RowIndex);
                }
            }
        }

        private void SetColumnInfoBox(int rowIndex)
        {
            // Cleared first so a row with no column chosen shows an empty label.
            columnInfoLabel.Text = "";
            DataGridViewComboBoxCell inputCol = (DataGridViewComboBoxCell)columnsDataGridView.Rows[rowIndex].Cells[0];
            if (inputCol.Value != null)
            {
                columnInfoLabel.Text = data.GetColumnInfoString(inputCol.Value.ToString());
            }
        }

        private void columnsDataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            SetColumnInfoBox(e.RowIndex);
        }

        /// <summary>
        /// Runs only for changes to the column cell of a data row. It rebuilds the condition list
        /// for the newly chosen column, keeps the previous condition if the new list still has that
        /// name, otherwise picks the only entry when exactly one is offered. Example: a previous
        /// condition not offered and a new list of one entry selects that entry; with two entries
        /// the cell stays empty. The handler is detached meanwhile so these writes do not re-enter
        /// it.
        /// </summary>
        private void columnsDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex >= 0) // column
            {
                DataGridViewComboBoxCell inputCol = (DataGridViewComboBoxCell)columnsDataGridView.Rows[e.RowIndex].Cells[0];
                DataGridViewComboBoxCell type = (DataGridViewComboBoxCell)columnsDataGridView.Rows[e.RowIndex].Cells[1];
                DataGridViewTextBoxCell val = (DataGridViewTextBoxCell)columnsDataGridView.Rows[e.RowIndex].Cells[2];
                columnsDataGridView.CellValueChanged -= new DataGridViewCellEventHandler(columnsDataGridView_CellValueChanged);

                // redo types
                string prevSelected = type.Value != null ? type.Value.ToString() : null;
                // Clearing the value before the items keeps the cell from holding a value missing
                // from its new list.
                type.Value = null;
                type.Items.Clear();
                int currentIndex = -1;
                foreach (QualityCheckType t in data.QualityCheckValidTypes(inputCol.Value.ToString()))
                {
                    int index = type.Items.Add(t.Name);
                    if (prevSelected != null && t.Name == prevSelected)
                        currentIndex = index;
                }

                if (currentIndex >= 0)
                    type.Value = type.Items[currentIndex];
                else if (type.Items.Count == 1)
                    type.Value = type.Items[0];


                // redo value column
                if (val.Value == null)
                {
                    // A default is filled only into a blank value cell, so a value the user typed
                    // survives a column change.
                    val.Value = data.GetDefaultValue(inputCol.Value.ToString());
                }


                columnsDataGridView.CellValueChanged += new DataGridViewCellEventHandler(columnsDataGridView_CellValueChanged);
            }
        }
    }
}
