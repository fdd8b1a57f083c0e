-- ESPECS stored procedures. Parameters keep the T-SQL names without '@'. A procedure whose caller
-- reads a T-SQL return value declares OUT RETURN_VALUE INT as its last parameter. Library
-- databases are reached by their name in ESPECS_SYSTEM.DocTypes.DB_Name, through dynamic SQL.

DELIMITER $$

-- The quoted name of a base document's database, NULL when the DocType is unknown.
CREATE FUNCTION LibraryDb(docType INT) RETURNS VARCHAR(300) READS SQL DATA
BEGIN
	RETURN (SELECT CONCAT('`', REPLACE(DB_Name, '`', '``'), '`') FROM ESPECS_SYSTEM.DocTypes d WHERE d.DocType = docType);
END$$

-- Creates a base-document database from the library template: its tables, view and procedures,
-- its properties and default divisions, and registers it in ESPECS_SYSTEM.DocTypes. The server
-- keeps its own data folder, so RootFolder is not used.
CREATE PROCEDURE usp_CreateDocumentMaster(RootFolder VARCHAR(1024), DisplayName VARCHAR(255), DatabaseName VARCHAR(128),
	FormatID INT, Version VARCHAR(255), `Schema` VARCHAR(255), ID INT)
BEGIN
	DECLARE q VARCHAR(300) DEFAULT CONCAT('`', REPLACE(DatabaseName, '`', '``'), '`');
	EXECUTE IMMEDIATE CONCAT('CREATE DATABASE ', q, ' CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci');
	FOR t IN (SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = 'especs_library_template' AND TABLE_TYPE = 'BASE TABLE') DO
		EXECUTE IMMEDIATE CONCAT('CREATE TABLE ', q, '.`', t.TABLE_NAME, '` LIKE especs_library_template.`', t.TABLE_NAME, '`');
	END FOR;
	FOR v IN (SELECT TABLE_NAME, VIEW_DEFINITION FROM information_schema.VIEWS WHERE TABLE_SCHEMA = 'especs_library_template') DO
		EXECUTE IMMEDIATE CONCAT('CREATE VIEW ', q, '.`', v.TABLE_NAME, '` AS ', REPLACE(v.VIEW_DEFINITION, '`especs_library_template`.', CONCAT(q, '.')));
	END FOR;
	-- CREATE PROCEDURE cannot be run as dynamic SQL, so the template's routines are copied in the catalogue.
	FOR p IN (SELECT * FROM mysql.proc WHERE db = 'especs_library_template') DO
		INSERT INTO mysql.proc VALUES (LOWER(DatabaseName), p.name, p.type, p.specific_name, p.language, p.sql_data_access,
			p.is_deterministic, p.security_type, p.param_list, p.returns, p.body, p.definer, NOW(), NOW(), p.sql_mode, p.comment,
			p.character_set_client, p.collation_connection, p.db_collation, p.body_utf8, p.aggregate);
	END FOR;
	EXECUTE IMMEDIATE CONCAT('INSERT INTO ', q, '.Properties (Name, Value) VALUES (''Name'', ?), (''Version'', ?), (''Format'', ?), (''Schema'', ?)')
		USING DisplayName, Version, `Schema`, `Schema`;
	EXECUTE IMMEDIATE CONCAT('INSERT INTO ', q, '.Divisions (DivID, DivisionTitle) SELECT DivID, DivisionTitle FROM ESPECS_SYSTEM.DefaultDivisions WHERE FormatID = ?')
		USING FormatID;
	INSERT INTO ESPECS_SYSTEM.DocTypes VALUES (ID, DisplayName, NULL, NULL, DatabaseName, NULL, NULL, FormatID, 0);
END$$

-- Project properties ----------------------------------------------------------------------------

CREATE PROCEDURE usp_GetProjectProperty(ProjectID INT, PropertyName VARCHAR(128))
BEGIN
	SELECT p.PropertyValue FROM ProjectProperties p WHERE p.ProjectID = ProjectID AND p.PropertyName = PropertyName;
END$$

CREATE PROCEDURE usp_SetProjectProperty(ProjectID INT, PropertyName VARCHAR(128), PropertyValue TEXT)
BEGIN
	REPLACE INTO ProjectProperties (ProjectID, PropertyName, PropertyValue) VALUES (ProjectID, PropertyName, PropertyValue);
END$$

-- Project-level tags: a project holds the names and their selection; the values are the project's
-- base document's project-level tag definitions.

CREATE PROCEDURE usp_CreateProjectLevelTags(ProjectID INT)
BEGIN
	DECLARE db VARCHAR(300) DEFAULT (SELECT LibraryDb(p.DocType) FROM Projects p WHERE p.id = ProjectID);
	IF db IS NOT NULL THEN
		EXECUTE IMMEDIATE CONCAT('INSERT IGNORE INTO ESPECS.ProjectLevelTags (ProjectID, Name, Selected) SELECT DISTINCT ?, Name, 0 FROM ', db, '.ProjectLevelTags')
			USING ProjectID;
	END IF;
END$$

