// Stand-in for the SSIS data-flow API (Microsoft.SqlServer.Dts.Pipeline and its Wrapper): the
// component metadata as a plain object model, a row buffer, and the component base class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
	public enum DataType
	{
		DT_EMPTY = 0, DT_NULL = 1, DT_I2 = 2, DT_I4 = 3, DT_R4 = 4, DT_R8 = 5, DT_CY = 6, DT_DATE = 7, DT_BOOL = 11,
		DT_DECIMAL = 14, DT_I1 = 16, DT_UI1 = 17, DT_UI2 = 18, DT_UI4 = 19, DT_I8 = 20, DT_UI8 = 21, DT_FILETIME = 64,
		DT_GUID = 72, DT_BYTES = 128, DT_STR = 129, DT_WSTR = 130, DT_NUMERIC = 131, DT_DBDATE = 133, DT_DBTIME = 134,
		DT_DBTIMESTAMP = 135, DT_IMAGE = 301, DT_TEXT = 302, DT_NTEXT = 303
	}
}

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
	public enum DTSValidationStatus { VS_ISVALID, VS_ISBROKEN, VS_NEEDSNEWMETADATA }

	public enum DTSCustomPropertyExpressionType { CPET_NONE, CPET_NOTIFY }

	/// <summary>Hands out IDs and lineage IDs, unique within one data flow.</summary>
	public class IdSource
	{
		public int Next = 1;
		public int New() { return Next++; }
	}

	public abstract class DtsObject
	{
		internal IdSource Ids;
		public int ID { get; set; }
		public string Name { get; set; } = "";
		/// <summary>
		/// The ID-based path is just the object's Name here; in SSIS this property also names the
		/// owning component and collection, so messages built from it in this host carry less
		/// context.
		/// </summary>
		public string IdentificationString { get { return Name; } }
		internal virtual void Created() { }
	}

	public class DtsCollection<T> : IEnumerable where T : DtsObject, new()
	{
		readonly List<T> items = new List<T>();
		readonly IdSource ids;

		public DtsCollection(IdSource ids) { this.ids = ids; }

		public T New()
		{
			T item = new T { Ids = ids, ID = ids.New() };
			item.Created();
			items.Add(item);
			return item;
		}

		/// <summary>Adds an object loaded with its saved ID.</summary>
		public T Add(int id)
		{
			T item = new T { Ids = ids, ID = id };
			ids.Next = Math.Max(ids.Next, id + 1);
			items.Add(item);
			return item;
		}

		public int Count { get { return items.Count; } }

		/// <summary>By position or by name.</summary>
		public T this[object index]
		{
			get
			{
				if (index is int)
					return items[(int)index];
				T item = items.FirstOrDefault(i => i.Name == Convert.ToString(index));
				if (item == null)
					throw new ArgumentException("The object " + index + " was not found in the collection.");
				return item;
			}
		}

		public T FindObjectByID(int id)
		{
			T item = items.FirstOrDefault(i => i.ID == id);
			if (item == null)
				throw new ArgumentException("The object with ID " + id + " was not found in the collection.");
			return item;
		}

		public T GetObjectByID(int id) { return FindObjectByID(id); }

		public void RemoveObjectByID(int id) { items.RemoveAll(i => i.ID == id); }

		public void RemoveAll() { items.Clear(); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public class IDTSCustomProperty100 : DtsObject
	{
		public object Value { get; set; }
		public DTSCustomPropertyExpressionType ExpressionType { get; set; }
		public string TypeConverter { get; set; }
	}

	public class IDTSRuntimeConnection100 : DtsObject
	{
		public string ConnectionManagerID { get; set; } = "";
		/// <summary>The package's connection manager, set by the host from ConnectionManagerID.</summary>
		public object ConnectionManager { get; set; }
	}

	public abstract class DtsColumn : DtsObject
	{
		public DataType DataType { get; set; }
		public int Length { get; set; }
		public int Precision { get; set; }
		public int Scale { get; set; }
		public int CodePage { get; set; }
	}

	public class IDTSExternalMetadataColumn100 : DtsColumn
	{
	}

	public class IDTSExternalMetadataColumnCollection100 : DtsCollection<IDTSExternalMetadataColumn100>
	{
		public IDTSExternalMetadataColumnCollection100(IdSource ids) : base(ids) { }
		public bool IsUsed { get; set; }
	}

	public class IDTSOutputColumn100 : DtsColumn
	{
		public int LineageID { get; set; }
		public int ExternalMetadataColumnID { get; set; }

		internal override void Created() { LineageID = ID; }

		public void SetDataTypeProperties(DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
		{
			DataType = eDataType;
			Length = lLength;
			Precision = lPrecision;
			Scale = lScale;
			CodePage = lCodePage;
		}
	}

	public class IDTSOutput100 : DtsObject
	{
		IDTSOutputColumnCollection100 columns;
		IDTSExternalMetadataColumnCollection100 external;

		public IDTSOutputColumnCollection100 OutputColumnCollection { get { return columns ?? (columns = new IDTSOutputColumnCollection100(Ids)); } }
		public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get { return external ?? (external = new IDTSExternalMetadataColumnCollection100(Ids)); } }
		public int SynchronousInputID { get; set; }
		public int ExclusionGroup { get; set; }
		/// <summary>The input whose rows this synchronous output passes on; set by the host.</summary>
		public IDTSInput100 SynchronousInput { get; set; }
		/// <summary>The buffer that carries this output's rows: its own, or its synchronous input's.</summary>
		public int Buffer { get { return SynchronousInput != null ? SynchronousInput.Buffer : ID; } }

		internal IEnumerable<IDTSVirtualInputColumn100> Columns()
		{
			IEnumerable<IDTSVirtualInputColumn100> passed = SynchronousInput != null ? SynchronousInput.GetVirtualInput().VirtualInputColumnCollection.Cast<IDTSVirtualInputColumn100>() : Enumerable.Empty<IDTSVirtualInputColumn100>();
			return passed.Concat(OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => new IDTSVirtualInputColumn100 { ID = c.ID, Name = c.Name, LineageID = c.LineageID, DataType = c.DataType, Length = c.Length, Precision = c.Precision, Scale = c.Scale, CodePage = c.CodePage }));
		}
	}

	public class IDTSInputColumn100 : DtsColumn
	{
		public int LineageID { get; set; }
	}

	public class IDTSInputColumnCollection100 : DtsCollection<IDTSInputColumn100>
	{
		public IDTSInputColumnCollection100(IdSource ids) : base(ids) { }
	}

	public class IDTSVirtualInputColumn100 : DtsColumn
	{
		public int LineageID { get; set; }
	}

	public class IDTSVirtualInput100
	{
		public List<IDTSVirtualInputColumn100> VirtualInputColumnCollection { get; set; }
	}

	public class IDTSInput100 : DtsObject
	{
		IDTSInputColumnCollection100 columns;
		IDTSExternalMetadataColumnCollection100 external;

		public IDTSInputColumnCollection100 InputColumnCollection { get { return columns ?? (columns = new IDTSInputColumnCollection100(Ids)); } }
		public IDTSExternalMetadataColumnCollection100 ExternalMetadataColumnCollection { get { return external ?? (external = new IDTSExternalMetadataColumnCollection100(Ids)); } }
		/// <summary>The output attached to this input; set by the host.</summary>
		public IDTSOutput100 Upstream { get; set; }
		public int Buffer { get { return Upstream.Buffer; } }

		/// <summary>The columns the upstream output makes available, with their lineage IDs and types.</summary>
		public IDTSVirtualInput100 GetVirtualInput()
		{
			return new IDTSVirtualInput100 { VirtualInputColumnCollection = Upstream == null ? new List<IDTSVirtualInputColumn100>() : Upstream.Columns().ToList() };
		}
	}

	public class IDTSInputCollection100 : DtsCollection<IDTSInput100>
	{
		public IDTSInputCollection100(IdSource ids) : base(ids) { }
	}

	public class IDTSOutputColumnCollection100 : DtsCollection<IDTSOutputColumn100>
	{
		public IDTSOutputColumnCollection100(IdSource ids) : base(ids) { }
	}

	public class IDTSOutputCollection100 : DtsCollection<IDTSOutput100>
	{
		public IDTSOutputCollection100(IdSource ids) : base(ids) { }
	}

	public class IDTSCustomPropertyCollection100 : DtsCollection<IDTSCustomProperty100>
	{
		public IDTSCustomPropertyCollection100(IdSource ids) : base(ids) { }
	}

	public class IDTSRuntimeConnectionCollection100 : DtsCollection<IDTSRuntimeConnection100>
	{
		public IDTSRuntimeConnectionCollection100(IdSource ids) : base(ids) { }
	}

	public interface IDTSDesigntimeComponent100
	{
		IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue);
	}

	public interface CManagedComponentWrapper : IDTSDesigntimeComponent100
	{
		void ReinitializeMetaData();
	}

	class ManagedComponentWrapper : CManagedComponentWrapper
	{
		readonly IDTSComponentMetaData100 metaData;
		public ManagedComponentWrapper(IDTSComponentMetaData100 metaData) { this.metaData = metaData; }

		public IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
		{
			// The value is set straight on the custom property, and an unknown name throws
			// ArgumentException from the collection indexer. In SSIS this wrapper call goes
			// through the component's own SetComponentProperty, which can check or refuse the
			// value; this stub never calls the component.
			IDTSCustomProperty100 property = metaData.CustomPropertyCollection[propertyName];
			property.Value = propertyValue;
			return property;
		}

		public void ReinitializeMetaData() { metaData.Component.ReinitializeMetaData(); }
	}

	public class IDTSComponentMetaData100 : DtsObject
	{
		public IDTSComponentMetaData100(IdSource ids)
		{
			Ids = ids;
			ID = ids.New();
			CustomPropertyCollection = new IDTSCustomPropertyCollection100(ids);
			OutputCollection = new IDTSOutputCollection100(ids);
			InputCollection = new IDTSInputCollection100(ids);
			RuntimeConnectionCollection = new IDTSRuntimeConnectionCollection100(ids);
		}

		/// <summary>The component this metadata belongs to; set by the host.</summary>
		public Microsoft.SqlServer.Dts.Pipeline.PipelineComponent Component { get; set; }
		public IDTSCustomPropertyCollection100 CustomPropertyCollection { get; private set; }
		public IDTSOutputCollection100 OutputCollection { get; private set; }
		public IDTSInputCollection100 InputCollection { get; private set; }
		public bool UsesDispositions { get; set; }
		public bool ValidateExternalMetadata { get; set; }

		IEnumerable<IDTSInputColumn100> InvalidInputColumns(IDTSInput100 input)
		{
			List<int> lineages = input.GetVirtualInput().VirtualInputColumnCollection.Select(c => c.LineageID).ToList();
			return input.InputColumnCollection.Cast<IDTSInputColumn100>().Where(c => !lineages.Contains(c.LineageID)).ToList();
		}

		/// <summary>True when every input column still has its upstream lineage.</summary>
		public bool AreInputColumnsValid { get { return InputCollection.Cast<IDTSInput100>().All(i => !InvalidInputColumns(i).Any()); } }

		public void RemoveInvalidInputColumns()
		{
			foreach (IDTSInput100 input in InputCollection)
				foreach (IDTSInputColumn100 column in InvalidInputColumns(input))
					input.InputColumnCollection.RemoveObjectByID(column.ID);
		}
		public IDTSRuntimeConnectionCollection100 RuntimeConnectionCollection { get; private set; }
		/// <summary>Where the component's events go; set by the host.</summary>
		public IDTSComponentEvents Events { get; set; }

		public CManagedComponentWrapper Instantiate() { return new ManagedComponentWrapper(this); }

		public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool pbCancel)
		{
			// pbCancel is always false here, and the bool that Events.FireError returns is
			// dropped. In SSIS it reports whether the host asked to cancel.
			pbCancel = false;
			Events.FireError(errorCode, subComponent, description, helpFile, helpContext);
		}

		public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
		{
			Events.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
		}

		public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool pbFireAgain)
		{
			Events.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref pbFireAgain);
		}
	}
}

