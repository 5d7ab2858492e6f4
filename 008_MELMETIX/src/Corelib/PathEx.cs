using System;
using System.Reflection;
using System.IO;

namespace MELMETIX.Corelib
{
	public class PathEx
	{
		/// <summary>
		/// Adds backslash (\) to the end of the path if not already there
		/// </summary>
		public static string IncludeBackslash(string Folder)
		{
			string Retval = "";

			// Only a backslash counts; a trailing forward slash still gets a backslash added.
			if (Folder.EndsWith(@"\"))
				Retval = Folder;
			else
				Retval = Folder + @"\";

			return Retval;
		}

		/// <summary>
		/// Removes backslash (\) from the end of the path if present
		/// </summary>
		public static string ExcludeBackslash(string Folder)
		{
			string Retval = "";

			// Only one trailing backslash is removed, so C:\a\\ becomes C:\a\.
			if (Folder.EndsWith(@"\"))
				Retval = Folder.Substring(0, Folder.Length - 1);
			else
				Retval = Folder;

			return Retval;
		}

		/// <summary>
		/// Returns the path to the executable/assembly
		/// </summary>
		public static string ExePath
		{
			// The trailing backslash is always added; an unmanaged host gives no entry assembly,
			// and the property then throws.
			get { return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\"; }
		}
	}
}
