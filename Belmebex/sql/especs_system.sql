-- ESPECS_SYSTEM: the spec server's system catalogue (base documents, licensing, user permissions).
-- Loaded by load.sh into a database of that name.

-- One row per base document (library). Column order matters: LibraryDatabaseDalc inserts
-- positionally (DocType, TypeName, -, -, DB_Name, -, -, FormatID, Rank); columns 3, 4, 6 and 7 are never used.
CREATE TABLE DocTypes (
	DocType INT NOT NULL PRIMARY KEY,
	TypeName VARCHAR(255),
	Extra1 VARCHAR(255),
	Extra2 VARCHAR(255),
	DB_Name VARCHAR(128),
	Extra3 VARCHAR(255),
	Extra4 VARCHAR(255),
	FormatID INT,
	Rank INT
);

-- Single-row table: server version and registration data. Every UPDATE has no WHERE clause.
CREATE TABLE Versions (
	especs_version VARCHAR(50),
	especsexpires VARCHAR(50),
	expires VARCHAR(50),
	numberAllowed INT,
	SerialNumber VARCHAR(100),
	CompanyName VARCHAR(255),
	emailContact VARCHAR(255),
	FLL INT,
	SFL INT,
	OLL INT
);
-- The row the code expects; only the server version (the latest, as stubs/LatestVersion names it) is set,
-- nothing is registered.
INSERT INTO Versions (especs_version, numberAllowed, FLL, SFL, OLL) VALUES ('10.1', 0, 0, 0, 0);

-- One row per occupied seat; inserted positionally (login, login time).
CREATE TABLE LicenseBin (
	Login VARCHAR(128) NOT NULL,
	LoginTime INT
);

CREATE TABLE SystemProperties (
	PropertyName VARCHAR(128) NOT NULL PRIMARY KEY,
	PropertyValue VARCHAR(255)
);

CREATE TABLE UserGroups (
	GroupID INT AUTO_INCREMENT PRIMARY KEY,
	GroupName VARCHAR(128)
);

CREATE TABLE Users (
	UserID INT AUTO_INCREMENT PRIMARY KEY,
	LoginName VARCHAR(128),
	GroupID INT,
	FirstName VARCHAR(128),
	LastName VARCHAR(128),
	IsAdministrator TINYINT(1) DEFAULT 0,
	Password VARCHAR(128)
);

CREATE TABLE UserPermissions (
	UserID INT NOT NULL,
	PermissionsItemType VARCHAR(4) NOT NULL,
	PermissionsActionType VARCHAR(3) NOT NULL,
	HavePermission TINYINT(1) DEFAULT 0
);

CREATE TABLE GroupPermissions (
	GroupID INT NOT NULL,
	PermissionsItemType VARCHAR(4) NOT NULL,
	PermissionsActionType VARCHAR(3) NOT NULL,
	HavePermission TINYINT(1) DEFAULT 0
);

CREATE TABLE UserMasterPermissions (
	UserID INT NOT NULL,
	DocType INT NOT NULL,
	ActionType VARCHAR(3) NOT NULL,
	HavePermission TINYINT(1) DEFAULT 0
);

CREATE TABLE GroupMasterPermissions (
	GroupID INT NOT NULL,
	DocType INT NOT NULL,
	ActionType VARCHAR(3) NOT NULL,
	HavePermission TINYINT(1) DEFAULT 0
);

-- Style sheet of a base-document section, keyed by document type and section.
CREATE TABLE BaseDocStyleSheets (
	DocType INT NOT NULL,
	SectionNumber BIGINT NOT NULL,
	StyleSheetID INT,
	PRIMARY KEY (DocType, SectionNumber)
);

-- Default divisions offered for a new document master, per MasterFormat.
CREATE TABLE DefaultDivisions (
	DivID INT NOT NULL,
	DivisionTitle VARCHAR(255),
	FormatID INT NOT NULL,
	PRIMARY KEY (FormatID, DivID)
);

DELIMITER $$

CREATE PROCEDURE usp_GetDefaultDivisions(FormatID INT)
BEGIN
	SELECT d.DivID, d.DivisionTitle, d.FormatID FROM DefaultDivisions d WHERE d.FormatID = FormatID ORDER BY d.DivID;
END$$

CREATE PROCEDURE usp_DeleteDefaultDivisions(FormatID INT)
BEGIN
	DELETE FROM DefaultDivisions WHERE DefaultDivisions.FormatID = FormatID;
END$$

CREATE PROCEDURE usp_InsertDefaultDivision(DivisionID INT, Title VARCHAR(255), FormatID INT)
BEGIN
	INSERT INTO DefaultDivisions (DivID, DivisionTitle, FormatID) VALUES (DivisionID, Title, FormatID);
END$$

-- The lowest free DocType id above the highest one in [Minimum, Maximum]; Minimum when none is used.
-- NULL when the range is full.
CREATE PROCEDURE usp_GetNextDocType(Minimum INT, Maximum INT)
BEGIN
	SELECT CASE WHEN n > Maximum THEN NULL ELSE n END AS DocType
	FROM (SELECT COALESCE(MAX(DocType) + 1, Minimum) AS n FROM DocTypes WHERE DocType BETWEEN Minimum AND Maximum) t;
END$$

DELIMITER ;
