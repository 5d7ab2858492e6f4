/*
 * Tests for the quality check task: its editor, its runs against the test SQL Server, and copying
 * and persisting its settings. Editor and run tests load qualitycheck.xml. The editor writes
 * through a TaskHost, and re-creating the task from the saved element checks what reached the
 * package. Run tests check the logged SQL for empty-table inserts, update statements and the
 * referential select. One run confirms these appear in table order by searching the log forward
 * from each match. The last tests build QualityCheckData directly to check that Copy and the XML
 * round trip keep shared value references.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.QualityCheck;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;

namespace MELMETIX.Tests
{
	public class QualityCheckTests
	{
		[Fact]
		public void EditorShowsTheCatalogueAndOkWritesTheSettingsToThePackage()
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("qualitycheck.xml", new StringWriter(), out sqlServer);
			TaskHost host = new TaskHost(package.CreateTask(package.Find("QualityCheck")));
			QualityCheckUI ui = new QualityCheckUI();
			ui.Initialize(host, new ServiceProvider(package));
			using (Form form = (Form)ui.GetView())
			{
				form.Show();
				Assert.Equal("Warehouse", Ui.Get<ComboBox>(form, "cbxConnectionManagers").Text);
				// The first entry of the value list is the one named Default.
				Assert.Equal("Default", Ui.Get<ListView>(form, "lstValues").Items[0].Text);
				// The exclude list offers every table in the database, sorted here because its own
				// order is not fixed.
				Assert.Equal(new[] { "AuditLog", "Customer", "Orders" }, Ui.Get<CheckedListBox>(form, "lstExclude").Items.Cast<string>().OrderBy(t => t));
				TreeView tables = Ui.Get<TreeView>(form, "treTables");
				((TabControl)tables.Parent.Parent).SelectedTab = (TabPage)tables.Parent;
				tables.SelectedNode = tables.Nodes[0];
				ListView updates = Ui.Get<ListView>(form, "lstUpdateColumns");
				// Selecting the first table shows its saved update columns ticked.
				Assert.Equal(new[] { "City", "Code", "Name" }, updates.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text).OrderBy(t => t));
				Ui.Get<TextBox>(form, "txtDescription").Text = "Checked";
				Ui.Get<CheckBox>(form, "chkEmptyTablesCheck").Checked = false;
				Assert.Empty(Ui.Click(form, "btnOk"));
			}
			package.SaveTask(package.Find("QualityCheck"), (Task)host.InnerObject);
			QualityCheckData data = ((QualityCheckTask)package.CreateTask(package.Find("QualityCheck"))).Data;
			Assert.Equal("Checked", host.Description);
			Assert.False(data.EmptyTablesCheck);
			// Five update columns in total across all saved tables.
			Assert.Equal(5, data.Tables.Sum(t => t.UpdateColumns.Count));
		}

		[Fact]
		public void RunSendsEmptyTableUpdateAndReferentialStatementsInTableOrder()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("qualitycheck.xml", output, out sqlServer);
			Assert.True(package.Run());
			string log = output.ToString();
			// An empty table gets one insert whose text values are sent as parameters.
			Assert.Contains("insert into \"Customer\" (\"Name\",\"City\",\"Code\")\nvalues (@Param0,@Param1,@Param2)", log);
			// The excluded table is never queried.
			Assert.DoesNotContain("from \"AuditLog\"", log);
			// Each fragment is looked up from where the previous one was found, so a fragment
			// logged out of order fails with its own text as the message.
			string[] order = { "values (-1,Convert(datetime, '19700101', 112),-1)", "update \"Orders\" set \"OrderDate\" = convert(datetime, '19700101', 112)", "update \"Orders\" set \"Amount\" = -1", "update \"Customer\" set \"Name\" = @Param0", "@Param0 = Unknown", "update \"Customer\" set \"Code\" = @Param2", "@Param2 = -", "select distinct \"a\".\"CustomerID\", @R0Param1, @R0Param2, @R0Param3\nfrom \"Orders\" a left outer join \"Customer\" b", "@R0Param2 = n/a" };
			int at = 0;
			foreach (string part in order)
			{
				at = log.IndexOf(part, at);
				Assert.True(at >= 0, part);
			}
		}

		[Fact]
		public void AnEmptyTablesBitAndRowversionColumnsGetTheirDefaults()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("qualitycheck.xml", output, out sqlServer);
			using (System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(package.Connections["Warehouse"].ConnectionString))
			{
				connection.Open();
				// Creates an extra empty table with a bit column and a timestamp column before the
				// run.
				new System.Data.SqlClient.SqlCommand("create table \"Flags\" (\"ID\" int NULL, \"Active\" bit NULL, \"Version\" timestamp)", connection).ExecuteNonQuery();
			}
			Assert.True(package.Run());
			// The bit and timestamp columns get DEFAULT in the empty-table insert rather than a
			// typed value.
			Assert.Contains("insert into \"Flags\" (\"ID\",\"Active\",\"Version\")\nvalues (-1,DEFAULT,DEFAULT)", output.ToString());
		}

		[Fact]
		public void EditorOpensWithItsSavedTablesWhenTheDatabaseCannotBeReached()
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("qualitycheck.xml", new StringWriter(), out sqlServer);
			// Stopping the server and shortening the timeout make the editor's connection attempt
			// fail quickly.
			sqlServer.Stop();
			package.Connections["Warehouse"].ConnectionString += ";Connect Timeout=1";
			QualityCheckUI ui = new QualityCheckUI();
			ui.Initialize(new TaskHost(package.CreateTask(package.Find("QualityCheck"))), new ServiceProvider(package));
			Form form = null;
			// Exactly one message is shown and the view is still returned.
			Assert.Single(Ui.Answer(() => form = (Form)ui.GetView()));
			using (form)
				Assert.Equal(new[] { "Customer", "Orders" }, Ui.Get<TreeView>(form, "treTables").Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void CopyPointsTheEmptyValueAndUpdateColumnsAtItsOwnValues()
		{
			QualityCheckData data = new QualityCheckTask().Data;
			data.EmptyValue = data.Values[0];
			QualityCheckTable table = new QualityCheckTable { Name = "T" };
			table.UpdateColumns.Add(new QualityCheckUpdateColumn { Name = "C", Value = data.Values[0], ValueType = QualityCheckValueType.Long });
			data.Tables.Add(table);
			// Copy gives the copy its own values, and re-points the empty value and the update
			// column at those copies instead of the originals.
			QualityCheckData copy = data.Copy();
			Assert.Same(copy.Values[0], copy.EmptyValue);
			Assert.Same(copy.Values[0], copy.Tables[0].UpdateColumns[0].Value);
			Assert.NotSame(data.Values[0], copy.Values[0]);
		}

		[Fact]
		public void SaveAndLoadRoundTripEmptyTextsAndAnUnsetConnectionFailsValidation()
		{
			QualityCheckTask task = new QualityCheckTask();
			task.Data.ConnectionManagerId = null;
			// An empty byte text must come back as empty after the round trip.
			task.Data.Values[0].ByteValue = "";
			task.Data.EmptyTablesCheck = true;
			task.Data.EmptyValue = task.Data.Values[0];
			task.Data.EmptyExcludeTables.Add("Log");
			QualityCheckTable table = new QualityCheckTable { Name = "Orders", ReferentialOnly = true };
			table.KeyColumns.Add("ID");
			table.UpdateColumns.Add(new QualityCheckUpdateColumn { Name = "Code", Value = task.Data.Values[0], ValueType = QualityCheckValueType.Byte });
			table.Relations.Add(new QualityCheckRelationTable { Name = "Lines" });
			table.Relations[0].KeyPairs.Add(new QualityCheckRelationKeyPair { FromColumn = "ID", ToColumn = "OrderID" });
			task.Data.Tables.Add(table);
			XmlDocument doc = new XmlDocument();
			task.SaveToXML(doc, null);
			QualityCheckTask loaded = new QualityCheckTask();
			loaded.LoadFromXML(doc.DocumentElement, null);
			QualityCheckData l = loaded.Data;
			Assert.Equal("", l.Values[0].ByteValue);
			// After loading, the empty value is the loaded values entry itself, not a separate
			// object.
			Assert.Same(l.Values[0], l.EmptyValue);
			Assert.Equal("Log", l.EmptyExcludeTables.Single());
			QualityCheckTable t = l.Tables.Single();
			// One string covers the table name, referential flag, key column, update column with
			// its type, relation name and key pair.
			Assert.Equal("Orders|True|ID|Code:Byte|Lines|ID>OrderID", string.Join("|", t.Name, t.ReferentialOnly, t.KeyColumns[0], t.UpdateColumns[0].Name + ":" + t.UpdateColumns[0].ValueType, t.Relations[0].Name, t.Relations[0].KeyPairs[0].FromColumn + ">" + t.Relations[0].KeyPairs[0].ToColumn));
			DtsHost.ConsoleEvents events = new DtsHost.ConsoleEvents { Out = new StringWriter() };
			// With no connection manager id, validation against an empty connection set fails.
			Assert.Equal(DTSExecResult.Failure, loaded.Validate(new Connections(), null, events, events));
		}
	}
}
