-- ESPECS: the spec server's data database (projects, project groups, sections, style sheets,
-- bindings, assemblies, keynotes, submissions). Loaded by load.sh; procedures in especs_procs.sql.

-- Project groups. ClientLogin is the group's unique name; projects refer to it by name.
CREATE TABLE Clients (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ClientLogin VARCHAR(255) NOT NULL UNIQUE,
	ClientName VARCHAR(255), ClientAddress VARCHAR(255), ClientSuite VARCHAR(255), ClientCity VARCHAR(255),
	ClientState VARCHAR(255), ClientZip VARCHAR(50), ClientCountry VARCHAR(255), ClientPhone VARCHAR(100),
	ClientFax VARCHAR(100), ClientContact VARCHAR(255), ClientEmail VARCHAR(255),
	ClientFont VARCHAR(255), ClientHeader TEXT, ClientFooter TEXT,
	HeaderGraphic INT, FooterGraphic INT, HeaderFontSize INT, FooterFontSize INT,
	StyleGuideID INT, StyleGuideDate DATETIME
);
CREATE TABLE Abbreviations (ClientName VARCHAR(255), Abbreviation VARCHAR(255), Meaning TEXT);
CREATE TABLE IgnoreBin (ClientName VARCHAR(255), Word VARCHAR(255));

CREATE TABLE Projects (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ClientName VARCHAR(255),
	ProjectName VARCHAR(255),
	DocType INT,
	Master VARCHAR(255)
);

