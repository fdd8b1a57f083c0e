/*
 * Represents one section of a base document and caches its properties, loading them from the data
 * layer on demand. Each cached field starts at a sentinel (null, -1 or Unknown). On a miss, a Get
 * method calls RefreshProperties, which fills title, format, division, versions, next tag id,
 * origin, format version, style flag and license status in one BaseDocumentSectionDalc call.
 * Content, tags, keynotes and library flags are fetched separately on first use. Setters only
 * change memory; each piece persists only when its matching Store method runs.
 */
using System;
using Belmebex.Base;
using Belmebex.Especs.Dalc;
using Belmebex.Integration.Keynotes;
using Belmebex.Utilities;


namespace Belmebex.Especs
{
    public class BaseDocumentSection : Section
    {
        /// <summary>
        /// The initial null, -1 and Unknown values mean "not yet loaded". A setter that stores one
        /// of these values makes the next Get call reload from the data layer.
        /// </summary>
        private BaseDocument baseDoc = null;
        private string content = null;
        private BaseDocumentDivision division = null;
        private MasterFormat format = MasterFormat.Unknown;
        private KeynoteSuffixDictionary keynotes = null;
        private SectionLicenseStatus? licenseStatus = null;
        private MasterSpecContentLibraryFlags masterSpecContentLibraryFlags = MasterSpecContentLibraryFlags.Unknown;
        private int nextTagId = -1;
        private int originBaseDocumentId = -1;
        private int sectionFormatVersion = -1;
        private int styleFlag = -1;
        private TagCollection tags = null;
        private string title = null;
        private string versionMajor = null;
        private string versionMinor = null;

        /// <summary>
        /// The -1 initial value of styleFlag differs from both of these and means the flag has not
        /// been loaded yet.
        /// </summary>
        public static readonly int StyleFlagValue_DisableAutoFormatting = 0;
        public static readonly int StyleFlagValue_EnableAutoFormatting = 1;

        /// <summary>
        /// SetMajorVersion and SetMinorVersion enforce this length. The constructors assign
        /// versions directly and skip the check.
        /// </summary>
        public static readonly int VersionMaxLength = 16;

        /// <summary>
        /// Section id and DivisionId are both -1 and no base document is attached. Any later lazy
        /// load passes baseDoc to the data layer as it is.
        /// </summary>
        public BaseDocumentSection()
            : base(-1)
        {
            DivisionId = -1;
        }

        /// <summary>
        /// Resolves the base document by id now, but leaves the division and other properties to
        /// first access. DivisionId stays -1 until RefreshProperties runs.
        /// </summary>
        public BaseDocumentSection(long secId, int baseDocId)
            : base(secId)
        {
            baseDoc = BaseDocuments.GetBaseDocument(baseDocId);
            DivisionId = -1;
        }

        public BaseDocumentSection(int divId, long secId, string secTitle, string majorVersion, string minorVersion, int baseDocId)
            : this(divId, secId, secTitle, majorVersion, minorVersion, BaseDocuments.GetBaseDocument(baseDocId))
        {
        }

        /// <summary>
        /// Resolves the division right away through baseDoc.GetDivision, so baseDoc must not be
        /// null here.
        /// </summary>
        public BaseDocumentSection(int divId, long secId, string secTitle, string majorVersion, string minorVersion, BaseDocument baseDoc)
            : base(secId)
        {
            this.baseDoc = baseDoc;
            this.division = baseDoc.GetDivision(divId);
            DivisionId = this.division.Id;
            title = secTitle;
            versionMajor = majorVersion;
            versionMinor = minorVersion;
        }

        public virtual BaseDocument BaseDoc
        {
            get { return this.baseDoc; }
        }

        /// <summary>
        /// The setter replaces the base document with whatever BaseDocuments.GetBaseDocument
        /// returns for the given name. The getter gives an empty string when no document is
        /// attached.
        /// </summary>
        public virtual string BaseDocumentName
        {
            set { this.baseDoc = BaseDocuments.GetBaseDocument(value); }
            get
            {
                if (this.baseDoc == null)
                    return string.Empty;
                else
                    return BaseDoc.GetName();
            }
        }

        /// <summary>
        /// Reads lazily through GetContent. The setter changes only the in-memory copy until
        /// StoreContent runs.
        /// </summary>
        public virtual string Content
        {
            set { this.content = value; }
            get { return this.GetContent(); }
        }

