/*
 * Tests for the quality check data flow transform: its rule editor, its runs and its value checks.
 * Flow loads qualitycheckpipeline.xml and wraps the data flow holding the QualityCheck component;
 * component 0 is the upstream source and component 1 the check. Rules are kept as XML in the
 * ColumnData property, read through Rules. Editor tests fill the rules grid and check the refusals
 * OK gives and the XML it saves. Run tests read the rows after replacement, including under a
 * comma culture and with a rule whose column is missing.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.QualityCheckPipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;

namespace MELMETIX.Tests
{
	public class QualityCheckPipelineTests
	{
		static DataFlow Flow(StringWriter output)
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("qualitycheckpipeline.xml", output, out sqlServer);
			return new DataFlow(package, (XmlElement)package.Find("QualityCheck").ParentNode);
		}

		static string Rules(IDTSComponentMetaData100 md)
		{
			return (string)md.CustomPropertyCollection["ColumnData"].Value;
		}

		[Fact]
		public void EditorOffersUpstreamColumnsAndSavesTheRules()
		{
			DataFlow flow = Flow(new StringWriter());
			IDTSComponentMetaData100 md = flow.Components[1].ComponentMetaData;
			using (QualityCheckPipelineUIForm form = new QualityCheckPipelineUIForm(new Microsoft.SqlServer.Dts.Runtime.Variables(), md))
			{
				DataGridView grid = Ui.Get<DataGridView>(form, "columnsDataGridView");
				// The last grid row is the empty new row, used to add a rule.
				DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
				// The column combo lists the upstream input columns.
				Assert.Equal(new[] { "Name", "City", "Revenue", "Since", "Active" }, ((DataGridViewComboBoxCell)row.Cells[0]).Items.Cast<string>());
				row.Cells[0].Value = "Active";
				// Choosing a boolean column limits the condition list to NULL and fills the
				// replacement value with "False".
				Assert.Equal(new[] { "NULL" }, ((DataGridViewComboBoxCell)row.Cells[1]).Items.Cast<string>());
				Assert.Equal("False", row.Cells[2].Value);
				row.Cells[1].Value = "NULL";
				// "maybe" is not a valid boolean, so OK is refused with a message naming the
				// column.
				row.Cells[2].Value = "maybe";
				Assert.Contains("Active", Ui.Click(form, "ButtonOK_Click").Single());
				// Revenue already has a saved rule, so picking it again is refused as a duplicate.
				row.Cells[0].Value = "Revenue";
				Assert.Contains("more than once", Ui.Click(form, "ButtonOK_Click").Single());
				row.Cells[0].Value = "Active";
				row.Cells[1].Value = "NULL";
				row.Cells[2].Value = "True";
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			// Conditions are saved by their enum names, Null and NullEmptyOrWhitespace, not the
			// labels the grid shows.
			Assert.Contains("<column name=\"Active\" condition=\"Null\" replacevalue=\"True\" />", Rules(md));
			Assert.Contains("<column name=\"City\" condition=\"NullEmptyOrWhitespace\" replacevalue=\"n/a\" />", Rules(md));
		}

		[Fact]
		public void SavedRulesKeepTheirCellsOnceTheEditorIsShownAndOkSavesThemInReverse()
		{
			DataFlow flow = Flow(new StringWriter());
			Assert.True(Ui.Edit<QualityCheckPipelineUIForm>(() => flow.Edit(1), form =>
			{
				DataGridView grid = Ui.Get<DataGridView>(form, "columnsDataGridView");
				// Saved rules appear in reverse of their XML order, followed by the blank new row
				// whose cells are empty.
				Assert.Equal(new[] { "Since NULL", "Revenue NULL", "City NULL, Empty or Whitespace", " " }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
			}));
			// Saving immediately writes the rules in reverse of the grid, so opening and OK
			// restores the original XML order.
			Assert.Equal("<qualitycheckpipelinedata><columns><column name=\"Since\" condition=\"Null\" replacevalue=\"1900-01-01\" /><column name=\"Revenue\" condition=\"Null\" replacevalue=\"-1\" /><column name=\"City\" condition=\"NullEmptyOrWhitespace\" replacevalue=\"n/a\" /></columns></qualitycheckpipelinedata>", Rules(flow.Components[1].ComponentMetaData));
		}

		[Fact]
		public void RunReplacesNullEmptyAndWhitespaceValuesByTheRules()
		{
			DataFlow flow = Flow(new StringWriter());
			Assert.True(flow.Run());
			string table = flow.Table();
			// The city is replaced because empty and whitespace text counts under its condition.
			Assert.Contains("Fabrikam  | n/a    | 980     | 2020-07-15 00:00:00 | False", table);
			Assert.Contains("Northwind | n/a    | -1      | 2021-01-04 00:00:00 | True", table);
			// Since was NULL and gets 1900-01-01; the last column has no rule, so its NULL stays.
			Assert.Contains("Tailspin  | Oslo   | 310.25  | 1900-01-01 00:00:00 | NULL", table);
		}

		[Fact]
		public void ANegativeFractionKeepsItsValueInACommaCultureAndIntegersMustFitTheirColumn()
		{
			DataFlow flow = Flow(new StringWriter());
			IDTSComponentMetaData100 md = flow.Components[1].ComponentMetaData;
			// Changes the Revenue replacement to a negative fraction; under de-DE a parser that
			// uses the current culture would misread the point.
			md.CustomPropertyCollection["ColumnData"].Value = Rules(md).Replace("replacevalue=\"-1\"", "replacevalue=\"-1.5\"");
			Assert.True(Samples.RunInCulture(flow, "de-DE"));
			Assert.Equal(-1.5, flow.Result.Rows.Single(r => (string)r[0] == "Northwind")[2]);
			// Replacement values must fit the column type: negative for an unsigned integer and
			// 40000 for a two-byte integer are both refused.
			Assert.False(DataTypeHandler.ValidValue(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4, "-1"));
			Assert.False(DataTypeHandler.ValidValue(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2, "40000"));
		}

		[Fact]
		public void DateOnlyColumnsGetTheirNullsReplacedToo()
		{
			DataFlow flow = Flow(new StringWriter());
			IDTSOutputColumn100 since = flow.Components[0].ComponentMetaData.OutputCollection[0].OutputColumnCollection["Since"];
			// Making the source column date-only shows its nulls are still replaced, and the value
			// still renders as midnight.
			since.DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE;
			Assert.True(flow.Run());
			Assert.Contains("Tailspin  | Oslo   | 310.25  | 1900-01-01 00:00:00 | NULL", flow.Table());
		}

		[Fact]
		public void RuleOnAMissingColumnIsDroppedWithAWarning()
		{
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output);
			IDTSComponentMetaData100 md = flow.Components[1].ComponentMetaData;
			// Renaming the rule's column to one that does not exist makes the run drop that rule
			// with a warning instead of failing.
			md.CustomPropertyCollection["ColumnData"].Value = Rules(md).Replace("\"City\"", "\"Town\"");
			Assert.True(flow.Run());
			Assert.Contains("The following column references were not found in the input columns available and have been removed:", output.ToString());
			// With the city rule gone, the empty city stays empty while the other rules still
			// apply.
			Assert.Contains("Northwind |        | -1", flow.Table());
		}

		[Fact]
		public void EditingWithoutUpstreamColumnsIsRefused()
		{
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output);
			IDTSComponentMetaData100 md = flow.Components[1].ComponentMetaData;
			// Removing the upstream link leaves the input with no columns to offer.
			md.InputCollection[0].Upstream = null;
			// Ui.Answer collects the message boxes raised; editing shows one refusal and returns
			// false.
			Assert.Contains("This component has no available input columns.", Ui.Answer(() => Assert.False(flow.Edit(1))).Single());
		}
	}
}
