/*
 * Exercises the Dynamics CRM Online source component through its editor form, its run inside a
 * data flow and its check of the connection type. Most tests load the crm.xml sample through Flow,
 * which hands the package back by out parameter and wraps the parent of the component named CRM in
 * a DataFlow, so flow.Components[0] is that component. Editor tests drive controls and handlers by
 * name through Ui and then read what the form wrote into the component metadata. Run tests call
 * flow.Run and compare result rows or the rendered table. Some tests first change a connection or
 * its organisation file and then build a new DataFlow, so the run sees the change.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.DataReaderDynamicsCRMOnline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;

namespace MELMETIX.Tests
{
	public class CrmTests
	{
		/// <summary>
		/// Loads crm.xml with the run log going to output and returns the package through the out
		/// parameter. It builds the flow over the element that contains the CRM component and
		/// discards the SQL Server object from Samples.Load.
		/// </summary>
		static DataFlow Flow(StringWriter output, out Package package)
		{
			SqlServerStandIn sqlServer;
			package = Samples.Load("crm.xml", output, out sqlServer);
			return new DataFlow(package, (XmlElement)package.Find("CRM").ParentNode);
		}

		[Fact]
		public void EditorLoadsEntitiesPreviewsMatchingRowsAndOkRebuildsTypedColumns()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			// Clearing both the output columns and the external metadata columns before the form
			// opens means the typed columns checked at the end can only come from what OK
			// rebuilds.
			md.OutputCollection[0].OutputColumnCollection.RemoveAll();
			md.OutputCollection[0].ExternalMetadataColumnCollection.RemoveAll();
			using (SQLEditorUIForm form = new SQLEditorUIForm(package.Connections, package.Variables, md))
			{
				Assert.Equal("CRM", Ui.Get<ComboBox>(form, "comboBoxConnectionManager2").Text);
				// An empty result from Ui.Click means the handler produced no message; the entity
				// list, attribute tree and criteria grid read below are filled by this connect.
				Assert.Empty(Ui.Click(form, "buttonConnect_Click"));
				ComboBox entities = Ui.Get<ComboBox>(form, "comboBoxEntity");
				Assert.Equal(new[] { "Account", "Contact" }, entities.Items.Cast<CRMLib.ICRMEntity>().Select(e => e.Name));
				TreeView attributes = Ui.Get<TreeView>(form, "treeViewAttributes");
				Assert.Equal("City", attributes.Nodes[1].Text);
				// The grid shows the saved criterion as display name, operator symbol and value,
				// while the Criteria property checked at the end holds it as
				// address1_city,eq,Berlin.
				Assert.Equal(new[] { "City", "=", "Berlin" }, Ui.Get<DataGridView>(form, "grdCriteria").Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue));
				// Nodes 0, 3, 4 and 5 end up as name, createdon, donotemail and statecode, which
				// is the order of the saved Attributes property and of the rebuilt columns.
				foreach (int i in new[] { 0, 3, 4, 5 })
					attributes.Nodes[i].Checked = true;
				Assert.Empty(Ui.Click(form, "ButtonPreview_Click"));
				DataGridView preview = Ui.Get<DataGridView>(form, "DataGridViewPreview");
				// The new-row placeholder is left out of the count, so five records match the
				// Berlin criterion, the same five that the run test reads.
				Assert.Equal(5, preview.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
				Assert.Equal("Contoso", preview.Rows[0].Cells["name"].Value);
				// Preview columns are keyed by logical name but headed by display name.
				Assert.Equal("Account Name", preview.Columns["name"].HeaderText);
				Ui.Get<TextBox>(form, "textBoxBatchSize").Text = "x";
				// A non-numeric batch size makes OK return exactly one message, and the form stays
				// usable, so the next step can retry with a valid number.
				Assert.Contains("Rows per batch must be a valid integer", Ui.Click(form, "ButtonOK_Click").Single());
				Ui.Get<TextBox>(form, "textBoxBatchSize").Text = "3";
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			// Joining with | gives Attributes, BatchSize and Criteria in that order: attributes
			// separated by semicolons, the batch size as typed, and one criterion written as
			// field,operator,value.
			Assert.Equal("name;createdon;donotemail;statecode|3|address1_city,eq,Berlin", string.Join("|", md.CustomPropertyCollection["Attributes"].Value, md.CustomPropertyCollection["BatchSize"].Value, md.CustomPropertyCollection["Criteria"].Value));
			Assert.Equal(new[] { "name:DT_WSTR", "createdon:DT_DBTIMESTAMP", "donotemail:DT_BOOL", "statecode:DT_I4" }, md.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name + ":" + c.DataType));
		}

		[Fact]
		public void ANewComponentsEditorOpensAndOkSavesWhatWasChosenWithAPickedCriterion()
		{
			Package package;
			// Samples.NewComponent gives the CRM component from crm.xml in a new flow, so the
			// callback chooses the connection, entity, attributes and batch size itself.
			DataFlow flow = Samples.NewComponent("crm.xml", "CRM", out package);
			Assert.True(Ui.Edit<SQLEditorUIForm>(() => flow.Edit(0), form =>
			{
				Ui.Get<ComboBox>(form, "comboBoxConnectionManager2").SelectedIndex = 0;
				Assert.Empty(Ui.Click(form, "buttonConnect_Click"));
				Ui.Get<ComboBox>(form, "comboBoxEntity").SelectedIndex = 0;
				TreeView attributes = Ui.Get<TreeView>(form, "treeViewAttributes");
				// Only Account Name and City are checked, and these become the two output columns
				// of the later run.
				attributes.Nodes[0].Checked = attributes.Nodes[1].Checked = true;
				Ui.Get<TextBox>(form, "textBoxBatchSize").Text = "2";
				Ui.Click(form, "buttonAddCriteria_Click");
				DataGridView criteria = Ui.Get<DataGridView>(form, "grdCriteria");
				// The field list of a new criteria row offers every attribute of the entity by
				// display name, including Industry, which is not a checked column.
				Assert.Equal(new[] { "Account Name", "City", "Annual Revenue", "Created On", "Do not allow Emails", "Status", "Industry" }, Ui.Pick(criteria, 0, 0, "Industry"));
				// Once Industry is picked, the operator cell offers only the equals sign.
				Assert.Equal(new[] { "=" }, Ui.Pick(criteria, 0, 1, "="));
				criteria.Rows[0].Cells[2].Value = "1";
				Assert.Empty(Ui.Click(form, "ButtonPreview_Click"));
				Assert.Equal(3, Ui.Get<DataGridView>(form, "DataGridViewPreview").RowCount);
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
			}));
			// The picked criterion is stored with logical name and operator code, so Industry = 1
			// becomes industrycode,eq,1.
			Assert.Equal("industrycode,eq,1", package.Find("CRM").SelectSingleNode("metadata/property[@name='Criteria']").InnerText);
			// A new DataFlow is built after the editor has saved, so the run reads the stored
			// properties rather than the state of the earlier flow.
			flow = new DataFlow(package, (XmlElement)package.Find("CRM").ParentNode);
			Assert.True(flow.Run());
			// The output columns carry the logical names of the two checked attributes, in tree
			// order.
			Assert.Equal(new[] { "name", "address1_city" }, flow.ResultColumns);
			Assert.Equal(new[] { "Contoso", "Northwind Traders", "Litware" }, flow.Result.Rows.Select(r => (string)r[0]));
		}

		[Fact]
		public void RunReadsEveryPageOfTheMatchingRecords()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			Assert.True(flow.Run());
			string table = flow.Table();
			// All five matching names must arrive in this order, so a run that stopped reading
			// early would fail here.
			Assert.Equal(new[] { "Contoso", "Northwind Traders", "Tailspin Toys", "Adventure Works", "Wingtip" }, flow.Result.Rows.Select(r => (string)r[0]));
			// flow.Table pads every column to its widest value, prints a missing money value as
			// NULL and prints booleans as True or False.
			Assert.Contains("Contoso           | 125000.5 | 2023-05-04 10:00:00 | False      | 0", table);
			Assert.Contains("Northwind Traders | NULL     | 2024-01-15 12:00:00 | True       | 1", table);
		}

		[Fact]
		public void ConnectingAgainToAnotherConnectionListsItsEntities()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			string other = Path.GetTempFileName();
			// The second organisation file defines one entity, Lead, and the Other connection
			// reads it through its File= connection string.
			File.WriteAllText(other, "<organisation><entity logicalName=\"lead\" name=\"Lead\"><attribute logicalName=\"subject\" name=\"Topic\" type=\"String\" length=\"100\" /></entity></organisation>");
			package.Connections.Add(new ConnectionManager { Name = "Other", ID = "{O}", CreationName = "MELMETIX - Dynamics CRM Online", InnerObject = new MELMETIX.SSIS.CustomTasks.ConnectionDynamicsCRMOnline.CRMConnect { ConnectionString = "File=" + other } });
			using (SQLEditorUIForm form = new SQLEditorUIForm(package.Connections, package.Variables, flow.Components[0].ComponentMetaData))
			{
				Assert.Empty(Ui.Click(form, "buttonConnect_Click"));
				Ui.Get<ComboBox>(form, "comboBoxConnectionManager2").SelectedIndex = 1;
				// Connecting to CRM first and then to Other at index 1 must replace the entity
				// list rather than add to it, so only Lead remains.
				Assert.Empty(Ui.Click(form, "buttonConnect_Click"));
				Assert.Equal(new[] { "Lead" }, Ui.Get<ComboBox>(form, "comboBoxEntity").Items.Cast<CRMLib.ICRMEntity>().Select(e => e.Name));
			}
		}

		[Fact]
		public void RunWritesEachValueToItsBufferColumnAndLeavesAnAttributeTurnedVirtualNull()
		{
			Package package;
			// The first row holds each value as its .NET type, one per buffer column: text,
			// double, DateTime, bool and int.
			Assert.Equal(new object[] { "Contoso", 125000.5, new System.DateTime(2023, 5, 4, 10, 0, 0), false, 0 }, Samples.PrimeReversed(Flow(new StringWriter(), out package))[0]);
			string organisation = Path.GetTempFileName();
			// Rewriting every Money attribute as Virtual in a copy of the organisation file keeps
			// the columns but turns the revenue value into null, while name still comes through.
			File.WriteAllText(organisation, File.ReadAllText(Samples.Path("crm.organisation.xml")).Replace("type=\"Money\"", "type=\"Virtual\""));
			((ConnectionManagerBase)package.Connections["CRM"].InnerObject).ConnectionString = "File=" + organisation;
			DataFlow flow = new DataFlow(package, (XmlElement)package.Find("CRM").ParentNode);
			Assert.True(flow.Run());
			Assert.Equal(new object[] { "Contoso", null }, flow.Result.Rows[0].Take(2));
		}

		[Fact]
		public void ASourceOnAConnectionThatIsNotCrmFailsWithItsOwnMessage()
		{
			Package package;
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output, out package);
			ConnectionManager other = new ConnectionManager { Name = "Warehouse", ID = "{W}", CreationName = "ADO.NET:System.Data.SqlClient.SqlConnection, System.Data" };
			// An ADO.NET connection manager named Warehouse replaces the component's first runtime
			// connection, so the run must fail with a message that names it.
			flow.Components[0].ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManager = other;
			Assert.False(flow.Run());
			Assert.Contains("The ConnectionManager Warehouse is not a Dynamics CRM Online connection.", output.ToString());
			// The DtsPipelineComponent attribute on CRMOnlineReader must declare it a source
			// adapter.
			Assert.Equal(Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter, ((Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute)typeof(CRMOnlineReader).GetCustomAttributes(typeof(Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute), false)[0]).ComponentType);
		}
	}
}