        public MasterSpecContentLibraryFlags ContentLibraryFlags
        {
            get { return this.masterSpecContentLibraryFlags; }
            set { this.masterSpecContentLibraryFlags = value; }
        }

        public virtual int DivisionId { get; set; }

        public virtual MasterFormat Format
        {
            set { this.format = value; }
            get { return this.GetFormat(); }
        }

        public virtual KeynoteSuffixDictionary Keynotes
        {
            set { this.keynotes = value; }
            get { return this.keynotes; }
        }

        /// <summary>
        /// Unlike GetLicenseStatus, this getter never loads. Casting the nullable field throws
        /// InvalidOperationException if no status has been set or loaded yet.
        /// </summary>
        public virtual SectionLicenseStatus LicenseStatus
        {
            set { this.licenseStatus = value; }
            get { return (SectionLicenseStatus)licenseStatus; }
        }

        public string MajorVersion
        {
            set { SetMajorVersion(value); }
            get { return GetMajorVersion(); }
        }

        public string MinorVersion
        {
            set { SetMinorVersion(value); }
            get { return GetMinorVersion(); }
        }

        /// <summary>
        /// NextTagId, StyleFlag, Title, Keynotes and Tags return the cached field without loading,
        /// so they can yield the -1 or null sentinel. The matching Get method forces the load.
        /// </summary>
        public int NextTagId
        {
            get { return this.nextTagId; }
            set { this.nextTagId = value; }
        }

        /// <summary>
        /// The getter loads on demand, but the setter only caches. Format and SectionFormatVersion
        /// follow the same pattern.
        /// </summary>
        public int OriginBaseDocumentId
        {
            get { return this.GetOriginBaseDocumentId(); }
            set { originBaseDocumentId = value; }
        }

        public virtual int SectionFormatVersion
        {
            get { return this.GetSectionFormatVersion(); }
            set { this.sectionFormatVersion = value; }
        }

        public override int StyleFlag
        {
            get { return this.styleFlag; }
            set { this.styleFlag = value; }
        }

        public virtual int StyleSheetId { get; set; }

        public virtual TagCollection Tags
        {
            set { this.tags = value; }
            get { return this.tags; }
        }

        public virtual string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// For a short title "Concrete", the tag value is "Concrete" and its description is
        /// "*DEFAULT-TAG - Concrete". Adding the tag raises the collection's TagAdded event, and it
        /// throws if a tag with the same Id is already there.
        /// </summary>
        public override ITag AddDefaultTag(TagCollection collection)
        {
            string sectionTitle = this.GetShortTitle();
            BaseDocumentTag tag = new BaseDocumentTag(collection, 4, 3, TagType.None,
            0, sectionTitle, string.Format("{0} - {1}", "*DEFAULT-TAG", sectionTitle), string.Empty);
            collection.Add(tag);

            return tag;
        }

        /// <summary>
        /// The collection object is emptied before the reference is dropped. Any other holder of
        /// it, such as a copy made by GetCopy, therefore sees it empty too. The next GetTags
        /// reloads.
        /// </summary>
        public void ClearTagCache()
        {
            if (tags != null)
            {
                tags.Clear();
            }
            tags = null;
        }

        /// <summary>
        /// Throws NullReferenceException when no base document is attached.
        /// </summary>
        public override int GetBaseDocumentID()
        {
            return BaseDoc.Id;
        }

        public override string GetContent()
        {
            if (this.content == null)
            {
                // Content is loaded once per instance, and line endings are fixed before caching.
                // A later StoreContent therefore writes the fixed text.
                content = BaseDocumentSectionDalc.GetContent(this.Id, this.baseDoc);
                content = StringUtilities.FixLineEndings(content);
            }

            return this.content;
        }

        public override byte[] GetContentasByteArray()
        {
            return null;
        }

        public BaseDocumentSection GetCopy()
        {
            return GetCopy(BaseDoc);
        }

