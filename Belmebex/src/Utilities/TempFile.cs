using System.IO;

namespace Belmebex.Utilities
{
    /// <summary>
    /// A file in the user's temporary folder that is deleted when the object is disposed.
    /// </summary>
    public class TempFile : ITempFile
    {
        private TempFile(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// The full path of the file.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Creates a new, empty file with a unique name in the temporary folder.
        /// </summary>
        public static TempFile Create()
        {
            return new TempFile(Path.GetTempFileName());
        }

        /// <summary>
        /// Renames the file within its folder (a rooted newName moves it there instead); FilePath
        /// follows, and Dispose then deletes the renamed file.
        /// </summary>
        public void Rename(string newName)
        {
            string newPath = Path.Combine(Path.GetDirectoryName(FilePath), newName);
            File.Move(FilePath, newPath);
            FilePath = newPath;
        }

        /// <summary>
        /// Deletes the file; a file that is already gone is not an error.
        /// </summary>
        public void Dispose()
        {
            File.Delete(FilePath);
        }
    }
}
