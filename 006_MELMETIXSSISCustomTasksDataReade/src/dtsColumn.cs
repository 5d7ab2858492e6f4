/*
 * Turns a comma-separated field list into column descriptions that carry a name, an SSIS data
 * type, a length, a precision, a scale and a description. getColumns splits the list and makes
 * each piece with no colon into a 255-length DT_WSTR column. A piece with a colon is looked up in
 * the CommonGoogleAnalytics catalogues in turn: dimensions, deprecated dimensions, metrics, then
 * deprecated metrics. GetDataType turns the catalogue's type text into the DataType enum.
 * getColumns sets Codepage to 0 on every column and leaves LineageID and Remove at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts;
using System.Windows.Forms;
using System.Text.RegularExpressions;
namespace MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics
{
	public class dtsColumn
	{
		private string _Name;
		private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType _DataType;
		/// <summary>
		/// For DT_WSTR columns this is a character length. getColumns sets it to 0 for the ga:date
		/// column.
		/// </summary>
		private int _Length;
		private int _Precision;
		private int _Scale;
		private int _Codepage;
		private int _LineageID;
		private bool _Remove;
		private string _Description;
		public string Name
		{
			get
			{
				return _Name;
			}

			set
			{
				this._Name = value;
			}
		}
		public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType DataType
		{
			get
			{
				return _DataType;
			}

			set
			{
				this._DataType = value;
			}
		}
		public int Length
		{
			get
			{
				return _Length;
			}

			set
			{
				this._Length = value;
			}
		}
		public int Precision
		{
			get
			{
				return _Precision;
			}

			set
			{
				this._Precision = value;
			}
		}
		public int Scale
		{
			get
			{
				return _Scale;
			}

			set
			{
				this._Scale = value;
			}
		}
		public int Codepage
		{
			get
			{
				return _Codepage;
			}

			set
			{
				this._Codepage = value;
			}
		}
		public int LineageID
		{
			get
			{
				return _LineageID;
			}

			set
			{
				this._LineageID = value;
			}
		}
		public bool Remove
		{
			get
			{
				return _Remove;
			}

			set
			{
				this._Remove = value;
			}
		}
		public string Description
		{
			get
			{
				return _Description;
			}

			set
			{
				this._Description = value;
			}
		}
		/// <summary>
		/// Matches only the exact, case-sensitive enum member names. Anything else, for example
		/// "dt_i4", "" or null, falls to the default and becomes DT_WSTR, just as "DT_WSTR" does.
		/// </summary>
		static private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType GetDataType(string DT)
		{
			switch (DT)
			{
				case "DT_BOOL":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL;
				case "DT_BYTES":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES;
				case "DT_CY":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY;
				case "DT_DATE":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE;
				case "DT_DBDATE":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE;
				case "DT_DBTIME":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME;
				case "DT_DBTIMESTAMP":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP;
				case "DT_DECIMAL":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL;
				case "DT_EMPTY":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_EMPTY;
				case "DT_FILETIME":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME;
				case "DT_GUID":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID;
				case "DT_I1":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1;
				case "DT_I2":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2;
				case "DT_I4":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4;
				case "DT_I8":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8;
				case "DT_IMAGE":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE;
				case "DT_NTEXT":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT;
				case "DT_NULL":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NULL;
				case "DT_NUMERIC":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC;
				case "DT_R4":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4;
				case "DT_R8":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8;
				case "DT_STR":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR;
				case "DT_TEXT":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT;
				case "DT_UI1":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1;
				case "DT_UI2":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2;
				case "DT_UI4":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4;
				case "DT_UI8":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8;
				case "DT_WSTR":
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
				default:
					return Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
			}
		}
		public static List<dtsColumn> getColumns(string SystemColumnList)
		{
			List<dtsColumn> dtscColl = new List<dtsColumn>();
			// Splitting on "," behaves like a plain comma split. A null list makes Regex.Split
			// throw ArgumentNullException.
			string[] Cols = Regex.Split(SystemColumnList, ",");
			// Skips empty and all-whitespace pieces, so "a,,b, " yields only "a" and "b". The kept
			// pieces themselves are not trimmed, so spaces around a name stay in the name and in
			// the lookup text.
			foreach (string Col in Cols.Where(a => a.Trim() != ""))
			{
				// A piece with no colon is not looked up at all. For example, "Region" becomes a
				// DT_WSTR column of length 255 with an empty description.
				if (Col.IndexOf(":") == -1)
				{
					dtscColl.Add(new dtsColumn() { Name = Col, Length = 255, Description = "", Precision = 0, Scale = 0, DataType = GetDataType("DT_WSTR"), Codepage = 0 });
				}
				else
				{
					CommonGoogleAnalytics.Dimension GD = CommonGoogleAnalytics.Dimension.Find(Col);
					// An empty or null APIName counts as not found, which sends the lookup on to
					// the deprecated dimensions.
					if (string.IsNullOrEmpty(GD.APIName))
					{
						GD = CommonGoogleAnalytics.Depreciated.FindDimension(Col);
					}
					if (!string.IsNullOrEmpty(GD.APIName))
					{
						// ga:date always becomes DT_DATE with length 0, whatever type and length
						// the catalogue gives it.
						if (GD.APIName == "ga:date")
						{
						dtscColl.Add(new dtsColumn() { Name = GD.Name, Length = 0, Description = GD.Description, Precision = 0, Scale = 0, DataType = GetDataType("DT_DATE"), Codepage = 0 });
						}
						else
						{
							dtscColl.Add(new dtsColumn() { Name = GD.Name, Length = GD.Length, Description = GD.Description, Precision = GD.Precision, Scale = GD.Scale, DataType = GetDataType(GD.DataType), Codepage = 0 });
						}
					}
					else
					{
						CommonGoogleAnalytics.Mesure GM = CommonGoogleAnalytics.Mesure.Find(Col);
						if (string.IsNullOrEmpty(GM.APIName))
						{
							GM = CommonGoogleAnalytics.Depreciated.FindMetric(Col);
						}
						// The test is case-insensitive, but Replace is case-sensitive. So
						// "ga:goalXXCompletions" gives the name "goalCompletions", while a
						// lowercase "xx" would stay in the name.
						if(GM.APIName.ToLower().IndexOf("goalxx") > -1)
						{
							dtscColl.Add(new dtsColumn() { Name = GM.APIName.Replace("XX", "").Replace("ga:",""), Length = GM.Length, Description = GM.Description, Precision = GM.Precision, Scale = GM.Scale, DataType = GetDataType(GM.DataType), Codepage = 0 });
						}
						// A field found in neither catalogue gets no column.
						else if (!string.IsNullOrEmpty(GM.APIName))
						dtscColl.Add(new dtsColumn() { Name = GM.Name, Length = GM.Length, Description = GM.Description, Precision = GM.Precision, Scale = GM.Scale, DataType = GetDataType(GM.DataType), Codepage = 0 });
					}
				}
			}
			// The columns come back in input order. Duplicates are kept, because each occurrence
			// of a field adds its own column.
			return dtscColl;
		}
	}
}