CREATE PROCEDURE usp_InsertProjectLevelTag(ProjectID INT, Name VARCHAR(255), Selected TINYINT(1))
BEGIN
	REPLACE INTO ProjectLevelTags (ProjectID, Name, Selected) VALUES (ProjectID, Name, Selected);
END$$

CREATE PROCEDURE usp_DeleteProjectLevelTags(ProjectID INT)
BEGIN
	DELETE FROM ProjectLevelTags WHERE ProjectLevelTags.ProjectID = ProjectID;
END$$

CREATE PROCEDURE usp_DoProjectLevelTagsExist(ProjectID INT)
BEGIN
	SELECT EXISTS (SELECT 1 FROM ProjectLevelTags t WHERE t.ProjectID = ProjectID) AS TagsExist;
END$$

CREATE PROCEDURE usp_GetProjectLevelTagsWithTagValues(ProjectID INT)
BEGIN
	DECLARE db VARCHAR(300) DEFAULT (SELECT LibraryDb(p.DocType) FROM Projects p WHERE p.id = ProjectID);
	IF db IS NULL THEN
		SELECT t.Name, t.Selected, NULL AS TagValue FROM ProjectLevelTags t WHERE t.ProjectID = ProjectID ORDER BY t.Name;
	ELSE
		EXECUTE IMMEDIATE CONCAT('SELECT t.Name, t.Selected, v.TagValue FROM ESPECS.ProjectLevelTags t LEFT JOIN ', db,
			'.ProjectLevelTags v ON v.Name = t.Name WHERE t.ProjectID = ? ORDER BY t.Name, v.TagValue') USING ProjectID;
	END IF;
END$$

-- Selects, in every section of the project, the tags whose value belongs to a selected
-- project-level tag, and clears those of an unselected one.
CREATE PROCEDURE usp_ApplyProjectLevelTags(ProjectID INT)
BEGIN
	DECLARE db VARCHAR(300) DEFAULT (SELECT LibraryDb(p.DocType) FROM Projects p WHERE p.id = ProjectID);
	IF db IS NOT NULL THEN
		EXECUTE IMMEDIATE CONCAT('UPDATE ESPECS.ProjectTags t JOIN ESPECS.ProjectLevelTags l ON l.ProjectID = t.ProjectID JOIN ', db,
			'.ProjectLevelTags v ON v.Name = l.Name AND v.TagValue = t.TagValue SET t.Selected = l.Selected, t.SelectionOrigin = IF(l.Selected, 1, 0) WHERE t.ProjectID = ?')
			USING ProjectID;
	END IF;
END$$

-- Copying a project ------------------------------------------------------------------------------

-- Copies a project's rows of one table to another project (all columns but the project id and an
-- identity column; a keynote gets a new id). cond further restricts the rows copied.
CREATE PROCEDURE CopyProjectRows(tbl VARCHAR(64), fromId INT, toId INT, cond VARCHAR(255))
BEGIN
	DECLARE cols TEXT;
	DECLARE vals TEXT;
	SELECT GROUP_CONCAT(CONCAT('`', COLUMN_NAME, '`') ORDER BY ORDINAL_POSITION),
		GROUP_CONCAT(IF(COLUMN_NAME = 'ID' AND DATA_TYPE = 'char', 'UUID()', CONCAT('`', COLUMN_NAME, '`')) ORDER BY ORDINAL_POSITION)
		INTO cols, vals
		FROM information_schema.COLUMNS
		WHERE TABLE_SCHEMA = 'ESPECS' AND TABLE_NAME = tbl AND COLUMN_NAME <> 'ProjectID' AND EXTRA NOT LIKE '%auto_increment%';
	EXECUTE IMMEDIATE CONCAT('INSERT INTO ESPECS.', tbl, ' (ProjectID, ', cols, ') SELECT ?, ', vals, ' FROM ESPECS.', tbl,
		' WHERE ProjectID = ?', IFNULL(CONCAT(' AND ', cond), ''))
		USING toId, fromId;
END$$

CREATE PROCEDURE usp_CopyProject(ProjectId INT, NewProjectName VARCHAR(255), NewProjectNumber VARCHAR(100),
	CopySections TINYINT(1), CopyManual TINYINT(1), CopyMarkup TINYINT(1), CopyNotes TINYINT(1), CopyFiles TINYINT(1))