namespace Microsoft.SqlServer.Dts.Pipeline
{
	public enum ComponentType { SourceAdapter, Transform }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DtsPipelineComponentAttribute : Attribute
	{
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public ComponentType ComponentType { get; set; }
		public string UITypeName { get; set; }
		public string IconResource { get; set; }
	}

	/// <summary>Where each buffer's columns stand: the lineage IDs of a buffer, in column order.</summary>
	public class IDTSBufferManager100
	{
		public Dictionary<int, List<int>> Layouts = new Dictionary<int, List<int>>();

		public int FindColumnByLineageID(int hBufferType, int nLineageID)
		{
			return Layouts[hBufferType].IndexOf(nLineageID);
		}
	}

	/// <summary>Rows of a data flow, each an array of values in the buffer's column order.</summary>
	public class PipelineBuffer
	{
		public readonly List<object[]> Rows = new List<object[]>();
		readonly int columnCount;
		int current = -1;

		public PipelineBuffer(int columnCount) { this.columnCount = columnCount; }

		public int RowCount { get { return Rows.Count; } }

		public void AddRow()
		{
			Rows.Add(new object[columnCount]);
			current = Rows.Count - 1;
		}

		public bool NextRow()
		{
			if (current + 1 >= Rows.Count)
				return false;
			current++;
			return true;
		}

