using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using System.Text.RegularExpressions;

using Belmebex.Base;
using Belmebex.Connectivity.Databases.Dalc;
using Belmebex.Especs.Dalc;
using Belmebex.Especs.Projects;
using Belmebex.Especs.Projects.Dalc;
using Belmebex.ErrorHandling;
using Belmebex.Integration.Keynotes;
using Belmebex.Base.Collections;

namespace Belmebex.Especs
{
    /// <summary>
    /// Ids fall into fixed ranges that decide the document type: 1 to 10 is a master spec, 500 is
    /// BPM, 800 to 899 is UFGS, and 1000 upward is a custom library. Ordering and equality both go
    /// by the name, so two documents with the same name compare equal even if their ids differ.
    /// </summary>
    public class BaseDocument : IComparable<BaseDocument>, IEquatable<BaseDocument>, ITreeData, IBaseDocument
    {
        public const int CustomLibraryIdMax = 2147483647;
        public const int CustomLibraryIdMin = 1000;
        public const int MasterSpecBaseDocumentIdMax = 10;
        public const int MasterSpecDocumentIdMin = 1;
        /// <summary>
        /// A valid name has at least two characters. It starts and ends with a letter or digit and
        /// may contain spaces or hyphens in between. For example "A-1" and "My Lib" match, while
        /// "A", "-AB" and "AB " do not.
        /// </summary>
        public const string NamePattern = @"^[a-zA-Z0-9]([a-zA-Z0-9]| |\-)*[a-zA-Z0-9]$";
        public const int UfgsBaseDocumentIdMax = 899;
        public const int UfgsBaseDocumentIdMin = 800;
        public const int BpmBaseDocumentId = 500;
        /// <summary>
        /// The pattern is anchored only at the start, so any text after the revision is ignored.
        /// The revision is optional and may be written "R1", "r 1", "(R1)" or "( R12 )". For
        /// example "Q3 2011 (R2) draft" matches with quarter "Q3", year "2011" and revision "(R2)".
        /// </summary>
        public const string VersionPattern = @"^(?<quarter>Q\d) *(?<year>\d\d\d\d) *(?<revision>\(? *[Rr] *\d+\)?)?";

        private string dbName;
        private DivisionCollection divisions;
        private MasterFormat format;
        private int id;
        private MasterKeynoteSet keynotes;
        private string name;
        private int rank;
        private string schema;
        private SectionCollection sections;
        private StyleSheet styleSheet;
        private string version;

        public BaseDocument()
            : this(-1)
        {
        }

        public BaseDocument(int dt)
            : this(dt, string.Empty, string.Empty, MasterFormat.Unknown)
        {
        }

        private ProjectFileCollection baseDocumentFiles = new ProjectFileCollection();

        /// <summary>
        /// Empty strings, MasterFormat.Unknown and a rank of -1 act as "not loaded" markers. The
        /// Get* methods see them and load the real values from the database on first use.
        /// </summary>
        public BaseDocument(int docId, string docName, string db, MasterFormat mf)
        {
            id = docId;
            name = docName;
            dbName = db;
            format = mf;
            sections = new SectionCollection();
            version = string.Empty;
            schema = string.Empty;
            rank = -1;
        }

        /// <summary>
        /// Gets/Sets the Name of the Master Specification's Database
        /// </summary>
        public virtual string DatabaseName
        {
            get { return dbName; }
            set { dbName = value; }
        }

        [Browsable(false)]
        public DivisionCollection Divisions
        {
            get { return divisions; }
            set { divisions = value; }
        }

        /// <summary>
        /// Gets/Sets the Master Specification's Format Version
        /// </summary>
        [Description("The MasterFormat version that this master uses.")]
        public virtual MasterFormat Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Gets/Sets the Master Specification's Unique Identifier
        /// </summary>
        public virtual int Id
        {
            get { return id; }
            set { id = value; }
        }

        public bool IsMasterSpec
        {
            get { return IsMasterSpecBaseDocumentId(Id); }
        }

        /// <summary>
        /// Gets/Sets the Master Specification's Name
        /// </summary>
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets/Sets the Master Specification's Custom Tag Definitions
        /// </summary>
        [Browsable(false)]
        public virtual ProjectLevelTagDefinitionCollection ProjectLevelTagDefinitions { get; set; }

