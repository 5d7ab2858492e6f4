using System.IO;
using System.Linq;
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

		/// <summary>A temporary copy of a sample package, pointed at a fresh SQL Server stand-in and the samples folder, with its events written to output.</summary>
		public static Package Load(string name, StringWriter output, out SqlServerStandIn sqlServer)
		{
			sqlServer = new SqlServerStandIn(Servers.Setting(new Package(Path(name)), "SqlServerSchemaFile"), null) { Out = output };
			sqlServer.Start(0);
			string samples = System.IO.Path.GetDirectoryName(Path(name)) + "/";
			string file = System.IO.Path.GetTempFileName();
			File.WriteAllText(file, File.ReadAllText(Path(name)).Replace("127.0.0.1,14330", "127.0.0.1," + sqlServer.Port).Replace(">samples/", ">" + samples).Replace("=samples/", "=" + samples));
			Package package = new Package(file);
			package.Events.Out = output;
			return package;
		}

		/// <summary>The rows a flow's source writes into a buffer whose columns stand in the reverse order of its output's columns, as SSIS may lay them out; each row given back in output order.</summary>
		public static System.Collections.Generic.List<object[]> PrimeReversed(DataFlow flow)
		{
			Microsoft.SqlServer.Dts.Pipeline.PipelineComponent source = flow.Components[0];
			Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutput100 output = source.ComponentMetaData.OutputCollection[0];
			System.Collections.Generic.List<int> lineage = output.OutputColumnCollection.Cast<Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSOutputColumn100>().Select(c => c.LineageID).Reverse().ToList();
			flow.BufferManager.Layouts[output.Buffer] = lineage;
			Microsoft.SqlServer.Dts.Pipeline.PipelineBuffer buffer = new Microsoft.SqlServer.Dts.Pipeline.PipelineBuffer(lineage.Count);
			source.Validate();
			source.AcquireConnections(null);
			source.PreExecute();
			source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
			return buffer.Rows.Select(r => r.Reverse().ToArray()).ToList();
		}

		/// <summary>Runs a data flow under the culture NAME, as on a machine set up for it; true when it succeeded.</summary>
		public static bool RunInCulture(DataFlow flow, string name)
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
			try
			{
				return flow.Run();
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		/// <summary>The data flow of a sample's component NAME as newly added: without its saved metadata, so the host calls ProvideComponentProperties.</summary>
		public static DataFlow NewComponent(string sample, string name, out Package package)
		{
			SqlServerStandIn sqlServer;
			package = Load(sample, new StringWriter(), out sqlServer);
			package.Find(name).RemoveChild(package.Find(name).SelectSingleNode("metadata"));
			return new DataFlow(package, (System.Xml.XmlElement)package.Find(name).ParentNode);
		}
	}
}