BEGIN
	DECLARE newId INT;
	DECLARE markup VARCHAR(50) DEFAULT IF(CopyMarkup, NULL, 'MarkupFlag = 0');
	INSERT INTO Projects (ClientName, ProjectName, DocType, Master) SELECT p.ClientName, NewProjectName, p.DocType, p.Master FROM Projects p WHERE p.id = ProjectId;
	SET newId = LAST_INSERT_ID();
	CALL CopyProjectRows('ProjectData', ProjectId, newId, NULL);
	UPDATE ProjectData d SET d.ProjectName = NewProjectName, d.ProjectNumber = NewProjectNumber WHERE d.ProjectID = newId;
	CALL CopyProjectRows('ProjectProperties', ProjectId, newId, 'PropertyName <> ''UniqueId''');
	CALL CopyProjectRows('ProjectStyleGuides', ProjectId, newId, NULL);
	CALL CopyProjectRows('ProjectLevelTags', ProjectId, newId, NULL);
	CALL CopyProjectRows('MergeFieldValues', ProjectId, newId, NULL);
	IF CopySections THEN
		CALL CopyProjectRows('Sections', ProjectId, newId, markup);
		CALL CopyProjectRows('SectionData', ProjectId, newId, markup);
		CALL CopyProjectRows('ProjectTags', ProjectId, newId, NULL);
		CALL CopyProjectRows('Keynotes', ProjectId, newId, NULL);
		CALL CopyProjectRows('SectionEdits', ProjectId, newId, NULL);
		CALL CopyProjectRows('SectionAssociations', ProjectId, newId, NULL);
		CALL CopyProjectRows('ProjectMergeFieldValues', ProjectId, newId, NULL);
	END IF;
	IF CopyManual THEN
		CALL CopyProjectRows('ProjectManuals', ProjectId, newId, NULL);
	END IF;
	IF CopyNotes THEN
		-- Copied in id order, so the n-th new note is the copy of the n-th old one; replies are
		-- then pointed at the copies of their parents.
		CALL CopyProjectRows('ProjectNotes', ProjectId, newId, '1 ORDER BY id');
		UPDATE ProjectNotes n
			JOIN (SELECT o.id AS oldId, c.id AS newId FROM
				(SELECT id, ROW_NUMBER() OVER (ORDER BY id) r FROM ProjectNotes x WHERE x.ProjectID = ProjectId) o JOIN
				(SELECT id, ROW_NUMBER() OVER (ORDER BY id) r FROM ProjectNotes x WHERE x.ProjectID = newId) c ON c.r = o.r) m
			ON m.oldId = n.ParentNoteID
			SET n.ParentNoteID = m.newId WHERE n.ProjectID = newId;
	END IF;
	IF CopyFiles THEN
		CALL CopyProjectRows('ProjectFiles', ProjectId, newId, '1 ORDER BY id');
		INSERT INTO FileAssociations (ProjectID, FileID, AssemblyDescription)
			SELECT newId, m.newId, a.AssemblyDescription FROM FileAssociations a
			JOIN (SELECT o.id AS oldId, c.id AS newId FROM
				(SELECT id, ROW_NUMBER() OVER (ORDER BY id) r FROM ProjectFiles x WHERE x.ProjectID = ProjectId) o JOIN
				(SELECT id, ROW_NUMBER() OVER (ORDER BY id) r FROM ProjectFiles x WHERE x.ProjectID = newId) c ON c.r = o.r) m
			ON m.oldId = a.FileID WHERE a.ProjectID = ProjectId;
	END IF;
END$$

-- Project sections -------------------------------------------------------------------------------

-- Stores the regular Sections row of a section (insert or update).
CREATE PROCEDURE usp_SetProjectSection(ProjectID INT, SectionNumber BIGINT, BaseDocumentID INT, SectionTitle VARCHAR(255),
	MajorVersion VARCHAR(50), MinorVersion VARCHAR(50), Origin INT, FormatVersion INT)
BEGIN
	UPDATE Sections s SET s.DocType = BaseDocumentID, s.Origin = Origin, s.SectionName = SectionTitle, s.MajorVersion = MajorVersion,
		s.MinorVersion = MinorVersion, s.FormatVersion = FormatVersion
		WHERE s.ProjectID = ProjectID AND s.SectionNumber = SectionNumber AND s.MarkupFlag = 0;
	IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM Sections s WHERE s.ProjectID = ProjectID AND s.SectionNumber = SectionNumber AND s.MarkupFlag = 0) THEN
		INSERT INTO Sections (ProjectID, DocType, Origin, SectionNumber, SectionName, MarkupFlag, ArchiveFlag, KeynoteFlag, MajorVersion, MinorVersion, FormatVersion)
			VALUES (ProjectID, BaseDocumentID, Origin, SectionNumber, SectionTitle, 0, 0, 0, MajorVersion, MinorVersion, FormatVersion);
	END IF;
END$$

-- Stores a section's editable content in its regular SectionData row; a missing page count keeps
-- the stored one.
CREATE PROCEDURE usp_SetSectionContent(ProjectID INT, SectionNumber BIGINT, BaseDocumentID INT, SectionContent LONGBLOB,
	StyleFlag INT, StyleSheetID INT, PageCount INT)
BEGIN
	IF EXISTS (SELECT 1 FROM SectionData d WHERE d.ProjectID = ProjectID AND d.SectionNumber = SectionNumber AND d.MarkupFlag = 0) THEN
		UPDATE SectionData d SET d.SectionData = SectionContent, d.DataLength = LENGTH(SectionContent), d.StyleID = StyleFlag,
			d.StyleSheetID = StyleSheetID, d.PageCount = IFNULL(PageCount, d.PageCount)
			WHERE d.ProjectID = ProjectID AND d.SectionNumber = SectionNumber AND d.MarkupFlag = 0;
	ELSE
		INSERT INTO SectionData (ProjectID, DocType, SectionNumber, DataLength, SectionData, MarkupFlag, ArchiveFlag, StyleID, NeedReapplyChecklist, StyleSheetID, PageCount)
			VALUES (ProjectID, BaseDocumentID, SectionNumber, LENGTH(SectionContent), SectionContent, 0, 0, StyleFlag, 0, StyleSheetID, IFNULL(PageCount, 0));
	END IF;
