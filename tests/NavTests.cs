/*
 * Tests for the NAV native data reader component: its SQL editor, parameter mapping, runs of the
 * nav.xml sample and value conversion. Flow loads the package and wraps the data flow holding the
 * "NAV" component. The editor tests type SQL with question-mark parameters, map each parameter to
 * a package variable in the grid, preview, and click OK. The output columns and ParameterMapping
 * property are then checked. Run tests read DataFlow.Result and its Table rendering, and one runs
 * under a comma-decimal culture to check how numbers enter the SQL.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.DataReaderNAVNative;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;

namespace MELMETIX.Tests
{
	public class NavTests
	{
		static DataFlow Flow(StringWriter output, out Package package)
		{
			SqlServerStandIn sqlServer;
			package = Samples.Load("nav.xml", output, out sqlServer);
			return new DataFlow(package, (XmlElement)package.Find("NAV").ParentNode);
		}

		[Fact]
		public void EditorMapsParametersPreviewsAndOkRebuildsTheOutputColumns()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			using (SQLEditorUIForm form = new SQLEditorUIForm(package.Connections, package.Variables, md))
			{
				// Only one connection manager is offered in the combo box.
				Assert.Equal(new[] { "CRONUS (ODBC)" }, Ui.Get<ComboBox>(form, "comboBoxConnectionMgr").Items.Cast<ConnectionManager>().Select(c => c.Name));
				// Setting the command text rebuilds the parameter grid; two question marks give
				// two rows.
				form.TextBoxSqlCommand.Text = "select \"No_\", \"Balance\" from \"CRONUS$Customer\" where \"Country Code\" = ? and \"Name\" <> ?";
				DataGridView parameters = Ui.Get<DataGridView>(form, "grdParameters");
				Assert.Equal(2, parameters.RowCount);
				// Column 1 of each parameter row is a combo box listing the package variables by
				// qualified name.
				Assert.Equal(new[] { "User::Country", "User::ModifiedSince" }, ((DataGridViewComboBoxCell)parameters.Rows[1].Cells[1]).Items.Cast<Variable>().Select(v => v.QualifiedName));
				// Clearing one row's variable makes preview refuse with a message instead of
				// running the query.
				parameters.Rows[1].Cells[1].Value = null;
				Assert.Contains("All parameters need to be assigned", Ui.Click(form, "ButtonPreview_Click").Single());
				// The cell value is the variable's ID, not its name.
				parameters.Rows[1].Cells[1].Value = package.Variables.Cast<Variable>().First().ID;
				Assert.Empty(Ui.Click(form, "ButtonPreview_Click"));
				// The grid's new-row placeholder is excluded, so three is the number of returned
				// rows.
				Assert.Equal(3, Ui.Get<DataGridView>(form, "DataGridViewPreview").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			Assert.StartsWith("select \"No_\", \"Balance\"", (string)md.CustomPropertyCollection["SqlCommand"].Value);
			// OK rebuilds the output columns from the query's result: text as DT_WSTR and the
			// balance as DT_R8.
			Assert.Equal(new[] { "No_:DT_WSTR", "Balance:DT_R8" }, md.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name + ":" + c.DataType));
		}

		[Fact]
		public void ANewComponentsEditorOpensAndAPickedVariableReachesParameterMapping()
		{
			Package package;
			// Creates a component with no saved settings, so the editor opens with nothing
			// selected.
			DataFlow flow = Samples.NewComponent("nav.xml", "NAV", out package);
			Assert.True(Ui.Edit<SQLEditorUIForm>(() => flow.Edit(0), form =>
			{
				Ui.Get<ComboBox>(form, "comboBoxConnectionMgr").SelectedIndex = 0;
				form.TextBoxSqlCommand.Text = "select \"No_\", \"Name\" from \"CRONUS$Customer\" where \"Country Code\" = ?";
				DataGridView parameters = Ui.Get<DataGridView>(form, "grdParameters");
				// Ui.Pick returns the items the cell offers and then chooses the named one.
				Assert.Equal(new[] { "User::Country", "User::ModifiedSince" }, Ui.Pick(parameters, 0, 1, "User::Country"));
				Assert.Equal("User::Country", parameters.Rows[0].Cells[1].FormattedValue);
				Assert.Empty(Ui.Click(form, "ButtonPreview_Click"));
				// The preview SQL shows the variable's value put in place of the question mark as
				// a quoted literal.
				Assert.Contains("= 'DE'", form.TextBoxPreviewSqlCommand.Text);
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
			}));
			// The mapping is saved as the quoted parameter name, a comma, the variable ID in
			// braces and a closing semicolon.
			Assert.Equal("\"Parameter0\",{7589DAA6-074C-5887-F16E-D73E5D454CB8};", package.Find("NAV").SelectSingleNode("metadata/property[@name='ParameterMapping']").InnerText);
			// A new DataFlow is built from the package XML so the run uses what the editor saved.
			flow = new DataFlow(package, (XmlElement)package.Find("NAV").ParentNode);
			Assert.True(flow.Run());
			Assert.Equal(new[] { "20000", "30000", "40000" }, flow.Result.Rows.Select(r => (string)r[0]));
		}

		[Fact]
		public void RunPutsTheVariablesInForTheParametersAndReadsTheRows()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			Assert.True(flow.Run());
			// Line endings are normalized so the comparison holds on any platform; only two rows
			// match the sample's country and date filters.
			Assert.Equal("No_   | Name               | Country Code | Last Date Modified\n20000 | Selangorian Ltd.   | DE           | 2024-02-20 00:00:00\n40000 | Deerfield Graphics | DE           | 2024-03-01 00:00:00\n(2 rows)", flow.Table().Replace("\r\n", "\n"));
			Assert.Equal(new object[] { "20000", "Selangorian Ltd.", "DE", new System.DateTime(2024, 2, 20) }, Samples.PrimeReversed(Flow(new StringWriter(), out package))[0]);
		}

		[Fact]
		public void NumbersGoIntoTheSqlWithAPointInAnyCultureAndBytesStayUnsigned()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			package.Variables.Add(new Variable { ID = "{B}", Name = "MinBalance", QualifiedName = "User::MinBalance", DataType = System.TypeCode.Double, Value = 99.95 });
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			md.CustomPropertyCollection["SqlCommand"].Value = "select \"No_\" from \"CRONUS$Customer\" where \"Balance\" > ?";
			md.CustomPropertyCollection["ParameterMapping"].Value = "\"Parameter0\",{B};";
			// Under de-DE the decimal separator is a comma; the two expected rows show the value
			// reached the SQL as 99.95.
			Assert.True(Samples.RunInCulture(flow, "de-DE"));
			Assert.Equal(new[] { "10000", "20000" }, flow.Result.Rows.Select(r => (string)r[0]));
			// DataReaderData is not public, so it is created and called through reflection.
			object data = System.Activator.CreateInstance(typeof(NAVReader).Assembly.GetType("MELMETIX.SSIS.CustomTasks.DataReaderNAVNative.DataReaderData"));
			// byte maps to DT_UI1, an unsigned one-byte type.
			Assert.Equal(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1, data.GetType().GetMethod("DataRecordTypeToBufferType").Invoke(data, new object[] { typeof(byte) }));
		}

		[Fact]
		public void AParameterMappedToAMissingVariableBreaksValidation()
		{
			Package package;
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output, out package);
			flow.Components[0].ComponentMetaData.CustomPropertyCollection["ParameterMapping"].Value = "\"Parameter0\",{00000000-0000-0000-0000-000000000000};";
			Assert.False(flow.Run());
			// A broken mapping fails validation, which stops the run and is logged with the
			// VS_ISBROKEN status.
			Assert.Contains("Validation status VS_ISBROKEN", output.ToString());
		}
	}
}