		/// <summary>Goes back to before the first row, for the next component.</summary>
		public void Rewind() { current = -1; }

		/// <summary>
		/// Empty in this stub: rows are simply left in Rows for the host to hand on. In SSIS this
		/// call tells the data flow engine that the output will get no more rows.
		/// </summary>
		public void SetEndOfRowset() { }

		public object this[int columnIndex]
		{
			get { return Rows[current][columnIndex]; }
			set { Rows[current][columnIndex] = value is DBNull ? null : value; }
		}

		public bool IsNull(int columnIndex) { return this[columnIndex] == null; }
		public void SetNull(int columnIndex) { this[columnIndex] = null; }
		public void SetString(int columnIndex, string value) { this[columnIndex] = value; }
		public void SetBoolean(int columnIndex, bool value) { this[columnIndex] = value; }
		public void SetInt16(int columnIndex, short value) { this[columnIndex] = value; }
		public void SetInt32(int columnIndex, int value) { this[columnIndex] = value; }
		public void SetInt64(int columnIndex, long value) { this[columnIndex] = value; }
		public void SetUInt16(int columnIndex, ushort value) { this[columnIndex] = value; }
		public void SetUInt32(int columnIndex, uint value) { this[columnIndex] = value; }
		public void SetUInt64(int columnIndex, ulong value) { this[columnIndex] = value; }
		public void SetDouble(int columnIndex, double value) { this[columnIndex] = value; }
		public void SetDecimal(int columnIndex, decimal value) { this[columnIndex] = value; }
		public void SetDateTime(int columnIndex, DateTime value) { this[columnIndex] = value; }
		public string GetString(int columnIndex) { return Convert.ToString(this[columnIndex]); }
	}

