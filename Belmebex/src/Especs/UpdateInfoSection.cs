/*
 * A section that only carries a title and two version strings, all set through its own properties.
 * It passes -1 to the Section constructor and reports base document -1 and an unknown format.
 * Division, content, tags and byte content all come back null.
 */
namespace Belmebex.Especs
{
    public class UpdateInfoSection : Section
    {
        public UpdateInfoSection()
            : base(-1)
        {
        }

        public string Title { get; set; }

        public string MajorVersion { get; set; }

        public string MinorVersion { get; set; }

        public override int GetBaseDocumentID()
        {
            return -1;
        }

        public override string GetTitle()
        {
            return Title;
        }

        public override MasterFormat GetFormat()
        {
            return MasterFormat.Unknown;
        }

        public override BaseDocumentDivision GetDivision()
        {
            return null;
        }

        public override string GetContent()
        {
            return null;
        }

        public override TagCollection GetTags()
        {
            return null;
        }

        /// <summary>
        /// The version getters return whatever was assigned to MajorVersion and MinorVersion, or
        /// null if nothing was assigned.
        /// </summary>
        public override string GetMajorVersion()
        {
            return MajorVersion;
        }

        public override string GetMinorVersion()
        {
            return MinorVersion;
        }

        public override byte[] GetContentasByteArray()
        {
            return null;
        }

        /// <summary>
        /// This section has no tags (GetTags returns null), so it has no default tag either.
        /// </summary>
        public override ITag AddDefaultTag(TagCollection collection)
        {
            // Callers must not request a default tag here, because this call always throws
            // NotSupportedException.
            throw new System.NotSupportedException();
        }
    }
}
