/*
 * Tests for the installer entry point against a pretend SQL Server 2014 tree in a temporary
 * folder. The static constructor points Mono's registry at a file store under that folder and
 * writes the DTS SQLPath key. It then creates the Connections, PipelineComponents and
 * UpgradeMappings folders and a source SSIS folder with one small file per library. Main invokes
 * the installer assembly's entry point with command-line style arguments. Installed and Extensions
 * read back what was copied and what extensions.xml holds after each call.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace MELMETIX.Tests
{
	/// <summary>The installer against a pretend SQL Server 2014 whose keys live in Mono's file registry.</summary>
	public class InstallerTests
	{
		/// <summary>
		/// A GUID in the folder name keeps each test run in its own temporary tree.
		/// </summary>
		static readonly string root = Path.Combine(Path.GetTempPath(), "melmetix-install-" + Guid.NewGuid().ToString("N"));
		static readonly string dts = Path.Combine(root, "DTS");
		static readonly string source = Path.Combine(root, "source");
		static readonly string[] files = { "MELMETIX.SSIS.CustomTasks.CommonGoogleAnalytics.dll", "MELMETIX.SSIS.CustomTasks.ConnectionGoogleAnalytics.dll", "MELMETIX.SSIS.CustomTasks.DataReaderGoogleAnalytics.dll", "DotNetOpenAuth.dll", "Newtonsoft.Json.dll" };
		const string Entry = "<ConnectionManager Model=\".NET\" Identifier=\"MELMETIX - Google Analytics\"><CreationName>MELMETIX - Google Analytics</CreationName></ConnectionManager>";

		static InstallerTests()
		{
			// Set before the first use of Registry, so the LocalMachine key below is written to
			// files under root. The trailing slash is part of the SQLPath value the installer
			// reads.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Microsoft SQL Server\120\DTS\Setup"))
				key.SetValue("SQLPath", dts + "/");
			foreach (string folder in new[] { "Connections", "PipelineComponents", "UpgradeMappings" })
				Directory.CreateDirectory(Path.Combine(dts, folder));
			Directory.CreateDirectory(Path.Combine(source, "SSIS"));
			// Each file's content is its own name, so copies are real files without needing the
			// actual libraries.
			foreach (string file in files)
				File.WriteAllText(Path.Combine(source, "SSIS", file), file);
		}

		static void Main(params string[] args)
		{
			// The installer is loaded by assembly name and its entry point receives the whole args
			// array as a single argument.
			Assembly.Load("MELMETIX.SSIS.CustomTasks.ConnectGoogleAnalyticsInstall").EntryPoint.Invoke(null, new object[] { args });
		}

		static string Extensions()
		{
			// Line breaks and double spaces are removed so Entry matches however the installer
			// indents the XML.
			return File.ReadAllText(Path.Combine(dts, "UpgradeMappings", "extensions.xml")).Replace("\r", "").Replace("\n", "").Replace("  ", "");
		}

		static string[] Installed(string folder)
		{
			return Directory.GetFiles(Path.Combine(dts, folder)).Select(Path.GetFileName).OrderBy(f => f).ToArray();
		}

		[Fact]
		public void InstallCopiesTheLibrariesAddsTheMappingAndUninstallRemovesThemTwiceHarmlessly()
		{
			// Resets extensions.xml to an empty ConnectionManagers list so the test does not
			// depend on earlier runs.
			File.WriteAllText(Path.Combine(dts, "UpgradeMappings", "extensions.xml"), "<Extensions xmlns=\"http://www.microsoft.com/SqlServer/Dts/UpgradeMappings.xsd\"><ConnectionManagers /></Extensions>");
			Main("/i", source, "/p", "2014");
			// Connections gets the common, connection and both third-party libraries, but not the
			// data reader; PipelineComponents gets the data reader instead of the connection.
			Assert.Equal(new[] { files[0], files[1], files[3], files[4] }.OrderBy(f => f), Installed("Connections"));
			Assert.Equal(new[] { files[0], files[2], files[3], files[4] }.OrderBy(f => f), Installed("PipelineComponents"));
			Assert.Contains(Entry, Extensions());
			// Installing also leaves a backup copy of extensions.xml next to the original.
			Assert.Contains(Directory.GetFiles(Path.Combine(dts, "UpgradeMappings")), f => Path.GetFileName(f).StartsWith("extensions_targitbackup_"));
			Main("/u", source, "/p", "2014");
			// The second uninstall runs with nothing left to remove and must not throw or re-add
			// anything.
			Main("/u", source, "/p", "2014");
			Assert.Empty(Installed("Connections"));
			Assert.Empty(Installed("PipelineComponents"));
			Assert.DoesNotContain("MELMETIX - Google Analytics", Extensions());
		}

		[Fact]
		public void FewerThanFourArgumentsDoNothing()
		{
			// Three arguments are one short of the four used above, and nothing is copied.
			Main("/i", source, "/p");
			Assert.Empty(Installed("Connections"));
		}
	}
}
