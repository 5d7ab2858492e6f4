/*
 * Static helpers that add or drop one trailing backslash on folder strings, and give the entry
 * assembly's folder ending in a backslash.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace MELMETIX.Corelib
{
	public class PathEx
	{
    public static string IncludeBackslash(string Folder)
    {
      if (Folder.EndsWith("\\"))
        return Folder;
      else
        return Folder + "\\";
    }
    public static string ExcludeBackslash(string Folder)
    {
      // Only a single trailing backslash is removed.
      if (Folder.EndsWith("\\"))
        return Folder.Substring(0, Folder.Length - 1);
      else
        return Folder;
    }
    
    public static string ExePath { get { return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\"; } }
  }
}
