/*
 * Backslash helpers for folder strings: IncludeBackslash appends one only when it is missing,
 * ExcludeBackslash strips a single trailing one, and ExePath gives the entry assembly's folder.
 */
using System;
using System.Reflection;
using System.IO;

namespace MELMETIX.Corelib
{
  public class PathEx
  {
    static public string IncludeBackslash ( string Folder )
    {
      if (Folder.EndsWith( @"\" ))
      {
        return Folder;
      }
      else
      {
        return Folder + @"\";
      }
    }

    static public string ExcludeBackslash ( string Folder )
    {
      if (Folder.EndsWith( @"\" ))
      {
        return Folder.Substring( 0 , Folder.Length - 1 );
      }
      else
      {
        return Folder;
      }
    }

    static public string ExePath
    {
      get
      {
        // GetDirectoryName returns the folder without a trailing separator, so one is appended
        // here to match IncludeBackslash.
        return Path.GetDirectoryName( Assembly.GetEntryAssembly( ).Location ) + @"\";
      }
    }

  }
}
