using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  public partial class QualityCheckForm : Form
  {
    protected QualityCheckData data;
    protected bool validConnection;
    protected List<ColumnInfo> toColumnInfos;

    public QualityCheckForm(QualityCheckData Data)
    {
      InitializeComponent();

      Cursor.Current = Cursors.WaitCursor;

      try
      {
        this.data = Data.Copy();

        this.txtDescription.Text = this.data.TaskHost.Description;

        // title bar of tbcTables is not rendered properly but visible so shrink the
        // tabcontrol so that it's not (the remaining title bar has no function)
        tbcTables.Height += tbcTables.ItemSize.Height;
        tbcTables.Region = new Region(new Rectangle(tabInner.Left, tabInner.Top, tabInner.Width, tabInner.Height));

        lblInvalidConnection.Top = 140;

        cbxConnectionManagers.DisplayMember = "Name";

        List<string> invalidRefs;

        foreach (ConnectionManager cm in data.Connections)
        {
          if (cm.CreationName.StartsWith("ADO.NET"))
          {
            // ExecuteSqlTask enables salesforce and powerquery but for now
            // only add regular ADO.NET connectionmanagers
            cbxConnectionManagers.Items.Add(cm);

            if (string.Compare(cm.ID, data.ConnectionManagerId, true) == 0)
            {
              cbxConnectionManagers.SelectedItem = cm;
            }
          }
        }

        // Saved tables are checked against the database only over a valid connection.
        invalidRefs = validConnection ? CleanTableData(data) : new List<string>();

        if (invalidRefs.Count > 0)
        {
          string msg = "Some tables or columns previously configured no longer exist in the database and have been removed:\n";

          foreach (string reference in invalidRefs)
          {
            msg += "\n" + reference;
          }

          MessageBox.Show(msg);
        }

        // Values
        foreach (QualityCheckValue value in this.data.Values)
        {
          ListViewItem item = lstValues.Items.Add(value.Name);

          item.SubItems.Add(value.NumericValue.ToString());
          item.SubItems.Add(value.ByteValue);
          item.SubItems.Add(value.ShortValue);
          item.SubItems.Add(value.LongValue);
          item.SubItems.Add(value.DateValue.ToShortDateString());

          item.Tag = value;
        }

        // Empty Tables
        chkEmptyTablesCheck.Checked = this.data.EmptyTablesCheck;

        if (this.data.EmptyValue != null)
        {
          cbxEmptyValue.Items.Add(this.data.EmptyValue);
          cbxEmptyValue.SelectedIndex = 0;
        }

        UpdateEmptyExcludeList();

        // Referential Integrity Tables
        foreach (QualityCheckTable table in this.data.Tables)
        {
          TreeNode node = new TreeNode(table.Name);

          node.Tag = table;

          treTables.Nodes.Add(node);

          foreach (QualityCheckRelationTable relation in table.Relations)
          {
            TreeNode relationNode = new TreeNode(relation.Name);

            relationNode.Tag = relation;

            node.Nodes.Add(relationNode);
          }

          treTables.ExpandAll();
        }
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    protected List<string> CleanTableData(QualityCheckData data)
    {
      List<string> invalidReferences = new List<string>();
      List<QualityCheckTable> tableRemovals = new List<QualityCheckTable>();
      List<QualityCheckUpdateColumn> columnRemovals;
      List<QualityCheckRelationTable> relationRemovals;

      foreach (QualityCheckTable table in data.Tables)
      {
        if (!TableExists(table.Name))
        {
          tableRemovals.Add(table);
          invalidReferences.Add("Table: " + table.Name);
        }
        else
        {
          // To remove from updatecolumns collection (cannot modify collection in foreach loop)
          columnRemovals = new List<QualityCheckUpdateColumn>();

          foreach (QualityCheckUpdateColumn column in table.UpdateColumns)
          {
            if (!ColumnExists(table.Name, column.Name))
            {
              columnRemovals.Add(column);
              invalidReferences.Add("Table: " + table.Name + ", column: " + column.Name);
            }
          }

          foreach (QualityCheckUpdateColumn column in columnRemovals)
          {
            table.UpdateColumns.Remove(column);
          }

          // Eventually remove relations as well
          relationRemovals = new List<QualityCheckRelationTable>();

          foreach (QualityCheckRelationTable relation in table.Relations)
          {
            if (!TableExists(relation.Name))
            {
              relationRemovals.Add(relation);
              invalidReferences.Add("Table: " + relation.Name);
              continue;
            }

            foreach (QualityCheckRelationKeyPair keyPair in relation.KeyPairs)
            {
              if (!ColumnExists(table.Name, keyPair.FromColumn) || !ColumnExists(relation.Name, keyPair.ToColumn))
              {
                relationRemovals.Add(relation);
                invalidReferences.Add("Table: " + relation.Name);
                break;
              }
            }
          }

          foreach (QualityCheckRelationTable relation in relationRemovals)
          {
            table.Relations.Remove(relation);
          }
        }
      }

      foreach (QualityCheckTable table in tableRemovals)
      {
        data.Tables.Remove(table);
      }

      return invalidReferences;
    }

    protected void UpdateEmptyExcludeList()
    {
      Cursor.Current = Cursors.WaitCursor;
      SqlConnection connection = null;

      try
      {
        this.lstExclude.Items.Clear();

        if (validConnection)
        {
          connection = (SqlConnection)this.data.ConnectionManager.AcquireConnection(null);

          foreach (DataRow row in connection.GetSchema("Tables").Rows)
          {

            bool excluded = false;

            foreach (string item in this.data.EmptyExcludeTables)
            {
              if (string.Compare(item, row["TABLE_NAME"].ToString(), true) == 0)
              {
                excluded = true;
                break;
              }
            }

            this.lstExclude.Items.Add(row["TABLE_NAME"].ToString(), excluded);
          }
        }
      }
      finally
      {
        if (connection != null)
        {
          this.data.ConnectionManager.ReleaseConnection(connection);
        }
        Cursor.Current = Cursors.Default;
      }
    }

    protected List<ColumnInfo> GetColumnInfos(string Table)
    {
      List<ColumnInfo> columnInfos = new List<ColumnInfo>();
      SqlConnection connection = (SqlConnection)data.ConnectionManager.AcquireConnection(null);

      foreach (DataRow row in connection.GetSchema("Columns", new string[] { null, null, Table, null }).Rows)
      {
        ColumnInfo columnInfo = new ColumnInfo();

        columnInfo.Name = row["COLUMN_NAME"].ToString();
        columnInfo.DataType = row["DATA_TYPE"].ToString();

        if (row["CHARACTER_MAXIMUM_LENGTH"].ToString() != "")
        {
          columnInfo.Length = int.Parse(row["CHARACTER_MAXIMUM_LENGTH"].ToString());
        }

        columnInfos.Add(columnInfo);
      }

      data.ConnectionManager.ReleaseConnection(connection);

      return columnInfos;
    }

    protected bool TableExists(string Table)
    {
      bool tableExists = false;

      SqlConnection connection = (SqlConnection)data.ConnectionManager.AcquireConnection(null);

      foreach (DataRow row in connection.GetSchema("Tables").Rows)
      {
        if (string.Compare(row["TABLE_NAME"].ToString(), Table, true) == 0)
        {
          tableExists = true;
          break;
        }
      }

      data.ConnectionManager.ReleaseConnection(connection);

      return tableExists;
    }

    protected bool ColumnExists(string Table, string Column)
    {
      bool columnExists = false;

      columnExists = this.TableExists(Table);

      if (columnExists)
      {
        columnExists = false;

        foreach (ColumnInfo columnInfo in GetColumnInfos(Table))
        {
          if (string.Compare(columnInfo.Name, Column, true) == 0)
          {
            columnExists = true;
            break;
          }
        }
      }

      return columnExists;
    }

    // Values

    private void mnuValues_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      this.mniValuesCopyEdit.Enabled = this.lstValues.SelectedItems.Count == 1;
      this.mniValuesDelete.Enabled = this.lstValues.SelectedItems.Count > 0;
      this.mniValuesProperties.Enabled = this.lstValues.SelectedItems.Count == 1;
    }

    private void mniValuesAdd_Click(object sender, System.EventArgs e)
    {
      QualityCheckValue newValue = new QualityCheckValue();
      ValuePropertiesForm form = new ValuePropertiesForm(newValue, data, false);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        data.Values.Add(newValue);
        ListViewItem item = lstValues.Items.Add(newValue.Name);

        item.SubItems.Add(newValue.NumericValue.ToString());
        item.SubItems.Add(newValue.ByteValue);
        item.SubItems.Add(newValue.ShortValue);
        item.SubItems.Add(newValue.LongValue);
        item.SubItems.Add(newValue.DateValue.ToShortDateString());

        item.Tag = newValue;
        item.Selected = true;
      }
    }

    private void mniValuesCopyEdit_Click(object sender, System.EventArgs e)
    {
      ListViewItem item = lstValues.SelectedItems[0];
      QualityCheckValue oldValue = (QualityCheckValue)item.Tag;
      QualityCheckValue newValue = new QualityCheckValue();

      newValue.Name = oldValue.Name;
      newValue.NumericValue = oldValue.NumericValue;
      newValue.ByteValue = oldValue.ByteValue;
      newValue.ShortValue = oldValue.ShortValue;
      newValue.LongValue = oldValue.LongValue;
      newValue.DateValue = oldValue.DateValue;

      ValuePropertiesForm form = new ValuePropertiesForm(newValue, data, false);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        item.Selected = false;

        data.Values.Add(newValue);

        item = lstValues.Items.Add(newValue.Name);

        item.SubItems.Add(newValue.NumericValue.ToString());
        item.SubItems.Add(newValue.ByteValue);
        item.SubItems.Add(newValue.ShortValue);
        item.SubItems.Add(newValue.LongValue);
        item.SubItems.Add(newValue.DateValue.ToShortDateString());

        item.Tag = newValue;
        item.Selected = true;
      }
    }

    private void mniValuesDelete_Click(object sender, System.EventArgs e)
    {
      bool delete = true;

      if (this.lstValues.SelectedItems.Count == 1)
      {
        delete = DialogResult.Yes == MessageBox.Show(this, "Delete \"" + this.lstValues.SelectedItems[0].Text + "\"?",
            "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
      }
      else
      {
        delete = DialogResult.Yes == MessageBox.Show(this, "Delete all selected values?",
            "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
      }

      if (delete)
      {
        foreach (ListViewItem item in this.lstValues.SelectedItems)
        {
          data.Values.Remove((QualityCheckValue)item.Tag);

          item.Remove();
        }
      }
    }

    private void mniValuesProperties_Click(object sender, System.EventArgs e)
    {
      ListViewItem item = this.lstValues.SelectedItems[0];
      QualityCheckValue value = (QualityCheckValue)item.Tag;
      ValuePropertiesForm form = new ValuePropertiesForm(value, data, true);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        item.Text = value.Name;
        item.SubItems[1].Text = value.NumericValue.ToString();
        item.SubItems[2].Text = value.ByteValue;
        item.SubItems[3].Text = value.ShortValue;
        item.SubItems[4].Text = value.LongValue;
        item.SubItems[5].Text = value.DateValue.ToShortDateString();
      }
    }

    private void lstValues_DoubleClick(object sender, System.EventArgs e)
    {
      if (this.lstValues.SelectedItems.Count == 1)
      {
        mniValuesProperties_Click(sender, e);
      }
    }

    // Empty tables

    private void cbxEmptyValue_DropDown(object sender, System.EventArgs e)
    {
      QualityCheckValue selected = null;

      if (this.cbxEmptyValue.SelectedItem != null)
      {
        selected = (QualityCheckValue)this.cbxEmptyValue.SelectedItem;
      }

      this.cbxEmptyValue.Items.Clear();

      foreach (QualityCheckValue value in this.data.Values)
      {
        this.cbxEmptyValue.Items.Add(value);
      }

      if (selected != null)
      {
        this.cbxEmptyValue.SelectedItem = selected;
      }
    }

    // Tables

    private void mnuTables_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      this.mniTablesAddRelation.Enabled = this.treTables.SelectedNode != null && this.treTables.SelectedNode.Level == 0;
      this.mniTablesDelete.Enabled = this.treTables.SelectedNode != null;
    }

    private void mniTablesAddTable_Click(object sender, System.EventArgs e)
    {
      QualityCheckTable table = new QualityCheckTable();

      ConnectionManager connectionManager = (ConnectionManager)this.cbxConnectionManagers.SelectedItem;

      SqlConnection connection = (SqlConnection)connectionManager.AcquireConnection(null);
      AddTableForm form = new AddTableForm(connection);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        table.Name = form.TableName;

        data.Tables.Add(table);

        TreeNode node = new TreeNode(table.Name);

        this.treTables.Nodes.Add(node);

        node.Tag = table;

        this.treTables.SelectedNode = node;
      }

      connectionManager.ReleaseConnection(connection);
    }

    private void mniTablesAddRelation_Click(object sender, System.EventArgs e)
    {
      QualityCheckTable parentTable = (QualityCheckTable)this.treTables.SelectedNode.Tag;
      QualityCheckRelationTable relation = new QualityCheckRelationTable(parentTable.KeyColumns);

      ConnectionManager connectionManager = (ConnectionManager)this.cbxConnectionManagers.SelectedItem;

      SqlConnection connection = (SqlConnection)connectionManager.AcquireConnection(null);
      AddTableForm form = new AddTableForm(connection);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        relation.Name = form.TableName;

        parentTable.Relations.Add(relation);

        TreeNode relationNode = new TreeNode(relation.Name);

        this.treTables.SelectedNode.Nodes.Add(relationNode);

        relationNode.Tag = relation;

        this.treTables.SelectedNode = relationNode;
      }

      connectionManager.ReleaseConnection(connection);
    }

    private void mniTablesDelete_Click(object sender, System.EventArgs e)
    {
      if (this.treTables.SelectedNode.Level == 0)
      {
        this.data.Tables.Remove((QualityCheckTable)this.treTables.SelectedNode.Tag);
      }
      else
      {
        ((QualityCheckTable)this.treTables.SelectedNode.Parent.Tag).Relations.Remove((QualityCheckRelationTable)this.treTables.SelectedNode.Tag);
      }

      this.treTables.SelectedNode.Remove();
    }

    private void UpdateDropDownWidth(ComboBox comboBox)
    {
      int width = comboBox.Width;

      Graphics graphics = comboBox.CreateGraphics();

      foreach (object item in comboBox.Items)
      {
        width = System.Math.Max(width, (int)graphics.MeasureString(comboBox.GetItemText(item), comboBox.Font).Width);
      }

      comboBox.DropDownWidth = width;
    }

    private void treTables_AfterSelect(object sender, TreeViewEventArgs e)
    {
      Cursor.Current = Cursors.WaitCursor;

      try
      {
        if (this.treTables.SelectedNode == null)
        {
          this.tbcTables.Hide();

          return;
        }

        this.tbcTables.Show();

        if (this.treTables.SelectedNode.Level == 0)
        {
          this.tbcTables.SelectedTab = this.tabOuter;

          this.lstKeyColumns.Items.Clear();
          this.lstUpdateColumns.Items.Clear();

          QualityCheckTable table = (QualityCheckTable)this.treTables.SelectedNode.Tag;

          // Check if table still exists
          if (!TableExists(table.Name))
          {
            this.treTables.SelectedNode.Text = table.Name + " (not found)";
          }
          else
          {
            this.treTables.SelectedNode.Text = table.Name;
          }

          List<ColumnInfo> columnInfos = GetColumnInfos(table.Name);

          foreach (ColumnInfo columnInfo in columnInfos)
          {
            ListViewItem keyColumnItem = this.lstKeyColumns.Items.Add(columnInfo.Name);

            keyColumnItem.Checked = table.KeyColumns.IndexOf(columnInfo.Name) != -1;

            keyColumnItem.SubItems.Add(columnInfo.DataTypeText);

            ListViewItem updateColumnItem = this.lstUpdateColumns.Items.Add(columnInfo.Name);

            updateColumnItem.SubItems.Add(columnInfo.DataTypeText);
            updateColumnItem.SubItems.Add("");
            updateColumnItem.SubItems.Add("");

            this.editMode = false;

            foreach (QualityCheckUpdateColumn updateColumn in table.UpdateColumns)
            {
              if (string.Compare(updateColumn.Name, columnInfo.Name, true) == 0)
              {
                updateColumnItem.Checked = true;
                updateColumnItem.SubItems[2].Text = updateColumn.Value.Name;
                updateColumnItem.SubItems[3].Text = updateColumn.Value.DisplayText(updateColumn.ValueType);
                updateColumnItem.Tag = updateColumn;
                break;
              }
            }

            this.editMode = true;
          }

          this.chkReferentialOnly.Checked = table.ReferentialOnly;
        }
        else
        {
          this.tbcTables.SelectedTab = this.tabInner;

          this.grdKeyPairs.Rows.Clear();

          QualityCheckTable table = (QualityCheckTable)this.treTables.SelectedNode.Parent.Tag;
          QualityCheckRelationTable relation = (QualityCheckRelationTable)this.treTables.SelectedNode.Tag;

          this.clmFromColumn.HeaderText = table.Name;
          this.clmToColumn.HeaderText = relation.Name;

          // Check if the relation still exists
          if (!TableExists(relation.Name))
          {
            this.treTables.SelectedNode.Text = relation.Name + " (not found)";
          }
          else
          {
            this.treTables.SelectedNode.Text = relation.Name;
          }

          List<ColumnInfo> fromColumnInfos = GetColumnInfos(table.Name);
          this.toColumnInfos = GetColumnInfos(relation.Name);

          foreach (string keyItem in table.KeyColumns)
          {
            string toColumn = "";

            foreach (QualityCheckRelationKeyPair keyPair in relation.KeyPairs)
            {
              if (string.Compare(keyPair.FromColumn, keyItem, true) == 0)
              {
                toColumn = keyPair.ToColumn;
                break;
              }
            }

            string fromDataType = "";

            foreach (ColumnInfo columnInfo in fromColumnInfos)
            {
              if (string.Compare(columnInfo.Name, keyItem, true) == 0)
              {
                fromDataType = columnInfo.DataTypeText;
                break;
              }
            }

            string toDataType = "";

            foreach (ColumnInfo columnInfo in this.toColumnInfos)
            {
              if (string.Compare(columnInfo.Name, toColumn, true) == 0)
              {
                toDataType = columnInfo.DataTypeText;
                break;
              }
            }

            int rowindex = this.grdKeyPairs.Rows.Add();
            DataGridViewRow dataGridViewRow = this.grdKeyPairs.Rows[rowindex];

            dataGridViewRow.Cells[0].Value = keyItem;
            dataGridViewRow.Cells[1].Value = fromDataType;

            DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)dataGridViewRow.Cells[2];

            if (toColumnInfos.Count == 0)
            {
              cell.Items.Add(toColumn);
            }
            else
            {
              foreach (ColumnInfo columnInfo in this.toColumnInfos)
              {
                cell.Items.Add(columnInfo.Name);
              }
            }

            dataGridViewRow.Cells[2].Value = toColumn;
            dataGridViewRow.Cells[3].Value = toDataType;
          }
        }
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    protected void UpdateTable()
    {
      if (this.treTables.SelectedNode != null && this.treTables.SelectedNode.Level == 0)
      {
        QualityCheckTable table = (QualityCheckTable)this.treTables.SelectedNode.Tag;

        table.KeyColumns.Clear();

        foreach (ListViewItem item in this.lstKeyColumns.Items)
        {
          if (item.Checked)
          {
            table.KeyColumns.Add(item.Text);
          }
        }

        table.ReferentialOnly = this.chkReferentialOnly.Checked;
      }
    }

    protected void UpdateRelationTable()
    {
      if (this.treTables.SelectedNode != null && this.treTables.SelectedNode.Level == 1)
      {
        QualityCheckRelationTable relationTable = (QualityCheckRelationTable)this.treTables.SelectedNode.Tag;

        relationTable.KeyPairs.Clear();

        foreach (DataGridViewRow row in this.grdKeyPairs.Rows)
        {
          QualityCheckRelationKeyPair keyPair = new QualityCheckRelationKeyPair();

          keyPair.FromColumn = (string)row.Cells[0].Value;
          keyPair.ToColumn = (string)row.Cells[2].Value;

          relationTable.KeyPairs.Add(keyPair);
        }
      }
    }

    private void treTables_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
      UpdateTable();
      UpdateRelationTable();
    }

    protected void UpdateColumnAdd(ListViewItem Item)
    {
      QualityCheckTable table = (QualityCheckTable)this.treTables.SelectedNode.Tag;

      QualityCheckUpdateColumn updateColumn = new QualityCheckUpdateColumn();

      updateColumn.Name = Item.Text;

      if (string.Compare(Item.SubItems[1].Text, "int", true) == 0)
      {
        updateColumn.ValueType = QualityCheckValueType.Numeric;
      }
      else if (string.Compare(Item.SubItems[1].Text, "datetime", true) == 0)
      {
        updateColumn.ValueType = QualityCheckValueType.Date;
      }
      else
      {
        updateColumn.ValueType = QualityCheckValueType.Short;
      }

      UpdateColumnPropertiesForm form = new UpdateColumnPropertiesForm(updateColumn, data, Item.SubItems[1].Text);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        Item.SubItems[2].Text = updateColumn.Value.Name;
        Item.SubItems[3].Text = updateColumn.Value.DisplayText(updateColumn.ValueType);
        Item.Tag = updateColumn;
        Item.Selected = true;

        table.UpdateColumns.Add(updateColumn);
      }
      else
      {
        Item.Checked = false;
      }
    }

    private void lstUpdateColumns_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      if (this.editMode)
      {
        QualityCheckTable table = (QualityCheckTable)this.treTables.SelectedNode.Tag;

        if (e.Item.Checked)
        {
          UpdateColumnAdd(e.Item);
        }
        else
        {
          if (e.Item.SubItems.Count > 2)
          {
            e.Item.SubItems[2].Text = "";
            e.Item.SubItems[3].Text = "";

            table.UpdateColumns.Remove((QualityCheckUpdateColumn)e.Item.Tag);
          }
        }
      }
    }

    private void lstUpdateColumns_DoubleClick(object sender, System.EventArgs e)
    {
      if (this.lstUpdateColumns.SelectedItems.Count == 1 && this.lstUpdateColumns.SelectedItems[0].Checked)
      {
        QualityCheckUpdateColumn updateColumn = (QualityCheckUpdateColumn)this.lstUpdateColumns.SelectedItems[0].Tag;

        UpdateColumnPropertiesForm form = new UpdateColumnPropertiesForm(updateColumn, data, this.lstUpdateColumns.SelectedItems[0].SubItems[1].Text);

        if (DialogResult.OK == form.ShowDialog(this))
        {
          this.lstUpdateColumns.SelectedItems[0].SubItems[2].Text = updateColumn.Value.Name;
          this.lstUpdateColumns.SelectedItems[0].SubItems[3].Text = updateColumn.Value.DisplayText(updateColumn.ValueType);
          this.lstUpdateColumns.SelectedItems[0].Selected = true;
        }
      }
    }

    private void mnuUpdateColumns_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      this.mniUpdateColumnsAdd.Enabled = this.lstUpdateColumns.SelectedItems.Count == 1 && !this.lstUpdateColumns.SelectedItems[0].Checked;
      this.mniUpdateColumnsRemove.Enabled = this.lstUpdateColumns.SelectedItems.Count == 1 && this.lstUpdateColumns.SelectedItems[0].Checked;
      this.mniUpdateColumnsProperties.Enabled = this.lstUpdateColumns.SelectedItems.Count == 1 && this.lstUpdateColumns.SelectedItems[0].Checked;

    }

    private void mniUpdateColumnsAdd_Click(object sender, System.EventArgs e)
    {
      this.lstUpdateColumns.SelectedItems[0].Checked = true;
    }

    private void mniUpdateColumnsRemove_Click(object sender, System.EventArgs e)
    {
      this.lstUpdateColumns.SelectedItems[0].Checked = false;
    }

    private void mniUpdateColumnsProperties_Click(object sender, System.EventArgs e)
    {
      QualityCheckTable table = (QualityCheckTable)this.treTables.SelectedNode.Tag;
      QualityCheckUpdateColumn updateColumn = (QualityCheckUpdateColumn)this.lstUpdateColumns.SelectedItems[0].Tag;

      UpdateColumnPropertiesForm form = new UpdateColumnPropertiesForm(updateColumn, data, this.lstUpdateColumns.SelectedItems[0].SubItems[1].Text);

      if (DialogResult.OK == form.ShowDialog(this))
      {
        this.lstUpdateColumns.SelectedItems[0].SubItems[2].Text = updateColumn.Value.Name;
        this.lstUpdateColumns.SelectedItems[0].SubItems[3].Text = updateColumn.Value.DisplayText(updateColumn.ValueType);
      }
    }

    private void grdKeyPairs_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      if (e.Control is ComboBox)
      {
        // The grid reuses its editing control, so the handler is attached once.
        ((ComboBox)e.Control).SelectedIndexChanged -= new System.EventHandler(KeyPairsComboBoxSelectedIndexChanged);
        ((ComboBox)e.Control).SelectedIndexChanged += new System.EventHandler(KeyPairsComboBoxSelectedIndexChanged);
      }
    }

    protected void KeyPairsComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
    {
      foreach (ColumnInfo columnInfo in this.toColumnInfos)
      {
        if (string.Compare(columnInfo.Name, ((ComboBox)sender).Text, true) == 0)
        {
          this.grdKeyPairs.CurrentCell.OwningRow.Cells[3].Value = columnInfo.DataTypeText;
          break;
        }
      }
    }

    // General

    private void cbxConnectionManagers_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      Cursor.Current = Cursors.WaitCursor;

      string invalidConnectionMsg;

      try
      {
        this.data.ConnectionManagerId = ((ConnectionManager)this.cbxConnectionManagers.SelectedItem).ID;
        this.validConnection = this.data.ValidateConnection(out invalidConnectionMsg);
        this.tbcPages.Visible = this.validConnection;
        this.btnShowSql.Enabled = this.validConnection;

        UpdateEmptyExcludeList();
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }

      if (!this.validConnection)
      {
        MessageBox.Show(this, invalidConnectionMsg, "Error validating connection", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      this.lblInvalidConnection.Visible = !this.validConnection;
    }

    private void btnShowSql_Click(object sender, System.EventArgs e)
    {
      UpdateTable();

      UpdateRelationTable();

      this.data.EmptyTablesCheck = this.chkEmptyTablesCheck.Checked;
      this.data.EmptyValue = (QualityCheckValue)this.cbxEmptyValue.SelectedItem;

      this.data.EmptyExcludeTables.Clear();

      foreach (string item in this.lstExclude.CheckedItems)
      {
        this.data.EmptyExcludeTables.Add(item);
      }

      ShowSqlForm form = new ShowSqlForm(this.data.Sql);

      form.ShowDialog(this);
    }

    private void btnOk_Click(object sender, System.EventArgs e)
    {
      if (this.cbxConnectionManagers.SelectedIndex == -1)
      {
        MessageBox.Show(this, "Please select a connection", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

        this.cbxConnectionManagers.Select();

        this.DialogResult = DialogResult.None;
      }
      else
      {
        this.data.ConnectionManagerId = ((ConnectionManager)this.cbxConnectionManagers.SelectedItem).ID;
      }

      if (this.DialogResult != DialogResult.None)
      {
        UpdateTable();

        UpdateRelationTable();

        this.data.TaskHost.Description = this.txtDescription.Text;

        this.data.EmptyTablesCheck = this.chkEmptyTablesCheck.Checked;
        this.data.EmptyValue = (QualityCheckValue)this.cbxEmptyValue.SelectedItem;

        this.data.EmptyExcludeTables.Clear();

        foreach (string item in this.lstExclude.CheckedItems)
        {
          this.data.EmptyExcludeTables.Add(item);
        }

        ((QualityCheckTask)this.data.TaskHost.InnerObject).Data = this.data;
      }
    }

    protected class ColumnInfo
    {
      public string Name;
      public string DataType;
      public int Length;

      public string DataTypeText
      {
        get
        {
          if (this.Length == 0)
          {
            return this.DataType;
          }

          return this.DataType + " (" + this.Length.ToString() + ")";
        }
      }
    }
  }
}