END$$

CREATE PROCEDURE usp_SetSectionPublishedContent(ProjectID INT, SectionNumber BIGINT, PublishedContent LONGBLOB, PageCount INT)
BEGIN
	IF EXISTS (SELECT 1 FROM SectionData d WHERE d.ProjectID = ProjectID AND d.SectionNumber = SectionNumber AND d.MarkupFlag = 0) THEN
		UPDATE SectionData d SET d.SectionRTF = PublishedContent, d.PageCount = IFNULL(PageCount, 0)
			WHERE d.ProjectID = ProjectID AND d.SectionNumber = SectionNumber AND d.MarkupFlag = 0;
	ELSE
		INSERT INTO SectionData (ProjectID, DocType, SectionNumber, DataLength, SectionRTF, MarkupFlag, ArchiveFlag, PageCount)
			SELECT ProjectID, p.DocType, SectionNumber, 0, PublishedContent, 0, 0, IFNULL(PageCount, 0) FROM Projects p WHERE p.id = ProjectID;
	END IF;
END$$

CREATE PROCEDURE usp_SetNeedReapplyChecklistFlag(ProjectID INT, SectionNumber BIGINT, FlagValue TINYINT(1))
BEGIN
	UPDATE SectionData d SET d.NeedReapplyChecklist = FlagValue WHERE d.ProjectID = ProjectID AND d.SectionNumber = SectionNumber AND d.MarkupFlag = 0;
END$$

CREATE PROCEDURE usp_GetKeynoteFlag(ProjectID INT, SectionNumber BIGINT)
BEGIN
	SELECT s.KeynoteFlag FROM Sections s WHERE s.ProjectID = ProjectID AND s.SectionNumber = SectionNumber AND s.MarkupFlag = 0;
END$$

CREATE PROCEDURE usp_SetKeynoteFlag(ProjectID INT, SectionNumber BIGINT, FlagValue INT)
BEGIN
	UPDATE Sections s SET s.KeynoteFlag = FlagValue WHERE s.ProjectID = ProjectID AND s.SectionNumber = SectionNumber AND s.MarkupFlag = 0;
END$$

-- Removes a section with its content, tags, keynotes, checkouts and values, and records the
-- manual delete in the edit history.
CREATE PROCEDURE usp_DeleteProjectSection(ProjectID INT, SectionNumber BIGINT)
BEGIN
	DELETE FROM Sections WHERE Sections.ProjectID = ProjectID AND Sections.SectionNumber = SectionNumber;
	DELETE FROM SectionData WHERE SectionData.ProjectID = ProjectID AND SectionData.SectionNumber = SectionNumber;
	DELETE FROM ProjectTags WHERE ProjectTags.ProjectID = ProjectID AND ProjectTags.SectionNumber = SectionNumber;
	DELETE FROM Keynotes WHERE Keynotes.ProjectID = ProjectID AND Keynotes.SectionNumber = SectionNumber;
	DELETE FROM Checkouts WHERE Checkouts.ProjectID = ProjectID AND SectionID = SectionNumber;
	DELETE FROM ProjectMergeFieldValues WHERE ProjectMergeFieldValues.ProjectID = ProjectID AND SectionID = SectionNumber;
	DELETE FROM SectionEdits WHERE SectionEdits.ProjectID = ProjectID AND SectionID = SectionNumber AND Type = 'MANUAL DELETE';
	INSERT INTO SectionEdits (ProjectID, SectionID, Author, Date, Type) VALUES (ProjectID, SectionNumber, NULL, UNIX_TIMESTAMP(UTC_TIMESTAMP()), 'MANUAL DELETE');
END$$