        /// <summary>
        /// Every value is read through its Get method, which forces all of the source's lazy loads
        /// first. Keynotes and tags are assigned by reference, so the copy shares the same
        /// KeynoteSuffixDictionary and TagCollection objects with this section. LicenseStatus is
        /// read through the property, which does not load.
        /// </summary>
        public BaseDocumentSection GetCopy(BaseDocument baseDocument)
        {
            return new BaseDocumentSection(this.DivisionId, this.Id, this.GetTitle(), this.GetMajorVersion(), this.GetMinorVersion(), baseDocument)
            {
                Content = this.GetContent(),
                ContentLibraryFlags = GetMasterSpecContentLibraryFlags(),
                Format = this.GetFormat(),
                Keynotes = this.GetKeynotes(),
                LicenseStatus = this.LicenseStatus,
                NextTagId = this.GetNextTagId(),
                OriginBaseDocumentId = this.GetOriginBaseDocumentId(),
                SectionFormatVersion = this.GetSectionFormatVersion(),
                StyleFlag = this.GetStyleFlag(),
                Tags = this.GetTags(),
                StyleSheetId = this.StyleSheetId
            };
        }

        public override BaseDocumentDivision GetDivision()
        {
            if (division == null)
                RefreshProperties();

            return division;
        }

        public override MasterFormat GetFormat()
        {
            if (this.format == MasterFormat.Unknown)
                RefreshProperties();

            return this.format;
        }

        /// <summary>
        /// Narrows the base document's keynotes to this section's Id and caches the result. BaseDoc
        /// must be set.
        /// </summary>
        public virtual KeynoteSuffixDictionary GetKeynotes()
        {
            if (this.keynotes == null)
                this.keynotes = BaseDoc.GetKeynotes().GetKeynotesBySection(this.Id);
            return this.keynotes;
        }

        public SectionLicenseStatus GetLicenseStatus()
        {
            if (licenseStatus == null)
                RefreshProperties();

            return (SectionLicenseStatus)licenseStatus;
        }

        public override string GetMajorVersion()
        {
            if (versionMajor == null)
                RefreshProperties();
            return versionMajor;
        }

        /// <summary>
        /// Unknown is the not-loaded sentinel here. These flags load on their own call, apart from
        /// RefreshProperties.
        /// </summary>
        public MasterSpecContentLibraryFlags GetMasterSpecContentLibraryFlags()
        {
            if (masterSpecContentLibraryFlags == MasterSpecContentLibraryFlags.Unknown)
            {
                masterSpecContentLibraryFlags = BaseDocumentSectionDalc.GetMasterSpecContentLibraryFlags(this);

            }
            return masterSpecContentLibraryFlags;
        }

        public override string GetMinorVersion()
        {
            if (versionMinor == null)
                RefreshProperties();
            return versionMinor;
        }

        public virtual int GetNextTagId()
        {
            if (nextTagId == -1)
                RefreshProperties();

            return this.nextTagId;
        }

        public virtual int GetOriginBaseDocumentId()
        {
            if (originBaseDocumentId == -1)
                RefreshProperties();

            return this.originBaseDocumentId;
        }

        public override string GetParentID()
        {
            return GetDivision().GetID();
        }

        public virtual int GetSectionFormatVersion()
        {
            if (sectionFormatVersion == -1)
                RefreshProperties();

            return this.sectionFormatVersion;
        }

        public virtual int GetStyleFlag()
        {
            if (styleFlag == -1)
                RefreshProperties();

            return this.styleFlag;
        }

        public override TagCollection GetTags()
        {
            if (tags == null)
                tags = BaseDocumentSectionDalc.GetTags(this);

            return this.tags;
        }

        public override string GetTitle()
        {
            if (title == null)
                RefreshProperties();

            return this.title;
        }

        /// <summary>
        /// Overwrites every field it outputs. Values set through setters but not yet stored are
        /// lost whenever any Get call meets its sentinel and refreshes. For example, setting Title
        /// and then calling GetFormat while format is Unknown brings back the stored title.
        /// DivisionId is then synced to the loaded division.
        /// </summary>
        public virtual void RefreshProperties()
        {
            SectionLicenseStatus licenseStatus;
            BaseDocumentSectionDalc.GetBaseDocSectionInfo(this.Id, this.baseDoc, out this.division, out title, out format, out versionMajor, out versionMinor, out nextTagId, out originBaseDocumentId,
                out sectionFormatVersion, out styleFlag, out licenseStatus);
            this.licenseStatus = licenseStatus;
            DivisionId = this.division.Id;
        }

        public override void SetContent(string content)
        {
            this.content = content;
        }

