/*
 * Resolves a directory path to absolute form by briefly switching the process working directory.
 */
namespace RennoNo
{
    using System.IO;

    public class Utilities
    {
        public static string RelativeToAbsolutePath(string strRelative)
        {
            if (!Directory.Exists(strRelative))
            {
                // A nonexistent directory yields an empty string, not an exception.
                return string.Empty;
            }
            string currentDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(strRelative);
            string str2 = Directory.GetCurrentDirectory();
            // Restores the saved working directory.
            Directory.SetCurrentDirectory(currentDirectory);
            return str2;
        }
    }
}
