using System.IO;
using System.Net.NetworkInformation;

namespace MELMETIX.Corelib
{
	public class DirectoryEx
	{

      /// <summary>
      /// Directory.Delete method fails when subdirectories contain read only files.
      /// This method deletes a directory and subdirectories and all files
      /// </summary>
      /// <param name="Path"></param>
      public static void Delete(string Path)
      {
        // Read-only attributes are cleared first because File.Delete fails on read-only files.
        string[] files = Directory.GetFiles(Path);
        foreach (string file in files)
        {
          File.SetAttributes(file, FileAttributes.Normal);
          File.Delete(file);
        }

        {
          string[] dirs = Directory.GetDirectories(Path);
          foreach (string dir in dirs)
          {
            Delete(dir);
          }
          // Runs last, after every file and subfolder is gone, since Directory.Delete without
          // recursion needs an empty folder.
          Directory.Delete(Path);
        }
      }
  }
}
