/*
 * Tests for the period table task: its editor, its runs against the test SQL Server, keyword
 * offsets in column formats, and copying and persisting its settings. Editor and run tests load
 * periodtable.xml. The editor writes through a TaskHost, and SaveTask followed by CreateTask
 * re-reads the task from the package so the assertions see persisted values. Run tests search the
 * shared log for the CREATE TABLE text, the bulk XML and the index statement. The last two tests
 * build PeriodTableData directly and check Copy and a SaveToXML/LoadFromXML round trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.PeriodTable;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;

namespace MELMETIX.Tests
{
	public class PeriodTableTests
	{
		[Fact]
		public void EditorWritesTableNameOutputColumnAndSpanToThePackage()
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("periodtable.xml", new StringWriter(), out sqlServer);
			// The UI works on a TaskHost wrapping a task created from the package element; the
			// task itself is saved back at 472.
			TaskHost host = new TaskHost(package.CreateTask(package.Find("PeriodTable")));
			PeriodTableUI ui = new PeriodTableUI();
			ui.Initialize(host, new ServiceProvider(package));
			using (Form form = (Form)ui.GetView())
			{
				form.Show();
				Assert.Equal("Warehouse", Ui.Get<ComboBox>(form, "cbxConnection").Text);
				Ui.Get<TextBox>(form, "txtTableName").Text = "Calendar";
				// A new output row is name, column type and format; "#WW" is a format keyword
				// string.
				Ui.Get<DataGridView>(form, "grdOutput").Rows.Add("WeekNumber", "Numeric", "#WW");
				Ui.Get<ComboBox>(form, "cbxToMode").SelectedItem = "Months";
				Assert.Empty(Ui.Click(form, "btnOk_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			package.SaveTask(package.Find("PeriodTable"), (Task)host.InnerObject);
			// Re-creating the task from the saved element proves the editor's changes were written
			// to the package, not only kept in memory.
			PeriodTableData data = ((PeriodTableTask)package.CreateTask(package.Find("PeriodTable"))).PeriodData;
			Assert.Equal("Calendar", data.PeriodTableName);
			Assert.Equal(PeriodTableSpanMode.Months, data.SpanToMode);
			// The added column is last, after the default output columns.
			PeriodTableOutputColumn week = data.OutputColumns.Last();
			Assert.Equal("WeekNumber:Numeric:#WW", week.Name + ":" + week.ColumnType + ":" + week.Format);
		}

		[Fact]
		public void RunCreatesTheTableAndBulkInsertsOneFormattedRowPerSpanDay()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("periodtable.xml", output, out sqlServer);
			Assert.True(package.Run());
			string log = output.ToString();
			// The table is created with one NULL-able column per output column, the date column
			// typed datetime.
			Assert.Contains("\"TheDate\" \"datetime\" NULL,\r\n\"YearNumber\" \"int\" NULL", log);
			// Pulls the bulk XML parameter out of the logged command so its entries can be
			// counted.
			string bulk = Regex.Match(log, "@bulkdata = (<bulkdata>.*?</bulkdata>)").Groups[1].Value;
			// One dateEntry per day of the sample's span, ten in all, matching the inserted count
			// logged at 492.
			Assert.Equal(10, Regex.Matches(bulk, "<dateEntry ").Count);
			Assert.Contains("<dateEntry TheDate=\"2024-01-10 00:00:00.000\" YearNumber=\"2024\" QuarterNumber=\"1\" QuarterName=\"Q1\" MonthNumber=\"1\" MonthName=\"January\" DayName=\"Wednesday\" />", bulk);
			Assert.Contains("Inserting into Period (10)", log);
			Assert.Contains("create index [IdxDate] on [Period]([TheDate])", log);
			// A second run against the same database first drops the existing table.
			Assert.True(package.Run());
			Assert.Contains("drop table \"Period\"", output.ToString());
		}

		[Fact]
		public void EachKeywordUsesItsOwnOffset()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("periodtable.xml", output, out sqlServer);
			((XmlElement)package.Find("PeriodTable").SelectSingleNode("//column[@name='DayName']")).SetAttribute("format", "#YYYY{-1} #YYYY #Mmmm{1M}");
			Assert.True(package.Run());
			// For a January 2024 date this gives 2023, 2024 and February.
			Assert.Contains("DayName=\"2023 2024 February\"", output.ToString());
		}

		[Fact]
		public void CopyKeepsTheRenamedDateColumnAndOwnsItsTranslation()
		{
			PeriodTableData data = new PeriodTableData();
			data.DateColumn.Name = "Day";
			PeriodTableData copy = data.Copy();
			copy.CustomTranslation.Months[0] = "Jan";
			Assert.Equal("Day", copy.DateColumn.Name);
			Assert.Null(data.CustomTranslation.Months[0]);
		}

		[Fact]
		public void SaveAndLoadRoundTripEverySettingIncludingTheCustomTranslation()
		{
			PeriodTableTask task = new PeriodTableTask();
			PeriodTableData data = task.PeriodData;
			data.ConnectionManagerId = "{C}";
			data.InputColumns.Add(new PeriodTableInputColumn { Name = "OrderDate", Table = "Orders" });
			data.SpanDates = true;
			data.SpanFromMode = PeriodTableSpanMode.Limit;
			data.SpanToMode = PeriodTableSpanMode.Months;
			data.SpanToMonths = 12;
			data.PeriodTableName = "Calendar";
			data.Language = "Custom";
			data.DateColumn.Name = "Day";
			for (int i = 0; i < 12; i++) data.CustomTranslation.Months[i] = "M" + i;
			for (int i = 0; i < 7; i++) data.CustomTranslation.Days[i] = "D" + i;
			XmlDocument doc = new XmlDocument();
			task.SaveToXML(doc, null);
			PeriodTableTask loaded = new PeriodTableTask();
			loaded.LoadFromXML(doc.DocumentElement, null);
			PeriodTableData l = loaded.PeriodData;
			// Joins every checked setting into one string; 5 is the number of output columns a new
			// task's data carries after the round trip.
			Assert.Equal("{C}|OrderDate@Orders|True|Limit|Months|12|Calendar|Custom|Day|5", string.Join("|", l.ConnectionManagerId, l.InputColumns[0].Name + "@" + l.InputColumns[0].Table, l.SpanDates, l.SpanFromMode, l.SpanToMode, l.SpanToMonths, l.PeriodTableName, l.Language, l.DateColumn.Name, l.OutputColumns.Count));
			// The 12 month and 7 day translations come back in the same order.
			Assert.Equal(data.CustomTranslation.Months.Concat(data.CustomTranslation.Days), l.CustomTranslation.Months.Concat(l.CustomTranslation.Days));
		}
	}
}
