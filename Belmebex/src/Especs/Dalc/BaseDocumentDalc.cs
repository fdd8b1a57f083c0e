/*
 * Reads and writes base document libraries: the catalog of libraries and per-format default
 * divisions live in the fixed system database, while each library's own database holds its
 * sections, divisions, tag data and project-level tags. Every method opens its own connection
 * through ActiveServer and disposes it when done, adds parameters with Connection.AddParameter and
 * passes them through Connection.FormatParameters before executing. Multi-statement writes reuse
 * one command, clearing its parameters between statements, and run without a transaction, so a
 * failure partway leaves the earlier statements applied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Integration.Keynotes;
using Belmebex.Utilities;

namespace Belmebex.Especs.Dalc
{
    internal static class BaseDocumentDalc
    {
        /// <summary>
        /// Inserts one BaseDocs row for the section. Property and column names differ:
        /// LicenseStatus goes to critical, StyleFlag to StyleID and OriginBaseDocumentId to Origin.
        /// GetSections filters on that critical column, so a section stored with a license value
        /// not above zero is hidden from it unless unlicensed sections are requested.
        /// </summary>
        internal static void AddSectionInfo(String baseDocumentDbName, BaseDocumentSection section)
        {
            using (var conn = ActiveServer.GetConnection(baseDocumentDbName))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText =
                    "INSERT INTO BaseDocs ([DivID], [SectionNumber], [SectionTitle], [critical], [NextTagID], [MajorVersion], [MinorVersion], [StyleID], [Origin], [FormatVersion]) " +
                        "VALUES (@divisionId, @sectionId, @sectionTitle, @licenseStatus, @nextTagId, @majorVersion, @minorVersion, @styleFlag, @originalBaseDocId, @formatVersion)";


                Connection.AddParameter(cmd, "@divisionId", section.DivisionId);
                Connection.AddParameter(cmd, "@sectionId", section.Id);
                Connection.AddParameter(cmd, "@sectionTitle", section.Title);
                Connection.AddParameter(cmd, "@licenseStatus", section.LicenseStatus);
                Connection.AddParameter(cmd, "@nextTagId", section.NextTagId);
                Connection.AddParameter(cmd, "@majorVersion", section.MajorVersion);
                Connection.AddParameter(cmd, "@minorVersion", section.MinorVersion);
                Connection.AddParameter(cmd, "@styleFlag", section.StyleFlag);
                Connection.AddParameter(cmd, "@originalBaseDocId", section.OriginBaseDocumentId);
                Connection.AddParameter(cmd, "@formatVersion", section.SectionFormatVersion);
                // Formatting runs once, after every parameter is in place; the other methods keep
                // the same add-then-format order.
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Opening a connection to the library's database is the whole test; nothing is queried.
        /// Any exception, including one from GetDbName, becomes false rather than propagating.
        /// </summary>
        internal static bool CanAccessLibraryDatabase(BaseDocument library)
        {
            try
            {
                using (ActiveServer.GetConnection(library.GetDbName()))
                {
                    // Returning inside the using block still disposes the connection before the
                    // caller sees true.
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new library through usp_CreateDocumentMaster on the default connection,
        /// passing the server's data directory, display name, database name, format, version,
        /// schema and the chosen id, then adds a user to the new database. The steps must run in
        /// this order because the user is created inside the database the procedure makes; if the
        /// procedure throws, the user step never runs.
        /// </summary>
        internal static void CreateBaseDocument(String baseDocumentName, String databaseName, MasterFormat masterFormat, String baseDocumentVersion, String schemaVersion, Int32 baseDocumentId)
        {
            var rootDataDirectory = ActiveServer.GetDataDirectory();
            var displayName = baseDocumentName;
            var dbName = databaseName;

            using (var db = ActiveServer.GetConnection())
            {
                var cmd = db.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_CreateDocumentMaster";

                Connection.AddParameter(cmd, "@RootFolder", rootDataDirectory);
                Connection.AddParameter(cmd, "@DisplayName", displayName);
                Connection.AddParameter(cmd, "@DatabaseName", dbName);
                Connection.AddParameter(cmd, "@FormatID", masterFormat);
                Connection.AddParameter(cmd, "@Version", baseDocumentVersion);
                Connection.AddParameter(cmd, "@Schema", schemaVersion);
                Connection.AddParameter(cmd, "@ID", baseDocumentId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }

            // Looked up by name only after the procedure has returned, so the database exists when
            // CreateEspecsUser runs.
            var serverDB = ActiveServer.GetDatabase(dbName);
            serverDB.CreateEspecsUser();
        }

        /// <summary>
        /// Removes a section by deleting its rows in BaseDocs, DocData, DocLibs, DocTagData and
        /// Keynotes, in that order, each keyed by SectionNumber. A number with no rows simply
        /// affects zero rows. An error in a later statement leaves the earlier tables already
        /// cleared.
        /// </summary>
        internal static void DeleteSection(String baseDocumentDbName, Int64 sectionId)
        {
            using (var con = ActiveServer.GetConnection(baseDocumentDbName))
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = "DELETE FROM BaseDocs WHERE SectionNumber = @sectionNumber";
                Connection.AddParameter(cmd, "@sectionNumber", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();

                // Clearing before each new statement keeps the command from carrying two
                // @sectionNumber parameters; the same clear, add, format sequence repeats for
                // every table.
                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM DocData WHERE SectionNumber = @sectionNumber";
                Connection.AddParameter(cmd, "@sectionNumber", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM DocLibs WHERE SectionNumber = @sectionNumber";
                Connection.AddParameter(cmd, "@sectionNumber", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM DocTagData WHERE SectionNumber = @sectionNumber";
                Connection.AddParameter(cmd, "@sectionNumber", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText = "DELETE FROM Keynotes WHERE SectionNumber = @sectionNumber";
                Connection.AddParameter(cmd, "@sectionNumber", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Looks up one catalog row in DocTypes by id and returns its name, database name, format
        /// and rank through out parameters. Only the first matching row is read; when none matches,
        /// a plain Exception is thrown instead.
        /// </summary>
        internal static void GetBaseDocInfo(Int32 libraryId, out String libraryName, out String dbName, out MasterFormat format, out Int32 rank)
        {
            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = "SELECT TypeName, DB_Name, FormatID, Rank FROM DocTypes WHERE DocType = @docId";
                Connection.AddParameter(cmd, "@docId", libraryId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (var reader = cmd.ExecuteReader())
                {
                    if (!reader.Read())
                        throw new Exception(String.Format("Document Type Id ({0}) does not exist.", libraryId));

                    libraryName = OurConvert.ToString(reader["TypeName"]);
                    dbName = OurConvert.ToString(reader["DB_Name"]);
                    // The stored number is cast to MasterFormat without a range check, so an
                    // unknown number yields an unnamed enum value.
                    format = (MasterFormat)OurConvert.ToInt(reader["FormatID"]);
                    rank = OurConvert.ToInt(reader["Rank"]);
                }
            }
        }

        /// <summary>
        /// Builds one BaseDocument per DocTypes row. There is no ORDER BY, so collection order is
        /// whatever the server returns; an empty table yields an empty collection.
        /// </summary>
        internal static BaseDocumentCollection GetBaseDocuments()
        {
            BaseDocumentCollection baseDocuments = new BaseDocumentCollection();

            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = con.CreateCommand();
                cmd.CommandText =
                    "SELECT DocType, TypeName, DB_Name, FormatID, Rank FROM DocTypes";

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Int32 id = OurConvert.ToInt(reader["DocType"]);
                        String name = OurConvert.ToString(reader["TypeName"]);
                        String dbName = OurConvert.ToString(reader["DB_Name"]);
                        MasterFormat dataFormat = (MasterFormat)OurConvert.ToInt(reader["FormatID"]);
                        Int32 rank = OurConvert.ToInt(reader["Rank"]);

                        var bd = new BaseDocument(id, name, dbName, dataFormat);
                        // Rank is not a constructor argument, so it is set after construction from
                        // the same row.
                        bd.Rank = rank;

                        baseDocuments.Add(bd);
                    }
                }
            }

            return baseDocuments;
        }

        /// <summary>
        /// Returns the default divisions stored for a format via usp_GetDefaultDivisions. Each
        /// Division takes its format from the row's FormatID, not from the argument.
        /// </summary>
        internal static DivisionCollection GetDefaultDivisions(MasterFormat format)
        {
            DivisionCollection divisions = new DivisionCollection();

            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = con.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetDefaultDivisions";

                Connection.AddParameter(cmd, "@FormatID", format);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Int32 divID = OurConvert.ToInt(reader["DivID"]);
                        String divisionTitle = OurConvert.ToString(reader["DivisionTitle"]);
                        MasterFormat masterFormat = (MasterFormat)OurConvert.ToInt(reader["FormatID"]);

                        Division d = new Division(divID, divisionTitle, masterFormat);
                        divisions.Add(d);
                    }
                }
            }

            return divisions;
        }

        /// <summary>
        /// Reads the library's Divisions table in DivID order and wraps each row as a
        /// BaseDocumentDivision tied to the library; StoreDivisions writes the same table.
        /// </summary>
        internal static DivisionCollection GetDivisions(BaseDocument library)
        {
            DivisionCollection divisions = new DivisionCollection();

            using (var con = ActiveServer.GetConnection(library.GetDbName()))
            {
                String retrieveDivisionsCommand = "SELECT DivID, DivisionTitle FROM Divisions ORDER BY DivID";

                var cmdDivs = con.CreateCommand();
                cmdDivs.CommandText = retrieveDivisionsCommand;
                using (var readerDiv = cmdDivs.ExecuteReader())
                {
                    while (readerDiv.Read())
                    {
                        Int32 divID = OurConvert.ToInt(readerDiv["DivID"]);
                        // Titles are upper-cased on read with the current culture, so a stored
                        // "Concrete" comes back as "CONCRETE"; GetSectionTree does the same for
                        // its folders.
                        String divisionTitle = OurConvert.ToString(readerDiv["DivisionTitle"]).ToUpper();

                        var division = new BaseDocumentDivision(divID, divisionTitle, library);
                        divisions.Add(division);
                    }
                }
            }

            return divisions;
        }

        /// <summary>
        /// Proposes the next catalog id at or above minimum as one more than the highest existing
        /// id in that range, so gaps are not reused: with minimum 1000 and ids 1000 and 1003
        /// present, the result is 1004, not 1001.
        /// </summary>
        internal static Int32 GetNextBaseDocumentId(Int32 minimum)
        {
            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var getNextDocumentId = String.Format("SELECT MAX(DocType) + 1 FROM DocTypes WHERE DocType >= @Minimum");

                var cmd = con.CreateCommand();
                cmd.CommandText = getNextDocumentId;
                Connection.AddParameter(cmd, "@Minimum", minimum);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                // When no id reaches the minimum, MAX returns a database null, and the result
                // rests on what OurConvert.ToInt makes of it.
                Int32 nextId = OurConvert.ToInt(cmd.ExecuteScalar());
                
                // The clamp covers that empty range: any converted value below minimum becomes
                // minimum itself, e.g. 1000.
                if (nextId < minimum)
                    nextId = minimum;

                return nextId;
            }
        }

        /// <summary>
        /// Bounded variant: usp_GetNextDocType receives both limits and picks the id; no clamp is
        /// applied here, so the procedure's scalar is returned as converted.
        /// </summary>
        internal static Int32 GetNextBaseDocumentId(Int32 minimum, Int32 maximum)
        {
            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = con.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetNextDocType";

                Connection.AddParameter(cmd, "@Minimum", minimum);
                Connection.AddParameter(cmd, "@Maximum", maximum);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                return OurConvert.ToInt(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Each result row pairs a tag Name with one TagValue, and rows are folded into one
        /// definition per name: rows (A,x), (B,y), (A,z) produce A with values x and z, then B with
        /// y. StoreProjectLevelTagDefinitions writes this shape back as one row per pair.
        /// </summary>
        internal static ProjectLevelTagDefinitionCollection GetProjectLevelTagDefinitions(String baseDocumentDbName)
        {
            var projectLevelTagDefinitions = new ProjectLevelTagDefinitionCollection();

            using (var con = ActiveServer.GetConnection(baseDocumentDbName))
            {
                var cmd = con.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetProjectLevelTags";
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        String name = OurConvert.ToString(reader["Name"]);
                        String tagValue = OurConvert.ToString(reader["TagValue"]);

                        ProjectLevelTagDefinition projectLevelTag;
                        // The first row for a name creates and registers the definition; later
                        // rows for that name only append values.
                        if (projectLevelTagDefinitions.Contains(name))
                        {
                            projectLevelTag = projectLevelTagDefinitions[name];
                        }
                        else
                        {
                            projectLevelTag = new ProjectLevelTagDefinition(name);
                            projectLevelTagDefinitions.Add(projectLevelTag);
                        }
                        projectLevelTag.TagValues.Add(tagValue);
                    }
                }
            }

            return projectLevelTagDefinitions;
        }

        /// <summary>
        /// Reads sections from the library's BaseDocs table, each stamped with the library id. By
        /// default only rows with Critical above zero are returned; passing true for
        /// includeUnlicensed drops the filter. License status, tag counter, style and origin
        /// columns are not read here.
        /// </summary>
        internal static SectionCollection GetSections(BaseDocument baseDocument, Boolean includeUnlicensed = false)
        {
            SectionCollection sections = new SectionCollection();

            using (var con = ActiveServer.GetConnection(baseDocument.GetDbName()))
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = "SELECT DivID, SectionNumber, SectionTitle, MajorVersion, MinorVersion FROM BaseDocs";
                if (!includeUnlicensed)
                    cmd.CommandText += " WHERE Critical > 0";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Int32 divId = OurConvert.ToInt(reader["DivID"]);
                        String sectionTitle = OurConvert.ToString(reader["SectionTitle"]);
                        Int64 sectionNumber = OurConvert.ToLong(reader["SectionNumber"]);
                        String majorVersion = OurConvert.ToString(reader["MajorVersion"]);
                        String minorVersion = OurConvert.ToString(reader["MinorVersion"]);
                        
                        BaseDocumentSection section = new BaseDocumentSection(divId, sectionNumber, sectionTitle, majorVersion, minorVersion, baseDocument.Id);                        

                        sections.Add(section);
                    }
                }
            }

            return sections;
        }

        /// <summary>
        /// Returns library sections whose Critical column has the fixed value in the join and whose
        /// DocTagData rows hold at most one non-null TagID. The inner join needs at least one
        /// DocTagData row per section, so a section with no tag rows is left out, while one whose
        /// rows all have a null TagID counts zero and is kept.
        /// </summary>
        internal static SectionCollection GetStubSections(BaseDocument baseDocument)
        {
            var stubSections = new SectionCollection();

            using (var conn = ActiveServer.GetConnection(baseDocument.GetDbName()))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT DivID, bd.SectionNumber, SectionTitle, MajorVersion, MinorVersion\r\n" +
                                  "FROM BaseDocs bd INNER JOIN\r\n" +
                                      "(SELECT SectionNumber, count(TagID) tagcount from DocTagData dtd\r\n" +
                                      "GROUP BY dtd.SectionNumber\r\n" +
                                      "HAVING COUNT(tagid) <= 1) sectionTagCounts\r\n" +
                                  "ON bd.SectionNumber = sectionTagCounts.SectionNumber\r\n" +
                                  "AND bd.Critical = 3";//only get the SectionLicenseStatus.Custom ones
                using (var rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        var divId = OurConvert.ToInt(rdr["DivID"]);
                        var sectionTitle = OurConvert.ToString(rdr["SectionTitle"]);
                        var sectionNumber = OurConvert.ToLong(rdr["SectionNumber"]);
                        var majorVersion = OurConvert.ToString(rdr["MajorVersion"]);
                        var minorVersion = OurConvert.ToString(rdr["MinorVersion"]);

                        // The SQL already limits rows to that Critical value, so each result is
                        // given the Custom status to match.
                        var section = new BaseDocumentSection(divId, sectionNumber, sectionTitle, majorVersion, minorVersion, baseDocument.Id) {LicenseStatus = SectionLicenseStatus.Custom};

                        stubSections.Add(section);
                    }
                }
            }

            return stubSections;
        }

        /// <summary>
        /// Builds a tree of one folder per division, in DivID order and upper-cased, followed by
        /// the library's sections. Folders are added before any section. Only the default
        /// GetSections set is added, so unlicensed sections never appear in the tree.
        /// </summary>
        internal static Belmebex.Base.Collections.TreeDataCollection GetSectionTree(BaseDocument baseDocument)
        {
            var tree = new Belmebex.Base.Collections.TreeDataCollection();

            using (var con = ActiveServer.GetConnection(baseDocument.GetDbName()))
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = "SELECT DivID, DivisionTitle FROM Divisions ORDER BY DivID";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        String title = OurConvert.ToString(reader["DivisionTitle"]).ToUpper();
                        var division = new Folder(title, title, baseDocument.GetID());
                        tree.Add(division);
                    }
                }
            }

            // The division connection is already disposed here; GetSections opens its own.
            foreach (var section in GetSections(baseDocument))
                tree.Add(section);

            return tree;
        }

        /// <summary>
        /// Wraps each usp_GetTagValues row as a BaseDocumentTagValue carrying the value, how many
        /// sections and tags reference it, and whether it is a project-level tag.
        /// </summary>
        internal static TagValueCollection GetTagValues(BaseDocument baseDocument)
        {
            TagValueCollection tagValues = new TagValueCollection();

            using (var con = ActiveServer.GetConnection(baseDocument.GetDbName()))
            {
                var cmd = con.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetTagValues";
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        String value = OurConvert.ToString(reader["TagValue"]);
                        Int32 sectionsReferenced = OurConvert.ToInt(reader["Sections"]);
                        Int32 tagsReferenced = OurConvert.ToInt(reader["Tags"]);
                        Boolean isProjectLevelTag = OurConvert.ToBoolean(reader["IsProjectLevelTag"]);

                        var tagValue = new BaseDocumentTagValue(baseDocument, value, sectionsReferenced, tagsReferenced, isProjectLevelTag);
                        tagValues.Add(tagValue);
                    }
                }
            }

            return tagValues;
        }

        /// <summary>
        /// Opens the system connection and delegates to the helper with the division's own format;
        /// a fresh command is Text by default, which is why the helper sets the command type.
        /// </summary>
        internal static void InsertDefaultDivision(Division division)
        {
            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = con.CreateCommand();
                InsertDefaultDivision(cmd, division.Id, division.Title, division.MasterFormat);
            }
        }

        /// <summary>
        /// Renames a catalog entry in DocTypes; an unknown id updates zero rows and raises no
        /// error.
        /// </summary>
        internal static void SetBaseDocumentName(Int32 baseDocumentID, String name)
        {
            using (var con = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = con.CreateCommand();
                cmd.CommandText = "UPDATE dbo.DocTypes SET TypeName = @Name WHERE DocType = @DocType";
                Connection.AddParameter(cmd, "@DocType", baseDocumentID);
                Connection.AddParameter(cmd, "@Name", name);
                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces a format's default divisions: usp_DeleteDefaultDivisions removes the existing
        /// set, then each division is inserted through the shared command. An empty collection
        /// leaves the format with no defaults. Every insert uses the format argument, not each
        /// division's own format.
        /// </summary>
        internal static void SetDefaultDivisions(DivisionCollection divisions, MasterFormat format)
        {
            using (var conn = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = conn.CreateCommand();

                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_DeleteDefaultDivisions";
                Connection.AddParameter(cmd, "@FormatID", format);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();

                // The helper clears the delete's @FormatID before adding its own parameters on the
                // reused command.
                foreach (Division div in divisions)
                    InsertDefaultDivision(cmd, div.Id, div.Title, format);
            }
        }

        /// <summary>
        /// Replaces the library's whole Divisions table: all rows are deleted, then each division
        /// is inserted on the same command. Each element must be a BaseDocumentDivision; any other
        /// Division subtype throws InvalidCastException at the cast, after the delete has already
        /// run.
        /// </summary>
        internal static void StoreDivisions(String baseDocumentDbName, DivisionCollection divisions)
        {
            using (var conn = ActiveServer.GetConnection(baseDocumentDbName))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = "DELETE FROM Divisions";
                cmd.ExecuteNonQuery();

                foreach (var division in divisions)
                    InsertDivision((BaseDocumentDivision)division, cmd);
            }
        }

        /// <summary>
        /// Keynote storage is handed entirely to MasterKeynoteDalc with the same library, section
        /// id and keynotes.
        /// </summary>
        internal static void StoreKeynotes(BaseDocument baseDoc, Int64 sectionId, IEnumerable<Keynote> keynotes)
        {
            Belmebex.Integration.Keynotes.Dalc.MasterKeynoteDalc.StoreMasterKeynotes(baseDoc, sectionId, keynotes);
        }

        /// <summary>
        /// Replaces all project-level tag associations in the library database. The null check runs
        /// before any connection opens. usp_DeleteProjectLevelTags clears the old set, then one
        /// usp_AddProjectLevelTagAssociation call runs per name and value pair, so a definition
        /// with no values writes nothing and will not come back from GetProjectLevelTagDefinitions.
        /// </summary>
        internal static void StoreProjectLevelTagDefinitions(String baseDocumentDbName, ProjectLevelTagDefinitionCollection projectLevelTagCollection)
        {
            if (projectLevelTagCollection == null)
            {
                throw new ArgumentNullException("projectLevelTagCollection");
            }

            using (var conn = ActiveServer.GetConnection(baseDocumentDbName))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_DeleteProjectLevelTags";
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                cmd.ExecuteNonQuery();

                foreach (var plt in projectLevelTagCollection)
                {
                    foreach (var tagValue in plt.TagValues)
                    {
                        cmd.CommandText = "usp_AddProjectLevelTagAssociation";
                        // Clearing drops the previous pair's @Name and @TagValue so only one of
                        // each is on the command.
                        cmd.Parameters.Clear();
                        Connection.AddParameter(cmd, "@Name", plt.Name);
                        Connection.AddParameter(cmd, "@TagValue", tagValue);
                        Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        // helpers
        private static void InsertDefaultDivision(IDbCommand cmd, Int32 divisionID, String title, MasterFormat format)
        {
            // The command type is set on every call because a command passed from
            // InsertDefaultDivision(Division) starts as Text.
            cmd.CommandType = CommandType.StoredProcedure;
            // Clearing removes parameters left from the delete procedure or the previous insert.
            cmd.Parameters.Clear();
            cmd.CommandText = "usp_InsertDefaultDivision";
            Connection.AddParameter(cmd, "@DivisionID", divisionID);
            Connection.AddParameter(cmd, "@Title", title);
            Connection.AddParameter(cmd, "@FormatID", format);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        private static void InsertDivision(BaseDocumentDivision division, IDbCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = "INSERT INTO Divisions (DivID, DivisionTitle) VALUES (@id, @title)";
            Connection.AddParameter(cmd, "@id", division.Id);
            Connection.AddParameter(cmd, "@title", division.Title);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Updates the Rank column that GetBaseDocuments and GetBaseDocInfo read back; an unknown
        /// id updates zero rows.
        /// </summary>
        internal static void SetBaseDocumentRank(Int32 baseDocumentId, int rank)
        {
            using (var conn = ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = "UPDATE dbo.DocTypes SET Rank = @Rank WHERE DocType = @DocType";
                Connection.AddParameter(cmd, "@DocType", baseDocumentId);
                Connection.AddParameter(cmd, "@Rank", rank);
                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