	public class PipelineComponent
	{
		public IDTSComponentMetaData100 ComponentMetaData { get; set; }
		public IDTSBufferManager100 BufferManager { get; set; }
		public VariableDispenser VariableDispenser { get; set; }

		public virtual void ProvideComponentProperties() { }
		public virtual DTSValidationStatus Validate() { return DTSValidationStatus.VS_ISVALID; }
		public virtual void ReinitializeMetaData() { }
		public virtual void AcquireConnections(object transaction) { }
		public virtual void ReleaseConnections() { }
		public virtual void PreExecute() { }
		public virtual void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers) { }
		public virtual void ProcessInput(int inputID, PipelineBuffer buffer) { }
		public virtual void PostExecute() { }

		public void RemoveAllInputsOutputsAndCustomProperties()
		{
			ComponentMetaData.InputCollection.RemoveAll();
			ComponentMetaData.OutputCollection.RemoveAll();
			ComponentMetaData.CustomPropertyCollection.RemoveAll();
		}
	}
}

namespace Microsoft.SqlServer.Dts.Pipeline.Design
{
	using System.Windows.Forms;

	public interface IDtsComponentUI
	{
		void Initialize(IDTSComponentMetaData100 dtsComponentMetadata, IServiceProvider serviceProvider);
		bool Edit(IWin32Window parentWindow, Variables variables, Connections connections);
		void New(IWin32Window parentWindow);
		void Delete(IWin32Window parentWindow);
		void Help(IWin32Window parentWindow);
	}
}
