using System.IO;

namespace MELMETIX.Corelib
{
	public class DirectoryEx
	{
		/// <summary>
		/// Deletes all files and sub folders from a folder and the folder itself also
		/// </summary>
		public static void Delete(string Path)
		{
			// Delete all files
			string[] Files = Directory.GetFiles(Path);
			foreach (string File in Files)
			{
				// Clearing attributes first lets read-only files be deleted.
				System.IO.File.SetAttributes(File, FileAttributes.Normal);
				System.IO.File.Delete(File);
			}

			string[] Dirs = Directory.GetDirectories(Path);
			foreach (string Dir in Dirs)
				Delete(Dir);

			// The folder must be empty by now, so files and subfolders go first.
			Directory.Delete(Path);
		}
	}
}
