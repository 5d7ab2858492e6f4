// Host stand-in: starts the server stand-ins in-process on the loopback ports named in the host's
// settings (App.config), which a package's <setting name="…" value="…"/> elements may override.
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

		public static GoogleStandIn Google;

		public static void Start(Package package)
		{
			SqlServer = new SqlServerStandIn(Setting(package, "SqlServerSchemaFile"), Setting(package, "SqlServerCatalogue"));
			SqlServer.Start(int.Parse(Setting(package, "SqlServerPort")));
			// When the settings name the Google stand-in, Google's addresses are sent to it.
			if (!string.IsNullOrEmpty(Setting(package, "GooglePort")))
			{
				Google = new GoogleStandIn(Path.Combine(Path.GetDirectoryName(typeof(Servers).Assembly.Location), Setting(package, "GoogleDataFile")));
				Google.Start(int.Parse(Setting(package, "GooglePort")));
				Google.Redirect();
			}
		}
	}
}
