/*
 * Tests the Enumeration task through its editor form, its XML persistence and its runs against the
 * SQL Server object from the enumeration.xml sample. Open wraps the task element named Enumeration
 * in a TaskHost, initialises EnumerationUI with a ServiceProvider over the package and shows the
 * form from GetView; the caller disposes that form. Editor tests drive controls by name through Ui
 * and check either the returned messages or the task data. Edits reach the package element only
 * after SaveTask writes the host's task back. Run tests read the text written to the output writer
 * and the table names recorded by the SQL Server object.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.Enumeration;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;

namespace MELMETIX.Tests
{
	public class EnumerationTests
	{
		/// <summary>
		/// The SQL Server object is discarded because callers only need the package.
		/// </summary>
		static Package Sample()
		{
			SqlServerStandIn sqlServer;
			return Samples.Load("enumeration.xml", new StringWriter(), out sqlServer);
		}

		static EnumerationForm Open(Package package, out TaskHost host)
		{
			host = new TaskHost(package.CreateTask(package.Find("Enumeration")));
			EnumerationUI ui = new EnumerationUI();
			ui.Initialize(host, new ServiceProvider(package));
			EnumerationForm form = (EnumerationForm)ui.GetView();
			form.Show();
			return form;
		}

		[Fact]
		public void EditorAddsAnEnumerationAndOkWritesItToThePackage()
		{
			Package package = Sample();
			TaskHost host;
			using (EnumerationForm form = Open(package, out host))
			{
				Assert.Equal("Warehouse", Ui.Get<ComboBox>(form, "cbxConnectionManagers").Text);
				// A new enumeration is added through the menu handler, and its name, table,
				// numeric type and one value row are filled in before OK.
				Ui.Click(form, "mnuEnumerationsAdd_Click");
				Ui.Get<TextBox>(form, "EnumName").Text = "Priority";
				Ui.Get<TextBox>(form, "EnumTable").Text = "EnumPriority";
				Ui.Get<RadioButton>(form, "rdoTypeNumeric").Checked = true;
				Ui.Get<DataGridView>(form, "grdValues").Rows.Add("1", "High");
				Assert.Empty(Ui.Click(form, "btnOk_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			package.SaveTask(package.Find("Enumeration"), (Task)host.InnerObject);
			Enumeration added = ((EnumerationTask)package.CreateTask(package.Find("Enumeration"))).EnumData.Enumerations.Last();
			Assert.Equal(new[] { "Priority", "EnumPriority", "1", "High" }, new[] { added.Name, added.Table, added.Values[0].ID, added.Values[0].Text });
			// The Numeric radio button is stored as EnumerationType.Number.
			Assert.Equal(EnumerationType.Number, added.EnumType);
		}

		[Fact]
		public void EditorChecksKeepTheDialogOpenAndLeaveTheTaskUnchanged()
		{
			Package package = Sample();
			TaskHost host;
			using (EnumerationForm form = Open(package, out host))
			{
				ListView list = Ui.Get<ListView>(form, "lstEnumerations");
				list.Items[0].Selected = true;
				Ui.Get<TextBox>(form, "EnumTable").Text = "";
				// Selecting the first enumeration loads its fields into the form, and an empty
				// table name makes OK return one message.
				Assert.Contains("Table name cannot be empty", Ui.Click(form, "btnOk_Click").Single());
				Ui.Get<TextBox>(form, "EnumTable").Text = "Other";
				Ui.Get<DataGridView>(form, "grdValues").Rows.Add("x", "Lost");
				// The first enumeration has numeric IDs, so a value row with ID x is refused, and
				// after both refusals DialogResult is still not OK.
				Assert.Contains("ID must be a number", Ui.Click(form, "btnOk_Click").Single());
				Assert.NotEqual(DialogResult.OK, form.DialogResult);
			}
			EnumerationData data = ((EnumerationTask)host.InnerObject).EnumData;
			// The host's task keeps three values and its old table, so a refused OK leaves the
			// task data as it was.
			Assert.Equal(3, data.Enumerations[0].Values.Count);
			Assert.Equal("EnumOrderStatus", data.Enumerations[0].Table);
		}

		[Fact]
		public void SelectingAnEnumerationShowsEachValueAboveTheNewRowLine()
		{
			Package package = Sample();
			// The callback closes the form without OK, and Ui.Edit then reports false.
			Assert.False(Ui.Edit<EnumerationForm>(() => package.EditTask(package.Find("Enumeration")), form =>
			{
				Ui.Get<ListView>(form, "lstEnumerations").Items[0].Selected = true;
				DataGridView values = Ui.Get<DataGridView>(form, "grdValues");
				// The three values are followed by the empty new-row line, whose two null cells
				// join into a single space; NewRowIndex 3 puts that line after the values.
				Assert.Equal(new[] { "1 Open", "2 Shipped", "3 Closed", " " }, values.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
				Assert.Equal(3, values.NewRowIndex);
				form.Close();
			}));
		}

		[Fact]
		public void SaveAndLoadRoundTripEveryEnumerationTypeAndValue()
		{
			EnumerationTask task = new EnumerationTask();
			task.EnumData.ConnectionManagerId = "{C}";
			task.EnumData.Enumerations.Add(new Enumeration { Name = "A", Table = "TA", EnumType = EnumerationType.Number });
			task.EnumData.Enumerations[0].Values.Add(new EnumerationValue { ID = "7", Text = "Seven" });
			task.EnumData.Enumerations.Add(new Enumeration { Name = "B", Table = "TB", EnumType = EnumerationType.Text });
			XmlDocument doc = new XmlDocument();
			task.SaveToXML(doc, null);
			EnumerationTask loaded = new EnumerationTask();
			loaded.LoadFromXML(doc.DocumentElement, null);
			Assert.Equal("{C}", loaded.EnumData.ConnectionManagerId);
			// Two enumerations, one Number with one value and one Text with none, round-trip
			// through SaveToXML and LoadFromXML on a fresh task; B's empty value list leaves
			// nothing after its last colon.
			Assert.Equal(new[] { "A:TA:Number:7=Seven", "B:TB:Text:" }, loaded.EnumData.Enumerations.Select(e => e.Name + ":" + e.Table + ":" + e.EnumType + ":" + string.Join(",", e.Values.Select(v => v.ID + "=" + v.Text))));
		}

		[Fact]
		public void RunCreatesAndFillsEachTableAndDropsItOnTheSecondRun()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("enumeration.xml", output, out sqlServer);
			Assert.True(package.Run());
			string log = output.ToString();
			// On the first run each table is created with an int or nvarchar(100) ID column
			// according to its type, EnumRegion gets an index on ID, and values are inserted with
			// parameters, @pText before @pID.
			Assert.Contains("create table \"EnumOrderStatus\" (\r\n\"ID\" \"int\" NULL,\r\n\"Text\" \"nvarchar\" (100) NULL)", log);
			Assert.Contains("create table \"EnumRegion\" (\r\n\"ID\" \"nvarchar\" (100) NULL", log);
			Assert.Contains("create index \"IdxID\" on \"EnumRegion\"(\"ID\")", log);
			Assert.Contains("@pText = Shipped\nSQL Server:   @pID = 2", log.Replace("\r\n", "\n"));
			Assert.DoesNotContain("drop table", log);
			Assert.Equal(new[] { "EnumOrderStatus", "EnumRegion" }, sqlServer.Tables.OrderBy(t => t));
			// On the second run the log shows EnumRegion being dropped, while the first run
			// dropped no table.
			Assert.True(package.Run());
			Assert.Contains("drop table \"EnumRegion\"", output.ToString());
		}

		[Fact]
		public void RunFailsWhenNothingListensOnTheConnectionsPort()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("enumeration.xml", output, out sqlServer);
			// Stopping the SQL Server listener makes the run fail with a message about the
			// connection type.
			sqlServer.Stop();
			Assert.False(package.Run());
			Assert.Contains("Proper connection type (SqlConnection) was not detected: ", output.ToString());
		}

		[Fact]
		public void RunWithNoConnectionSelectedFailsValidation()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("enumeration.xml", output, out sqlServer);
			XmlElement task = package.Find("Enumeration");
			((XmlElement)task.SelectSingleNode("enumerationtask/connection")).SetAttribute("id", "");
			Assert.False(package.Run());
			Assert.Contains("A Connection Manager must be selected", output.ToString());
			Assert.DoesNotContain("SQL Server:", output.ToString());
			((XmlElement)task.SelectSingleNode("enumerationtask/connection")).SetAttribute("id", "{00000000-0000-0000-0000-000000000000}");
			Assert.False(package.Run());
			Assert.Contains("Execute Enumeration: Failure", output.ToString());
		}

		[Fact]
		public void DeleteAndShiftUpOnTheNewRowLineLeaveTheValuesInPlace()
		{
			Package package = Sample();
			TaskHost host;
			using (EnumerationForm form = Open(package, out host))
			{
				Ui.Get<ListView>(form, "lstEnumerations").Items[0].Selected = true;
				DataGridView values = Ui.Get<DataGridView>(form, "grdValues");
				values.CurrentCell = values.Rows[values.NewRowIndex].Cells[0];
				System.Reflection.MethodInfo keyUp = typeof(EnumerationForm).GetMethod("grdValues_KeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				// With the current cell on the new-row line, Delete, run inside Ui.Answer, and
				// Shift+Up are sent by reflection to the private grdValues_KeyUp handler; the
				// three values must stay where they were.
				Ui.Answer(() => keyUp.Invoke(form, new object[] { values, new KeyEventArgs(Keys.Delete) }));
				keyUp.Invoke(form, new object[] { values, new KeyEventArgs(Keys.Up | Keys.Shift) });
				Assert.Equal(new[] { "1 Open", "2 Shipped", "3 Closed", " " }, values.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
			}
		}
	}
}
