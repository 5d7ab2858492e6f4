using System.IO;
using DtsHost;

// The editors share one X display and Mono's Windows Forms: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MELMETIX.Tests
{
	public static class Samples
	{
		/// <summary>The repository's samples folder, found upwards from the test assembly.</summary>
		public static string Path(string name)
		{
			string dir = System.AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(System.IO.Path.Combine(dir, "samples")))
				dir = System.IO.Path.GetDirectoryName(dir);
			return System.IO.Path.Combine(dir, "samples", name);
		}

		static GoogleStandIn google;

		/// <summary>The Google stand-in, started once, with Google's addresses sent to it.</summary>
		public static GoogleStandIn Google(StringWriter output)
		{
			if (google == null)
			{
				google = new GoogleStandIn(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "google-data.json"));
				google.Start(0);
				google.Redirect();
			}
			google.Out = output;
			return google;
		}

		/// <summary>A copy of a sample package beside it, with its events and a fresh SQL Server stand-in written to output.</summary>
		public static Package Load(string name, StringWriter output, out SqlServerStandIn sqlServer)
		{
			string file = Path(System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".test.xml");
			File.Copy(Path(name), file, true);
			Package package = new Package(file);
			File.Delete(file);
			sqlServer = new SqlServerStandIn(Servers.Setting(package, "SqlServerSchemaFile"), null) { Out = output };
			sqlServer.Start(0);
			string samples = System.IO.Path.GetDirectoryName(Path(name)) + "/";
			package.Doc.LoadXml(package.Doc.OuterXml.Replace("127.0.0.1,14330", "127.0.0.1," + sqlServer.Port).Replace(">samples/", ">" + samples).Replace("=samples/", "=" + samples));
			package = Reload(package);
			package.Events.Out = output;
			return package;
		}

		static Package Reload(Package package)
		{
			string file = Path(System.IO.Path.GetRandomFileName() + ".test.xml");
			package.Doc.Save(file);
			Package reloaded = new Package(file);
			File.Delete(file);
			reloaded.FileName = System.IO.Path.GetTempFileName();
			return reloaded;
		}
	}
}
