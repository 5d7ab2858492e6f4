/*
 * Tests for the Google Analytics data flow source: its editor, its output column mapping, its
 * field tree and runs of the sample package. Flow loads googleanalytics.xml and wraps the data
 * flow that contains the GAReader component, so each test works on fresh metadata. Editor tests
 * tick fields through Tick and check the custom properties and typed columns that OK writes. Run
 * tests read the rows from DataFlow.Result and the requests logged to the shared writer. Some
 * tests change the Mesures, Dimensions and systemColumns properties and call ReinitializeMetaData
 * before running.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics;
using MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Xunit;

namespace MELMETIX.Tests
{
	public class GoogleAnalyticsSourceTests
	{
		/// <summary>
		/// The parent of the GAReader element is the data flow that holds it, so component 0 of the
		/// returned flow is the source.
		/// </summary>
		static DataFlow Flow(StringWriter output, out Package package)
		{
			Samples.Google(output);
			SqlServerStandIn sqlServer;
			package = Samples.Load("googleanalytics.xml", output, out sqlServer);
			return new DataFlow(package, (XmlElement)package.Find("GAReader").ParentNode);
		}

		/// <summary>
		/// Walks three levels (top nodes, their groups, then the fields) and sets every field's
		/// tick to whether its text is listed. Fields not named are unticked, so each call replaces
		/// the whole selection.
		/// </summary>
		static void Tick(TreeView tree, params string[] names)
		{
			foreach (TreeNode node in tree.Nodes.Cast<TreeNode>().SelectMany(c => c.Nodes.Cast<TreeNode>()).SelectMany(g => g.Nodes.Cast<TreeNode>()))
				node.Checked = names.Contains(node.Text);
		}

		static string Columns(IDTSComponentMetaData100 md)
		{
			// Renders the first output's columns as "Name:Type", comma-separated, so a single
			// string compare covers both names and SSIS data types.
			return string.Join(",", md.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name + ":" + c.DataType));
		}

		[Fact]
		public void EditorSavesTheRequestAndBuildsTypedOutputColumns()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			// Emptying the columns first shows that OK rebuilds them rather than keeping the saved
			// ones.
			md.OutputCollection[0].OutputColumnCollection.RemoveAll();
			using (FormMain form = new FormMain(md, new ServiceProvider(package), package.Variables, package.Connections, new ServiceProvider(package)))
			{
				Assert.Equal("GoogleAnalytics", Ui.Get<ComboBox>(form, "cbxConnection").Text);
				TreeView tree = Ui.Get<TreeView>(form, "treeFields");
				Tick(tree, "Date", "Country");
				// Ui.Click returns the messages the click raised; with only dimensions ticked,
				// exactly one message about the missing metric comes back.
				Assert.Contains("A request must supply at least one metric.", Ui.Click(form, "btnOk_Click").Single());
				Tick(tree, "Date", "Country", "Sessions", "Pageviews");
				Ui.Get<TextBox>(form, "txtStartDate").Text = "2024-01-05";
				Ui.Get<TextBox>(form, "txtEndDate").Text = "2024-01-06";
				Assert.Empty(Ui.Click(form, "btnOk_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			// Dimensions and metrics are saved as comma-separated API names in tree order, not the
			// order passed to Tick; "Mesures" is the property's own spelling.
			Assert.Equal("2024-01-05|ga:date,ga:country|ga:pageviews,ga:sessions", md.CustomPropertyCollection["StartDate"].Value + "|" + md.CustomPropertyCollection["Dimensions"].Value + "|" + md.CustomPropertyCollection["Mesures"].Value);
			// profileId is always first, ga:date becomes DT_DATE, text dimensions DT_WSTR and
			// these metrics DT_I4, with names dropping the ga: prefix.
			Assert.Equal("profileId:DT_WSTR,Date:DT_DATE,Country:DT_WSTR,Pageviews:DT_I4,Sessions:DT_I4", Columns(md));
		}

		[Fact]
		public void TheFieldTreeTicksOnlyTheTemplatesOwnMetrics()
		{
			Template template = new Template();
			template.addMesure("New Users");
			// The second child of the "User" node is its metrics group.
			TreeNode metrics = Template.buildTreeView(template).Single(c => c.Text == "User").Nodes[1];
			// Only the metric added to the template is ticked, even though another metric in that
			// group has a similar name.
			Assert.Equal(new[] { "New Users" }, metrics.Nodes.Cast<TreeNode>().Where(n => n.Checked).Select(n => n.Text));
			Assert.DoesNotContain("Metric Name: Users", template.Description);
		}

		[Fact]
		public void RunReadsEveryPageOfEveryDateChunk()
		{
			Package package;
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output, out package);
			Assert.True(flow.Run());
			Assert.Equal(9, flow.Result.RowCount);
			// The logged requests show a later page fetched with start-index=5 and a date range
			// cut to a single day, 2024-01-03; the nine rows come from all pages of all chunks.
			Assert.Contains("start-index=5", output.ToString());
			Assert.Contains("start-date=2024-01-03&end-date=2024-01-03", output.ToString());
			Assert.Contains("50001     | 2024-01-02 00:00:00 | Norway        | 7        | 14", flow.Table());
			Assert.Equal(new object[] { "50001", new System.DateTime(2024, 1, 1), "Germany", 15, 21 }, Samples.PrimeReversed(Flow(output, out package))[0]);
			Assert.Equal("25 °C © ™", "25 °C © ™".RemoveInvalidUnicodeChars());
		}

		[Fact]
		public void AnUnknownFieldGetsNoColumnAndAnEmptyMaxRowsFailsValidation()
		{
			// An unknown metric yields no column, while known names map as in Columns (ga:sessions
			// to Sessions).
			Assert.Equal(new[] { "profileId", "Sessions" }, dtsColumn.getColumns("profileId,ga:sessions,ga:noSuchMetric").Select(c => c.Name));
			Package package;
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output, out package);
			// An empty MaxRows makes validation fail, so Run returns false and the reason reaches
			// the output.
			flow.Components[0].ComponentMetaData.CustomPropertyCollection["MaxRows"].Value = "";
			Assert.False(flow.Run());
			Assert.Contains("MaxRows not configured.", output.ToString());
		}

		[Fact]
		public void GoalMetricsAddGoalColumnsAndOneRowSetPerGoal()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			CManagedComponentWrapper component = md.Instantiate();
			component.SetComponentProperty("Mesures", "ga:sessions,ga:goalXXCompletions");
			component.SetComponentProperty("systemColumns", "profileId,ga:date,ga:country,ga:sessions,ga:goalXXCompletions,GoalNumber,GoalName");
			component.ReinitializeMetaData();
			// The goal metric's placeholder number is dropped from the column name, and GoalNumber
			// and GoalName are added as text columns.
			Assert.Equal("profileId:DT_WSTR,Date:DT_DATE,Country:DT_WSTR,Sessions:DT_I4,goalCompletions:DT_I4,GoalNumber:DT_WSTR,GoalName:DT_WSTR", Columns(md));
			Assert.True(flow.Run());
			// GoalName is column 6; its distinct values show the run produced rows for each of the
			// two goals.
			Assert.Equal(new[] { "Newsletter Signup", "Purchase" }, flow.Result.Rows.Select(r => (string)r[6]).Distinct().OrderBy(n => n));
		}

		[Fact]
		public void MoreThanSevenDimensionsLoopOverTheLoopableOnes()
		{
			Package package;
			DataFlow flow = Flow(new StringWriter(), out package);
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			CManagedComponentWrapper component = md.Instantiate();
			// Nine dimensions are more than the seven the test name allows, so the run must loop
			// over some of them; browser values from every pass prove it.
			string dims = "ga:date,ga:pagePath,ga:hostname,ga:landingPagePath,ga:country,ga:city,ga:source,ga:medium,ga:browser";
			component.SetComponentProperty("Dimensions", dims);
			component.SetComponentProperty("systemColumns", "profileId," + dims + ",ga:sessions,ga:pageviews");
			component.ReinitializeMetaData();
			Assert.True(flow.Run());
			int browser = flow.ResultColumns.IndexOf("Browser");
			Assert.Equal(new[] { "Chrome", "Firefox", "Safari" }, flow.Result.Rows.Select(r => (string)r[browser]).Distinct().OrderBy(b => b));
		}

		[Fact]
		public void ARefusedRefreshTokenFailsTheRun()
		{
			Package package;
			StringWriter output = new StringWriter();
			DataFlow flow = Flow(output, out package);
			((MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics.GAConnect)package.Connections["GoogleAnalytics"].InnerObject).RefreshToken = "1/revoked";
			Assert.False(flow.Run());
			Assert.Contains("Error: Build Request Strings: GAReader: RefreshToken", output.ToString());
		}
	}
}
