/*
 * Lets the user edit a Period Table Task's settings. The constructor loads connections, languages,
 * grids, span settings and translations from the data into controls. The OK handler reads every
 * control back in the same order and hands the result to the task object behind data.TaskHost.
 * Cancel only sets the dialog result, so nothing reaches the task. TranslationItems ties the two
 * together, since its index decides both the grid row and the slot in the month or day array.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.PeriodTable
{
    /// <summary>
    /// Editor of the Period Table Task. It works on a copy of the task's data, and only a valid OK
    /// stores the copy back on the task.
    /// </summary>
    public partial class PeriodTableForm : Form
    {
        /// <summary>
        /// The working copy that the controls are loaded from and written back into; on OK this
        /// very object becomes the task's PeriodData.
        /// </summary>
        protected PeriodTableData data;

        /// <summary>
        /// Nineteen grid labels: indexes 0 to 11 map to CustomTranslation.Months and 12 to 18 to
        /// CustomTranslation.Days, so this order must match both arrays.
        /// </summary>
        private static readonly string[] TranslationItems = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

        public PeriodTableForm(PeriodTableData periodData)
        {
            InitializeComponent();

            // Edits made before a Cancel or a failed check go into this copy and never touch the
            // task's own data.
            data = periodData.Copy();

            cbxConnection.DisplayMember = "Name";
            foreach (ConnectionManager con in data.Connections)
            {
                // Only connection managers whose creation name starts with ADO.NET are offered;
                // the others stay in data.Connections but cannot be picked.
                if (con.CreationName.StartsWith("ADO.NET"))
                {
                    cbxConnection.Items.Add(con);
                    // IDs match case-insensitively; if the saved ID matches no listed connection,
                    // nothing is selected and OK refuses until one is picked.
                    if (String.Compare(con.ID, data.ConnectionManagerId, true) == 0)
                    {
                        cbxConnection.SelectedItem = con;
                    }
                }
            }

            foreach (PeriodTableTranslation tr in data.Translations)
            {
                cbxLanguage.Items.Add(tr.Language);
            }
            // If data.Language is not among the translation languages the selection stays empty,
            // and OK then keeps the old value.
            cbxLanguage.SelectedItem = data.Language;

            txtTableName.Text = data.PeriodTableName;
            txtDateColumn.Text = data.DateColumn.Name;

            foreach (PeriodTableInputColumn ic in data.InputColumns)
            {
                grdInput.Rows.Add(ic.Name, ic.Table);
            }

            // Both mode lists hold the enum names, so SelectedItem is set with ToString and read
            // back with Enum.Parse.
            foreach (string mode in Enum.GetNames(typeof(PeriodTableSpanMode)))
            {
                cbxFromMode.Items.Add(mode);
                cbxToMode.Items.Add(mode);
            }
            chkSpan.Checked = data.SpanDates;
            cbxFromMode.SelectedItem = data.SpanFromMode.ToString();
            dtpFrom.Value = data.SpanFromDate;
            numFromMonths.Value = data.SpanFromMonths;
            cbxToMode.SelectedItem = data.SpanToMode.ToString();
            dtpTo.Value = data.SpanToDate;
            numToMonths.Value = data.SpanToMonths;

            colOutputType.Items.Add(PeriodTableOutputColumnType.Numeric.ToString());
            colOutputType.Items.Add(PeriodTableOutputColumnType.Text.ToString());
            foreach (PeriodTableOutputColumn oc in data.OutputColumns)
            {
                grdOutput.Rows.Add(oc.Name, oc.ColumnType.ToString(), oc.Format);
            }

            // Example: i = 12 is Monday and reads Days[0]; i = 11 is December and reads
            // Months[11].
            for (int i = 0; i < TranslationItems.Length; i++)
            {
                grdTranslation.Rows.Add(TranslationItems[i], i < 12 ? data.CustomTranslation.Months[i] : data.CustomTranslation.Days[i - 12]);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (cbxConnection.SelectedIndex == -1)
            {
                MessageBox.Show(this, "Please select a connection", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Blank or whitespace-only names are rejected, though the text stored below is not
            // trimmed.
            if (txtTableName.Text.Trim() == "" || txtDateColumn.Text.Trim() == "")
            {
                MessageBox.Show(this, "Table and date column names cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            data.ConnectionManagerId = ((ConnectionManager)cbxConnection.SelectedItem).ID;
            data.PeriodTableName = txtTableName.Text;
            data.DateColumn.Name = txtDateColumn.Text;
            // A null selection keeps the previous language.
            data.Language = (string)cbxLanguage.SelectedItem ?? data.Language;

            // The list is rebuilt from the grid rather than updated, so removed rows drop out;
            // IsNewRow skips the grid's empty entry row.
            data.InputColumns.Clear();
            foreach (DataGridViewRow row in grdInput.Rows)
            {
                if (!row.IsNewRow)
                {
                    PeriodTableInputColumn ic = new PeriodTableInputColumn();
                    ic.Name = (string)row.Cells[0].Value;
                    ic.Table = (string)row.Cells[1].Value;
                    data.InputColumns.Add(ic);
                }
            }

            data.SpanDates = chkSpan.Checked;
            data.SpanFromMode = (PeriodTableSpanMode)Enum.Parse(typeof(PeriodTableSpanMode), (string)cbxFromMode.SelectedItem);
            // .Date drops any time of day the picker holds.
            data.SpanFromDate = dtpFrom.Value.Date;
            data.SpanFromMonths = (int)numFromMonths.Value;
            data.SpanToMode = (PeriodTableSpanMode)Enum.Parse(typeof(PeriodTableSpanMode), (string)cbxToMode.SelectedItem);
            data.SpanToDate = dtpTo.Value.Date;
            data.SpanToMonths = (int)numToMonths.Value;

            data.OutputColumns.Clear();
            foreach (DataGridViewRow row in grdOutput.Rows)
            {
                if (!row.IsNewRow)
                {
                    PeriodTableOutputColumn oc = new PeriodTableOutputColumn();
                    oc.Name = (string)row.Cells[0].Value;
                    // A row with no type chosen becomes Text, and a missing format becomes an
                    // empty string.
                    oc.ColumnType = (PeriodTableOutputColumnType)Enum.Parse(typeof(PeriodTableOutputColumnType), (string)row.Cells[1].Value ?? "Text");
                    oc.Format = (string)row.Cells[2].Value ?? "";
                    data.OutputColumns.Add(oc);
                }
            }

            // Rows are read by index, which relies on the constructor having added the nineteen
            // rows in TranslationItems order.
            for (int i = 0; i < TranslationItems.Length; i++)
            {
                string name = (string)grdTranslation.Rows[i].Cells[1].Value;
                if (i < 12)
                {
                    data.CustomTranslation.Months[i] = name;
                }
                else
                {
                    data.CustomTranslation.Days[i - 12] = name;
                }
            }

            ((PeriodTableTask)data.TaskHost.InnerObject).PeriodData = data;
            // Setting DialogResult closes the modal dialog; the early returns above leave it open.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