        /// <summary>
        /// Gets/Sets the Master Specification's Sorting Rank
        /// </summary>
        [Description("The display order (rank) for this master. The lower the number, the higher the master appears in any master lists (e.g., when opening a master in e-SPECS Designer, or choosing a base document in e-SPECS.)")]
        [DisplayName("Display Rank")]
        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        /// <summary>
        /// Gets/Sets the Schema Verion
        /// </summary>
        [Browsable(false)]
        public virtual string SchemaVersion
        {
            get { return schema; }
            set { schema = value; }
        }

        /// <summary>
        /// Gets/Sets the Master Specification's Section List
        /// </summary>
        [Browsable(false)]
        public virtual SectionCollection Sections
        {
            get { return sections; }
            set { sections = value; }
        }

        /// <summary>
        /// Gets/Sets the StyleSheet
        /// </summary>
        [Browsable(false)]
        public virtual StyleSheet StyleSheet
        {
            get { return styleSheet; }
            set { styleSheet = value; }
        }

        public BaseDocumentType Type
        {
            get { return GetBaseDocumentTypeFromId(Id); }
        }

        /// <summary>
        /// Gets/Sets the Master Specification's Major Version
        /// </summary>
        public virtual string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Compares the Versions of 2 Base Documents: The returned value will be less than zero, equal to zero, or
        /// greater than zero depending on whether Document 1 is earlier than Document 2, Document 1 is the same 
        /// Version as Document 2 or Document 1 is later than Document 2.
        /// 
        /// Format of a Base Document Version is: Q# YYYY (R#)
        /// Q# is the Quarter; YYYY is the Year; R# is the Revision
        /// 
        /// Samples: Q1 2005   Q1 2005 R1   Q1 2005 (R1)   Q1 2005 R12   Q1 2005 (R12)
        /// </summary>
        /// <param name="version1">Version of Base Document #1</param>
        /// <param name="version2">Version of Base Document #2</param>
        /// <returns>a number that is less than zero, equal to zero, or greater than zero depending on whether
        /// Document 1 is earlier than Document 2, Document 1 is the same Version as Document 2 or Document 1
        /// is later than Document 2
        /// </returns>
        public static int CompareVersions(string version1, string version2)
        {
            // If either string does not fit the quarter/year form, both are compared by the
            // section version rules instead.
            Match m1 = Regex.Match(version1, VersionPattern);
            Match m2 = Regex.Match(version2, VersionPattern);

            if (!m1.Success || !m2.Success)
            {
                return Section.CompareVersions(version1, version2);
            }

            // Compare the Years
            string year1 = m1.Groups["year"].Value;
            string year2 = m2.Groups["year"].Value;

            // Years always have exactly four digits, so comparing them as text gives the same
            // order as comparing them as numbers.
            int result = string.Compare(year1, year2, true);

            if (result != 0)
            {
                return result;
            }

            // Compare the Quarters
            string qtr1 = m1.Groups["quarter"].Value;
            string qtr2 = m2.Groups["quarter"].Value;

            // Quarters are "Q" plus one digit, so comparing them as text orders Q1 through Q4.
            result = string.Compare(qtr1, qtr2, true);

            if (result != 0)
            {
                return result;
            }

            // Compare the Revisions
            string rev1 = m1.Groups["revision"].Value;
            string rev2 = m2.Groups["revision"].Value;

            // An empty revision sorts before any revision, so "Q1 2005" comes before "Q1 2005 R1".
            // Revisions are compared by their number, so the brackets and spacing are ignored.
            long r1 = rev1.Length == 0 ? -1 : long.Parse(Regex.Match(rev1, @"\d+").Value);
            long r2 = rev2.Length == 0 ? -1 : long.Parse(Regex.Match(rev2, @"\d+").Value);
            return r1.CompareTo(r2);
        }

        /// <summary>
        /// Determines the validity of the supplied name as a Base Document Name.
        /// </summary>
        /// <param name="name">
        /// The <see cref="String"/> to test the validity of.
        /// </param>
        /// <returns>
        /// <strong>True</strong> if the supplied name is a valid Base Document
        /// Name; otherwise <strong>false</strong>.
        /// </returns>
        public static bool IsValidBaseDocumentName(string name)
        {
            // A null name makes Regex.IsMatch throw ArgumentNullException rather than return
            // false.
            return Regex.IsMatch(name, NamePattern);
        }

