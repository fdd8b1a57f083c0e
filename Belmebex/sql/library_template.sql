-- Template of a base-document (library) database: one such database per base document, named by
-- ESPECS_SYSTEM.DocTypes.DB_Name. usp_CreateDocumentMaster copies these tables, the view and the
-- procedures into each new library database. Section numbers are bigints everywhere.

-- One row per master section. critical: 0 unlicensed, 1 licensed, 2 trial, 3 custom.
CREATE TABLE BaseDocs (
	DivID INT,
	SectionNumber BIGINT NOT NULL PRIMARY KEY,
	SectionTitle VARCHAR(255),
	critical INT DEFAULT 0,
	NextTagID INT DEFAULT 5,
	MajorVersion VARCHAR(50) DEFAULT '',
	MinorVersion VARCHAR(50) DEFAULT '',
	StyleID INT DEFAULT 0,
	Origin INT DEFAULT 0,
	FormatVersion INT DEFAULT 0
);

CREATE TABLE Divisions (
	DivID INT NOT NULL PRIMARY KEY,
	DivisionTitle VARCHAR(255)
);

-- Section content (ASCII RTF), at most one row per section.
CREATE TABLE DocData (
	SectionNumber BIGINT NOT NULL PRIMARY KEY,
	ValueLength INT,
	SectionValue LONGBLOB
);

-- MasterSpec content-library flags of a section, one row per flag.
CREATE TABLE DocLibs (
	SectionNumber BIGINT NOT NULL,
	ActiveLib INT NOT NULL,
	KEY (SectionNumber)
);

-- Section tags. The column order is the bulk-copy contract (SqlBulkCopy maps by ordinal).
CREATE TABLE DocTagData (
	id INT AUTO_INCREMENT PRIMARY KEY,
	TagType INT DEFAULT 0,
	TagID INT NOT NULL,
	ParentID INT DEFAULT 0,
	SectionNumber BIGINT NOT NULL,
	ParID INT DEFAULT 1,
	DBTagValue TEXT,
	TagValue TEXT,
	TagNote TEXT,
	TagOrder INT DEFAULT 0,
	OptionSet INT DEFAULT 0,
	OptionItem INT DEFAULT 0,
	KEY (SectionNumber, TagID)
);

CREATE VIEW View_DocTags AS
	SELECT TagID, TagType, ParentID, TagOrder, TagNote, DBTagValue, TagValue, ParID AS ParagraphID,
		OptionSet AS OptionSetIndex, OptionItem AS OptionItemIndex, SectionNumber
	FROM DocTagData;

-- Master keynotes.
CREATE TABLE Keynotes (
	ID CHAR(36) NOT NULL PRIMARY KEY,
	SectionNumber BIGINT NOT NULL,
	Suffix VARCHAR(50),
	SuffixModifier INT DEFAULT 0,
	Value TEXT,
	TagID INT DEFAULT 0,
	IsSelected TINYINT(1) DEFAULT 0,
	KEY (SectionNumber)
);

-- Name/value properties of the library: Name, Version, Format, Schema, StyleSheetID.
CREATE TABLE Properties (
	Name VARCHAR(128) NOT NULL PRIMARY KEY,
	Value VARCHAR(1024)
);

-- Project-level tag definitions: one row per tag name and value.
CREATE TABLE ProjectLevelTags (
	Name VARCHAR(255) NOT NULL,
	TagValue VARCHAR(255) NOT NULL,
	PRIMARY KEY (Name, TagValue)
);

-- Master files and notes (the code would create them on first use when missing).
CREATE TABLE MasterFiles (
	id INT AUTO_INCREMENT PRIMARY KEY,
	Filename TEXT NOT NULL,
	Description TEXT,
	Length INT NOT NULL,
	Data LONGBLOB
);
CREATE TABLE MasterNotes (
	id INT AUTO_INCREMENT PRIMARY KEY,
	ParentNoteID INT NOT NULL,
	SectionNumber VARCHAR(128) NOT NULL,
	Author VARCHAR(128),
	Date INT NOT NULL,
	Description TEXT,
	Summary VARCHAR(512) NOT NULL,
	MessageBody VARCHAR(512)
);

DELIMITER $$

CREATE PROCEDURE usp_SetMasterProperty(Name VARCHAR(128), Value VARCHAR(1024))
BEGIN
	INSERT INTO Properties (Name, Value) VALUES (Name, Value) ON DUPLICATE KEY UPDATE Value = VALUES(Value);
END$$

CREATE PROCEDURE usp_GetProjectLevelTags()
BEGIN
	SELECT Name, TagValue FROM ProjectLevelTags ORDER BY Name, TagValue;
END$$

CREATE PROCEDURE usp_DeleteProjectLevelTags()
BEGIN
	DELETE FROM ProjectLevelTags;
END$$

CREATE PROCEDURE usp_AddProjectLevelTagAssociation(Name VARCHAR(255), TagValue VARCHAR(255))
BEGIN
	INSERT IGNORE INTO ProjectLevelTags (Name, TagValue) VALUES (Name, TagValue);
END$$

-- Each tag value with the number of sections and of tags that use it, and whether a project-level
-- tag carries it.
CREATE PROCEDURE usp_GetTagValues()
BEGIN
	SELECT t.TagValue, COUNT(DISTINCT t.SectionNumber) AS Sections, COUNT(DISTINCT t.SectionNumber, t.TagID) AS Tags,
		EXISTS (SELECT 1 FROM ProjectLevelTags p WHERE p.TagValue = t.TagValue) AS IsProjectLevelTag
	FROM DocTagData t WHERE t.TagValue <> '' GROUP BY t.TagValue ORDER BY t.TagValue;
