using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Reads text stored in the database as a zip archive.
    /// </summary>
    public static class ZipUtilities
    {
        /// <summary>
        /// Returns the text of the first entry in the zip archive held by data.
        /// </summary>
        public static string Unzip(byte[] data)
        {
            using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            using (var reader = new StreamReader(archive.Entries.First().Open()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
