using System.IO;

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
	}
}
