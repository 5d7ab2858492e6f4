// Host stand-in: does what the SSIS designer (edit) and runtime (run) do with the parts, and no more.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace DtsHost
{
	/// <summary>Prints every event the parts fire.</summary>
	public class ConsoleEvents : IDTSComponentEvents, IDTSLogging
	{
		public TextWriter Out = Console.Out;
		public int Errors;

		public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
		{
			Errors++;
			Out.WriteLine("Error: " + subComponent + ": " + description);
			return false;
		}

		public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
		{
			Out.WriteLine("Warning: " + subComponent + ": " + description);
		}

		public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
		{
			Out.WriteLine("Information: " + subComponent + ": " + description);
		}

		public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
		{
			Out.WriteLine("Progress: " + subComponent + ": " + progressDescription + " (" + percentComplete + "%)");
		}
	}

	/// <summary>Answers the designer services the editors ask for.</summary>
	public class ServiceProvider : IServiceProvider, IDtsConnectionService
	{
		readonly Package package;
		public ServiceProvider(Package package) { this.package = package; }

		public object GetService(Type serviceType)
		{
			return serviceType.IsInstanceOfType(this) ? this : null;
		}

		public Connections GetConnections() { return package.Connections; }
	}

	/// <summary>The host's own package file: connections, variables, tasks and data flows.</summary>
	public class Package
	{
		public string FileName;
		public XmlDocument Doc = new XmlDocument();
		public Connections Connections = new Connections();
		public Variables Variables = new Variables();
		public ConsoleEvents Events = new ConsoleEvents();

		public Package(string fileName)
		{
			FileName = fileName;
			Doc.Load(fileName);
			foreach (XmlElement el in Doc.DocumentElement.SelectNodes("connection"))
			{
				ConnectionManager cm = new ConnectionManager();
				cm.Name = el.GetAttribute("name");
				cm.ID = el.GetAttribute("id");
				cm.CreationName = el.GetAttribute("creationName");
				cm.ConnectionString = el.GetAttribute("connectionString");
				if (el.HasAttribute("type"))
				{
					// A project connection manager: its inner object is made from the type its DtsConnection attribute marks.
					ConnectionManagerBase inner = (ConnectionManagerBase)Activator.CreateInstance(LoadType(el.GetAttribute("type")));
					inner.ConnectionString = cm.ConnectionString;
					foreach (XmlElement p in el.SelectNodes("property"))
						inner.GetType().GetProperty(p.GetAttribute("name")).SetValue(inner, p.GetAttribute("value"));
					cm.InnerObject = inner;
				}
				Connections.Add(cm);
			}
			foreach (XmlElement el in Doc.DocumentElement.SelectNodes("variable"))
			{
				Variable variable = new Variable();
				variable.QualifiedName = el.GetAttribute("name");
				variable.Name = variable.QualifiedName.Substring(variable.QualifiedName.LastIndexOf(':') + 1);
				variable.DataType = (TypeCode)Enum.Parse(typeof(TypeCode), el.GetAttribute("type"));
				variable.Value = Convert.ChangeType(el.GetAttribute("value"), variable.DataType, System.Globalization.CultureInfo.InvariantCulture);
				// A variable's ID is stable: the one saved, else one made from its qualified name.
				variable.ID = el.HasAttribute("id") ? el.GetAttribute("id") : new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(variable.QualifiedName))).ToString("B").ToUpperInvariant();
				Variables.Add(variable);
			}
		}

		public void Save()
		{
			using (StreamWriter writer = new StreamWriter(FileName, false, new System.Text.UTF8Encoding(false)))
				Doc.Save(writer);
		}

		public XmlElement Find(string name)
		{
			string named = "[@name='" + name.Replace("'", "") + "']";
			XmlElement el = (XmlElement)(Doc.DocumentElement.SelectSingleNode("//*[self::task or self::component]" + named) ?? Doc.DocumentElement.SelectSingleNode("connection" + named));
			if (el == null)
				throw new ArgumentException("No task, component or connection named " + name);
			return el;
		}

		/// <summary>Loads a type by its type name and assembly simple name (the PublicKeyTokens name keys that do not exist).</summary>
		public static Type LoadType(string qualifiedName)
		{
			string[] parts = qualifiedName.Split(',');
			Assembly asm = Assembly.Load(parts[1].Trim());
			return asm.GetType(parts[0].Trim(), true);
		}

		public Task CreateTask(XmlElement el)
		{
			Task task = (Task)Activator.CreateInstance(LoadType(el.GetAttribute("type")));
			XmlElement saved = el.ChildNodes.OfType<XmlElement>().FirstOrDefault();
			if (saved != null && task is IDTSComponentPersist)
			{
				// The task's load uses absolute XPaths: its XML is the root of its own document.
				XmlDocument doc = new XmlDocument();
				doc.AppendChild(doc.ImportNode(saved, true));
				((IDTSComponentPersist)task).LoadFromXML(doc.DocumentElement, Events);
			}
			return task;
		}

		public void SaveTask(XmlElement el, Task task)
		{
			XmlDocument doc = new XmlDocument();
			((IDTSComponentPersist)task).SaveToXML(doc, Events);
			el.IsEmpty = true;
			el.AppendChild(Doc.ImportNode(doc.DocumentElement, true));
		}

		/// <summary>Opens the editor of a task as the designer does; true when it returned OK.</summary>
		public bool EditTask(XmlElement el)
		{
			Task task = CreateTask(el);
			TaskHost host = new TaskHost(task) { Name = el.GetAttribute("name"), Description = el.GetAttribute("description") };
			DtsTaskAttribute attr = task.GetType().GetCustomAttribute<DtsTaskAttribute>();
			IDtsTaskUI ui = (IDtsTaskUI)Activator.CreateInstance(LoadType(attr.UITypeName));
			ui.Initialize(host, new ServiceProvider(this));
			using (Form view = (Form)ui.GetView())
			{
				if (view.ShowDialog() != DialogResult.OK)
					return false;
			}
			SaveTask(el, (Task)host.InnerObject);
			Save();
			return true;
		}

		/// <summary>Opens a project connection manager's editor as the designer does (New when it has no properties yet, else Edit); true when it returned OK.</summary>
		public bool EditConnection(XmlElement el)
		{
			ConnectionManager cm = Connections[el.GetAttribute("name")];
			DtsConnectionAttribute attr = cm.InnerObject.GetType().GetCustomAttribute<DtsConnectionAttribute>();
			IDtsConnectionManagerUI ui = (IDtsConnectionManagerUI)Activator.CreateInstance(LoadType(attr.UITypeName));
			ui.Initialize(cm, new ServiceProvider(this));
			bool isNew = el.SelectNodes("property").Count == 0;
			if (!(isNew ? ui.New(null, Connections, new ConnectionManagerUIArgs()) : ui.Edit(null, Connections, new ConnectionManagerUIArgs())))
				return false;
			foreach (XmlNode old in el.SelectNodes("property"))
				el.RemoveChild(old);
			foreach (PropertyInfo property in cm.InnerObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.CanWrite && p.PropertyType == typeof(string)))
			{
				XmlElement p = Doc.CreateElement("property");
				p.SetAttribute("name", property.Name);
				p.SetAttribute("value", (string)property.GetValue(cm.InnerObject) ?? "");
				el.AppendChild(p);
			}
			Save();
			return true;
		}

		/// <summary>Validates and executes a task as the runtime does; true when it succeeded.</summary>
		public bool RunTask(XmlElement el)
		{
			string name = el.GetAttribute("name");
			Events.Out.WriteLine("Task " + name);
			try
			{
				Task task = CreateTask(el);
				VariableDispenser dispenser = new VariableDispenser(Variables);
				DTSExecResult result = task.Validate(Connections, dispenser, Events, Events);
				Events.Out.WriteLine("Validate " + name + ": " + result);
				if (result != DTSExecResult.Success)
					return false;
				result = task.Execute(Connections, dispenser, Events, Events, null);
				Events.Out.WriteLine("Execute " + name + ": " + result);
				return result == DTSExecResult.Success;
			}
			catch (Exception ex)
			{
				// The runtime reports an exception thrown by a task as that task's failure.
				Events.FireError(0, name, ex.ToString(), "", 0);
				return false;
			}
		}

		/// <summary>Runs every task and data flow in document order; true when all succeeded.</summary>
		public bool Run()
		{
			bool ok = true;
			foreach (XmlElement el in Doc.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				if (el.Name == "task")
					ok = RunTask(el) && ok;
				else if (el.Name == "dataflow")
				{
					Events.Out.WriteLine("Data flow " + el.GetAttribute("name"));
					DataFlow flow = new DataFlow(this, el);
					bool flowOk = flow.Run();
					if (flow.Result != null)
						Events.Out.WriteLine(flow.Table());
					ok = flowOk && ok;
				}
			}
			return ok;
		}

		public bool Edit(string name)
		{
			XmlElement el = Find(name);
			if (el.Name == "task")
				return EditTask(el);
			if (el.Name == "connection")
				return EditConnection(el);
			DataFlow flow = new DataFlow(this, (XmlElement)el.ParentNode);
			if (!flow.Edit(flow.Elements.IndexOf(el)))
				return false;
			Save();
			return true;
		}
	}

	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if (args.Length == 3 && args[0] == "edit" || args.Length == 2 && args[0] == "run")
			{
				Package package = new Package(args[1]);
				Servers.Start(package);
				if (args[0] == "edit")
				{
					System.Windows.Forms.Application.EnableVisualStyles();
					Console.WriteLine(package.Edit(args[2]) ? "Saved " + args[1] : "Cancelled");
					return 0;
				}
				bool ok = package.Run();
				Console.WriteLine(ok ? "Package succeeded" : "Package failed");
				return ok ? 0 : 1;
			}
			Console.Error.WriteLine("usage: dts edit PACKAGE NAME | dts run PACKAGE");
			return 2;
		}
	}
}
