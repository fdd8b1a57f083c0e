/*
 * Pairs a display name and an attachment kind with a FileInfo. It exposes that file's dates,
 * folder, extension, full path and size by reading them from the FileInfo each time a property is
 * accessed.
 */
using System.IO;
using System;

namespace Belmebex.Especs
{
    public class AttachmentProperties
    {
	    private string _name = "";
	    private FileInfo _theInfo;
	    private AttachmentType _attachmentType; 
	    public enum AttachmentType {TYPE_FILE, TYPE_OTHER};  

	    /// <summary>
	    /// The FileInfo is stored exactly as given, and every file-based property below
	    /// dereferences it, so a null info makes those properties throw.
	    /// </summary>
	    public AttachmentProperties(string name, AttachmentType type, FileInfo info)
	    {
		    _name = name;
		    _attachmentType = type;
		    _theInfo = info; 
	    }

	    public string Name
	    {
		    get { return _name; }
	    }

	    public FileInfo FileInfo
	    {
		    get { return _theInfo; }
	    }

	    public DateTime CreationDate
	    {
		    get { return _theInfo.CreationTime; }
	    }

	    public string Path
	    {
		    get { return _theInfo.DirectoryName; }
	    }

	    public string Directory
	    {
		    get { return _theInfo.Directory.FullName; }
	    }

	    public string Extension
	    {
		    get { return _theInfo.Extension; }
	    }

	    public string FullName
	    {
		    get { return _theInfo.FullName; }
	    }

	    public DateTime LastRead
	    {
		    get { return _theInfo.LastAccessTime; }
	    }

	    public DateTime LastSaved
	    {
		    get {return _theInfo.LastWriteTime; }
	    }

	    /// <summary>
	    /// This is the length in bytes, and FileInfo throws if the file does not exist.
	    /// </summary>
	    public long Size
	    {
		    get { return _theInfo.Length; }
	    }

	    public AttachmentType Type
	    {
		    get { return _attachmentType; }
	    }
    }
}