-- Copies a section (its row, content, tags and keynotes) under a new number and name.
CREATE PROCEDURE usp_SaveSectionAs(ProjectID INT, SectionNumber BIGINT, NewSectionNumber BIGINT, NewSectionName VARCHAR(255), Author VARCHAR(255))
BEGIN
	DELETE FROM Sections WHERE Sections.ProjectID = ProjectID AND Sections.SectionNumber = NewSectionNumber AND MarkupFlag = 0;
	DELETE FROM SectionData WHERE SectionData.ProjectID = ProjectID AND SectionData.SectionNumber = NewSectionNumber AND MarkupFlag = 0;
	DELETE FROM ProjectTags WHERE ProjectTags.ProjectID = ProjectID AND ProjectTags.SectionNumber = NewSectionNumber;
	DELETE FROM Keynotes WHERE Keynotes.ProjectID = ProjectID AND Keynotes.SectionNumber = NewSectionNumber;
	INSERT INTO Sections (ProjectID, DocType, Origin, SectionNumber, SectionName, MarkupFlag, ArchiveFlag, KeynoteFlag, NextParagraphID, MajorVersion, MinorVersion, FormatVersion)
		SELECT s.ProjectID, s.DocType, s.Origin, NewSectionNumber, NewSectionName, 0, 0, s.KeynoteFlag, s.NextParagraphID, s.MajorVersion, s.MinorVersion, s.FormatVersion
		FROM Sections s WHERE s.ProjectID = ProjectID AND s.SectionNumber = SectionNumber AND s.MarkupFlag = 0;
	INSERT INTO SectionData (ProjectID, DocType, SectionNumber, DataLength, SectionData, SectionRTF, MarkupFlag, ArchiveFlag, StyleID, NeedReapplyChecklist, StyleSheetID, PageCount)
		SELECT d.ProjectID, d.DocType, NewSectionNumber, d.DataLength, d.SectionData, d.SectionRTF, 0, 0, d.StyleID, d.NeedReapplyChecklist, d.StyleSheetID, d.PageCount
		FROM SectionData d WHERE d.ProjectID = ProjectID AND d.SectionNumber = SectionNumber AND d.MarkupFlag = 0;
	INSERT INTO ProjectTags (ProjectID, SectionNumber, TagID, TagType, DBTagValue, TagValue, ParentID, TagOrder, TagNote, ParagraphID, OptionSetIndex, OptionItemIndex, Selected, SelectionOrigin)
		SELECT t.ProjectID, NewSectionNumber, t.TagID, t.TagType, t.DBTagValue, t.TagValue, t.ParentID, t.TagOrder, t.TagNote, t.ParagraphID, t.OptionSetIndex, t.OptionItemIndex, t.Selected, t.SelectionOrigin
		FROM ProjectTags t WHERE t.ProjectID = ProjectID AND t.SectionNumber = SectionNumber;
	INSERT INTO Keynotes (ID, ProjectID, SectionNumber, Suffix, SuffixModifier, Value, TagID, IsSelected, Origin)
		SELECT UUID(), k.ProjectID, NewSectionNumber, k.Suffix, k.SuffixModifier, k.Value, k.TagID, k.IsSelected, k.Origin
		FROM Keynotes k WHERE k.ProjectID = ProjectID AND k.SectionNumber = SectionNumber;
	INSERT INTO SectionEdits (ProjectID, SectionID, Author, Date, Type) VALUES (ProjectID, NewSectionNumber, Author, UNIX_TIMESTAMP(UTC_TIMESTAMP()), 'MANUAL SAVE');
END$$

-- Checkout: 0 when the author now holds the section (or already did); 1 when another author holds
-- it, who and since when then come back in the output parameters.
CREATE PROCEDURE usp_CheckoutSection(ProjectID INT, SectionNumber BIGINT, CheckoutType INT, Author VARCHAR(50),
	OUT CheckedOutToAuthor VARCHAR(50), OUT CheckedOutAtTime VARCHAR(32), OUT RETURN_VALUE INT)
BEGIN
	DECLARE holder VARCHAR(50);
	DECLARE since DATETIME;
	SELECT c.Author, c.CheckoutTime INTO holder, since FROM Checkouts c
		WHERE c.ProjectID = ProjectID AND c.SectionID = SectionNumber AND c.SectionType = CheckoutType LIMIT 1;
	IF holder IS NOT NULL AND holder <> Author THEN
		SET CheckedOutToAuthor = holder, CheckedOutAtTime = DATE_FORMAT(since, '%Y-%m-%d %H:%i:%s'), RETURN_VALUE = 1;
	ELSE
		IF holder IS NULL THEN
			REPLACE INTO Checkouts (ProjectID, SectionID, SectionType, Author, CheckoutTime) VALUES (ProjectID, SectionNumber, CheckoutType, Author, NOW());
		END IF;
		SET CheckedOutToAuthor = NULL, CheckedOutAtTime = NULL, RETURN_VALUE = 0;
	END IF;
END$$

CREATE PROCEDURE usp_CheckInSection(ProjectID INT, SectionNumber BIGINT, CheckoutType INT)
BEGIN
	DELETE FROM Checkouts WHERE Checkouts.ProjectID = ProjectID AND SectionID = SectionNumber AND (SectionType = CheckoutType OR CheckoutType = 0);
END$$

-- Project tags ------------------------------------------------------------------------------------

-- One row per stored tag row, without tags that have no value.
CREATE PROCEDURE usp_GetProjectTags(ProjectID INT, SectionNumber BIGINT)
BEGIN
	SELECT t.TagValue, t.TagID, t.ParentID, t.TagOrder, t.TagType, t.ParagraphID, t.OptionSetIndex, t.OptionItemIndex, t.Selected, t.SelectionOrigin
		FROM ProjectTags t WHERE t.ProjectID = ProjectID AND t.SectionNumber = SectionNumber AND TRIM(t.TagValue) <> ''
		ORDER BY t.ParentID, t.TagOrder, t.TagID;
END$$

CREATE PROCEDURE usp_DeleteProjectTags(ProjectID INT, SectionNumber BIGINT)
BEGIN
	DELETE FROM ProjectTags WHERE ProjectTags.ProjectID = ProjectID AND ProjectTags.SectionNumber = SectionNumber;
END$$

CREATE PROCEDURE usp_InsertProjectTag(ProjectID INT, SectionNumber BIGINT, TagID INT, TagType INT, DBTagValue TEXT, TagValue TEXT,
	ParentID INT, TagOrder INT, TagNote TEXT, ParagraphID INT, OptionSetIndex INT, OptionItemIndex INT, Selected INT, SelectionOrigin INT)
