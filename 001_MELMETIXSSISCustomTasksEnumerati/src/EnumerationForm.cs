/*
 * Provides the editor dialog for the enumeration task. The constructor fills a connection list and
 * an enumeration list from a copy of the task's EnumerationData. Selecting an entry loads its
 * name, table, type and values into the editors on the right, and deselecting it writes them back
 * into the Enumeration held in that item's Tag. List items and data.Enumerations are kept in the
 * same order, since validation and deletion index both by the same position. OK saves the selected
 * entry, validates every enumeration, and only then hands the working data to the task; Cancel
 * closes without handing it back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace MELMETIX.SSIS.CustomTasks.Enumeration
{
	/// <summary>
	/// Summary description for Enumeration Task Form.
	/// </summary>
	public partial class EnumerationForm : Form
	{
        /// <summary>
        /// Working data edited by the dialog; it is assigned to the task's EnumData only when OK
        /// passes validation.
        /// </summary>
        protected EnumerationData data;
 
		public EnumerationForm(EnumerationData EnumerationData)
		{
			InitializeComponent();

			data = EnumerationData.Copy();

			cbxConnectionManagers.DisplayMember = "Name";
			foreach (ConnectionManager con in data.Connections)
			{
				// Only connection managers whose creation name starts with "ADO.NET" are offered,
				// and the stored ID is matched case-insensitively to preselect one.
				if (con.CreationName.StartsWith("ADO.NET") == true)
				{
					cbxConnectionManagers.Items.Add(con);
					if (String.Compare(con.ID, data.ConnectionManagerId, true) == 0)
					{
						cbxConnectionManagers.SelectedItem = con;
					}
				}
			}

			foreach (Enumeration row in data.Enumerations)
			{
				// Items are added in data.Enumerations order, which establishes the index
				// correspondence used by btnOk_Click and mnuEnumerationsDelete_Click.
				ListViewItem item = lstEnumerations.Items.Add(row.Name);
				item.Tag = row;
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			Boolean validated = true;

			// The editors may hold unsaved changes for the selected entry, so they are written
			// back before anything is validated.
			if (lstEnumerations.SelectedItems.Count == 1)
			{
				SaveItem(lstEnumerations.SelectedItems[0]);
			}

			if (cbxConnectionManagers.SelectedIndex == -1)
			{
				MessageBox.Show(this, "Please select a connection", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				validated = false;
			}
			else
			{
				data.ConnectionManagerId = ((ConnectionManager)cbxConnectionManagers.SelectedItem).ID;
			}

			if (validated == true)
			{
				// Checks stop at the first failure. The inner breaks only leave their foreach, so
				// each validated == false test below exits this loop. Selecting Items[i] fires
				// ItemSelectionChanged, which loads the offending entry into the editors.
				for (int i = 0; i < data.Enumerations.Count; i++)
				{
					Enumeration row = data.Enumerations[i];

					if (row.Name == "")
					{
						MessageBox.Show(this, "Name cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						lstEnumerations.Items[i].Selected = true;
						EnumName.Focus();
						validated = false;
						break;
					}
					else
					{
						int matches = 0;

						foreach (Enumeration r1 in data.Enumerations)
						{
							// Each row matches itself, so a count above one means a duplicate; for
							// example "Color" and "color" give 2 because the comparison ignores
							// case.
							if (String.Compare(row.Name, r1.Name, true) == 0)
							{
								matches++;
							}
						}

						if (matches > 1)
						{
							MessageBox.Show(this, "Enumeration name '" + row.Name + "' used more than once", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							validated = false;
							break;
						}
					}

					if (row.Table == "")
					{
						MessageBox.Show(this, "Table name cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
						lstEnumerations.Items[i].Selected = true;
						EnumTable.Focus();
						validated = false;
						break;
					}
					else
					{
						int matches = 0;

						foreach (Enumeration r1 in data.Enumerations)
						{
							if (String.Compare(row.Table, r1.Table, true) == 0)
							{
								matches++;
							}
						}

						if (matches > 1)
						{
							MessageBox.Show(this, "Table name '" + row.Table + "' must be unique", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							validated = false;
							break;
						}
					}

					foreach (EnumerationValue valueRow in row.Values)
					{
						if (valueRow.ID == "" || valueRow.ID == null)
						{
							MessageBox.Show(this, "ID cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							lstEnumerations.Items[i].Selected = true;
							validated = false;
							break;
						}
					}

					if (validated == false)
					{
						break;
					}

					foreach (EnumerationValue valueRow in row.Values)
					{
						if (valueRow.Text == "" || valueRow.Text == null)
						{
							MessageBox.Show(this, "Value cannot be empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							lstEnumerations.Items[i].Selected = true;
							validated = false;
							break;
						}
					}

					if (validated == false)
					{
						break;
					}

					foreach (EnumerationValue row1 in row.Values)
					{
						int matches = 0;

						foreach (EnumerationValue row2 in row.Values)
						{
							if (String.Compare(row1.ID, row2.ID, true) == 0)
							{
								matches++;
							}
						}

						if (matches > 1)
						{
							MessageBox.Show(this, "ID must be unique", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
							lstEnumerations.Items[i].Selected = true;
							validated = false;
							break;
						}
					}

					if (validated == false)
					{
						break;
					}

					// Only Number enumerations require IDs that parse as Int32; "07" passes and
					// "A" fails.
					if (row.EnumType == EnumerationType.Number)
					{
						foreach (EnumerationValue row1 in row.Values)
						{
							Int32 ID;

							if (Int32.TryParse(row1.ID, out ID) == false)
							{
								MessageBox.Show(this, "ID must be a number", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								lstEnumerations.Items[i].Selected = true;
								validated = false;
								break;
							}
						}

						if (validated == false)
						{
							break;
						}
					}
				}
			}

			if (validated == true)
			{
				((EnumerationTask)data.TaskHost.InnerObject).EnumData = data;

				// Setting DialogResult closes the dialog; on a failed check it stays open with the
				// error shown.
				DialogResult = DialogResult.OK;
			}
		}

 		private void mnuEnumerations_Opening(object sender, CancelEventArgs e)
		{
            // Delete is only offered when an entry is selected.
            mnuEnumerationsDelete.Enabled = lstEnumerations.SelectedItems.Count == 0 ? false : true;
		}
		
		private void mnuEnumerationsAdd_Click(object sender, EventArgs e)
		{
			// Determine a unique name
			string uniqueName = "New Enumeration";
			int suffix = 0;
			// Tries "New Enumeration", then "New Enumeration 1", "New Enumeration 2" and so on;
			// with the first two taken it settles on "New Enumeration 2". The comparison is
			// case-sensitive against the list text.
			while(true)
			{
				bool done = true;
				foreach(ListViewItem item in lstEnumerations.Items)
				{
					if (String.Compare(item.Text, uniqueName) == 0)
					{
						done = false;
						break;
					}
				}

				if (done == true)
				{
					break;
				}

				suffix++;
				uniqueName = "New Enumeration " + suffix.ToString();
			}

			Enumeration row = new Enumeration();
			row.Name  = uniqueName;
			row.Table = "";
			data.Enumerations.Add(row);

			// Add a new ListViewItem and select it
			lstEnumerations.Items.Add(uniqueName);
			lstEnumerations.Items[lstEnumerations.Items.Count-1].Tag = row;
			// Selecting the new item loads it into the editors and enables them.
			lstEnumerations.Items[lstEnumerations.Items.Count-1].Selected = true;
		}

        private void mnuEnumerationsDelete_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Delete Enumeration?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
			{
				// The data row is removed by the selected item's index before that item leaves the
				// list, keeping both collections aligned.
				data.Enumerations.RemoveAt(lstEnumerations.SelectedItems[0].Index);

				lstEnumerations.Items.Remove(lstEnumerations.SelectedItems[0]);
			}
		}	
		
		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		protected void SaveItem(ListViewItem Item)
		{
			Enumeration row = (Enumeration)Item.Tag;

			row.Name = EnumName.Text;
			row.Table = EnumTable.Text;

			if (rdoTypeNumeric.Checked == true)
			{
				row.EnumType = EnumerationType.Number;
			}
			else
			{
				row.EnumType = EnumerationType.Text;
			}

			// Values are rebuilt from the grid rather than merged, so removed and reordered rows
			// are carried over as shown.
			row.Values.Clear();

			// Turning off the new-row line excludes its placeholder from RowCount while reading;
			// it is restored afterwards.
			grdValues.AllowUserToAddRows = false;
			for (int i = 0; i < grdValues.RowCount; i++)
			{
				// Rows whose ID or value cell is an empty string are left out.
				if ((String)grdValues.Rows[i].Cells[0].Value != "" &&
					(String)grdValues.Rows[i].Cells[1].Value != "")
				{
					EnumerationValue row1 = new EnumerationValue();
					row1.ID = (String)grdValues.Rows[i].Cells[0].Value;
					row1.Text = (String)grdValues.Rows[i].Cells[1].Value;
					row.Values.Add(row1);
				}
			}
			grdValues.AllowUserToAddRows = true;
		}

		protected void LoadItem(ListViewItem Item)
		{
			Enumeration row = (Enumeration)Item.Tag;

			EnumName.Text = row.Name; 
			EnumTable.Text = row.Table; 

			if (row.EnumType == EnumerationType.Number)
			{
				rdoTypeNumeric.Checked = true;
				rdoTypeText.Checked = false;
			}
			else
			{
				rdoTypeNumeric.Checked = false;
				rdoTypeText.Checked = true;
			}

			// A current cell on the new-row line keeps Mono from adding the line again below the
			// loaded rows (it blanks the last of them instead).
			grdValues.CurrentCell = null;
			// With the new-row line off, loaded rows are appended in order. The line is switched
			// back on once they are in.
			grdValues.AllowUserToAddRows = false;
			grdValues.Rows.Clear();
			foreach (EnumerationValue valueRow in row.Values)
			{
				grdValues.Rows.Add(new object[]{valueRow.ID, valueRow.Text});
			}
			grdValues.AllowUserToAddRows = true;
		}

		private void lstEnumerations_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if (e.IsSelected == true)
			{
				// The editors are enabled only while an entry is selected, so edits always have a
				// target Enumeration.
				LoadItem(e.Item);

				EnumName.Enabled = true;
				EnumTable.Enabled = true;
				rdoTypeNumeric.Enabled = true;
				rdoTypeText.Enabled = true;
				grdValues.Enabled = true;
			}
			else
			{
				// A deselected entry is saved into its Tag before the editors are disabled.
				SaveItem(e.Item);

				EnumName.Enabled = false;
				EnumTable.Enabled = false;
				rdoTypeNumeric.Enabled = false;
				rdoTypeText.Enabled = false;
				grdValues.Enabled = false;
			}
		}

		private void EnumName_TextChanged(object sender, EventArgs e)
		{
			// Only the list text shows "(Empty)"; the saved name stays an empty string, which OK
			// rejects.
			if (EnumName.Text != "")
			{
				lstEnumerations.SelectedItems[0].Text = EnumName.Text;
			}
			else
			{
				lstEnumerations.SelectedItems[0].Text = "(Empty)";
			}
		}

		private void grdValues_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// The uncommitted new-row line cannot be removed.
				if (!grdValues.Rows[grdValues.SelectedCells[0].RowIndex].IsNewRow && MessageBox.Show("Delete Value?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
				{
					// Removes the row holding the first selected cell.
					grdValues.Rows.Remove(grdValues.Rows[grdValues.SelectedCells[0].RowIndex]);
				}
			}
			else if (e.KeyCode == Keys.Up && e.Shift == true)
			{
				// Moves the current row up by taking the row above and reinserting it below. With
				// A, B, C and C at index 2, removing B and inserting it at 2 gives A, C, B.
				int index = grdValues.SelectedCells[0].RowIndex;

				if (index > 0 && !grdValues.Rows[index].IsNewRow)
				{
					DataGridViewRow swap = grdValues.Rows[index - 1];

					grdValues.Rows.Remove(swap);
					grdValues.Rows.Insert(index, swap);
				}
			}
			else if (e.KeyCode == Keys.Down && e.Shift == true)
			{
				int index = grdValues.SelectedCells[0].RowIndex;

				// Rows.Count includes the new-row line, so the last real row is Count - 2. With A,
				// B, C plus that line, Count is 4 and only indexes 0 and 1 can move down.
				if (index < (grdValues.Rows.Count - 2))
				{
					DataGridViewRow swap = grdValues.Rows[index + 1];

					grdValues.Rows.Remove(swap);
					grdValues.Rows.Insert(index, swap);
				}
			}
		}

		private void grdValues_KeyDown(object sender, KeyEventArgs e)
		{
			// Block up and down keys for value sorting
			if (e.KeyCode == Keys.Up && e.Shift == true)
			{
				// The reorder itself happens in grdValues_KeyUp.
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Down && e.Shift == true)
			{
				e.Handled = true;
			}
		}
	}
}
