/*
 * A dialog that edits one value. The constructor copies the value's name, numeric, byte, short and
 * long texts and its date into the fields. OK checks the name first: it must not be blank after
 * trimming and must not clash with another value's name. The numeric text must then parse as an
 * int. Only when every check passes are the fields written back and the dialog closed with OK.
 */
using System;
using System.Windows.Forms;

namespace MELMETIX.SSIS.CustomTasks.QualityCheck
{
  /// <summary>
  /// Edits the name and the numeric, byte, short, long and date forms of one value; OK writes
  /// them to the value.
  /// </summary>
  public partial class ValuePropertiesForm : Form
  {
    protected QualityCheckValue value;
    protected QualityCheckData data;
    protected bool isEdit;

    public ValuePropertiesForm(QualityCheckValue Value, QualityCheckData Data, bool IsEdit)
    {
      InitializeComponent();

      this.value = Value;
      this.data = Data;
      this.isEdit = IsEdit;

      this.txtName.Text = Value.Name;
      this.txtNumeric.Text = Value.NumericValue.ToString();
      this.txtByte.Text = Value.ByteValue;
      this.txtShort.Text = Value.ShortValue;
      this.txtLong.Text = Value.LongValue;
      this.dtpDate.Value = Value.DateValue;
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      int numeric;

      if (this.txtName.Text.Trim() == "")
      {
        MessageBox.Show(this, "Name cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // Values are referenced by name in the saved task, so names must be unique.
      foreach (QualityCheckValue other in this.data.Values)
      {
        // When editing, the value itself is skipped, so keeping its own name passes; when adding,
        // every listed value is checked. Names that differ only in case, such as "High" and
        // "high", clash, but the untrimmed text is compared, so "High " does not.
        if ((other != this.value || !this.isEdit) && string.Compare(other.Name, this.txtName.Text, true) == 0)
        {
          MessageBox.Show(this, "Value name '" + this.txtName.Text + "' used more than once", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }
      }

      if (!int.TryParse(this.txtNumeric.Text, out numeric))
      {
        MessageBox.Show(this, "Numeric value must be a number", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      this.value.Name = this.txtName.Text;
      this.value.NumericValue = numeric;
      this.value.ByteValue = this.txtByte.Text;
      this.value.ShortValue = this.txtShort.Text;
      this.value.LongValue = this.txtLong.Text;
      // Only the date part is kept; the picker's time of day is dropped.
      this.value.DateValue = this.dtpDate.Value.Date;

      this.DialogResult = DialogResult.OK;
    }
  }
}
