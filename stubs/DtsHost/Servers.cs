// Starts the server stand-ins in-process on the loopback ports named in the host's settings
// (App.config), which a package's <setting name="…" value="…"/> elements may override.
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;

namespace DtsHost
{
	public static class Servers
	{
		public static SqlServerStandIn SqlServer;

		public static string Setting(Package package, string name)
		{
			XmlElement el = (XmlElement)package.Doc.DocumentElement.SelectSingleNode("setting[@name='" + name + "']");
			if (el == null)
				return ConfigurationManager.AppSettings[name];
			string value = el.GetAttribute("value");
			// File settings in a package are relative to the package file.
			return name.EndsWith("File") ? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(package.FileName)), value) : value;
		}

		public static void Start(Package package)
		{
			SqlServer = new SqlServerStandIn(Setting(package, "SqlServerSchemaFile"), Setting(package, "SqlServerCatalogue"));
			SqlServer.Start(int.Parse(Setting(package, "SqlServerPort")));
		}
	}
}
