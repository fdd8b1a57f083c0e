/*
 * Which part of a file path to keep: none, directory, file name, or full path.
 */
namespace Belmebex.Base.Controls
{
    public enum FilePathPersistence
    {
        None,
        DirectoryNameOnly,
        FileNameOnly,
        FullPath
    }
}
