/*
 * A dialog for one update column. The user picks a value from the data's value list and a value
 * type from the names of QualityCheckValueType. OK writes both back to the column, but only when a
 * value is selected.
 */
using System;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  /// <summary>
  /// Picks the value and value type an update column is set to; OK writes them to the column.
  /// </summary>
  public partial class UpdateColumnPropertiesForm : Form
  {
    protected QualityCheckUpdateColumn updateColumn;

    public UpdateColumnPropertiesForm(QualityCheckUpdateColumn UpdateColumn, QualityCheckData Data, string DataTypeText)
    {
      InitializeComponent();

      this.updateColumn = UpdateColumn;
      this.lblColumnTypeText.Text = DataTypeText;

      this.cbxValue.DisplayMember = "Name";
      foreach (QualityCheckValue value in Data.Values)
      {
        this.cbxValue.Items.Add(value);
      }
      // SelectedItem is found through the list's equality check, so a column whose value is not in
      // the list is shown with the first listed value instead. With an empty list nothing is
      // selected, and OK refuses to close.
      this.cbxValue.SelectedItem = UpdateColumn.Value;
      if (this.cbxValue.SelectedIndex == -1 && this.cbxValue.Items.Count > 0)
      {
        this.cbxValue.SelectedIndex = 0;
      }

      foreach (string valueType in Enum.GetNames(typeof(QualityCheckValueType)))
      {
        this.cbxValueType.Items.Add(valueType);
      }
      this.cbxValueType.SelectedItem = UpdateColumn.ValueType.ToString();
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      if (this.cbxValue.SelectedItem == null)
      {
        MessageBox.Show(this, "Please select a value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      this.updateColumn.Value = (QualityCheckValue)this.cbxValue.SelectedItem;
      this.updateColumn.ValueType = (QualityCheckValueType)Enum.Parse(typeof(QualityCheckValueType), (string)this.cbxValueType.SelectedItem);
      this.DialogResult = DialogResult.OK;
    }
  }
}
