// Host stand-in, data-flow side: loads and saves component metadata in the package, opens a
// component's editor, and runs a data flow (source, then each following component) over one buffer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace DtsHost
{
	public class DataFlow
	{
		readonly Package package;
		readonly XmlElement element;
		readonly IdSource ids = new IdSource();
		public readonly List<XmlElement> Elements;
		public readonly List<PipelineComponent> Components = new List<PipelineComponent>();
		public readonly IDTSBufferManager100 BufferManager = new IDTSBufferManager100();

		public DataFlow(Package package, XmlElement element)
		{
			this.package = package;
			this.element = element;
			Elements = element.SelectNodes("component").Cast<XmlElement>().ToList();
			foreach (XmlElement el in Elements)
				Components.Add(Load(el));
			// Each component takes the previous one's output; a synchronous output passes its input's rows on.
			for (int i = 0; i < Components.Count; i++)
			{
				IDTSComponentMetaData100 md = Components[i].ComponentMetaData;
				// Inputs are linked by the order of the component list, whereas SSIS links them by
				// the paths the package defines.
				if (i > 0 && md.InputCollection.Count > 0)
					md.InputCollection[0].Upstream = Components[i - 1].ComponentMetaData.OutputCollection[0];
				foreach (IDTSOutput100 output in md.OutputCollection)
					if (output.SynchronousInputID != 0)
						output.SynchronousInput = md.InputCollection.FindObjectByID(output.SynchronousInputID);
			}
		}

		PipelineComponent Load(XmlElement el)
		{
			PipelineComponent component = (PipelineComponent)Activator.CreateInstance(Package.LoadType(el.GetAttribute("type")));
			component.BufferManager = BufferManager;
			component.VariableDispenser = new Microsoft.SqlServer.Dts.Runtime.VariableDispenser(package.Variables);
			IDTSComponentMetaData100 md = new IDTSComponentMetaData100(ids) { Name = el.GetAttribute("name"), Events = package.Events, Component = component };
			component.ComponentMetaData = md;
			XmlElement saved = (XmlElement)el.SelectSingleNode("metadata");
			if (saved == null)
				component.ProvideComponentProperties();
			else
			{
				md.ID = int.Parse(saved.GetAttribute("id"));
				foreach (XmlElement p in saved.SelectNodes("property"))
				{
					IDTSCustomProperty100 property = md.CustomPropertyCollection.Add(int.Parse(p.GetAttribute("id")));
					property.Name = p.GetAttribute("name");
					property.ExpressionType = (DTSCustomPropertyExpressionType)Enum.Parse(typeof(DTSCustomPropertyExpressionType), p.GetAttribute("expressionType"));
					TypeCode type = (TypeCode)Enum.Parse(typeof(TypeCode), p.GetAttribute("type"));
					property.Value = type == TypeCode.Empty ? null : Convert.ChangeType(p.InnerText, type, CultureInfo.InvariantCulture);
				}
				foreach (XmlElement c in saved.SelectNodes("connection"))
				{
					IDTSRuntimeConnection100 connection = md.RuntimeConnectionCollection.Add(int.Parse(c.GetAttribute("id")));
					connection.Name = c.GetAttribute("name");
					connection.ConnectionManagerID = c.GetAttribute("connectionManagerID");
				}
				foreach (XmlElement i in saved.SelectNodes("input"))
					md.InputCollection.Add(int.Parse(i.GetAttribute("id"))).Name = i.GetAttribute("name");
				foreach (XmlElement o in saved.SelectNodes("output"))
				{
					IDTSOutput100 output = md.OutputCollection.Add(int.Parse(o.GetAttribute("id")));
					output.Name = o.GetAttribute("name");
					output.SynchronousInputID = int.Parse(o.GetAttribute("synchronousInputID"));
					output.ExclusionGroup = int.Parse(o.GetAttribute("exclusionGroup"));
					foreach (XmlElement c in o.SelectNodes("column"))
					{
						IDTSOutputColumn100 column = LoadColumn(output.OutputColumnCollection.Add(int.Parse(c.GetAttribute("id"))), c);
						column.LineageID = int.Parse(c.GetAttribute("lineageID"));
						column.ExternalMetadataColumnID = int.Parse(c.GetAttribute("externalMetadataColumnID"));
					}
					foreach (XmlElement c in o.SelectNodes("external"))
						LoadColumn(output.ExternalMetadataColumnCollection.Add(int.Parse(c.GetAttribute("id"))), c);
				}
			}
			foreach (IDTSRuntimeConnection100 connection in md.RuntimeConnectionCollection)
				if (package.Connections.Contains(connection.ConnectionManagerID))
					connection.ConnectionManager = package.Connections[connection.ConnectionManagerID];
			return component;
		}

		static T LoadColumn<T>(T column, XmlElement c) where T : DtsColumn
		{
			column.Name = c.GetAttribute("name");
			column.DataType = (DataType)Enum.Parse(typeof(DataType), c.GetAttribute("dataType"));
			column.Length = int.Parse(c.GetAttribute("length"));
			column.Precision = int.Parse(c.GetAttribute("precision"));
			column.Scale = int.Parse(c.GetAttribute("scale"));
			column.CodePage = int.Parse(c.GetAttribute("codePage"));
			return column;
		}

		static XmlElement Add(XmlNode parent, string name, params object[] attributes)
		{
			XmlElement el = parent.OwnerDocument.CreateElement(name);
			for (int i = 0; i < attributes.Length; i += 2)
				el.SetAttribute((string)attributes[i], Convert.ToString(attributes[i + 1], CultureInfo.InvariantCulture));
			parent.AppendChild(el);
			return el;
		}

		static void SaveColumn(XmlElement parent, string name, DtsColumn c, params object[] more)
		{
			Add(parent, name, new object[] { "id", c.ID, "name", c.Name, "dataType", c.DataType, "length", c.Length, "precision", c.Precision, "scale", c.Scale, "codePage", c.CodePage }.Concat(more).ToArray());
		}

		public void Save(int index)
		{
			IDTSComponentMetaData100 md = Components[index].ComponentMetaData;
			XmlElement el = Elements[index];
			foreach (XmlNode old in el.SelectNodes("metadata"))
				el.RemoveChild(old);
			XmlElement saved = Add(el, "metadata", "id", md.ID);
			foreach (IDTSCustomProperty100 p in md.CustomPropertyCollection)
				Add(saved, "property", "id", p.ID, "name", p.Name, "type", Convert.GetTypeCode(p.Value), "expressionType", p.ExpressionType).InnerText = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
			foreach (IDTSRuntimeConnection100 c in md.RuntimeConnectionCollection)
				Add(saved, "connection", "id", c.ID, "name", c.Name, "connectionManagerID", c.ConnectionManagerID);
			foreach (IDTSInput100 i in md.InputCollection)
				Add(saved, "input", "id", i.ID, "name", i.Name);
			foreach (IDTSOutput100 o in md.OutputCollection)
			{
				XmlElement output = Add(saved, "output", "id", o.ID, "name", o.Name, "synchronousInputID", o.SynchronousInputID, "exclusionGroup", o.ExclusionGroup);
				foreach (IDTSOutputColumn100 c in o.OutputColumnCollection)
					SaveColumn(output, "column", c, "lineageID", c.LineageID, "externalMetadataColumnID", c.ExternalMetadataColumnID);
				foreach (IDTSExternalMetadataColumn100 c in o.ExternalMetadataColumnCollection)
					SaveColumn(output, "external", c);
			}
		}

		/// <summary>Opens a component's editor as the designer does; true when it returned OK.</summary>
		public bool Edit(int index)
		{
			PipelineComponent component = Components[index];
			DtsPipelineComponentAttribute attr = component.GetType().GetCustomAttribute<DtsPipelineComponentAttribute>();
			IDtsComponentUI ui = (IDtsComponentUI)Activator.CreateInstance(Package.LoadType(attr.UITypeName));
			ui.Initialize(component.ComponentMetaData, new ServiceProvider(package));
			// The editor gets a null parent window, where the SSIS designer passes its own window.
			if (!ui.Edit(null, package.Variables, package.Connections))
				return false;
			Save(index);
			return true;
		}

		/// <summary>The rows that leave the last component, with the buffer's column names.</summary>
		public PipelineBuffer Result;
		public List<string> ResultColumns;

		/// <summary>Validates, then runs the components in flow order; true when no component failed.</summary>
		public bool Run()
		{
			int errors = package.Events.Errors;
			foreach (PipelineComponent component in Components)
			{
				DTSValidationStatus status = component.Validate();
				if (status != DTSValidationStatus.VS_ISVALID)
				{
					package.Events.FireError(0, component.ComponentMetaData.Name, "Validation status " + status, "", 0);
					return false;
				}
			}
			IDTSOutput100 source = Components[0].ComponentMetaData.OutputCollection[0];
			List<IDTSOutputColumn100> columns = source.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToList();
			BufferManager.Layouts[source.Buffer] = columns.Select(c => c.LineageID).ToList();
			ResultColumns = columns.Select(c => c.Name).ToList();
			Result = new PipelineBuffer(columns.Count);
			try
			{
				foreach (PipelineComponent component in Components)
					component.AcquireConnections(null);
				foreach (PipelineComponent component in Components)
					component.PreExecute();
				// The source fills one buffer with all its rows in a single PrimeOutput call, and
				// each later component reads that same buffer once after a rewind. SSIS instead
				// moves rows through many buffers of bounded size and calls ProcessInput once per
				// buffer.
				Components[0].PrimeOutput(1, new[] { source.ID }, new[] { Result });
				foreach (PipelineComponent component in Components.Skip(1))
				{
					Result.Rewind();
					component.ProcessInput(component.ComponentMetaData.InputCollection[0].ID, Result);
				}
				foreach (PipelineComponent component in Components)
					component.PostExecute();
			}
			catch (Exception ex)
			{
				package.Events.FireError(0, element.GetAttribute("name"), ex.Message, "", 0);
			}
			finally
			{
				foreach (PipelineComponent component in Components)
					component.ReleaseConnections();
			}
			return package.Events.Errors == errors;
		}

		/// <summary>The result rows as a table, NULL for empty values.</summary>
		public string Table()
		{
			List<string[]> rows = new List<string[]> { ResultColumns.ToArray() };
			rows.AddRange(Result.Rows.Select(r => r.Select(v => v == null ? "NULL" : v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)).ToArray()));
			int[] widths = Enumerable.Range(0, ResultColumns.Count).Select(i => rows.Max(r => r[i].Length)).ToArray();
			return string.Join(Environment.NewLine, rows.Select(r => string.Join(" | ", r.Select((v, i) => v.PadRight(widths[i]))).TrimEnd())) + Environment.NewLine + "(" + Result.RowCount + " rows)";
		}
	}
}
