using System.IO;
using System.Reflection;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Finds folders the library works from.
    /// </summary>
    public static class DirectoryGetter
    {
        /// <summary>
        /// The folder that holds this library's assembly file, without a trailing separator; files
        /// installed beside the library (e.g. help files) are found there.
        /// </summary>
        public static string GetExecutingDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
