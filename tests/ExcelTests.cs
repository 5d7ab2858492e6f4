/*
 * Tests the simple Excel source component: its editor, its run output, its mapping of decimal
 * columns and its validation, using the excel.xml sample and the workbooks found through
 * Samples.Path. Each test builds a DataFlow over the parent of the component element named Excel,
 * so Components[0] is that component. The editor test removes the component's metadata first, so
 * the form starts with an empty file name, and every property and column checked afterwards comes
 * from the form. The run tests compare flow.Table text and typed row values read from the xlsx and
 * xls workbooks.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DtsHost;
using MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Xunit;

namespace MELMETIX.Tests
{
	public class ExcelTests
	{
		[Fact]
		public void EditorListsSheetsAndOkSavesThePropertiesAndRebuildsTheOutputColumns()
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("excel.xml", new StringWriter(), out sqlServer);
			XmlElement component = package.Find("Excel");
			component.RemoveChild(component.SelectSingleNode("metadata"));
			DataFlow flow = new DataFlow(package, (XmlElement)component.ParentNode);
			IDTSComponentMetaData100 md = flow.Components[0].ComponentMetaData;
			Assert.Equal("", md.CustomPropertyCollection["FileName"].Value);
			using (ExcelEditorUIForm form = new ExcelEditorUIForm(md))
			{
				form.Show();
				Ui.Get<TextBox>(form, "fileTextBox").Text = Samples.Path("customers.xlsx");
				CheckBox header = Ui.Get<CheckBox>(form, "firstRowColumnNamesCheckBox");
				header.Checked = !header.Checked;
				// Toggling the header check box twice leaves it in its starting state, and the
				// value saved below is True.
				header.Checked = !header.Checked;
				ComboBox sheets = Ui.Get<ComboBox>(form, "sheetComboBox");
				// Once the file name is set, the form lists both sheets of the workbook.
				Assert.Equal(new[] { "Customers", "Orders" }, sheets.Items.Cast<string>());
				sheets.SelectedItem = "Orders";
				// Choosing Orders shows its two data rows through a DataTable bound to the preview
				// grid.
				Assert.Equal(2, ((System.Data.DataTable)Ui.Get<DataGridView>(form, "DataGridViewPreview").DataSource).Rows.Count);
				Assert.Empty(Ui.Click(form, "ButtonOK_Click"));
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			Assert.Equal("Orders", md.CustomPropertyCollection["Sheet"].Value);
			Assert.Equal("True", md.CustomPropertyCollection["FirstRowColumnNames"].Value);
			// The output columns are rebuilt from the Orders sheet: text as DT_WSTR, the amount as
			// DT_R8 and the date as DT_DBTIMESTAMP.
			Assert.Equal(new[] { "OrderNo:DT_WSTR", "Customer:DT_WSTR", "Amount:DT_R8", "OrderDate:DT_DBTIMESTAMP" },
				md.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name + ":" + c.DataType));
		}

		[Fact]
		public void RunPrintsEveryRowOfTheSheetWithNullForEmptyCells()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("excel.xml", output, out sqlServer);
			DataFlow flow = new DataFlow(package, (XmlElement)package.Find("Excel").ParentNode);
			Assert.True(flow.Run());
			string table = flow.Table();
			// In the rendered table empty cells print NULL, dates carry a time part, and the
			// footer counts four rows.
			Assert.Contains("Name      | City   | Revenue | Since               | Active", table);
			Assert.Contains("Fabrikam  | NULL   | 980     | 2020-07-15 00:00:00 | False", table);
			Assert.Contains("Tailspin  | Oslo   | 310.25  | NULL                | NULL", table);
			Assert.Contains("(4 rows)", table);
			// The first row, read as typed values, holds a string, a string, a double, a DateTime
			// and a bool.
			Assert.Equal(new object[] { "Contoso", "Berlin", 1250.5, new System.DateTime(2019, 3, 1), true }, Samples.PrimeReversed(new DataFlow(package, (XmlElement)package.Find("Excel").ParentNode))[0]);
		}

		[Fact]
		public void ADecimalSheetColumnGetsAValidNumericPrecision()
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("excel.xml", new StringWriter(), out sqlServer);
			DataFlow flow = new DataFlow(package, (XmlElement)package.Find("Excel").ParentNode);
			System.Data.DataTable sheet = new System.Data.DataTable();
			sheet.Columns.Add("Price", typeof(decimal));
			IDTSOutput100 output = flow.Components[0].ComponentMetaData.OutputCollection[0];
			// SimpleExcelReaderData is created by reflection with non-public constructors allowed
			// and given a DataTable with one decimal column.
			object data = System.Activator.CreateInstance(typeof(ExcelReader).Assembly.GetType("MELMETIX.SSIS.CustomTasks.SimpleExcelDataReader.SimpleExcelReaderData"), true);
			data.GetType().GetMethod("CreateColumnsFromDataTable2").Invoke(data, new object[] { output, sheet });
			IDTSOutputColumn100 price = output.OutputColumnCollection["Price"];
			// That decimal column must become DT_NUMERIC with precision 38 and scale 6.
			Assert.Equal("DT_NUMERIC 38 6", price.DataType + " " + price.Precision + " " + price.Scale);
		}

		[Fact]
		public void RunReadsTheSameRowsFromAnXlsWorkbook()
		{
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("excel.xml", new StringWriter(), out sqlServer);
			((XmlElement)package.Find("Excel").SelectSingleNode("metadata/property[@name='FileName']")).InnerText = Samples.Path("customers.xls");
			DataFlow flow = new DataFlow(package, (XmlElement)package.Find("Excel").ParentNode);
			Assert.True(flow.Run());
			Assert.Contains("Fabrikam  | NULL   | 980     | 2020-07-15 00:00:00 | False", flow.Table());
		}

		[Fact]
		public void ComponentIsASourceAndAMissingFileBreaksValidation()
		{
			StringWriter output = new StringWriter();
			SqlServerStandIn sqlServer;
			Package package = Samples.Load("excel.xml", output, out sqlServer);
			XmlElement property = (XmlElement)package.Find("Excel").SelectSingleNode("metadata/property[@name='FileName']");
			property.InnerText = Samples.Path("missing.xlsx");
			Assert.False(package.Run());
			// A FileName that names a missing workbook makes validation report VS_ISBROKEN, and
			// the run fails.
			Assert.Contains("Error: Excel: Validation status VS_ISBROKEN", output.ToString());
			Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute attribute = (Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute)typeof(ExcelReader).GetCustomAttributes(typeof(Microsoft.SqlServer.Dts.Pipeline.DtsPipelineComponentAttribute), false)[0];
			// The DtsPipelineComponent attribute on ExcelReader must declare it a source adapter.
			Assert.Equal(Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter, attribute.ComponentType);
		}
	}
}