        /// <summary>
        /// Adds a New Base Section to this Base Document
        /// </summary>
        /// <param name="section">the Base Section Object Containing all of the Base Section info that needs to be
        /// created</param>
        public virtual void AddSection(BaseDocumentSection section)
        {
            // The duplicate check includes unlicensed sections, so an id is rejected even when
            // this document does not show it.
            if (GetSections(true).ContainsSection(section.Id))
            {
                throw new ArgumentException(
                    string.Format("AddSection() error: The section Id {0} already exists in base document {1}.",
                    section.Id, GetName()));
            }

            // The section must point at this document before any store call, because the steps
            // below write the section data for this document. The info row is added first, and the
            // content, library flags, tags and keynotes are stored after it.
            section.SetBaseDocument(this);
            BaseDocumentDalc.AddSectionInfo(GetDbName(), section);
            section.StoreContent();
            section.StoreMaterSpecContentLibraryFlags();
            section.StoreTags();
            section.StoreKeynotes();
        }

        /// <summary>
        /// Deletes the Base Section with the given Id
        /// </summary>
        /// <param name="sectionId">the id of the base section to be deleted</param>
        /// <returns>true if the section was found and deleted, else false</returns>
        public virtual bool DeleteSection(long sectionId)
        {
            // Existence is checked in the database, including unlicensed sections. The cached
            // collection is changed only when the section is actually deleted.
            if (GetSections(true).ContainsSection(sectionId))
            {
                BaseDocumentDalc.DeleteSection(GetDbName(), sectionId);
                if (sections != null)
                    sections.Remove(sectionId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the Name of the Master Specification's Database
        /// </summary>
        /// <returns>a string containing the Master Specification's Database Name</returns>
        public virtual string GetDbName()
        {
            // If the database name is empty, Refresh loads the name, database, format and rank
            // together. Any unsaved Name, Format or Rank set on this object is overwritten by that
            // load.
            if (dbName == string.Empty)
                Refresh();
            return dbName;
        }

        /// <summary>
        /// Gets the Division With the given Code.
        /// </summary>
        /// <returns>A <see cref="Division"/> object containing the desired Division information</returns>
        public virtual BaseDocumentDivision GetDivision(int divId)
        {
            if (divisions == null)
            {
                RefreshDivisions();
            }
            Division division = null;
            // An id missing from the loaded divisions throws DivisionNotFoundException, never
            // returns null.
            if (!divisions.TryGetDivision(divId, out division))
                throw new DivisionNotFoundException(divId, Id);
            // The cast assumes every division that BaseDocumentDalc.GetDivisions loads is a
            // BaseDocumentDivision.
            return (BaseDocumentDivision)division;
        }

        /// <summary>
        /// Gets the Division Collection in this Master Spec
        /// </summary>
        /// <returns>a DivisionCollection containing all of the Divisions in this Master Spec</returns>
        public virtual DivisionCollection GetDivisions()
        {
            if (divisions == null)
            {
                RefreshDivisions();
            }
            return divisions;
        }

        /// <summary>
        /// Gets the Master Specification's MasterFormat Version
        /// </summary>
        /// <returns>a MasterFormat value containing the Master Specification's MasterFormat Version</returns>
        public virtual MasterFormat GetFormat()
        {
            // Loading uses the same Refresh as GetDbName, so it also overwrites the name, database
            // and rank fields.
            if (format == MasterFormat.Unknown)
                Refresh();
            return format;
        }

        public virtual MasterKeynoteSet GetKeynotes()
        {
            if (keynotes == null)
            {
                // Created once and kept until ClearKeynotes drops it.
                keynotes = new MasterKeynoteSet(this);
            }
            return keynotes;
        }

        public virtual MasterSpecLicenseGroup GetLicenseGroup()
        {
            return GetLicensingGroupFromDatabaseName(GetDbName());
        }

        /// <summary>
        /// Gets the Master Specification's Name
        /// </summary>
        /// <returns>a string containing the Master Specification's Name</returns>
        public virtual string GetName()
        {
            if (name == string.Empty)
                Refresh();
            return name;
        }

        /// <summary>
        /// Gets a Collection of Project Level Tag Definitions and populates the internal ProjectLevelTagDefinitions property
        /// if needed.
        /// </summary>
        public ProjectLevelTagDefinitionCollection GetProjectLevelTagDefinitions()
        {
            if (ProjectLevelTagDefinitions == null)
            {
                ProjectLevelTagDefinitions = BaseDocumentDalc.GetProjectLevelTagDefinitions(GetDbName());
            }
            return ProjectLevelTagDefinitions;
        }

        /// <summary>
        /// Gets the Master Specification's Rank
        /// </summary>
        /// <returns>an int containing the Master Specification's Rank</returns>
        public virtual int GetRank()
        {
            // -1 is the "not loaded" marker, so a stored rank of -1 makes every call go back to
            // the database.
            if (rank == -1)
                Refresh();
            return rank;
        }

        /// <summary>
        /// Gets the Schema Version
        /// </summary>
        public virtual string GetSchema()
        {
            // The schema and the version are loaded together. An empty value in either one
            // triggers a reload of both.
            if (string.IsNullOrEmpty(schema))
                RefreshProperties();
            return schema;
        }

        public virtual BaseDocumentSection GetSection(long secId)
        {
            Section section = null;
            // The constructor always creates the sections collection, so it is not null here
            // unless a caller assigned null to Sections. An unknown id is not looked up in the
            // database: a new section object is created for it and cached.
            if (!sections.TryGetSection(secId, out section))
            {
                section = new BaseDocumentSection(secId, Id);
                sections.Add(section);
            }
            return (BaseDocumentSection)section;
        }

        /// <summary>
        /// Gets the Sections Contained in this Base Document
        /// </summary>
        /// <returns>a Collection of Sections Contained in the Base Document</returns>
        public virtual SectionCollection GetSections(bool includeUnlicensed = false)
        {
            // Each call reads from the database. The result is not stored in the sections field.
            return BaseDocumentDalc.GetSections(this, includeUnlicensed);
        }

        /// <summary>
        /// Gets the sections, leaving out deleted ones when excludeDeleted is true. A section is
        /// deleted by removing its rows (DeleteSection); no row marks a section as deleted, so the
        /// sections read from the database are never deleted ones.
        /// </summary>
        public virtual SectionCollection GetSections(bool excludeDeleted, bool includeUnlicensed = false)
        {
            return GetSections(includeUnlicensed);
        }

        public virtual TreeDataCollection GetSectionTreeData()
        {
            return BaseDocumentDalc.GetSectionTree(this);
        }

        public virtual SectionCollection GetStubSections()
        {
            return BaseDocumentDalc.GetStubSections(this);
        }

        public virtual StyleSheet GetStyleSheet()
        {
            if (styleSheet == null)
            {
                styleSheet = StyleSheetDalc.GetBaseDocumentStyleSheet(GetDbName());
            }
            return styleSheet;
        }

        public virtual TreeDataCollection GetTreeData()
        {
            // The document itself is added after all of its sections, so it is the last item in
            // the list.
            TreeDataCollection children = GetSections().GetTreeData(); // children = all sections
            children.Add(this); // Add 'this' BaseDocument to the end of the list of sections           
            return children; //return all sections AND this BaseDocument!
        }

        /// <summary>
        /// Gets the Master Specification's Major Version
        /// </summary>
        /// <returns>a string containing the Master Specification's Major Version</returns>
        public virtual string GetVersion()
        {
            if (string.IsNullOrEmpty(version))
                RefreshProperties();
            return version;
        }

        public virtual bool IsAccessible()
        {
            return BaseDocumentDalc.CanAccessLibraryDatabase(this);
        }

        public static bool IsCustomBaseDocumentId(int originBaseDocId)
        {
            // Any id of 1000 or above counts as custom, with no upper check other than the int
            // range.
            return originBaseDocId >= CustomLibraryIdMin;
        }

        public static bool IsBpmBaseDocumentId(int originBaseDocId)
        {
            return originBaseDocId == BpmBaseDocumentId;
        }

        public static bool IsMasterSpecBaseDocumentId(int baseDocumentId)
        {
            return (baseDocumentId >= MasterSpecDocumentIdMin && baseDocumentId <= MasterSpecBaseDocumentIdMax);
        }

        /// <summary>
        /// Refreshes the Master Specification's information
        /// </summary>
        public virtual void Refresh()
        {
            // All four values are loaded in one call and overwrite the fields directly.
            BaseDocumentDalc.GetBaseDocInfo(Id, out name, out dbName, out format, out rank);
        }

        public virtual void RefreshDivisions()
        {
            // Clearing the old collection empties it for any caller still holding it. The field is
            // then replaced by a new collection from the database.
            if (divisions == null)
                divisions = new DivisionCollection();
            else
                divisions.Clear();
            divisions = BaseDocumentDalc.GetDivisions(this);
        }

        public virtual void RefreshProperties()
        {
            // The library's "Format" property is stored in the schema field.
            version = LibraryDatabaseDalc.GetLibraryProperty(GetDbName(), "Version");
            schema = LibraryDatabaseDalc.GetLibraryProperty(GetDbName(), "Format");
        }

        public virtual void StoreDivisions()
        {
            BaseDocumentDalc.StoreDivisions(GetDbName(), Divisions);
        }

        /// <summary>
        /// Stores the Master Specification's Name
        /// </summary>
        public void StoreName()
        {
            // The name is written both to the base document list and to the library's own
            // properties, so the two stay in step.
            BaseDocumentDalc.SetBaseDocumentName(Id, Name);
            LibraryDatabaseDalc.SetLibraryProperty(GetDbName(), "Name", Name);
        }

        /// <summary>
        /// Stores the Custom Tag Definitions for this BaseDocument
        /// </summary>
        public void StoreProjectLevelTagDefinitions()
        {
            BaseDocumentDalc.StoreProjectLevelTagDefinitions(GetDbName(), ProjectLevelTagDefinitions);
        }

        /// <summary>
        /// Stores the Master Specification's Rank 
        /// </summary>
        public void StoreRank()
        {
            BaseDocumentDalc.SetBaseDocumentRank(Id, Rank);
        }

        /// <summary>
        /// Stores the Master Specification's StyleSheet ID
        /// </summary>
        public virtual void StoreStyleSheetID()
        {
            // StyleSheet must be set, or the call throws NullReferenceException.
            LibraryDatabaseDalc.SetLibraryProperty(GetDbName(), "StyleSheetID",
                StyleSheet.Id.ToString());
        }

        /// <summary>
        /// Stores the Master Specification's Version 
        /// </summary>
        public virtual void StoreVersion()
        {
            // This writes to the database name, loading it first when it is empty.
            LibraryDatabaseDalc.SetLibraryProperty(GetDbName(), "Version", Version);
        }

        public override string ToString()
        {
            return GetName();
        }

        public virtual int CompareTo(BaseDocument other)
        {
            // The call may trigger Refresh on both documents, and other must not be null.
            return GetName().CompareTo(other.GetName());
        }

        public virtual bool Equals(BaseDocument other)
        {
            return GetName().Equals(other.GetName());
        }

        internal static MasterSpecLicenseGroup GetLicensingGroupFromDatabaseName(string dbName)
        {
            // The checks are substring matches and run in this order. A name containing several of
            // the codes gets the first match: full length, then short form, then outline.
            if (dbName.Contains("MSFL"))
            {
                return MasterSpecLicenseGroup.FullLength;
            }
            if (dbName.Contains("MSSF"))
            {
                return MasterSpecLicenseGroup.ShortForm;
            }
            if (dbName.Contains("MSOT"))
            {
                return MasterSpecLicenseGroup.Outline;
            }
            // It's an Install specific Custom Library - Allow everything through
            return MasterSpecLicenseGroup.None;
        }

        /// <summary>
        /// The ranges do not overlap, so each id maps to at most one type.
        /// </summary>
        private static readonly RangeMap<int, BaseDocumentType> BaseDocumentTypesById = new RangeMap
            <int, BaseDocumentType>
        {
            {new Range<int>(MasterSpecDocumentIdMin, MasterSpecBaseDocumentIdMax), BaseDocumentType.MasterSpec},
            {new Range<int>(BpmBaseDocumentId, BpmBaseDocumentId), BaseDocumentType.Bpm},
            {new Range<int>(UfgsBaseDocumentIdMin, UfgsBaseDocumentIdMax), BaseDocumentType.Ufgs},
            {new Range<int>(CustomLibraryIdMin, CustomLibraryIdMax), BaseDocumentType.Custom},
        };

        internal virtual void ClearKeynotes()
        {
            if (keynotes != null)
            {
                keynotes.Clear();
                // Setting the field to null makes the next GetKeynotes build a fresh set.
                keynotes = null;
            }
        }

        public string GetID()
        {
            return GetName();
        }

        public string GetParentID()
        {
            // An empty parent id makes the document a root node.
            return string.Empty;
        }

        public string GetRequisiteID()
        {
            return string.Empty;
        }

        public RequisiteType GetRequisiteType()
        {
            return RequisiteType.None;
        }

        internal TagValueCollection GetTagValues()
        {
            return BaseDocumentDalc.GetTagValues(this);
        }

        public static BaseDocumentType GetBaseDocumentTypeFromId(int baseDocumentId)
        {
            return BaseDocumentTypesById.Lookup(baseDocumentId);
        }

        /// <summary>
        /// Get a Base Document's Release Date from its Version
        /// </summary>
        /// <param name="version">Quarter and Year Description of a Base Document (e.g., 'Q4 2010)'</param>
        /// <returns>Date of Release for this Base Document: First Day of the First Month of the Quarter</returns>
        public static DateTime? GetDateFromVersion(string version)
        {
            Match m = Regex.Match(version, VersionPattern);
            if (!m.Success)
                return null;

            // A string that does not match returns null instead of throwing.
            int year = int.Parse(m.Groups["year"].Value);
            // The first month of the quarter is quarter × 3 − 2. Q1 gives 1 (January) and Q4 gives
            // 10 (October), so "Q4 2010" becomes 1 October 2010. Q0 or Q5 and above give a month
            // outside 1 to 12, and the DateTime constructor throws ArgumentOutOfRangeException.
            int month = int.Parse(m.Groups["quarter"].Value.Substring(1)) * 3 - 2;
            return new DateTime(year, month, 1);
        }

        public ProjectFileCollection GetMasterFiles()
        {
            return ProjectFileDalc.GetMasterFiles(this);
        }


        public ProjectNoteCollection GetMasterNotes()
        {
            return ProjectNoteDalc.GetMasterNotes(this);
        }

        
    }
}
namespace Belmebex.Especs.Projects
{
    /// <summary>
    /// Base Object for Storing Client Setup Parameters
    /// </summary>
    public class ClientParameters
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Login
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Client Name
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// Client Address
        /// </summary>   
        public string ClientAddress { get; set; }

        /// <summary>
        /// Suite
        /// </summary>   
        public string ClientSuite { get; set; }

        /// <summary>
        /// Client City
        /// </summary>   
        public string ClientCity { get; set; }

        /// <summary>
        /// Client State
        /// </summary>   
        public string ClientState { get; set; }

        /// <summary>
        /// Client Country
        /// </summary> 
        public string ClientCountry { get; set; }

        /// <summary>
        /// Client Zip
        /// </summary>  
        public string ClientZip { get; set; }

        /// <summary>
        /// Client Phone
        /// </summary>
        public string ClientPhone { get; set; }

        /// <summary>
        /// Client Fax
        /// </summary>
        public string ClientFax { get; set; }

        /// <summary>
        /// Client Contact
        /// </summary>
        public string ClientContact { get; set; }

        /// <summary>
        /// Client Email
        /// </summary>
        public string ClientEmail { get; set; }

        /// <summary>
        /// Default Style Guide ID
        /// </summary>
        public int ClientStyleGuideID { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ClientParameters()
        {
            // Ids start at -1 and every string starts empty, so no property is null after
            // construction.
            ID = -1;
            ClientStyleGuideID = -1;
            Login = string.Empty;
            ClientName = string.Empty;
            ClientAddress = string.Empty;
            ClientSuite = string.Empty;
            ClientCity = string.Empty;
            ClientState = string.Empty;
            ClientCountry = string.Empty;
            ClientZip = string.Empty;
            ClientPhone = string.Empty;
            ClientFax = string.Empty;
            ClientContact = string.Empty;
            ClientEmail = string.Empty;
        }
    }
}
