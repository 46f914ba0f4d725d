/*
 * Empties a directory while keeping it. Files at the top level are deleted first, then each
 * subdirectory is deleted recursively, and either step can be turned off.
 */
using System;
using System.IO;

namespace TelraTia.Swrve.Debugging.Extensions
{
  public static class DirectoryInfoExtensions
  {
    public static void DeleteContents(this DirectoryInfo self, bool deleteDirectories = true, bool deleteFiles = true)
    {
      if (self == null)
      {
        // An extension method can be called on a null reference, so this check is the only guard.
        throw new ArgumentNullException();
      }

      if (deleteFiles)
      {
        FileInfo[] files = self.GetFiles();
        foreach (FileInfo currentFile in files)
        {
          if (currentFile != null)
          {
            currentFile.Delete();
          }
        }
      }

      if (deleteDirectories)
      {
        DirectoryInfo[] subDirectories = self.GetDirectories();
        foreach (DirectoryInfo currentSubDirectories in subDirectories)
        {
          if (currentSubDirectories != null)
          {
            // The true argument deletes each subdirectory with everything inside it.
            currentSubDirectories.Delete(true);
          }
        }
      }
    }
  }
}