-- Deleting a project deletes its dependent rows (ClientDalc.DeleteClient relies on it).
CREATE TABLE ProjectData (
	ProjectID INT NOT NULL PRIMARY KEY,
	ProjectName VARCHAR(255), ClientName VARCHAR(255), DocType INT, ProjectNumber VARCHAR(100),
	ProjectAddress VARCHAR(255), ProjectSuite VARCHAR(255), ProjectCity VARCHAR(255), ProjectState VARCHAR(255),
	ProjectZip VARCHAR(50), ProjectCountry VARCHAR(255), AddendumNumber VARCHAR(100), IssueDate VARCHAR(100),
	IssuedFor VARCHAR(255), ProjectDate VARCHAR(100), ProjectPhone VARCHAR(100), ProjectFax VARCHAR(100),
	ProjectEmail VARCHAR(255), RefProject VARCHAR(255), UseClientBindings TINYINT(1) DEFAULT 0, UnitType INT DEFAULT 0,
	ProjectPath VARCHAR(1024), MarginLeft INT, MarginRight INT, MarginTop INT, MarginBottom INT,
	ProjectHeaders TEXT, ProjectFooters TEXT, HeaderGraphic INT, FooterGraphic INT,
	isBaseTemplate TINYINT(1) DEFAULT 0, HeaderFontSize INT, FooterFontSize INT, StyleGuideID INT,
	StyleGuideDate DATETIME, FormatVersion INT, SecNumFormat INT DEFAULT 0,
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Name/value properties of a project (usp_GetProjectProperty, usp_SetProjectProperty).
CREATE TABLE ProjectProperties (
	ProjectID INT NOT NULL,
	PropertyName VARCHAR(128) NOT NULL,
	PropertyValue TEXT,
	PRIMARY KEY (ProjectID, PropertyName),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Project-level tags of a project; their values are the base document's project-level tag definitions.
CREATE TABLE ProjectLevelTags (
	ProjectID INT NOT NULL,
	Name VARCHAR(255) NOT NULL,
	Selected TINYINT(1) DEFAULT 0,
	PRIMARY KEY (ProjectID, Name),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE ProjectStyleGuides (
	ProjectID INT NOT NULL,
	StyleSheetID INT,
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Sections of a project: one regular row (MarkupFlag 0) and at most one markup row per number.
CREATE TABLE Sections (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	DocType INT,
	Origin INT DEFAULT 0,
	SectionNumber BIGINT NOT NULL,
	SectionName VARCHAR(255),
	MarkupFlag TINYINT(1) DEFAULT 0,
	ArchiveFlag TINYINT(1) DEFAULT 0,
	KeynoteFlag INT DEFAULT 0,
	NextParagraphID VARCHAR(50),
	MajorVersion VARCHAR(50),
	MinorVersion VARCHAR(50),
	FormatVersion INT,
	KEY (ProjectID, SectionNumber),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Section content: SectionData holds the editable content, SectionRTF the published RTF (or the
-- markup content on the markup row).
CREATE TABLE SectionData (
	ProjectID INT NOT NULL,
	DocType INT,
	SectionNumber BIGINT NOT NULL,
	DataLength INT DEFAULT 0,
	SectionData LONGBLOB,
	SectionRTF LONGBLOB,
	MarkupFlag TINYINT(1) DEFAULT 0,
	ArchiveFlag TINYINT(1) DEFAULT 0,
	StyleID INT DEFAULT 0,
	NeedReapplyChecklist TINYINT(1) DEFAULT 0,
	StyleSheetID INT DEFAULT -1,
	PageCount INT DEFAULT 0,
	KEY (ProjectID, SectionNumber),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Edit history; Date is seconds since 1970-01-01 (UTC).
CREATE TABLE SectionEdits (
	ProjectID INT NOT NULL,
	SectionID BIGINT NOT NULL,
	Author VARCHAR(255),
	Date DOUBLE,
	Type VARCHAR(50),
	KEY (ProjectID, SectionID),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Project copy of a section's tags: one row per tag, or per mapping when the tag has mappings.
CREATE TABLE ProjectTags (
	ProjectID INT NOT NULL,
	SectionNumber BIGINT NOT NULL,
	TagID INT NOT NULL,
	TagType INT DEFAULT 0,
	DBTagValue TEXT,
	TagValue TEXT,
	ParentID INT DEFAULT 0,
	TagOrder INT DEFAULT 0,
	TagNote TEXT,
	ParagraphID INT DEFAULT 1,
	OptionSetIndex INT DEFAULT 0,
	OptionItemIndex INT DEFAULT 0,
	Selected TINYINT(1) DEFAULT 0,
	SelectionOrigin INT DEFAULT 0,
	KEY (ProjectID, SectionNumber),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE Checkouts (
	ProjectID INT NOT NULL,
	SectionID BIGINT NOT NULL,
	SectionType INT NOT NULL,
	Author VARCHAR(50),
	CheckoutTime DATETIME,
	PRIMARY KEY (ProjectID, SectionID, SectionType),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Sections called for by bindings (usp_SetCalloffsFromBindings); Date in seconds since 1970.
CREATE TABLE Calloffs (
	ProjectID INT NOT NULL,
	Section BIGINT NOT NULL,
	SectionOrigin INT,
	Date INT,
	PRIMARY KEY (ProjectID, Section),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE SectionAssociations (
	ProjectID INT NOT NULL,
	SectionID VARCHAR(20),
	AssemblyCode VARCHAR(100),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE ProjectFiles (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	Filename TEXT NOT NULL,
	Description TEXT,
	Length INT NOT NULL,
	Data LONGBLOB,
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE FileAssociations (
	ProjectID INT NOT NULL,
	FileID INT,
	AssemblyDescription VARCHAR(255),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE ProjectNotes (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	ParentNoteID INT NOT NULL DEFAULT 0,
	SectionNumber VARCHAR(128),
	Author VARCHAR(128),
	Date INT NOT NULL,
	Summary VARCHAR(512) NOT NULL,
	MessageBody VARCHAR(512),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE ProjectManuals (
	ProjectID INT NOT NULL,
	ManualFile LONGBLOB,
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE MarkupArchive (
	MarkupSection INT NOT NULL,
	MarkupProject INT NOT NULL,
	MarkupDate DATETIME,
	MarkupArchiver VARCHAR(255),
	MarkupData LONGBLOB,
	FOREIGN KEY (MarkupProject) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Header and footer by project id (or project-group id).
CREATE TABLE HeadersAndFooters (
	id INT NOT NULL PRIMARY KEY,
	header LONGBLOB NOT NULL,
	footer LONGBLOB NOT NULL,
	fromTop INT DEFAULT 0,
	fromBottom INT DEFAULT 0,
	showOnTOC TINYINT(1) DEFAULT 0
);

-- Merge fields: FieldType 0 client, 1 project, 2 division, 3 section, 4 custom.
CREATE TABLE MergeFields (
	ID INT AUTO_INCREMENT PRIMARY KEY,
	FieldName VARCHAR(255) NOT NULL,
	FieldType INT,
	Color VARCHAR(50)
);
CREATE TABLE MergeFieldValues (
	ID INT AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	MergeFieldID INT,
	Value TEXT,
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);
CREATE TABLE ProjectMergeFieldValues (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	SectionID BIGINT,
	MergeFieldID INT,
	Value VARCHAR(1024),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

CREATE TABLE Countries (
	Code VARCHAR(10) NOT NULL PRIMARY KEY,
	Name VARCHAR(255)
);
CREATE TABLE States (
	CountryCode VARCHAR(10) NOT NULL,
	Code VARCHAR(10),
	Name VARCHAR(255),
	FOREIGN KEY (CountryCode) REFERENCES Countries(Code) ON DELETE CASCADE
);

-- Bindings from assembly or parameter values to master sections and tags, per DocType and project group.
CREATE TABLE BindingData (
	DocType INT NOT NULL,
	ClientName VARCHAR(255),
	BindingValue VARCHAR(255),
	SectionNumber BIGINT,
	SectionOrigin INT,
	TagId INT,
	KEY (DocType, ClientName)
);

CREATE TABLE Assemblies (
	Code VARCHAR(100),
	AssemblyDescription VARCHAR(255),
	CodeLevel INT,
	CodeClass VARCHAR(20)
);
-- Inserted positionally: exactly these three columns.
CREATE TABLE AssemblyCategories (
	CategoryId INT NOT NULL PRIMARY KEY,
	CategoryName VARCHAR(255),
	Discipline VARCHAR(255)
);

CREATE TABLE Drawings (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	AssemblySourceID VARCHAR(36) NULL UNIQUE,
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);
CREATE TABLE DrawingAssemblies (
	DrawingID INT NOT NULL,
	Code VARCHAR(255),
	Description VARCHAR(1024),
	TypeName VARCHAR(255),
	FamilyName VARCHAR(255),
	Count INT,
	FOREIGN KEY (DrawingID) REFERENCES Drawings(id) ON DELETE CASCADE
);

-- Custom field definitions, one XML document per field set.
CREATE TABLE CustomFields (
	FieldSetName VARCHAR(255) NOT NULL PRIMARY KEY,
	Version VARCHAR(64),
	Contents LONGTEXT
);

-- Project keynotes (Origin 0 master, 1 project).
CREATE TABLE Keynotes (
	ID CHAR(36) NOT NULL PRIMARY KEY,
	ProjectID INT NOT NULL,
	SectionNumber BIGINT NOT NULL,
	Suffix VARCHAR(50),
	SuffixModifier INT DEFAULT 0,
	Value TEXT,
	TagID INT DEFAULT 0,
	IsSelected TINYINT(1) DEFAULT 0,
	Origin INT DEFAULT 0,
	KEY (ProjectID, SectionNumber),
	FOREIGN KEY (ProjectID) REFERENCES Projects(id) ON DELETE CASCADE
);

-- Style sheets and their parts. Outline.ID is a group number shared by the levels of one outline.
CREATE TABLE Fonts (ID INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), Size INT, Effects INT, Color INT);
CREATE TABLE ParagraphFormat (ID INT AUTO_INCREMENT PRIMARY KEY, Alignment INT, Effects INT, LeadingSpace INT, `Offset` INT, Indent INT, HangingIndent INT);
CREATE TABLE Styles (ID INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), ParagraphID INT, FontID INT);
CREATE TABLE ListStyle (ID INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), NumberStyle INT, DisplayFormat VARCHAR(255), Whitespace INT);
CREATE TABLE Outline (ID INT NOT NULL, OutlineLevel INT NOT NULL, ListStyleID INT, StyleID INT, Name VARCHAR(255), PRIMARY KEY (ID, OutlineLevel));
CREATE TABLE PageFormat (ID INT AUTO_INCREMENT PRIMARY KEY, MarginLeft INT, MarginRight INT, MarginTop INT, MarginBottom INT, Gutter INT, DSP TINYINT(1) DEFAULT 0);
CREATE TABLE StyleSheets (
	ID INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(255) NOT NULL,
	DefaultFontID INT, PageFormatID INT, CoverID INT, TOCID INT, OutlineID INT,
	Modified DATETIME NOT NULL
);
-- The sheet used when a base document names none: a font, a page format (one-inch margins, in
-- twips) and an outline with no levels (OutlineID 0, a group number that no created outline takes).
INSERT INTO Fonts (ID, Name, Size, Effects, Color) VALUES (1, 'Times New Roman', 10, 0, 0);
INSERT INTO PageFormat (ID, MarginLeft, MarginRight, MarginTop, MarginBottom, Gutter, DSP) VALUES (1, 1440, 1440, 1440, 1440, 0, 0);
INSERT INTO StyleSheets (ID, Name, DefaultFontID, PageFormatID, CoverID, TOCID, OutlineID, Modified)
	VALUES (1, 'Default Style Guide', 1, 1, 1, 1, 0, NOW());

-- Submissions (VersionControl).
CREATE TABLE Submission (
	id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(255), Date DATETIME, Author VARCHAR(255),
	IncludeSubgroups TINYINT(1) DEFAULT 0, IncludeSectionPrefix TINYINT(1) DEFAULT 0, IncludeDate TINYINT(1) DEFAULT 0,
	IncludeAuthor TINYINT(1) DEFAULT 0, IncludePageCount TINYINT(1) DEFAULT 0, IncludeVolumes TINYINT(1) DEFAULT 0,
	IncludeLegend TINYINT(1) DEFAULT 0, IncludeHistory TINYINT(1) DEFAULT 0
);
CREATE TABLE ProjectSubmissions (
	ProjectID INT NOT NULL,
	SubmissionID INT NOT NULL,
	PRIMARY KEY (ProjectID, SubmissionID)
);
CREATE TABLE SubmissionVolume (id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255));
CREATE TABLE SubmissionSubgroup (id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255));
CREATE TABLE SubmissionDivision (id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255), Number INT);
CREATE TABLE SubmissionEntry (
	id INT AUTO_INCREMENT PRIMARY KEY,
	Name VARCHAR(255), Type INT, Date DATETIME NULL, Author VARCHAR(255), PageCount VARCHAR(50),
	FileType VARCHAR(50), Data LONGBLOB
);
CREATE TABLE SubmissionItems (
	id INT AUTO_INCREMENT PRIMARY KEY,
	SubmissionID INT, SubmissionVolumeID INT, SubmissionSubgroupID INT, SubmissionDivisionID INT,
	SubmissionEntryID INT, EntryOrder INT
);
CREATE TABLE SubmissionCovers (SubmissionID INT, VolumeID INT, CoverRTF LONGBLOB);
CREATE TABLE SubmissionLegends (SubmissionID INT, LegendRTF LONGBLOB NOT NULL);
CREATE TABLE SubmissionEntryLabels (Label VARCHAR(255));
CREATE TABLE SubmissionTOCStyles (
	id INT AUTO_INCREMENT PRIMARY KEY,
	SubmissionID INT, Name VARCHAR(100), FontName VARCHAR(255), FontSize INT, FontBold INT, FontItallic INT,
	FontUnderline INT, FontColor VARCHAR(50), Justification INT, SpacingBefore INT, SpacingAfter INT, Indent INT, FontStyle INT
);
CREATE TABLE SubmissionStyleTabs (
	id INT AUTO_INCREMENT PRIMARY KEY, SubmissionID INT, SubmissionStyleID INT,
	Tab1 INT, Tab2 INT, Tab3 INT, Tab4 INT, Tab5 INT, Tab6 INT, Tab7 INT, Tab8 INT, Tab9 INT, Tab10 INT
);
CREATE TABLE SubmissionStyleTabTypes (
	id INT AUTO_INCREMENT PRIMARY KEY, SubmissionID INT, SubmissionStyleID INT,
	TabType1 INT, TabType2 INT, TabType3 INT, TabType4 INT, TabType5 INT, TabType6 INT, TabType7 INT, TabType8 INT, TabType9 INT, TabType10 INT
);
CREATE TABLE SubmissionTabAlignments (
	id INT AUTO_INCREMENT PRIMARY KEY, SubmissionID INT, SubmissionStyleID INT,
	TabAlign1 INT, TabAlign2 INT, TabAlign3 INT, TabAlign4 INT, TabAlign5 INT, TabAlign6 INT, TabAlign7 INT, TabAlign8 INT, TabAlign9 INT, TabAlign10 INT
);

-- Views.
-- One row per submission item; an item whose entry (or volume, subgroup, division) row was deleted drops
-- out, since removing an entry or rewriting a level deletes entry rows and leaves their items.
CREATE VIEW View_ProjectSubmissions AS
	SELECT i.SubmissionID AS id, i.SubmissionVolumeID AS VolumeID, v.Name AS VolumeName,
		i.SubmissionSubgroupID AS SubgroupID, g.Name AS SubgroupName,
		i.SubmissionDivisionID AS DivisionID, d.Name AS DivisionName, d.Number AS DivisionNumber,
		i.SubmissionEntryID AS EntryID, e.Name AS EntryName, e.Type AS EntryType, e.Date AS EntryDate,
		e.Author AS EntryAuthor, e.PageCount, i.EntryOrder, e.FileType
	FROM SubmissionItems i
	JOIN SubmissionVolume v ON v.id = i.SubmissionVolumeID
	JOIN SubmissionSubgroup g ON g.id = i.SubmissionSubgroupID
	JOIN SubmissionDivision d ON d.id = i.SubmissionDivisionID
	JOIN SubmissionEntry e ON e.id = i.SubmissionEntryID;

CREATE VIEW View_ProjectPublishedSections AS
	SELECT ProjectID, SectionNumber, SectionRTF FROM SectionData WHERE MarkupFlag = 0;

CREATE VIEW View_ProjectSectionAssociations AS
	SELECT a.ProjectID, a.AssemblyCode, s.SectionName
	FROM SectionAssociations a JOIN Sections s ON s.ProjectID = a.ProjectID AND s.SectionNumber = a.SectionID AND s.MarkupFlag = 0;

-- Custom merge-field values per section and per project.
CREATE VIEW View_ProjectMergeFields AS
	SELECT v.ProjectID, f.FieldName, f.FieldType, v.Value
	FROM ProjectMergeFieldValues v JOIN MergeFields f ON f.ID = v.MergeFieldID;

CREATE VIEW View_MergeFieldValues AS
	SELECT v.ProjectID, f.FieldName, f.FieldType, v.Value
	FROM MergeFieldValues v JOIN MergeFields f ON f.ID = v.MergeFieldID;

CREATE VIEW View_ProjectAssemblies AS
	SELECT d.ProjectID, a.Code, a.Description
	FROM Drawings d JOIN DrawingAssemblies a ON a.DrawingID = d.id;

-- Assembly descriptions of a project that have bindings in the binding set the project uses.
CREATE VIEW View_ProjectAssemblyBoundTags AS
	SELECT DISTINCT b.BindingValue, d.ProjectID, b.DocType AS BindingDocType, b.ClientName AS BindingClientName
	FROM Drawings d
	JOIN DrawingAssemblies a ON a.DrawingID = d.id
	JOIN BindingData b ON b.BindingValue = a.Description AND b.SectionNumber > 0 AND b.TagId > 0;
