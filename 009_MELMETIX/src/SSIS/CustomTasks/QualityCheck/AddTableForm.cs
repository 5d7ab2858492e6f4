/*
 * Shows a sorted list of the table names the connection reports in its Tables schema collection.
 * On OK or a double click, it stores the chosen name in TableName and closes with OK.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  /// <summary>
  /// Lists the tables of the connection's database; OK returns the chosen one in TableName.
  /// </summary>
  public partial class AddTableForm : Form
  {
    public string TableName;

    public AddTableForm(SqlConnection Connection)
    {
      InitializeComponent();

      // GetSchema needs an open connection; only TABLE_NAME is kept, so the list holds bare names
      // without their schema.
      foreach (DataRow row in Connection.GetSchema("Tables").Rows)
      {
        this.lstTables.Items.Add(row["TABLE_NAME"].ToString());
      }
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // Also reached by a double click on the list, which can happen with nothing selected.
      if (this.lstTables.SelectedItem == null)
      {
        MessageBox.Show(this, "Please select a table", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      this.TableName = (string)this.lstTables.SelectedItem;
      this.DialogResult = DialogResult.OK;
    }
  }
}