BEGIN
	INSERT INTO ProjectTags (ProjectID, SectionNumber, TagID, TagType, DBTagValue, TagValue, ParentID, TagOrder, TagNote, ParagraphID, OptionSetIndex, OptionItemIndex, Selected, SelectionOrigin)
		VALUES (ProjectID, SectionNumber, TagID, TagType, DBTagValue, TagValue, ParentID, TagOrder, TagNote, ParagraphID, OptionSetIndex, OptionItemIndex, Selected, SelectionOrigin);
END$$

-- Bindings and calloffs -----------------------------------------------------------------------------

-- Fills the temporary table BindingValues with the keys a project's bindings are looked up by: its
-- project group's name, the binding values of its drawings' assembly parameters ("code::Parameter::
-- name::value", as AssemblyParameter.GetBindingValue forms them) and, when includeAssemblies is set,
-- the assembly descriptions.
CREATE PROCEDURE ProjectBindingValues(projectId INT, includeAssemblies TINYINT(1))
BEGIN
	CREATE OR REPLACE TEMPORARY TABLE BindingValues (Value VARCHAR(1024));
	INSERT INTO BindingValues SELECT p.ClientName FROM Projects p WHERE p.id = projectId;
	INSERT INTO BindingValues SELECT IF(a.Code LIKE '%::Parameter::%', CONCAT(a.Code, '::', a.Description), a.Description)
		FROM Drawings d JOIN DrawingAssemblies a ON a.DrawingID = d.id
		WHERE d.ProjectID = projectId AND (a.Code LIKE '%::Parameter::%' OR includeAssemblies);
END$$

CREATE PROCEDURE usp_SetCalloffsFromBindings(ProjectID INT, BindingDocumentID INT, BindingClientName VARCHAR(255), IncludeAssemblies TINYINT(1))
BEGIN
	CALL ProjectBindingValues(ProjectID, IncludeAssemblies);
	DELETE FROM Calloffs WHERE Calloffs.ProjectID = ProjectID;
	INSERT IGNORE INTO Calloffs (ProjectID, Section, SectionOrigin, Date)
		SELECT DISTINCT ProjectID, b.SectionNumber, b.SectionOrigin, UNIX_TIMESTAMP(UTC_TIMESTAMP())
		FROM BindingData b JOIN BindingValues v ON v.Value = b.BindingValue
		WHERE b.DocType = BindingDocumentID AND b.ClientName = BindingClientName AND b.SectionNumber > 0;
	DROP TEMPORARY TABLE BindingValues;
END$$

CREATE PROCEDURE usp_GetCalloffSections(ProjectID INT, BindingDocumentID INT, BindingClientName VARCHAR(255))
BEGIN
	SELECT c.Section AS SectionNumber, c.SectionOrigin FROM Calloffs c WHERE c.ProjectID = ProjectID ORDER BY c.Section;
END$$

-- 1 when the project's bindings call for the section, else 0.
CREATE PROCEDURE usp_IsSectionCalledFor(ProjectID INT, SectionNumber BIGINT, SectionOrigin INT, BindingDocumentID INT, BindingClientName VARCHAR(255))
BEGIN
	CALL ProjectBindingValues(ProjectID, 1);
	SELECT EXISTS (SELECT 1 FROM BindingData b JOIN BindingValues v ON v.Value = b.BindingValue
		WHERE b.DocType = BindingDocumentID AND b.ClientName = BindingClientName AND b.SectionNumber = SectionNumber
		AND b.SectionOrigin = SectionOrigin) AS CalledFor;
	DROP TEMPORARY TABLE BindingValues;
END$$

-- Selects the section's tags that the project's bindings call for (origin Bindings), clears the
-- binding selections no longer called for and flags the section's checklist for reapplying.
CREATE PROCEDURE usp_UpdateProjectTagsFromCalloffs(ProjectID INT, SectionNumber BIGINT, SectionOrigin INT, BindingDocumentID INT, BindingClientName VARCHAR(255))
BEGIN
	CALL ProjectBindingValues(ProjectID, 1);
	UPDATE ProjectTags t SET t.Selected = 0, t.SelectionOrigin = 0
		WHERE t.ProjectID = ProjectID AND t.SectionNumber = SectionNumber AND t.SelectionOrigin = 2;
	UPDATE ProjectTags t JOIN BindingData b ON b.TagId = t.TagID AND b.SectionNumber = t.SectionNumber
		JOIN BindingValues v ON v.Value = b.BindingValue
		SET t.Selected = 1, t.SelectionOrigin = 2
		WHERE t.ProjectID = ProjectID AND t.SectionNumber = SectionNumber AND b.DocType = BindingDocumentID
		AND b.ClientName = BindingClientName AND b.SectionOrigin = SectionOrigin;
	DROP TEMPORARY TABLE BindingValues;
	-- The saved content must take the new selection when it is next opened.
	CALL usp_SetNeedReapplyChecklistFlag(ProjectID, SectionNumber, 1);
END$$

-- 1 when the section's checklist is out of step, else 0: with the project's bindings (what
-- usp_UpdateProjectTagsFromCalloffs would change: a tag they call for is not selected, or a tag
-- selected by bindings is no longer called for), or with its base document (a tag added or removed
-- there).
CREATE PROCEDURE usp_DoProjectTagsNeedUpdate(ProjectID INT, SectionNumber BIGINT, SectionOrigin INT, BindingDocumentID INT, BindingClientName VARCHAR(255))
BEGIN
	DECLARE db VARCHAR(300) DEFAULT LibraryDb(SectionOrigin);
	DECLARE missing INT;
	DECLARE stale INT;
	CALL ProjectBindingValues(ProjectID, 1);
	SELECT COUNT(*) INTO missing FROM ProjectTags t
		WHERE t.ProjectID = ProjectID AND t.SectionNumber = SectionNumber AND t.Selected = 0 AND EXISTS (SELECT 1 FROM BindingData b
			JOIN BindingValues v ON v.Value = b.BindingValue WHERE b.TagId = t.TagID AND b.SectionNumber = t.SectionNumber
			AND b.DocType = BindingDocumentID AND b.ClientName = BindingClientName AND b.SectionOrigin = SectionOrigin);
	SELECT COUNT(*) INTO stale FROM ProjectTags t
		WHERE t.ProjectID = ProjectID AND t.SectionNumber = SectionNumber AND t.Selected <> 0 AND t.SelectionOrigin = 2 AND NOT EXISTS (SELECT 1 FROM BindingData b
			JOIN BindingValues v ON v.Value = b.BindingValue WHERE b.TagId = t.TagID AND b.SectionNumber = t.SectionNumber
			AND b.DocType = BindingDocumentID AND b.ClientName = BindingClientName AND b.SectionOrigin = SectionOrigin);
	DROP TEMPORARY TABLE BindingValues;
	SET @masterTagsDiffer = 0;
	IF db IS NOT NULL THEN
		EXECUTE IMMEDIATE CONCAT('SELECT EXISTS (SELECT 1 FROM ', db, '.DocTagData m WHERE m.SectionNumber = ? AND NOT EXISTS ',
			'(SELECT 1 FROM ESPECS.ProjectTags t WHERE t.ProjectID = ? AND t.SectionNumber = m.SectionNumber AND t.TagID = m.TagID)) ',
			'OR EXISTS (SELECT 1 FROM ESPECS.ProjectTags t WHERE t.ProjectID = ? AND t.SectionNumber = ? AND NOT EXISTS ',
			'(SELECT 1 FROM ', db, '.DocTagData m WHERE m.SectionNumber = t.SectionNumber AND m.TagID = t.TagID)) INTO @masterTagsDiffer')
			USING SectionNumber, ProjectID, ProjectID, SectionNumber;
	END IF;
	SELECT (missing > 0 OR stale > 0 OR @masterTagsDiffer) AS NeedUpdate;
END$$

-- Project keynotes ------------------------------------------------------------------------------------

CREATE PROCEDURE usp_GetKeynotesBySection(ProjectID INT, SectionNumber BIGINT)
BEGIN
	SELECT k.IsSelected, k.ID, k.Suffix, k.SuffixModifier, k.Value, k.TagID, k.Origin, k.SectionNumber
		FROM Keynotes k WHERE k.ProjectID = ProjectID AND k.SectionNumber = SectionNumber ORDER BY k.Suffix, k.SuffixModifier;
END$$

CREATE PROCEDURE usp_GetSectionsWithSelectedKeynotes(ProjectID INT)
BEGIN
	SELECT DISTINCT k.SectionNumber FROM Keynotes k WHERE k.ProjectID = ProjectID AND k.IsSelected <> 0 ORDER BY k.SectionNumber;
END$$

CREATE PROCEDURE usp_InsertKeynote(ID CHAR(36), ProjectID INT, SectionNumber BIGINT, Suffix VARCHAR(50), SuffixModifier INT,
	KeynoteValue TEXT, TagID INT, IsSelected TINYINT(1), Origin INT)
BEGIN
	INSERT INTO Keynotes (ID, ProjectID, SectionNumber, Suffix, SuffixModifier, Value, TagID, IsSelected, Origin)
		VALUES (ID, ProjectID, SectionNumber, Suffix, SuffixModifier, KeynoteValue, TagID, IsSelected, Origin);
END$$

CREATE PROCEDURE usp_UpdateKeynote(ID CHAR(36), NewSuffix VARCHAR(50), NewSuffixModifier INT, NewKeynoteValue TEXT, NewTagID INT,
	NewIsSelected TINYINT(1), NewOrigin INT)
BEGIN
	UPDATE Keynotes k SET k.Suffix = NewSuffix, k.SuffixModifier = NewSuffixModifier, k.Value = NewKeynoteValue, k.TagID = NewTagID,
		k.IsSelected = NewIsSelected, k.Origin = NewOrigin WHERE k.ID = ID;
END$$

CREATE PROCEDURE usp_DeleteKeynote(ID CHAR(36))
BEGIN
	DELETE FROM Keynotes WHERE Keynotes.ID = ID;
END$$

CREATE PROCEDURE usp_DeleteKeynotes(ProjectID INT, SectionNumber BIGINT)
BEGIN
	DELETE FROM Keynotes WHERE Keynotes.ProjectID = ProjectID AND Keynotes.SectionNumber = SectionNumber;
END$$

-- Submissions ------------------------------------------------------------------------------------------

-- Copies a submission of a project (its entries, covers, legend and TOC styles) under a new name,
-- date and author; the new submission's id is the return value.
CREATE PROCEDURE usp_CopyProjectSubmission(ProjectId INT, SubmissionId INT, NewSubmissionName VARCHAR(255), NewSubmissionDate DATETIME,
	NewSubmissionAuthor VARCHAR(255), OUT RETURN_VALUE INT)
BEGIN
	DECLARE newId INT;
	DECLARE entryId INT;
	DECLARE styleId INT;
	INSERT INTO Submission (Name, Date, Author, IncludeSubgroups, IncludeSectionPrefix, IncludeDate, IncludeAuthor, IncludePageCount, IncludeVolumes, IncludeLegend, IncludeHistory)
		SELECT NewSubmissionName, NewSubmissionDate, NewSubmissionAuthor, s.IncludeSubgroups, s.IncludeSectionPrefix, s.IncludeDate, s.IncludeAuthor,
			s.IncludePageCount, s.IncludeVolumes, s.IncludeLegend, s.IncludeHistory FROM Submission s WHERE s.id = SubmissionId;
	SET newId = LAST_INSERT_ID();
	INSERT INTO ProjectSubmissions (ProjectID, SubmissionID) VALUES (ProjectId, newId);
	FOR i IN (SELECT * FROM SubmissionItems WHERE SubmissionItems.SubmissionID = SubmissionId ORDER BY id) DO
		INSERT INTO SubmissionEntry (Name, Type, Date, Author, PageCount, FileType, Data)
			SELECT e.Name, e.Type, e.Date, e.Author, e.PageCount, e.FileType, e.Data FROM SubmissionEntry e WHERE e.id = i.SubmissionEntryID;
		SET entryId = LAST_INSERT_ID();
		INSERT INTO SubmissionItems (SubmissionID, SubmissionVolumeID, SubmissionSubgroupID, SubmissionDivisionID, SubmissionEntryID, EntryOrder)
			VALUES (newId, i.SubmissionVolumeID, i.SubmissionSubgroupID, i.SubmissionDivisionID, entryId, i.EntryOrder);
	END FOR;
	INSERT INTO SubmissionCovers (SubmissionID, VolumeID, CoverRTF) SELECT newId, c.VolumeID, c.CoverRTF FROM SubmissionCovers c WHERE c.SubmissionID = SubmissionId;
	INSERT INTO SubmissionLegends (SubmissionID, LegendRTF) SELECT newId, l.LegendRTF FROM SubmissionLegends l WHERE l.SubmissionID = SubmissionId;
	FOR s IN (SELECT * FROM SubmissionTOCStyles WHERE SubmissionTOCStyles.SubmissionID = SubmissionId ORDER BY id) DO
		INSERT INTO SubmissionTOCStyles (SubmissionID, Name, FontName, FontSize, FontBold, FontItallic, FontUnderline, FontColor, Justification, SpacingBefore, SpacingAfter, Indent, FontStyle)
			VALUES (newId, s.Name, s.FontName, s.FontSize, s.FontBold, s.FontItallic, s.FontUnderline, s.FontColor, s.Justification, s.SpacingBefore, s.SpacingAfter, s.Indent, s.FontStyle);
		SET styleId = LAST_INSERT_ID();
		INSERT INTO SubmissionStyleTabs (SubmissionID, SubmissionStyleID, Tab1, Tab2, Tab3, Tab4, Tab5, Tab6, Tab7, Tab8, Tab9, Tab10)
			SELECT newId, styleId, Tab1, Tab2, Tab3, Tab4, Tab5, Tab6, Tab7, Tab8, Tab9, Tab10 FROM SubmissionStyleTabs t WHERE t.SubmissionStyleID = s.id;
		INSERT INTO SubmissionStyleTabTypes (SubmissionID, SubmissionStyleID, TabType1, TabType2, TabType3, TabType4, TabType5, TabType6, TabType7, TabType8, TabType9, TabType10)
			SELECT newId, styleId, TabType1, TabType2, TabType3, TabType4, TabType5, TabType6, TabType7, TabType8, TabType9, TabType10 FROM SubmissionStyleTabTypes t WHERE t.SubmissionStyleID = s.id;
		INSERT INTO SubmissionTabAlignments (SubmissionID, SubmissionStyleID, TabAlign1, TabAlign2, TabAlign3, TabAlign4, TabAlign5, TabAlign6, TabAlign7, TabAlign8, TabAlign9, TabAlign10)
			SELECT newId, styleId, TabAlign1, TabAlign2, TabAlign3, TabAlign4, TabAlign5, TabAlign6, TabAlign7, TabAlign8, TabAlign9, TabAlign10 FROM SubmissionTabAlignments t WHERE t.SubmissionStyleID = s.id;
	END FOR;
	SET RETURN_VALUE = newId;
END$$

DELIMITER ;
