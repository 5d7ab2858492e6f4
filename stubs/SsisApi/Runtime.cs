// Stand-in for the SSIS runtime API (Microsoft.SqlServer.Dts.Runtime): the members the parts call,
// as a plain working object model that the host stand-in (stubs/DtsHost) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Xml;

namespace Microsoft.SqlServer.Dts.Runtime
{
	public enum DTSExecResult { Success, Failure }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DtsTaskAttribute : Attribute
	{
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public string UITypeName { get; set; }
		public string IconResource { get; set; }
	}

	public abstract class Task
	{
		public virtual DTSExecResult Validate(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log)
		{
			return DTSExecResult.Success;
		}

		public virtual DTSExecResult Execute(Connections connections, VariableDispenser variableDispenser, IDTSComponentEvents componentEvents, IDTSLogging log, object transaction)
		{
			return DTSExecResult.Success;
		}
	}

	public interface IDTSComponentPersist
	{
		void LoadFromXML(XmlElement node, IDTSInfoEvents infoEvents);
		void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents);
	}

	public interface IDTSInfoEvents
	{
		bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext);
		void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext);
		void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain);
	}

	public interface IDTSComponentEvents : IDTSInfoEvents
	{
		void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain);
	}

	public interface IDTSLogging
	{
	}

	public class TaskHost
	{
		public TaskHost(object innerObject) { InnerObject = innerObject; }
		public object InnerObject { get; private set; }
		public string Name { get; set; }
		public string Description { get; set; }
	}

	public class ConnectionManager
	{
		public string ID { get; set; }
		public string Name { get; set; }
		public string CreationName { get; set; }
		public string ConnectionString { get; set; }
		object innerObject;

		/// <summary>For an ADO.NET connection manager, its ConnectionManagerAdoNet.</summary>
		public object InnerObject
		{
			get { return innerObject ?? (CreationName != null && CreationName.StartsWith("ADO.NET:") ? innerObject = new ConnectionManagerAdoNet(this) : null); }
			set { innerObject = value; }
		}

		/// <summary>The inner object's properties, by name.</summary>
		public DtsProperties Properties { get { return new DtsProperties(this); } }

		/// <summary>
		/// A project connection manager hands on to its inner object; for "ADO.NET:type" this creates
		/// that DbConnection with the connection string and opens it.
		/// </summary>
		public object AcquireConnection(object txn)
		{
			if (innerObject is ConnectionManagerBase)
				return ((ConnectionManagerBase)innerObject).AcquireConnection(txn);
			if (CreationName != null && CreationName.StartsWith("ADO.NET:"))
			{
				DbConnection con = (DbConnection)Activator.CreateInstance(FindType(CreationName.Substring(8)));
				con.ConnectionString = ConnectionString;
				con.Open();
				return con;
			}
			throw new InvalidOperationException("Connection manager " + Name + " of type " + CreationName + " cannot be acquired");
		}

		public void ReleaseConnection(object connection)
		{
			if (innerObject is ConnectionManagerBase)
				((ConnectionManagerBase)innerObject).ReleaseConnection(connection);
			else
				(connection as IDisposable)?.Dispose();
		}

		internal static Type FindType(string name)
		{
			Type t = Type.GetType(name);
			if (t != null)
				return t;
			string typeName = name.Split(',')[0].Trim();
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = asm.GetType(typeName)) != null)
					return t;
			throw new TypeLoadException("Type " + name + " not found");
		}
	}

	public class DtsProperties
	{
		readonly ConnectionManager owner;
		internal DtsProperties(ConnectionManager owner) { this.owner = owner; }
		public DtsProperty this[string name] { get { return new DtsProperty(owner.InnerObject.GetType().GetProperty(name)); } }
	}

	/// <summary>A property of a connection manager's inner object.</summary>
	public class DtsProperty
	{
		readonly System.Reflection.PropertyInfo property;
		internal DtsProperty(System.Reflection.PropertyInfo property) { this.property = property; }
		public object GetValue(object o) { return property.GetValue(((ConnectionManager)o).InnerObject); }
		public void SetValue(object o, object value) { property.SetValue(((ConnectionManager)o).InnerObject, value); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DtsConnectionAttribute : Attribute
	{
		public string ConnectionType { get; set; }
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public string UITypeName { get; set; }
	}

	/// <summary>Base of a project's own connection manager: the inner object of its ConnectionManager.</summary>
	public abstract class ConnectionManagerBase
	{
		public virtual string ConnectionString { get; set; }
		public virtual object AcquireConnection(object txn) { return null; }
		public virtual void ReleaseConnection(object connection) { }
		public virtual DTSExecResult Validate(IDTSInfoEvents infoEvents) { return DTSExecResult.Success; }
	}

	public class Connections : IEnumerable
	{
		readonly List<ConnectionManager> list = new List<ConnectionManager>();

		public void Add(ConnectionManager cm) { list.Add(cm); }

		/// <summary>By name or ID.</summary>
		public ConnectionManager this[object index]
		{
			get
			{
				string key = Convert.ToString(index);
				ConnectionManager cm = list.FirstOrDefault(c => c.Name == key || string.Equals(c.ID, key, StringComparison.OrdinalIgnoreCase));
				if (cm == null)
					throw new ArgumentException("Connection " + key + " not found");
				return cm;
			}
		}

		public bool Contains(object index)
		{
			string key = Convert.ToString(index);
			return list.Any(c => c.Name == key || string.Equals(c.ID, key, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	/// <summary>Hands out the package's variables by ID or qualified name, as locked collections.</summary>
	public class VariableDispenser
	{
		readonly Variables variables;
		readonly List<Variable> locked = new List<Variable>();

		public VariableDispenser(Variables variables) { this.variables = variables ?? new Variables(); }

		Variable Find(object variable)
		{
			string key = Convert.ToString(variable);
			Variable found = variables.Cast<Variable>().FirstOrDefault(v => string.Equals(v.ID, key, StringComparison.OrdinalIgnoreCase) || v.QualifiedName == key || v.Name == key);
			if (found == null)
				throw new System.Runtime.InteropServices.COMException("The variable " + key + " was not found.");
			return found;
		}

		/// <summary>
		/// Only queues the variable for the next GetVariables call, which takes every queued
		/// variable and empties the queue. No lock is taken here, unlike SSIS, where a read lock is
		/// held until Unlock.
		/// </summary>
		public void LockForRead(object variable) { locked.Add(Find(variable)); }

		public void GetVariables(out Wrapper.IDTSVariables100 variables)
		{
			variables = new Wrapper.IDTSVariables100(locked);
			locked.Clear();
		}

		public void LockOneForRead(object variable, ref Wrapper.IDTSVariables100 variables)
		{
			// Leaves the locked queue untouched, so calls to this and to LockForRead/GetVariables
			// do not interfere with each other.
			variables = new Wrapper.IDTSVariables100(new List<Variable> { Find(variable) });
		}
	}

	public static class DtsConvert
	{
		public static ConnectionManager ToConnectionManager(object connectionManager) { return (ConnectionManager)connectionManager; }

		public static Variables ToVariables(Wrapper.IDTSVariables100 variables)
		{
			Variables result = new Variables();
			foreach (Variable variable in variables.list)
				result.Add(variable);
			return result;
		}
	}

	/// <summary>The inner object of an ADO.NET connection manager.</summary>
	public class ConnectionManagerAdoNet : Wrapper.IDTSConnectionManager100
	{
		readonly ConnectionManager owner;
		public ConnectionManagerAdoNet(ConnectionManager owner) { this.owner = owner; }
		public object AcquireConnection(object txn) { return owner.AcquireConnection(txn); }
	}
}

namespace Microsoft.SqlServer.Dts.Runtime.Design
{
	using System.Windows.Forms;

	public interface IDtsTaskUI
	{
		void Initialize(TaskHost taskHost, IServiceProvider serviceProvider);
		ContainerControl GetView();
		void New(IWin32Window parentWindow);
		void Delete(IWin32Window parentWindow);
	}

	public interface IDtsConnectionService
	{
		Connections GetConnections();
	}

	public interface IDtsVariableService
	{
	}

	public class ConnectionManagerUIArgs
	{
	}

	public interface IDtsConnectionManagerUI
	{
		void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider);
		bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs);
		bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArgs);
		void Delete(IWin32Window parentWindow);
		void Help(IWin32Window parentWindow);
	}
}

namespace Microsoft.SqlServer.Dts.Design
{
	public interface IDtsClipboardService
	{
		bool IsPasteActive { get; }
	}
}

namespace Microsoft.SqlServer.Dts.Runtime
{
	public class Variable
	{
		/// <summary>"{GUID}"</summary>
		public string ID { get; set; }
		public string Name { get; set; }
		public string QualifiedName { get; set; }
		public TypeCode DataType { get; set; }
		public object Value { get; set; }
	}

	public class VariableEnumerator : IEnumerator
	{
		readonly IEnumerator<Variable> inner;
		internal VariableEnumerator(IEnumerable<Variable> list) { inner = list.GetEnumerator(); }
		public Variable Current { get { return inner.Current; } }
		object IEnumerator.Current { get { return inner.Current; } }
		public bool MoveNext() { return inner.MoveNext(); }
		public void Reset() { inner.Reset(); }
	}

	public class Variables : IEnumerable
	{
		readonly List<Variable> list = new List<Variable>();
		public void Add(Variable variable) { list.Add(variable); }
		public VariableEnumerator GetEnumerator() { return new VariableEnumerator(list); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

namespace Microsoft.SqlServer.Dts.Runtime
{
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;

	public class DataTypeInfo
	{
		/// <summary>The DataType enum name, e.g. DT_WSTR.</summary>
		public string TypeEnumName { get; set; }
		/// <summary>The display name, e.g. "Unicode string".</summary>
		public string TypeName { get; set; }
	}

	public class DataTypeInfos : IEnumerable
	{
		internal readonly List<DataTypeInfo> list = new List<DataTypeInfo>();
		public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
	}

	public class Application
	{
		static readonly Dictionary<DataType, string> names = new Dictionary<DataType, string>
		{
			{ DataType.DT_EMPTY, "empty" }, { DataType.DT_NULL, "null" }, { DataType.DT_I2, "two-byte signed integer" },
			{ DataType.DT_I4, "four-byte signed integer" }, { DataType.DT_R4, "float" }, { DataType.DT_R8, "double-precision float" },
			{ DataType.DT_CY, "currency" }, { DataType.DT_DATE, "date" }, { DataType.DT_BOOL, "Boolean" }, { DataType.DT_DECIMAL, "decimal" },
			{ DataType.DT_I1, "single-byte signed integer" }, { DataType.DT_UI1, "single-byte unsigned integer" },
			{ DataType.DT_UI2, "two-byte unsigned integer" }, { DataType.DT_UI4, "four-byte unsigned integer" },
			{ DataType.DT_I8, "eight-byte signed integer" }, { DataType.DT_UI8, "eight-byte unsigned integer" },
			{ DataType.DT_FILETIME, "file timestamp" }, { DataType.DT_GUID, "unique identifier" }, { DataType.DT_BYTES, "byte stream" },
			{ DataType.DT_STR, "string" }, { DataType.DT_WSTR, "Unicode string" }, { DataType.DT_NUMERIC, "numeric" },
			{ DataType.DT_DBDATE, "database date" }, { DataType.DT_DBTIME, "database time" }, { DataType.DT_DBTIMESTAMP, "database timestamp" },
			{ DataType.DT_IMAGE, "image" }, { DataType.DT_TEXT, "text stream" }, { DataType.DT_NTEXT, "Unicode text stream" }
		};

		/// <summary>One entry per data type.</summary>
		public DataTypeInfos DataTypeInfos
		{
			get
			{
				DataTypeInfos infos = new DataTypeInfos();
				foreach (KeyValuePair<DataType, string> name in names)
					infos.list.Add(new DataTypeInfo { TypeEnumName = name.Key.ToString(), TypeName = name.Value });
				return infos;
			}
		}
	}
}

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
	public interface IDTSConnectionManager100
	{
		object AcquireConnection(object pTransaction);
	}

	/// <summary>Variables locked for reading.</summary>
	public class IDTSVariables100
	{
		internal readonly List<Variable> list;
		public IDTSVariables100(List<Variable> variables) { list = new List<Variable>(variables); }
		public Variable this[object index] { get { return list[(int)index]; } }
		/// <summary>
		/// Empty in this stub, since nothing is locked. In SSIS it releases the locks taken through
		/// the VariableDispenser.
		/// </summary>
		public void Unlock() { }
	}
}
