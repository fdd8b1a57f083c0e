/*
 * Treats a file on disk as a section. The title is the file name, the display number and section
 * name are parsed from it, and content, dates and copies come straight from the file. It reports
 * base document ID 0, no division and Unknown format, and builds a new TagCollection on each
 * GetTags call.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Belmebex.Especs
{
    public class FileSection : Section
    {
        /// <summary>
        /// The 0 given to the base constructor is not what Id returns, because Id is derived from
        /// the file name.
        /// </summary>
        public FileSection(string path) : base(0)
        {
            Path = path;
        }

        /// <summary>
        /// Works from the normalized display number parsed from the file name. If
        /// GetSectionIdFromDisplayNumber throws ArgumentException, Id is -1 instead of the
        /// exception reaching the caller.
        /// </summary>
        public override long Id
        {
            get
            {
                string number = GetNormalizedNumber();

                try
                {
                    return Section.GetSectionIdFromDisplayNumber(number);
                }
                catch (ArgumentException)
                {
                    return -1;
                }
            }
        }

        public string Path { get; private set; }

        public string FileName
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public override int GetBaseDocumentID()
        {
            return 0;
        }

        public override string GetDisplayNumber()
        {
            return Section.ExtractSectionNumber(GetTitle());
        }

        public override string GetTitle()
        {
            return FileName;
        }

        public override MasterFormat GetFormat()
        {
            return MasterFormat.Unknown;
        }

        /// <summary>
        /// The last write time in the current culture's short date format, so the version changes
        /// whenever the file is written.
        /// </summary>
        public override string GetMajorVersion()
        {
            return GetLastModifiedDate().ToShortDateString();
        }

        public override DateTime GetLastModifiedDate()
        {
            var fileInfo = new FileInfo(Path);
            return fileInfo.LastWriteTime;
        }

        public override BaseDocumentDivision GetDivision()
        {
            return null;
        }

        public override string GetContent()
        {
            return File.ReadAllText(Path);
        }

        public override byte[] GetContentasByteArray()
        {
            return File.ReadAllBytes(Path);
        }

        public override TagCollection GetTags()
        {
            return new TagCollection(this);
        }

        /// <summary>
        /// Adds the section tag as BaseDocumentSection does, named by the section name taken from
        /// the file name (without number and extension).
        /// </summary>
        public override ITag AddDefaultTag(TagCollection collection)
        {
            // The tag value is the section name parsed from the file name. Its extended value
            // joins DefaultTagExtendedValuePrefix and that name with " - ".
            string sectionName = Section.ExtractSectionName(GetTitle());
            BaseDocumentTag tag = new BaseDocumentTag(collection, Tag.DefaultSectionTagId, Tag.DefaultParentTagId, TagType.None,
                0, sectionName, string.Format("{0} - {1}", Tag.DefaultTagExtendedValuePrefix, sectionName), string.Empty);
            collection.Add(tag);

            return tag;
        }

        /// <summary>
        /// overwrite: true replaces any file already at the destination path.
        /// </summary>
        public override void GetContentToFile(string path)
        {
            File.Copy(Path, path, overwrite: true);
        }
    }
}