END$$

-- Copies a master section into a project of ESPECS: its Sections row (its content stays in the
-- master until the project saves it), its tags as unselected project tags, an edit-history entry,
-- and a content checkout for the author when one is given. Only a licensed, trial or custom
-- section (critical > 0) may go into a project, as only those are offered to choose from.
CREATE PROCEDURE usp_AddSectionToProject(ProjectID INT, SectionNumber BIGINT, BaseDocumentID INT, AuthorName VARCHAR(255))
BEGIN
	DECLARE docType INT;
	IF NOT EXISTS (SELECT 1 FROM BaseDocs b WHERE b.SectionNumber = SectionNumber) THEN
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The section does not exist in the base document.';
	END IF;
	IF NOT EXISTS (SELECT 1 FROM BaseDocs b WHERE b.SectionNumber = SectionNumber AND b.critical > 0) THEN
		SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'The section is not licensed.';
	END IF;
	SELECT p.DocType INTO docType FROM ESPECS.Projects p WHERE p.id = ProjectID;
	DELETE FROM ESPECS.Sections WHERE Sections.ProjectID = ProjectID AND Sections.SectionNumber = SectionNumber AND MarkupFlag = 0;
	DELETE FROM ESPECS.ProjectTags WHERE ProjectTags.ProjectID = ProjectID AND ProjectTags.SectionNumber = SectionNumber;
	INSERT INTO ESPECS.Sections (ProjectID, DocType, Origin, SectionNumber, SectionName, MarkupFlag, ArchiveFlag, KeynoteFlag, MajorVersion, MinorVersion, FormatVersion)
		SELECT ProjectID, docType, BaseDocumentID, b.SectionNumber, b.SectionTitle, 0, 0, 0, b.MajorVersion, b.MinorVersion, b.FormatVersion
		FROM BaseDocs b WHERE b.SectionNumber = SectionNumber;
	INSERT INTO ESPECS.ProjectTags (ProjectID, SectionNumber, TagID, TagType, DBTagValue, TagValue, ParentID, TagOrder, TagNote, ParagraphID, OptionSetIndex, OptionItemIndex, Selected, SelectionOrigin)
		SELECT ProjectID, t.SectionNumber, t.TagID, t.TagType, t.DBTagValue, t.TagValue, t.ParentID, t.TagOrder, t.TagNote, t.ParID, t.OptionSet, t.OptionItem, 0, 0
		FROM DocTagData t WHERE t.SectionNumber = SectionNumber;
	-- A section the project's bindings call off (Calloffs) comes in by bindings, not by hand: it gets no
	-- manual-insert edit, so its origin reads as Bindings and its date is the calloff's.
	IF NOT EXISTS (SELECT 1 FROM ESPECS.Calloffs c WHERE c.ProjectID = ProjectID AND c.Section = SectionNumber AND c.SectionOrigin = BaseDocumentID) THEN
		DELETE FROM ESPECS.SectionEdits WHERE SectionEdits.ProjectID = ProjectID AND SectionID = SectionNumber AND Type = 'MANUAL INSERT';
		INSERT INTO ESPECS.SectionEdits (ProjectID, SectionID, Author, Date, Type) VALUES (ProjectID, SectionNumber, AuthorName, UNIX_TIMESTAMP(UTC_TIMESTAMP()), 'MANUAL INSERT');
	END IF;
	IF AuthorName <> '' THEN
		REPLACE INTO ESPECS.Checkouts (ProjectID, SectionID, SectionType, Author, CheckoutTime) VALUES (ProjectID, SectionNumber, 1, AuthorName, NOW());
	END IF;
END$$

CREATE PROCEDURE usp_GetKeynotesBySection(SectionNumber BIGINT)
BEGIN
	SELECT k.ID, k.Suffix, k.SuffixModifier, k.Value, k.IsSelected, k.TagID FROM Keynotes k WHERE k.SectionNumber = SectionNumber ORDER BY k.Suffix, k.SuffixModifier;
END$$

CREATE PROCEDURE usp_GetSectionsWithSelectedKeynotes()
BEGIN
	SELECT DISTINCT SectionNumber FROM Keynotes WHERE IsSelected <> 0 ORDER BY SectionNumber;
END$$

CREATE PROCEDURE usp_InsertKeynote(ID CHAR(36), SectionNumber BIGINT, Suffix VARCHAR(50), SuffixModifier INT, KeynoteValue TEXT, TagID INT, IsSelected TINYINT(1))
BEGIN
	INSERT INTO Keynotes (ID, SectionNumber, Suffix, SuffixModifier, Value, TagID, IsSelected) VALUES (ID, SectionNumber, Suffix, SuffixModifier, KeynoteValue, TagID, IsSelected);
END$$

CREATE PROCEDURE usp_UpdateKeynote(ID CHAR(36), NewSuffix VARCHAR(50), NewSuffixModifier INT, NewKeynoteValue TEXT, NewTagID INT, NewIsSelected TINYINT(1))
BEGIN
	UPDATE Keynotes SET Suffix = NewSuffix, SuffixModifier = NewSuffixModifier, Value = NewKeynoteValue, TagID = NewTagID, IsSelected = NewIsSelected WHERE Keynotes.ID = ID;
END$$

CREATE PROCEDURE usp_DeleteKeynote(ID CHAR(36))
BEGIN
	DELETE FROM Keynotes WHERE Keynotes.ID = ID;
END$$

CREATE PROCEDURE usp_DeleteKeynotes(SectionNumber BIGINT)
BEGIN
	DELETE FROM Keynotes WHERE Keynotes.SectionNumber = SectionNumber;
END$$

DELIMITER ;
