/*
 * Deletes a folder tree depth first: each file is reset to Normal attributes so read-only files
 * can be deleted, subfolders recurse, then the emptied folder goes.
 */
using System.IO;

namespace MELMETIX.Corelib
{
  public class DirectoryEx
  {
    static public void Delete ( string Path )
    {
      foreach (string File in Directory.GetFiles( Path ))
      {
        System.IO.File.SetAttributes( File , FileAttributes.Normal );
        System.IO.File.Delete( File );
      }
      foreach (string Subfolder in Directory.GetDirectories( Path ))
      {
        Delete( Subfolder );
      }
      Directory.Delete( Path );
    }

  }
}
