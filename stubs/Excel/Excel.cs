// Adapter: the ExcelDataReader 2.x API (namespace Excel) that the Excel source calls, handing on to
// ExcelDataReader 3.6.0. AsDataSet is written here: one DataTable per sheet, named by the sheet.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Excel
{
	public interface IExcelDataReader : IDisposable
	{
		bool IsFirstRowAsColumnNames { get; set; }
		DataSet AsDataSet(bool convertOADateTime);
		void Close();
	}

	public static class ExcelReaderFactory
	{
		public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
		{
			return new ExcelReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
		}

		public static IExcelDataReader CreateBinaryReader(Stream fileStream)
		{
			return new ExcelReader(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
		}
	}

	class ExcelReader : IExcelDataReader
	{
		readonly ExcelDataReader.IExcelDataReader reader;

		public ExcelReader(ExcelDataReader.IExcelDataReader reader) { this.reader = reader; }

		public bool IsFirstRowAsColumnNames { get; set; }

		/// <summary>
		/// Empty cells are DBNull; a column's type is the one type its values share, else object.
		/// With IsFirstRowAsColumnNames the first row names the columns, empty or repeated names made unique.
		/// </summary>
		public DataSet AsDataSet(bool convertOADateTime)
		{
			DataSet set = new DataSet();
			do
			{
				List<object[]> rows = new List<object[]>();
				while (reader.Read())
				{
					object[] row = new object[reader.FieldCount];
					for (int i = 0; i < row.Length; i++)
					{
						object value = reader.GetValue(i);
						row[i] = value == null || (value is string && (string)value == "") ? DBNull.Value : value;
					}
					rows.Add(row);
				}
				int width = rows.Count == 0 ? 0 : rows.Max(r => r.Length);
				DataTable table = new DataTable(reader.Name);
				object[] header = IsFirstRowAsColumnNames && rows.Count > 0 ? rows[0] : new object[width];
				List<object[]> data = IsFirstRowAsColumnNames ? rows.Skip(1).ToList() : rows;
				for (int c = 0; c < width; c++)
				{
					string name = c < header.Length && header[c] != null && header[c] != DBNull.Value ? Convert.ToString(header[c]) : "Column" + (c + 1);
					string unique = name;
					for (int n = 1; table.Columns.Contains(unique); n++)
						unique = name + "_" + n;
					List<Type> types = data.Where(r => c < r.Length && r[c] != DBNull.Value).Select(r => r[c].GetType()).Distinct().ToList();
					table.Columns.Add(unique, types.Count == 1 ? types[0] : typeof(object));
				}
				foreach (object[] row in data)
					table.Rows.Add(Enumerable.Range(0, width).Select(c => c < row.Length ? row[c] : DBNull.Value).ToArray());
				set.Tables.Add(table);
			} while (reader.NextResult());
			return set;
		}

		public void Close() { reader.Close(); }

		public void Dispose() { reader.Dispose(); }
	}
}
