/*
 * Represents a file attached to a project and a simple list of such files. ProjectFile keeps the
 * file's names, description and length in memory. It passes content retrieval and renames to
 * ProjectFileDalc, and association updates to its owning Project. Show and ShowMasterFile both
 * copy a stream from ProjectFileDalc into a file with the same Name in the user's personal folder,
 * then hand that file to Windows.OpenFile. GetProperties builds AttachmentProperties once for the
 * IAttachable interface and caches them; GetAttachmentName reads from that cache.
 * ProjectFileCollection wraps a List<ProjectFile> and enumerates it in insertion order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

using Belmebex.Utilities;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects
{
    public class ProjectFile : IAttachable
    {
        public Project Project { get; private set; }

        private int _id;
        private string _fileName           = "";
        private string _userDescription    = "";
        /// <summary>
        /// Exposed as FullPath and filled from the constructor's filename argument, while _fileName
        /// (Name) holds the short name used to build temp and personal-folder paths.
        /// </summary>
        private string _fullName           = "";
        /// <summary>
        /// Set only by the constructor, since Length has no setter; ToString reports it as a byte
        /// count.
        /// </summary>
        private long _length               = 0;
        private List<string> _associatedAssemblyList = new List<string>();
        private Icon _associatedIcon;
        /// <summary>
        /// Null until GetProperties first runs, and the constructor sets it to null, so each new
        /// instance builds its own properties.
        /// </summary>
        private AttachmentProperties _properties;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public string FullPath
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        public string Description
        {
            get { return _userDescription; }
            set { _userDescription = value; }
        }

        public long Length
        {
            get { return _length; }
        }

        public List<string> AssemblyList
        {
            get { return _associatedAssemblyList; }
            set { _associatedAssemblyList = value; }
        }

        public Icon AssociatedIcon
        {
            get { return _associatedIcon; }
            set { _associatedIcon = value; }
        }

        /// <summary>
        /// filename fills FullPath and shortname fills Name, so callers must pass both forms of the
        /// file's name.
        /// </summary>
        public ProjectFile( Project proj, string filename, string shortname,
                    string assembly, string description, long length )
        {
            Project = proj;
            _fullName = filename;
            _fileName = shortname;
            _userDescription = description;
            _length = length;
            _properties = null;
        }

        #region [ IAttachable ]

        public string GetAttachmentName()
        {
            // Returns an empty string until GetProperties has cached properties that have a
            // FileInfo, so callers wanting a real name should call GetProperties first.
            if ( _properties == null || _properties.FileInfo == null )
                return "";
            return _properties.Name;
        }

        public AttachmentProperties GetProperties()
        {
            if ( _properties == null )
            {
                // The path is the system temp folder followed directly by the short Name, for
                // example the temp folder plus "spec.doc"; FileInfo only describes that path and
                // does not need the file to exist.
                string tempFilePath = Path.GetTempPath() + _fileName;
                try
                {
                    FileInfo file = new FileInfo( tempFilePath );
                    _properties = new AttachmentProperties( _fileName, AttachmentProperties.AttachmentType.TYPE_FILE, file );
                }
                catch ( Exception err )
                {
                    // Failures, such as invalid path characters in Name, are rethrown with the
                    // file name in the message and the original exception kept as InnerException.
                    throw new Exception( String.Format(
                        "Could not get Properties for Project File ({0})", _fileName ), err );
                }
            }

            return _properties;
        }

        #endregion [ IAttachable ]

        public void Show()
        {
            try
            {
                MemoryStream stream = GetFileStream();
                if ( stream != null )
                {
                    // The target is the user's personal folder under Name, and File.Create
                    // replaces any existing file with that name.
                    string fullName = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), Name );
                    FileStream fstream = File.Create( fullName );
                    if ( fstream != null )
                    {
                        // Copies the whole stream through one buffer sized to its length; the int
                        // casts limit this to streams shorter than 2 GB.
                        byte[] bytes = new byte[stream.Length];
                        stream.Read( bytes, 0, (int)stream.Length );
                        fstream.Write( bytes, 0, (int)stream.Length );
                        fstream.Close();
                        stream.Close();
                        // The file is opened only after both streams are closed, so the written
                        // content is complete when it is handed to Windows.OpenFile.
                        Windows.OpenFile( fullName );
                    }
                }
            }
            catch ( System.ApplicationException )
            {
                throw;
            }
        }

        public void ShowMasterFile( BaseDocument master )
        {
            try
            {
                // Uses the same copy-and-open steps as Show, but the content comes from the master
                // document's stream for this file.
                MemoryStream stream = ProjectFileDalc.GetMasterFileStream( master, this );
                if ( stream != null )
                {
                    string fullName = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), Name );
                    FileStream fstream = File.Create( fullName );
                    if ( fstream != null )
                    {
                        byte[] bytes = new byte[stream.Length];
                        stream.Read( bytes, 0, (int)stream.Length );
                        fstream.Write( bytes, 0, (int)stream.Length );
                        fstream.Close();
                        stream.Close();
                        Windows.OpenFile( fullName );
                    }
                }
            }
            catch ( System.ApplicationException )
            {
                throw;
            }
        }

        public MemoryStream GetFileStream()
        {
            return ( ProjectFileDalc.GetFileStream( this ) );
        }

        public System.IO.Stream GetIconStream( string filename )
        {
            // Takes the icon the system associates with the given path, which is independent of
            // this object's own file, then rewinds the stream so callers read it from the start.
            Icon icon = Icon.ExtractAssociatedIcon( filename );
            System.IO.Stream stream;
            stream = new MemoryStream();
            icon.Save( stream );
            stream.Position = 0;
            return ( stream );
        }

        public void Update()
        {
            // Hands this file to its Project to store its associations, so Project must be set.
            Project.SetFileAssociations( this );
        }

        public override string ToString()
        {
            // For example, "spec.doc (2048 bytes)".
            return ( _fileName + " (" + _length + " bytes)" );
        }

        public void ChangeFileName( string filename )
        {
            // The in-memory name changes before ProjectFileDalc stores it, so later calls to Show
            // write under the new name.
            _fileName = filename;
            ProjectFileDalc.ChangeProjectFileName( this, filename );
        }
    }

    ///
    /// Collection class that stores a list of project files.
    ///
    public class ProjectFileCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Backing list, also returned directly by Projectfiles; items added through that property
        /// do not go through Add.
        /// </summary>
        private List<ProjectFile> ProjectFiles;

        public ProjectFileCollection()
        {
            ProjectFiles = new List<ProjectFile>();
        }

        ///
        /// This property is provided for the need to enumerate the collection, and NOT FOR DATA BINDING purposes.
        /// Call this method on a temporary basis when you just need to enumerate the collection.
        /// Do NOT link or databind to the collection directly.
        ///
        public List<ProjectFile> Projectfiles
        {
            get { return ProjectFiles; }
        }

        ///
        /// Add a file to the collection
        ///
        public void Add( ProjectFile file )
        {
            ProjectFiles.Add( file );
        }

        #region [ IEnumerable ]

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ( ProjectFiles.GetEnumerator() );
        }

        #endregion [ IEnumerable ]
    }
}
