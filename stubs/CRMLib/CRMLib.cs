// Replacement for CRMLib, the Dynamics CRM client library (not served): the members the CRM source
// calls, working over an organisation data file (entities, attributes with their CRM types, records)
// that the connection string names: real filtering by the criteria and real paging.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace CRMLib
{
	public interface IDatatype
	{
		string OrgName { get; }
		int Length { get; }
		int Precision { get; }
		int Scale { get; }
	}

	public interface ICRMEntity
	{
		string LogicalName { get; }
		string Name { get; }
	}

	public interface ICRMAttribute
	{
		string LogicalName { get; }
		string Name { get; }
		string DisplayName { get; }
		IDatatype DataType { get; }
	}

	public interface ICondition
	{
		string ColumnLogicalName { get; set; }
		string ColumnValue { get; set; }
		string DisplayOperator { get; set; }
		string InternalOperator { get; set; }
	}

	public interface IFilter
	{
		string DisplayType { get; set; }
		string InternalType { get; set; }
		ICondition[] Conditions { get; set; }
	}

	public interface IResultItem
	{
		string ColumnName { get; }
		string Value { get; }
	}

	public interface IResult
	{
		IResultItem[] Items { get; }
	}

	public interface IResultQuery
	{
		IResult[] Results { get; }
		bool MoreRecords { get; }
		string PagingCookie { get; }
	}

	public interface ICRMService
	{
		ICRMEntity[] GetAllEntities();
		ICRMAttribute[] GetAllAttributes(string entity);
		ICRMAttribute[] GetAllAttributes(ICRMEntity entity);
		IResultQuery GetData(string[] attributes, string entity, int count, int page, IFilter filter, string pagingCookie);
		IResultQuery GetData(string[] attributes, string entity, int count, int page, string criteria, string pagingCookie);
	}

	public class Datatype : IDatatype
	{
		public string OrgName { get; set; }
		public int Length { get; set; }
		public int Precision { get; set; }
		public int Scale { get; set; }
	}

	public class CRMEntity : ICRMEntity
	{
		public string LogicalName { get; set; }
		public string Name { get; set; }
	}

	public class CRMAttribute : ICRMAttribute
	{
		public string LogicalName { get; set; }
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public IDatatype DataType { get; set; }
	}

	public class Condition : ICondition
	{
		public string ColumnLogicalName { get; set; }
		public string ColumnValue { get; set; }
		public string DisplayOperator { get; set; }
		public string InternalOperator { get; set; }
	}

	public class Filter : IFilter
	{
		public string DisplayType { get; set; }
		public string InternalType { get; set; }
		public ICondition[] Conditions { get; set; }
	}

	public class ResultItem : IResultItem
	{
		public string ColumnName { get; set; }
		public string Value { get; set; }
	}

	public class Result : IResult
	{
		public IResultItem[] Items { get; set; }
	}

	public class ResultQuery : IResultQuery
	{
		public IResult[] Results { get; set; }
		public bool MoreRecords { get; set; }
		public string PagingCookie { get; set; }
	}

	/// <summary>
	/// An organisation read from its data file: &lt;organisation&gt;&lt;entity logicalName name&gt;
	/// &lt;attribute logicalName name type length precision scale/&gt; &lt;record&gt;&lt;value attribute&gt;text&lt;/value&gt;&lt;/record&gt;.
	/// The connection string is "File=PATH" (or the path alone).
	/// </summary>
	public class CRMService : ICRMService
	{
		readonly XElement organisation;

		public CRMService(string connectionString)
		{
			string file = connectionString.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("File=", StringComparison.OrdinalIgnoreCase));
			organisation = XElement.Load(file != null ? file.Substring(5) : connectionString);
		}

		XElement Entity(string logicalName)
		{
			XElement entity = organisation.Elements("entity").FirstOrDefault(e => (string)e.Attribute("logicalName") == logicalName);
			if (entity == null)
				throw new ArgumentException("The entity " + logicalName + " does not exist.");
			return entity;
		}

		public ICRMEntity[] GetAllEntities()
		{
			return organisation.Elements("entity").Select(e => (ICRMEntity)new CRMEntity { LogicalName = (string)e.Attribute("logicalName"), Name = (string)e.Attribute("name") }).ToArray();
		}

		public ICRMAttribute[] GetAllAttributes(ICRMEntity entity) { return GetAllAttributes(entity.LogicalName); }

		public ICRMAttribute[] GetAllAttributes(string entity)
		{
			return Entity(entity).Elements("attribute").Select(a => (ICRMAttribute)new CRMAttribute
			{
				LogicalName = (string)a.Attribute("logicalName"),
				Name = (string)a.Attribute("name"),
				DisplayName = (string)a.Attribute("name"),
				DataType = new Datatype { OrgName = (string)a.Attribute("type"), Length = (int?)a.Attribute("length") ?? 0, Precision = (int?)a.Attribute("precision") ?? 0, Scale = (int?)a.Attribute("scale") ?? 0 }
			}).ToArray();
		}

		/// <summary>Criteria "attribute,operator,value;…", as the CRM source saves them.</summary>
		public IResultQuery GetData(string[] attributes, string entity, int count, int page, string criteria, string pagingCookie)
		{
			Filter filter = null;
			if (!string.IsNullOrEmpty(criteria))
				filter = new Filter
				{
					InternalType = "and",
					Conditions = criteria.Split(';').Where(c => c != "").Select(c => c.Split(new[] { ',' }, 3))
						.Select(p => (ICondition)new Condition { ColumnLogicalName = p[0], InternalOperator = p[1], ColumnValue = p[2] }).ToArray()
				};
			return GetData(attributes, entity, count, page, filter, pagingCookie);
		}

		/// <summary>The page of matching records; the paging cookie holds the position of the next record.</summary>
		public IResultQuery GetData(string[] attributes, string entity, int count, int page, IFilter filter, string pagingCookie)
		{
			Dictionary<string, string> types = GetAllAttributes(entity).ToDictionary(a => a.LogicalName, a => a.DataType.OrgName);
			List<XElement> matching = Entity(entity).Elements("record").Where(r => filter == null || filter.Conditions.All(c => Matches(r, c, types))).ToList();
			int start = pagingCookie != null ? int.Parse(pagingCookie, CultureInfo.InvariantCulture) : (page - 1) * count;
			List<XElement> records = matching.Skip(start).Take(count).ToList();
			return new ResultQuery
			{
				Results = records.Select(r => (IResult)new Result
				{
					Items = attributes.Select(a => new { a, v = Value(r, a, types) }).Where(x => x.v != null).Select(x => (IResultItem)new ResultItem { ColumnName = x.a, Value = x.v }).ToArray()
				}).ToArray(),
				MoreRecords = start + records.Count < matching.Count,
				PagingCookie = (start + records.Count).ToString(CultureInfo.InvariantCulture)
			};
		}

		/// <summary>A record's value as CRM hands it out: booleans "1"/"0", numbers with ".", dates sortable.</summary>
		static string Value(XElement record, string attribute, Dictionary<string, string> types)
		{
			if (!types.ContainsKey(attribute))
				throw new ArgumentException("The attribute " + attribute + " does not exist.");
			XElement value = record.Elements("value").FirstOrDefault(v => (string)v.Attribute("attribute") == attribute);
			if (value == null)
				return null;
			switch (types[attribute])
			{
				case "Boolean": return bool.Parse(value.Value) ? "1" : "0";
				case "DateTime": return DateTime.Parse(value.Value, CultureInfo.InvariantCulture).ToString("s", CultureInfo.InvariantCulture);
				case "Money": case "Double": case "Decimal": return decimal.Parse(value.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				default: return value.Value;
			}
		}

		static bool Matches(XElement record, ICondition condition, Dictionary<string, string> types)
		{
			string value = Value(record, condition.ColumnLogicalName, types);
			string op = condition.InternalOperator;
			if (op == "null")
				return value == null;
			if (op == "not null")
				return value != null;
			if (value == null)
				return false;
			int compared = Compare(value, condition.ColumnValue, types[condition.ColumnLogicalName]);
			switch (op)
			{
				case "eq": case "=": return compared == 0;
				case "!=": return compared != 0;
				case ">": return compared > 0;
				case ">=": return compared >= 0;
				case "<": return compared < 0;
				case "<=": return compared <= 0;
				case "contains": return value.IndexOf(condition.ColumnValue, StringComparison.OrdinalIgnoreCase) >= 0;
				case "begins with": return value.StartsWith(condition.ColumnValue, StringComparison.OrdinalIgnoreCase);
				case "ends with": return value.EndsWith(condition.ColumnValue, StringComparison.OrdinalIgnoreCase);
			}
			throw new ArgumentException("The operator " + op + " is not supported.");
		}

		static int Compare(string value, string criterion, string type)
		{
			switch (type)
			{
				case "Boolean":
					return value.CompareTo(criterion == "1" || criterion.Equals("true", StringComparison.OrdinalIgnoreCase) ? "1" : "0");
				case "DateTime":
					return DateTime.Parse(value, CultureInfo.InvariantCulture).CompareTo(DateTime.Parse(criterion, CultureInfo.InvariantCulture));
				case "Money": case "Double": case "Decimal": case "Integer": case "BigInt": case "Picklist": case "State": case "Status":
					return decimal.Parse(value, CultureInfo.InvariantCulture).CompareTo(decimal.Parse(criterion, CultureInfo.InvariantCulture));
				default:
					return string.Compare(value, criterion, StringComparison.OrdinalIgnoreCase);
			}
		}
	}
}