        /// <summary>
        /// Uses the flags as cached, without loading them. With flags None the result is Custom.
        /// With flags A|B and a mask containing B it is Licensed. With a mask sharing no bit it is
        /// Unlicensed. The result persists only through StoreLicenseStatus.
        /// </summary>
        public void SetLicenseStatus(MasterSpecContentLibraryFlags licenseMask)
        {
            if (ContentLibraryFlags == MasterSpecContentLibraryFlags.None)
            {
                LicenseStatus = SectionLicenseStatus.Custom;
            }
            else if ((ContentLibraryFlags & licenseMask) > MasterSpecContentLibraryFlags.None)
            {
                LicenseStatus = SectionLicenseStatus.Licensed;
            }
            else
            {
                LicenseStatus = SectionLicenseStatus.Unlicensed;
            }
        }

        /// <summary>
        /// A 17-character string throws ArgumentException, while exactly 16 characters is accepted.
        /// A null argument throws NullReferenceException at Length.
        /// </summary>
        public override void SetMajorVersion(string majorVersion)
        {
            if (majorVersion.Length > VersionMaxLength)
                throw new ArgumentException(string.Format("Major version \"{0}\" is too long; major version can be at most {1} characters.", majorVersion, VersionMaxLength));
            versionMajor = majorVersion;
        }

        public virtual void SetMasterSpecContentLibraryFlags(MasterSpecContentLibraryFlags libs)
        {
            masterSpecContentLibraryFlags = libs;
        }

        /// <summary>
        /// Same length rule as SetMajorVersion.
        /// </summary>
        public override void SetMinorVersion(string minorVersion)
        {
            if (minorVersion.Length > VersionMaxLength)
                throw new ArgumentException(string.Format("Minor version \"{0}\" is too long; minor version can be at most {1} characters.", minorVersion, VersionMaxLength));
            versionMinor = minorVersion;
        }

        /// <summary>
        /// The old collection is emptied before it is replaced, which also empties it for any other
        /// holder of the same object.
        /// </summary>
        public override void SetTags(TagCollection newTags)
        {
            if (tags != null)
            {
                tags.Clear();
            }

            tags = newTags;
        }

        public override void StoreContent()
        {
            // don't store unless we have DID get the content (Lazy loaded)
            if (this.content == null)
            {
                return;
            }

            BaseDocumentSectionDalc.StoreContent(this.Id, this.baseDoc, this.content);
        }

        /// <summary>
        /// Returns without storing when keynotes were never loaded or set, or when no base document
        /// is attached.
        /// </summary>
        public virtual void StoreKeynotes()
        {
            if (Keynotes == null || BaseDoc == null)
                return;

            BaseDocumentDalc.StoreKeynotes(BaseDoc, Id, Keynotes);
        }

        public virtual void StoreLicenseStatus()
        {
            BaseDocumentSectionDalc.StoreLicenseStatus(BaseDoc, Id, LicenseStatus);
        }

        public virtual void StoreMaterSpecContentLibraryFlags()
        {
            BaseDocumentSectionDalc.StoreMasterSpecContentLibraryFlags(this, masterSpecContentLibraryFlags);
        }

        public virtual void StoreStyleSheetId()
        {
            BaseDocumentSectionDalc.StoreStyleSheetId(GetBaseDocumentID(), this.Id, this.StyleSheetId);
        }

        /// <summary>
        /// GetTags loads the tags if none are cached, so this call may write back exactly what it
        /// just read.
        /// </summary>
        public override void StoreTags()
        {
            BaseDocumentSectionDalc.StoreTags(this.Id, this.baseDoc, this.GetTags());
        }

        /// <summary>
        /// Writes the cached fields directly, so versions that were never loaded or set are passed
        /// as null.
        /// </summary>
        public override void StoreVersion()
        {
            BaseDocumentSectionDalc.StoreVersion(this, versionMajor, versionMinor);
        }

        /// <summary>
        /// Assigning BaseDocumentName goes through its setter, which looks the document up again by
        /// name and replaces baseDoc with the result.
        /// </summary>
        internal virtual void SetBaseDocument(BaseDocument baseDocument)
        {
            this.baseDoc = baseDocument;
            BaseDocumentName = this.baseDoc == null ? string.Empty : this.baseDoc.GetName();
        }
    }
}
