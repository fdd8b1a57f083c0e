/*
 * Reads and writes the database rows behind a project's sections: their content, published RTF,
 * check-out state, associations, keynote flag, edit history and tags. Most internal methods open
 * their own connection through ActiveServer.GetConnection, build one IDbCommand (SQL text or
 * stored procedure), add parameters through Connection.AddParameter, often call
 * Connection.FormatParameters, and run it. The private helpers take an existing command, clear its
 * parameters and reset its type first, so one command can run several statements in a row;
 * StoreContent, for example, writes content, then published content, then an edit-history entry.
 * Display section numbers given as strings go through GetSectionNumberForStoring before reaching
 * the content and section procedures. Tag writes from StoreTags and UpdateTags run inside one
 * transaction. Edit-history dates are written as seconds since 1970-01-01 and read back with
 * DATEADD.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Belmebex.Base;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs.Dalc;
using Belmebex.Integration.Bindings;
using Belmebex.Integration.Keynotes;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects.Dalc
{
    /// <summary>
    /// Stateless static data-access class; every member works only from its arguments, the active
    /// server settings and the database, so calls from different places don't interfere through
    /// fields.
    /// </summary>
    internal static class ProjectSectionDalc
    {
        #region Private Constants
        /// <summary>
        /// Paragraph id that GetTags treats as "no mapping": a tag row carrying this id adds only
        /// the tag itself, while a row with any other paragraph id also adds a ProjectTagMapping to
        /// that tag.
        /// </summary>
        private const int DefaultMappingParagraphID = 1;
        /// <summary>
        /// Style flag that GetInfo reports when the section has no SectionData row yet, i.e.
        /// content was never stored for it.
        /// </summary>
        private const int DefaultStyleFlagValue = 1;	// fSectStylesSTD

        // Source: GetInsertDate.sql::<Comment Section "Special Section Numbers">
        private const String SpecialSectionNumber_TableOfContents = "00001";
        /// <summary>
        /// GetSectionNumberForStoring returns these padded strings for section numbers 0 and 1
        /// instead of trimming their zeros; without these cases "00000" would trim to an empty
        /// string and "00001" to "1".
        /// </summary>
        private const String SpecialSectionNumber_TitlePage = "00000";

        /// <summary>
        /// Bit mask applied with &amp; to a row's TagType in GetTags; when set, the row becomes an
        /// option-item mapping. Example: TagType 9 (8 | 1) has the bit, TagType 4 does not.
        /// </summary>
        private const int TagType_BracketOptionMapping = 8;
        #endregion Private Constants

        #region Internal Methods
        /// <summary>
        /// Checks the section in.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="sectionId">The section id.</param>
        /// <param name="checkoutType">Type of the checkout.</param>
        internal static void CheckInSection(Int32 projectId, Int64 sectionId, SectionCheckoutType checkoutType)
        {
            // Checks a section back in through usp_CheckInSection; nothing is read back, so the
            // caller learns of a problem only if ExecuteNonQuery throws.
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                // Setting StoredProcedure makes CommandText a procedure name rather than SQL text.
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "usp_CheckInSection";
                Connection.AddParameter(cmd, "@ProjectID", projectId);
                Connection.AddParameter(cmd, "@SectionNumber", sectionId);
                // The checkout type enum is handed to AddParameter as is, together with the
                // project and the numeric section id.
                Connection.AddParameter(cmd, "@CheckoutType", checkoutType);

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Gets all section associations.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        internal static Dictionary<String, List<String>> GetAllSectionAssociations(Project project)
        {
            // Groups the names of a project's associated sections by assembly code, reading the
            // association view once.
            Int32 projId = project.GetId();

            Dictionary<String, List<String>> retval = new Dictionary<String, List<String>>();

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                // A plain text command; its parameter uses the @ name form.
                System.Data.IDbCommand cmd = conn.CreateCommand();

                cmd.CommandText = "SELECT AssemblyCode, SectionName "
                                + "FROM View_ProjectSectionAssociations "
                                + "WHERE ProjectID = @projectId";
                Connection.AddParameter(cmd, "@projectId", projId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);


                using (System.Data.IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Both columns go through OurConvert.ToString, so the key and name come
                        // out as strings whatever the column types.
                        String assemblyCode = OurConvert.ToString(reader["AssemblyCode"]);
                        String sectionName = OurConvert.ToString(reader["SectionName"]);

                        // The first row for an assembly code creates its list and stores it in the
                        // map; later rows append to that list. Example: rows (A, Doors), (A,
                        // Windows), (B, Roofing) give A → [Doors, Windows] and B → [Roofing].
                        // Duplicate rows are kept as duplicate names.
                        List<string> sectionNames = null;
                        retval.TryGetValue(assemblyCode, out sectionNames);

                        if (null == sectionNames)
                        {
                            sectionNames = new List<String>() { };
                            retval.Add(assemblyCode, sectionNames);
                        }

                        sectionNames.Add(sectionName);
                    }

                    reader.Close();
                }
            }

            // With no rows the map is empty, never null.
            return retval;
        }

        /// <summary>
        /// Gets the associated sections.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="assemblyCode">The assembly code.</param>
        /// <returns></returns>
        internal static SectionCollection GetAssociatedSections(Project project, String assemblyCode)
        {
            // Loads the sections tied to one assembly code of the project, building a
            // ProjectSection for each.
            Int32 projId = project.GetId();
            SectionCollection retval = new SectionCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // The project filter sits in the inner join's ON clause on both tables, which
                // filters like a WHERE clause. DISTINCT collapses repeated association rows that
                // point at the same section.
                cmd.CommandText = "SELECT DISTINCT SectionNumber, SectionName, Origin\r\n"
                    + "FROM SectionAssociations sa\r\n"
                    + "INNER JOIN Sections s\r\n"
                    + "ON sa.ProjectID = @projectId\r\n"
                    + "AND sa.SectionID = s.SectionNumber\r\n"
                    + "AND sa.AssemblyCode = @assemblyCode\r\n"
                    + "AND s.ProjectID = @projectId";
                Connection.AddParameter(cmd, "@projectId", projId);
                Connection.AddParameter(cmd, "@assemblyCode", assemblyCode);
                Connection.FormatParameters(cmd);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        long sectionId = OurConvert.ToLong(reader["SectionNumber"]);
                        // The suffix marks the name for display, e.g. "Concrete" becomes "Concrete
                        // (By Association)"; the returned sections carry this altered name, not
                        // the stored one.
                        string sectionName = OurConvert.ToString(reader["SectionName"]) + " (By Association)";
                        int sectionOrigin = OurConvert.ToInt(reader["Origin"]);

                        // Origin is passed as the raw stored number.
                        ProjectSection section = new ProjectSection(project, sectionId, sectionName, sectionOrigin);
                        retval.Add(section);
                    }
    
                    reader.Close();
                }
            }

            // An empty collection when no association matches.
            return retval;
        }

        /// <summary>
        /// Gets the checkout author.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="checkoutType">Type of the checkout (AUC or Regular or None (0)).</param>
        /// <returns>Name of the author who has checked out the section or <c>String.Empty</c> if the specified
        /// <paramref name="sectionID"/> is not checked out.</returns>
        internal static string GetCheckoutAuthor(int projectID, long sectionID, SectionCheckoutType checkoutType)
        {
            // Looks up who holds a check-out of the section, optionally narrowed to one checkout
            // type.
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                // A checkout type of 0 makes the second OR branch true, so any type matches; any
                // other value matches only rows of that type.
                cmd.CommandText = "SELECT Author FROM dbo.Checkouts WHERE SectionID = @SectionNumber AND ProjectID = @ProjectID "
                                    + "AND (SectionType = @CheckoutType OR @CheckoutType = 0)";
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@CheckoutType", checkoutType);
                Connection.FormatParameters(cmd);

                // ExecuteScalar gives the Author of the first matching row, or null when there is
                // no check-out row.
                object authorObj = cmd.ExecuteScalar();

                // No row turns into String.Empty, which callers read as not checked out.
                return (authorObj != null) ? OurConvert.ToString(authorObj) : string.Empty;
            }
        }

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section number.</param>
        /// <returns></returns>
        internal static string GetContent(int projectID, long sectionID)
        {
            // Starts as empty, which is what is returned when no content row or no data exists.
            string sectionContent = string.Empty;

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();

                // MarkupFlag = 0 selects the regular content row rather than a markup copy of the
                // section.
                cmd.CommandText = "SELECT SectionData FROM SectionData "
                                + "WHERE ProjectID = @projectID AND SectionNumber = @sectionID " +
                                "AND MarkupFlag = 0";
                Connection.AddParameter(cmd, "@projectID", projectID);
                Connection.AddParameter(cmd, "@sectionID", sectionID);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                object contentObj = cmd.ExecuteScalar();

                // A SectionData row can exist with a NULL column; ExecuteScalar then gives
                // DBNull.Value rather than null, so both cases are tested.
                if (contentObj != null && contentObj.GetType() != typeof(DBNull))
                {
                    byte[] content = (byte[])contentObj;
                    // ASCIIEncoding maps every byte above 127 to '?', so non-ASCII characters in
                    // the stored data do not come back as they were.
                    sectionContent = new System.Text.ASCIIEncoding().GetString(content);

                    // Drops anything stored ahead of the RTF header. The test is > 0 because 0
                    // means the text already starts with the header and -1 (header not found) must
                    // leave the whole string. Example: four bytes before "{\rtf1" give startIndex
                    // 4, and the first four characters are cut.
                    int startIndex = sectionContent.IndexOf(@"{\rtf1");
                    if (startIndex > 0)
                    {
                        sectionContent = sectionContent.Substring(startIndex);
                    }
                }
            }

            return sectionContent;
        }

        /// <summary>
        /// Gets the contentas byte array.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="section">The section.</param>
        /// <returns></returns>
        internal static Byte[] GetContentasByteArray(Project project, Section section)
        {
            // Same row and column as GetContent, but returned as raw bytes with no decoding or
            // header stripping.
            Int32 projId = project.GetId();
            Byte[] retVal = null;

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                // MarkupFlag = 0 again picks the non-markup content row.
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT SectionData "
                                + "FROM SectionData "
                                + "WHERE ProjectId = @projectId AND SectionNumber = @sectionId " +
                                " AND MarkupFlag = 0";
                Connection.AddParameter(cmd, "@projectId", projId);
                Connection.AddParameter(cmd, "@sectionId", section.Id);
                Connection.FormatParameters(cmd);

                object contentObj = cmd.ExecuteScalar();

                // Null is returned, not an empty array, when the row is missing or its column is
                // NULL.
                if (contentObj != null && contentObj.GetType() != typeof(DBNull))
                {
                    retVal = (Byte[])contentObj;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <param name="project">The project.</param>
        /// <param name="title">The title.</param>
        /// <param name="format">The format.</param>
        /// <param name="styleFlag">The style flag.</param>
        /// <param name="originBaseDocumentID">The origin base document ID.</param>
        /// <param name="needReapplyChecklist">if set to <c>true</c> [need reapply checklist].</param>
        /// <param name="styleSheetId">The style sheet id.</param>
        internal static void GetInfo(long sectionId, Project project, out string title, out MasterFormat format, out int styleFlag,
                                     out int originBaseDocumentID, out bool needReapplyChecklist, out int styleSheetId)
        {
            // Runs two queries on one command: the Sections row is required, the SectionData row
            // is optional. Every out parameter gets a value on each path, or an exception is
            // thrown before any are used.
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();

                Int32 projectID = project.GetId();

                // The first query gives the title and the origin, which is passed back as
                // originBaseDocumentID.
                cmd.CommandText = "SELECT SectionName, Origin FROM Sections WHERE ProjectID = @projectId AND SectionNumber = @sectionId";
                Connection.AddParameter(cmd, "@projectId", projectID);
                Connection.AddParameter(cmd, "@sectionId", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // A missing Sections row is an error, unlike the missing SectionData row
                    // below, which falls back to defaults.
                    if (false == reader.Read())
                    {
                        throw new Exception(string.Format("Could not find Section ({0}) in Project having Id ({1}).",
                            sectionId, projectID));
                    }

                    title = OurConvert.ToString(reader["SectionName"]);
                    originBaseDocumentID = OurConvert.ToInt(reader["Origin"]);
                }

                // Parameters must be cleared before reuse; otherwise the second query would carry
                // two copies of each name.
                cmd.Parameters.Clear();
                // No MarkupFlag filter here, so the first SectionData row the database returns is
                // used.
                cmd.CommandText = "SELECT StyleID, NeedReapplyChecklist, StyleSheetID FROM SectionData WHERE projectID = @projectId AND SectionNumber = @sectionId";
                Connection.AddParameter(cmd, "@projectId", projectID);
                Connection.AddParameter(cmd, "@sectionId", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // SectionData entry may be empty
                    if (reader.Read())
                    {
                        // Style flag, reapply flag and style sheet id all come from the same row.
                        styleFlag = OurConvert.ToInt(reader["StyleID"]);
                        needReapplyChecklist = OurConvert.ToBoolean(reader["NeedReapplyChecklist"]);
                        styleSheetId = OurConvert.ToInt(reader["StyleSheetID"]);
                    }
                    else
                    {
                        // Defaults for a section with no stored content; -1 is what callers
                        // receive as the style sheet id in this case.
                        styleFlag = DefaultStyleFlagValue;
                        needReapplyChecklist = false;
                        styleSheetId = -1;
                    }
                }
            }

            // The format comes from the project's base document, so all sections of one project
            // report the same format.
            BaseDocument baseDocument = project.GetBaseDocument();
            format = baseDocument.GetFormat();
        }

        /// <summary>
        /// Gets the keynote status.
        /// </summary>
        /// <param name="projectSection">The project section.</param>
        /// <returns></returns>
        internal static SectionKeynoteStatus GetKeynoteStatus(ProjectSection projectSection)
        {
            // Reads the keynote flag through usp_GetKeynoteFlag for the section's project and
            // numeric id.
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetKeynoteFlag";

                int projectID = projectSection.Project.GetId();
                long sectionID = projectSection.Id;
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                // The scalar is cast straight to SectionKeynoteStatus; a number with no matching
                // enum member is still returned as that number.
                return (SectionKeynoteStatus)OurConvert.ToInt(cmd.ExecuteScalar());
            }
        }
        
        /// <summary>
        /// Gets the last modified date.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="baseDocumentID">The base document ID.</param>
        /// <returns></returns>
        internal static DateTime GetLastModifiedDate(int projectID, long sectionID, int baseDocumentID)
        {
            // Result will differ depending on section origin
            SectionOrigin origin = ProjectSectionDalc.GetOrigin(projectID, sectionID, baseDocumentID);

            DateTime lastUpdateDate;

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();

                // GetOrigin above has already opened and closed its own connection. Both helpers
                // share this command and clear its parameters before setting their own.
                lastUpdateDate = GetInsertOrSaveDate(cmd, projectID, sectionID);

                // The Calloffs date is used only when SectionEdits gave no usable date and the
                // section came from bindings; other origins keep OurConvert.MinimumDateTime in
                // that case.
                if ((lastUpdateDate == OurConvert.MinimumDateTime) && (origin == SectionOrigin.AddedByBindings))
                {
                    lastUpdateDate = GetBimRefreshDate(cmd, projectID, sectionID);
                }

                // Either a date from SectionEdits, one from Calloffs, or
                // OurConvert.MinimumDateTime.
                return lastUpdateDate;
            }
        }

        /// <summary>
        /// Gets the markups.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        internal static SectionCollection GetMarkups(Project project)
        {
            // Lists the project's markup sections that are not archived, skipping the low numbers
            // up to 5.
            Int32 projId = project.GetId();
            SectionCollection sections = new SectionCollection();

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                ConnectionType connType = ActiveServer.ConnectionSettings.ConnectionType;

                // Only the ODBC and SQL connection types get a command text; FormatParameters
                // isn't called in this method.
                switch (connType)
                {
                    // ODBC uses positional "?" markers, so the parameter is added without a name
                    // and its position carries the meaning.
                    case ConnectionType.ODBC:
                        cmd.CommandText = "SELECT DISTINCT SectionName, SectionNumber, Origin "
                                        + "FROM Sections "
                                        + "WHERE ProjectID = ? AND SectionNumber > CONVERT(bigint, 5) " +
                                          "AND MarkupFlag = 1 AND ArchiveFlag = 0";
                        Connection.AddParameter(cmd, projId);
                        break;

                    // SQL Server uses the named @projectId parameter.
                    case ConnectionType.SQL:
                        cmd.CommandText = "SELECT DISTINCT SectionName, SectionNumber, Origin "
                                        + "FROM Sections "
                                        + "WHERE ProjectID = @projectId AND SectionNumber > CONVERT(bigint, 5) " + // Hidden sections are from 1 to 5
                                          "AND MarkupFlag = 1 AND ArchiveFlag = 0";
                        Connection.AddParameter(cmd, "@projectId", projId);
                        break;
                }

                // Unlike GetSections there is no ORDER BY and no duplicate check, so row order
                // comes from the database.
                using (System.Data.IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string sectionName =
                            OurConvert.ToString(reader["SectionName"]);
                        long sectionNumber =
                            OurConvert.ToLong(reader["SectionNumber"]);
                        // Origin is cast to SectionOrigin and back to int for the constructor, so
                        // the stored number passes through unchanged.
                        SectionOrigin sectionOrigin = (SectionOrigin)OurConvert.ToInt(reader["Origin"]);
                        ProjectSection section =
                            new ProjectSection(project, sectionNumber, sectionName, (int)sectionOrigin);
                        sections.Add(section);
                    }
                }
            }

            return sections;
        }

        /// <summary>
        /// Returns the section's NextParagraphID column converted to a string; the value is read
        /// only, not incremented or reserved.
        /// </summary>
        internal static string GetNextParagraphId(int projectId, Int64 sectionId)
        {
            using (System.Data.IDbConnection server = ActiveServer.GetConnection())
            {
                using (System.Data.IDbCommand cmd = server.CreateCommand())
                {
                    cmd.CommandText = "SELECT NextParagraphID FROM dbo.Sections WHERE ProjectID = @projectId AND SectionNumber = @sectionId";
                    Connection.AddParameter(cmd, "@projectId", projectId);
                    Connection.AddParameter(cmd, "@sectionId", sectionId);
                    Connection.FormatParameters(cmd);

                    // Both the command and the connection are disposed by the using blocks before
                    // the value reaches the caller.
                    return OurConvert.ToString(cmd.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Gets the origin.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns></returns>
        internal static SectionOrigin GetOrigin(ProjectSection section)
        {
            // Convenience overload that takes project id, section id and base document id from the
            // section object.
            return GetOrigin(section.Project.GetId(), section.Id, section.GetBaseDocumentID());
        }

        /// <summary>
        /// Gets the origin.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="baseDocumentID">The base document ID.</param>
        /// <returns></returns>
        internal static SectionOrigin GetOrigin(int projectID, long sectionID, int baseDocumentID)
        {
            // A base document id of 0 is taken as imported from file, with no database query.
            if (0 == baseDocumentID)
            {
                return SectionOrigin.ImportedFromFile;
            }

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                // Only the newest insert-or-delete edit counts. Example: a BaseDocumentInsert
                // followed later by a Delete gives AddedByBindings; a Delete followed later by a
                // BaseDocumentInsert gives InsertedFromMaster.
                cmd.CommandText =
                    "SELECT TOP 1 Type FROM SectionEdits WHERE ProjectID = @ProjectID AND SectionID = @SectionID " +
                    "AND (Type = @EditTypeInsert OR Type = @EditTypeDelete) ORDER BY Date DESC";
                // Edit type strings come from SectionEditTypeStrings, the same constants
                // UpdateSectionEditHistory callers write.
                Connection.AddParameter(cmd, "@EditTypeInsert", SectionEditTypeStrings.BaseDocumentInsert);
                Connection.AddParameter(cmd, "@EditTypeDelete", SectionEditTypeStrings.Delete);
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionID", sectionID);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                object retVal = cmd.ExecuteScalar();

                // "as string" makes a non-string scalar compare unequal, and no row gives null;
                // both fall through to AddedByBindings.
                if (retVal != null && ((retVal as string) == SectionEditTypeStrings.BaseDocumentInsert))
                {
                    return SectionOrigin.InsertedFromMaster;
                }

                // The fallback for a newest Delete, for no edit row at all and for any other
                // value.
                return SectionOrigin.AddedByBindings;
            }
        }

        /// <summary>
        /// Gets the publish content.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="sectionId">The section id.</param>
        /// <returns></returns>
        internal static string GetPublishedContent(Int32 projectId, Int64 sectionId)
        {
            // Empty string is returned when no published content is stored.
            String retVal = string.Empty;

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                using (System.Data.IDbCommand cmd = conn.CreateCommand())
                {
                    // Reads SectionRTF, not SectionData; unlike GetContent, nothing before the RTF
                    // header is stripped.
                    cmd.CommandText = "SELECT SectionRTF FROM SectionData "
                                    + "WHERE ProjectId = @projectId AND SectionNumber = @sectionId " +
                                    "AND MarkupFlag = 0";
                    Connection.AddParameter(cmd, "@projectId", projectId);
                    Connection.AddParameter(cmd, "@sectionId", sectionId);
                    Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                    object contentObj = cmd.ExecuteScalar();

                    if (contentObj != null && contentObj.GetType() != typeof(DBNull))
                    {
                        byte[] content = (byte[])contentObj;
                        // The same ASCII decoding as GetContent, so bytes above 127 come back as
                        // '?'.
                        retVal = new ASCIIEncoding().GetString(content);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the section.
        /// </summary>
        /// <param name="sectionId">The section id.</param>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        internal static ProjectSection GetSection(long sectionId, Project project)
        {
            // Stays null when no row matches, and null is what the caller gets.
            ProjectSection section = null;

            int projId = project.GetId();

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                // The stored SectionNumber is converted to bigint before comparing, so the match
                // is on its numeric value and not on how the number is written.
                cmd.CommandText = "SELECT id, SectionName, DocType, Origin, KeynoteFlag FROM Sections "
                                + "WHERE ProjectID = @projectId AND CONVERT(bigint, SectionNumber) = @sectionId";
                Connection.AddParameter(cmd, "@projectId", projId);
                Connection.AddParameter(cmd, "@sectionId", sectionId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first matching row is used.
                    if (reader.Read())
                    {
                        int sectionID = OurConvert.ToInt(reader["id"]);
                        string sectionName = OurConvert.ToString(reader["SectionName"]);
                        int origin = OurConvert.ToInt(reader["Origin"]);
                        // Unlike GetMarkups, the keynote flag is loaded here and placed on the
                        // section.
                        SectionKeynoteStatus keynoteStatus = (SectionKeynoteStatus)OurConvert.ToInt(reader["KeynoteFlag"]);

                        section = new ProjectSection(project, sectionId, sectionName, origin);
                        section.KeynoteStatus = keynoteStatus;
                        // SQLID receives the row's id column, which is separate from the section
                        // number passed to the constructor.
                        section.SQLID = sectionID;
                    }
                }
            }

            return section;
        }

        /// <summary>
        /// Gets the sections.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        internal static SectionCollection GetSections(Project project)
        {
            // Lists the project's visible, non-markup sections in section-number order, one entry
            // per number.
            int projId = project.GetId();
            SectionCollection sections = new SectionCollection();

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                // DISTINCT applies to all four columns, so one section number can still come back
                // twice when name, origin or keynote flag differ.
                cmd.CommandText = "SELECT DISTINCT SectionName, SectionNumber, Origin, KeynoteFlag "
                                + "FROM Sections "
                                + "WHERE ProjectID = @projectId AND SectionNumber > CONVERT(bigint, 5) AND MarkupFlag = 0 "  // Hidden sections are from 1 to 5
                                + "ORDER BY SectionNumber";
                Connection.AddParameter(cmd, "@projectId", projId);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string sectionName = OurConvert.ToString(reader["SectionName"]);
                        long sectionNumber = OurConvert.ToLong(reader["SectionNumber"]);
                        int origin = OurConvert.ToInt(reader["Origin"]);
                        SectionKeynoteStatus keynoteStatus = (SectionKeynoteStatus)OurConvert.ToInt(reader["KeynoteFlag"]);
                        ProjectSection section = new ProjectSection(project, sectionNumber, sectionName, origin);
                        section.KeynoteStatus = keynoteStatus;

                        // Keeps the first row for a number. Example: rows (4100, Concrete, 1, 0)
                        // and (4100, Concrete, 1, 2) both arrive, and only the first becomes a
                        // section.
                        if (false == sections.ContainsSection(sectionNumber))
                            sections.Add(section);
                    }
                }
            }

            // An empty collection when the project has no such sections.
            return sections;
        }

        /// <summary>
        /// Gets the tags.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns></returns>
        internal static TagCollection GetTags(ProjectSection section)
        {
            // Builds one ProjectTag per TagID from the rows of usp_GetProjectTags and adds each
            // row's paragraph or option mapping to that tag.
            TagCollection tags = new TagCollection(section);

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "usp_GetProjectTags";

                int projectID = section.Project.GetId();
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", section.Id);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                using (System.Data.IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Values are uppercased and trimmed before the empty check, so a value of
                        // spaces only is skipped too, and the tag values kept are upper case.
                        String tagValueDB = OurConvert.ToString(reader["TagValue"]).ToUpper().Trim();

                        if (string.IsNullOrEmpty(tagValueDB))
                        {
                            continue;   // Folks, this check should not really be necessary since the stored proc we call is
                                        // supposed to filter out empty Calloff Tags.  However, this is the ProgressComplete
                                        // project, and there we've got an empty TAG (not selected) with ID=2.
                        }

                        int tagId = OurConvert.ToInt(reader["TagID"]);
                        int parentTagId = OurConvert.ToInt(reader["ParentID"]);
                        int order = OurConvert.ToInt(reader["TagOrder"]);
                        int tagType = OurConvert.ToInt(reader["TagType"]);
                        // Paragraph id, option set index and option item index together locate the
                        // mapping a row describes.
                        int paragraphID = OurConvert.ToInt(reader["ParagraphID"]);
                        int optionSetIndex = OurConvert.ToInt(reader["OptionSetIndex"]);
                        int optionItemIndex = OurConvert.ToInt(reader["OptionItemIndex"]);
                        // Selection comes from this row; for a tag spread over several rows, the
                        // tag keeps the selection of its first row while each mapping keeps its
                        // own row's selection.
                        ProjectTagSelection tagSelection = OurConvert.ToBoolean(reader["Selected"])
                                                               ? ProjectTagSelection.Selected
                                                               : ProjectTagSelection.Unselected;
                        SelectionOrigin selectionOrigin = (SelectionOrigin)OurConvert.ToInt(reader["SelectionOrigin"]);
                        ProjectTag tag = null;

                        // The first row for a TagID creates the tag; later rows fetch it so their
                        // mappings join the same tag. Example: rows for tag 7 with paragraph 1 and
                        // paragraph 12 give one tag with a single mapping for paragraph 12.
                        if (false == tags.ContainsTag(tagId))
                        {
                            tag = new ProjectTag(tags, tagId, parentTagId, tagValueDB, order, tagSelection, selectionOrigin);
                            tags.Add(tag);
                        }
                        else
                        {
                            Tag proposedTag = null;
                            tags.TryGetTag(tagId, out proposedTag);
                            tag = proposedTag as ProjectTag;
                        }

                        // Rows carrying the default paragraph id stand for the tag itself and add
                        // no mapping.
                        if (paragraphID != DefaultMappingParagraphID)
                        {
                            ProjectTagMapping mapping = null;

                            // Option-item mappings keep the option set and item indices; plain
                            // paragraph mappings are built without them.
                            if ((tagType & TagType_BracketOptionMapping) > 0)
                            {
                                // Selected is true for any selection other than Unselected; the
                                // row's selection origin is kept too.
                                mapping = new ProjectTagMapping(tag, paragraphID, optionSetIndex, optionItemIndex, tagSelection != ProjectTagSelection.Unselected, selectionOrigin, TagMappingType.OptionItem);
                            }
                            else
                            {
                                mapping = new ProjectTagMapping(tag, paragraphID, tagSelection != ProjectTagSelection.Unselected, selectionOrigin);
                            }

                            tag.GetMappings().Add(mapping);
                        }
                    }
                }
            }

            // Tags whose values were empty after trimming are absent from the collection.
            return tags;
        }

        /// <summary>
        /// Inserts the section association.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="assembly">The assembly.</param>
        internal static void InsertSectionAssociation(Project project, string sectionID, string assembly)
        {
            // Adds one association row linking a section to an assembly code.
            int projId = project.GetId();

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();

                // Same ODBC/SQL split as GetMarkups: positional "?" parameters must be added in
                // column order, while SQL uses names. The section id is stored as the string
                // given.
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText = "INSERT INTO SectionAssociations(ProjectID, SectionID, AssemblyCode) ";
                        cmd.CommandText += "VALUES(?, ?, ?)";

                        Connection.AddParameter(cmd, projId);
                        Connection.AddParameter(cmd, sectionID);
                        Connection.AddParameter(cmd, assembly);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText = "INSERT INTO SectionAssociations(ProjectID, SectionID, AssemblyCode) ";
                        cmd.CommandText += "VALUES(@ProjectID, @SectionID, @AssemblyCode)";

                        Connection.AddParameter(cmd, "@ProjectID", projId);
                        Connection.AddParameter(cmd, "@SectionID", sectionID);
                        Connection.AddParameter(cmd, "@AssemblyCode", assembly);
                        break;
                }

                // No FormatParameters call is made before execution in this method.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Determines whether [is checklist update needed] [the specified section].
        /// </summary>
        /// <param name="projectSection">The project section.</param>
        /// <returns>
        /// 	<c>true</c> if [is checklist update needed] [the specified section]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsChecklistUpdateNeeded(ProjectSection projectSection)
        {
            // Asks usp_DoProjectTagsNeedUpdate whether the section's stored tags need refreshing.
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_DoProjectTagsNeedUpdate";

                int projectID = projectSection.Project.GetId();
                long sectionID = projectSection.Id;
                // GetBaseDocumentID supplies the @SectionOrigin argument; the project's binding
                // set adds its base document id and client name.
                int origin = projectSection.GetBaseDocumentID();

                BindingSet bindingSet = projectSection.Project.GetBindingSet();
                int bindingBaseDocumentId = bindingSet.BaseDocumentId;
                string bindingClientName = bindingSet.ClientName;

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@SectionOrigin", origin);
                Connection.AddParameter(cmd, "@BindingDocumentID", bindingBaseDocumentId);
                Connection.AddParameter(cmd, "@BindingClientName", bindingClientName);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                // CommandTimeout is in seconds; 90 replaces the provider default for this
                // procedure.
                cmd.CommandTimeout = 90;

                int isUpdateNeeded = OurConvert.ToInt(cmd.ExecuteScalar());

                // Only exactly 1 gives true; 0, 2 or any other value gives false.
                return (isUpdateNeeded == 1);
            }
        }

        /// <summary>
        /// Determines whether the section is saved.
        /// </summary>
        /// <param name="projectSection">The proj section.</param>
        /// <returns>
        /// 	<c>true</c> if the section is saved; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSaved(ProjectSection projectSection)
        {
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();

                int projectID = projectSection.Project.GetId();
                long sectionID = projectSection.Id;
                // SELECT 1 yields 1 for any SectionData row of the section regardless of
                // MarkupFlag, and null when none exists, so "saved" means a row exists whatever
                // its content.
                cmd.CommandText = "SELECT 1 FROM SectionData WHERE ProjectID = @ProjectID AND SectionNumber = @SectionID";
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionID", sectionID);
                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                object idResult = cmd.ExecuteScalar();

                // Only the presence of a row is tested, not the value returned.
                return (null != idResult) ? true : false;
            }
        }

        /// <summary>
        /// Determines whether [is section called for] [the specified section].
        /// </summary>
        /// <param name="projectSection">The project section.</param>
        /// <returns>
        /// 	<c>true</c> if [is section called for] [the specified section]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsSectionCalledFor(ProjectSection projectSection)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                // Takes the same five arguments as usp_DoProjectTagsNeedUpdate but keeps the
                // default command timeout.
                cmd.CommandText = "usp_IsSectionCalledFor";

                int projectID = projectSection.Project.GetId();
                long sectionID = projectSection.Id;
                int origin = projectSection.GetBaseDocumentID();

                BindingSet bindingSet = projectSection.Project.GetBindingSet();
                int bindingBaseDocumentId = bindingSet.BaseDocumentId;
                string bindingClientName = bindingSet.ClientName;

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@SectionOrigin", origin);
                Connection.AddParameter(cmd, "@BindingDocumentID", bindingBaseDocumentId);
                Connection.AddParameter(cmd, "@BindingClientName", bindingClientName);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                int isCalledFor = OurConvert.ToInt(cmd.ExecuteScalar());

                // Only exactly 1 means the section is called for.
                return (isCalledFor == 1);
            }
        }
        
        /// <summary>
        /// Removes the section association.
        /// </summary>
        /// <param name="project">The project.</param>
        internal static void RemoveSectionAssociation(Project project)
        {
            // Deletes every association of the project at once, not those of one section.
            Int32 projId = project.GetId();

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();

                // Same ODBC/SQL split as InsertSectionAssociation; the ODBC branch adds one
                // unnamed parameter for the single "?".
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText = "DELETE FROM SectionAssociations WHERE ProjectID = ?";
                        Connection.AddParameter(cmd, projId);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText = "DELETE FROM SectionAssociations WHERE ProjectID = @projectId";
                        Connection.AddParameter(cmd, "@ProjectID", projId);
                        break;
                }

                // Nothing is read back, so the number of rows removed isn't reported.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Saves the section as.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="newSectionID">New ID of the section.</param>
        /// <param name="newSectionTitle">New title of the section.</param>
        /// <param name="author">The author.</param>
        internal static void SaveAs(int projectID, long sectionID, long newSectionID, string newSectionTitle, string author)
        {
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Passes the old and new section numbers, the new name and the author to
                // usp_SaveSectionAs in one call.
                cmd.CommandText = "usp_SaveSectionAs";
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@NewSectionNumber", newSectionID);
                Connection.AddParameter(cmd, "@NewSectionName", newSectionTitle);
                Connection.AddParameter(cmd, "@Author", author);

                // Called without a connection type, as in CheckInSection.
                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores the section.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionNumber">The section ID.</param>
        /// <param name="projectBaseDocumentID">The project base document ID.</param>
        /// <param name="sectionContent">Content of the section.</param>
        /// <param name="styleFlag">The style flag.</param>
        /// <param name="styleSheetID">The style sheet ID.</param>
        /// <param name="updateSectionEdits">if set to <c>true</c> [update section edits].</param>
        internal static void StoreContent(
            int projectID, string sectionNumber, int projectBaseDocumentID, string sectionContent,
            string sectionPublishedContent, int styleFlag, int styleSheetID, bool updateSectionEdits)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                // The procedures receive the stored form from GetSectionNumberForStoring, e.g.
                // "004100" as "4100", while "00000" and "00001" stay padded.
                String substituteSectionNumber = GetSectionNumberForStoring(sectionNumber);

                // ASCIIEncoding writes '?' for any non-ASCII character in the text, so only ASCII
                // survives storage.
                byte[] contentBytes = new ASCIIEncoding().GetBytes(sectionContent);

                // The "usp_SetSectionContent" function does not support Published-RTF, so we do that in another call below.
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = @"usp_SetSectionContent";
                Connection.AddParameter(cmd, @"@ProjectID", projectID);
                Connection.AddParameter(cmd, @"@SectionNumber", substituteSectionNumber);
                Connection.AddParameter(cmd, @"@BaseDocumentID", projectBaseDocumentID);
                // The content goes in as a byte array, not as a string.
                Connection.AddParameter(cmd, @"@SectionContent", contentBytes);
                Connection.AddParameter(cmd, @"@StyleFlag", styleFlag);
                Connection.AddParameter(cmd, @"@StyleSheetID", styleSheetID);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                // The content, published-content and edit-history writes run as separate
                // statements on one connection, with no transaction around them.
                cmd.ExecuteNonQuery();

                // The "usp_SetSectionContent" function does not support Published-RTF, so we do that next.
                if (!string.IsNullOrEmpty(sectionPublishedContent))
                {
                    // Published content is written only when non-empty, with a page count of 0,
                    // reusing this command; the helper converts the section number itself, so the
                    // unconverted number is passed.
                    StorePublishedContent(cmd, projectID, sectionNumber, sectionPublishedContent, 0);
                }

                // The Save entry replaces any earlier Save entry of the section, which moves the
                // date GetLastModifiedDate reports.
                if (updateSectionEdits)
                {
                    long sectionId = Section.GetSectionIdFromDisplayNumber(sectionNumber);  // Need to use the unaltered section number here
                    UpdateSectionEditHistory(cmd, projectID, sectionId, SectionEditTypeStrings.Save);
                }
            }
        }
        
        /// <summary>
        /// Stores the keynote status.
        /// </summary>
        /// <param name="projectSection">The project section.</param>
        /// <param name="status">The status.</param>
        internal static void StoreKeynoteStatus(ProjectSection projectSection, SectionKeynoteStatus status)
        {
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Writes the keynote flag that GetKeynoteStatus and GetSection read back.
                cmd.CommandText = "usp_SetKeynoteFlag";

                int projectID = projectSection.Project.GetId();
                long sectionID = projectSection.Id;
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                // The status enum is passed as the flag value.
                Connection.AddParameter(cmd, "@FlagValue", status);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Stores the legacy content.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionNumber">The section number.</param>
        /// <param name="projectBaseDocumentID">The project base document ID.</param>
        /// <param name="content">The content.</param>
        /// <param name="styleFlag">The style flag.</param>
        /// <param name="styleSheetID">The style sheet ID.</param>
        /// <param name="pageCount">The page count.</param>
        /// <param name="needReapplyChecklist">if set to <c>true</c> [need reapply checklist].</param>
        internal static void StoreLegacyContent(int projectID, string sectionNumber, int projectBaseDocumentID,
                                                byte[] content, int styleFlag, int styleSheetID, int pageCount, bool needReapplyChecklist)
        {
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                // Unlike StoreContent, the content arrives as bytes and is stored unchanged, and a
                // page count is passed as well.
                String substituteSectionNumber = GetSectionNumberForStoring(sectionNumber);

                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "usp_SetSectionContent";

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", substituteSectionNumber);
                Connection.AddParameter(cmd, "@BaseDocumentID", projectBaseDocumentID);
                Connection.AddParameter(cmd, "@SectionContent", content);
                Connection.AddParameter(cmd, "@StyleFlag", styleFlag);
                Connection.AddParameter(cmd, "@StyleSheetID", styleSheetID);
                // Page count is an extra argument to the same usp_SetSectionContent procedure that
                // StoreContent calls without it.
                Connection.AddParameter(cmd, "@PageCount", pageCount);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
                
                // The reapply flag is written after the content, in a second command on the same
                // connection.
                UpdateNeedReapplyChecklistFlag(conn, projectID, Section.GetSectionIdFromDisplayNumber(sectionNumber), needReapplyChecklist);   // Need to use the unaltered section number here
            }
        }

        internal static void StoreNextParagraphId(int projectId, long sectionId, string nextParagraphId)
        {
            using (System.Data.IDbConnection server = ActiveServer.GetConnection())
            {
                using (System.Data.IDbCommand cmd = server.CreateCommand())
                {
                    // Writes the value as given; if no section row matches, the UPDATE touches
                    // zero rows and raises no error.
                    cmd.CommandText = "UPDATE dbo.Sections SET NextParagraphID = @nextParagraphId WHERE ProjectID = @projectId AND SectionNumber = @sectionId";
                    Connection.AddParameter(cmd, "@nextParagraphId", nextParagraphId);
                    Connection.AddParameter(cmd, "@projectId", projectId);
                    Connection.AddParameter(cmd, "@sectionId", sectionId);
                    Connection.FormatParameters(cmd);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Stores the publish content.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionNumber">The section ID.</param>
        /// <param name="content">The content.</param>
        /// <param name="pageCount">The page count.</param>
        internal static void StorePublishedContent(int projectID, string sectionNumber, string content, int pageCount)
        {
            // Two commands are created on one connection: one for the content, one for the PUBLISH
            // edit entry.
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                // The page count reaches usp_SetSectionPublishedContent; StoreContent's path
                // passes 0 instead.
                StorePublishedContent(conn.CreateCommand(), projectID, sectionNumber, content, pageCount);

                // Convert.ToInt64 turns the display number into the numeric id, e.g. "004100" into
                // 4100, which is what SectionEdits is keyed by.
                UpdateSectionEditHistory(conn.CreateCommand(), projectID, Convert.ToInt64(sectionNumber), "PUBLISH");
            }
        }

        /// <summary>
        /// Stores the section in project.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionNumber">The section ID.</param>
        /// <param name="projectBaseDocumentID">The project base document ID.</param>
        /// <param name="sectionTitle">The section title.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="origin">The origin.</param>
        /// <param name="formatVersion">The format version.</param>
        /// <param name="styleSheetID">The style sheet ID.</param>
        internal static void StoreSectionInProject(int projectID, string sectionNumber, int projectBaseDocumentID, string sectionTitle,
                                                   string majorVersion, string minorVersion, int origin, int formatVersion, int styleSheetID)
        {
            // Converted before the connection opens, so a non-numeric number throws before any
            // database work.
            string substituteSectionNumber = GetSectionNumberForStoring(sectionNumber);

            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "usp_SetProjectSection";
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", substituteSectionNumber);
                Connection.AddParameter(cmd, "@BaseDocumentID", projectBaseDocumentID);
                Connection.AddParameter(cmd, "@SectionTitle", sectionTitle);
                Connection.AddParameter(cmd, "@MajorVersion", majorVersion);
                Connection.AddParameter(cmd, "@MinorVersion", minorVersion);
                Connection.AddParameter(cmd, "@Origin", origin);
                // The style sheet id isn't a procedure argument; it is written by the separate
                // UPDATE below.
                Connection.AddParameter(cmd, "@FormatVersion", formatVersion);

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                // The command was a stored-procedure call; switching back to Text is required or
                // the UPDATE string would be sent as a procedure name.
                cmd.CommandType = System.Data.CommandType.Text;
                // Only the non-markup SectionData row receives the style sheet, matched by the
                // converted section number; if no such row exists, nothing is updated.
                cmd.CommandText = "UPDATE dbo.SectionData SET StyleSheetID = @StyleSheetID WHERE ProjectID = @ProjectID AND SectionNumber = @SectionNumber AND MarkupFlag = 0";
                Connection.AddParameter(cmd, "@StyleSheetID", styleSheetID);
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", substituteSectionNumber);
                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
        }

        internal static void StoreTags(int projectId, Int64 sectionId, TagCollection tags)
        {
            // Declared outside the try so the catch can roll back whichever transaction was begun.
            IDbTransaction transaction = null;

            try
            {
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        // Replacing all tags of a section can take longer than the default, so 90
                        // seconds is allowed.
                        cmd.CommandTimeout = 90;

                        transaction = conn.BeginTransaction();
                        // The command must carry the transaction explicitly, or providers reject
                        // commands on a connection with a pending transaction.
                        cmd.Transaction = transaction;

                        // Removes every stored tag row of the section first, then writes the
                        // collection back in full; the commit happens only after the last insert.
                        DeleteProjectTags(projectId, sectionId, transaction, conn, cmd);

                        // Each tag yields one placeholder row or one row per mapping, as decided
                        // in InsertProjectTag.
                        foreach (ProjectTag tag in tags)
                        {
                            InsertProjectTag(projectId, sectionId, cmd, tag);
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception)
            {
                Connection.RollBackTransaction(transaction);
                // "throw;" rethrows after the rollback and keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Tries the check out section.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="authorName">Name of the author.</param>
        /// <param name="checkoutType">Type of the checkout.</param>
        /// <returns></returns>
        internal static SectionCheckoutResult TryCheckOutSection(int projectID, long sectionID, string authorName, SectionCheckoutType checkoutType)
        {
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                // Asks usp_CheckoutSection to check the section out to the author and reads back
                // who holds it if that fails.
                System.Data.IDbCommand cmd = conn.CreateCommand();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "usp_CheckoutSection";
                // The return-value parameter is added before the inputs; a return of 0 from the
                // procedure means the checkout succeeded.
                System.Data.IDataParameter result = Connection.AddReturnValueParameter(cmd, DbType.Int32);
                
                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@CheckoutType", checkoutType);
                Connection.AddParameter(cmd, "@Author", authorName);
                // Sizes 50 and 32 bound the author name and time strings the procedure can return.
                System.Data.IDataParameter checkedOutToAuthor = Connection.AddOutputParameter(cmd, "@CheckedOutToAuthor", 50);
                System.Data.IDataParameter checkedOutAtTime = Connection.AddOutputParameter(cmd, "@CheckedOutAtTime", 32);

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();

                // Output and return values are read only after ExecuteNonQuery, when the provider
                // has filled them.
                bool successfulCheckout = OurConvert.ToInt(result.Value) == 0;
                // On success the author is empty; on failure it is whoever holds the section.
                string author = successfulCheckout ? string.Empty : OurConvert.ToString(checkedOutToAuthor.Value);
                DateTime checkOutDateTime;

                // The time is parsed only on failure. A NULL output gives DBNull, whose ToString
                // is empty, so TryParse fails and DateTime.MinValue is used; TryParse follows the
                // current culture.
                if (successfulCheckout)
                {
                    checkOutDateTime = DateTime.MinValue;
                }
                else if (!DateTime.TryParse(checkedOutAtTime.Value.ToString(), out checkOutDateTime))
                {
                    checkOutDateTime = DateTime.MinValue;
                }

                return new SectionCheckoutResult(successfulCheckout, author, checkOutDateTime);
            }
        }

        /// <summary>
        /// Updates the project tags from calloffs.
        /// </summary>
        /// <param name="projectSection">The project.</param>
        internal static void UpdateProjectTagsFromCalloffs(ProjectSection projectSection)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // Same 90-second timeout as the other tag-refresh procedure,
                // usp_DoProjectTagsNeedUpdate.
                cmd.CommandTimeout = 90;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_UpdateProjectTagsFromCalloffs";

                int projectID = projectSection.Project.GetId();
                long sectionID = projectSection.Id;
                // Same five arguments as IsChecklistUpdateNeeded and IsSectionCalledFor, taken
                // from the section and its project's binding set.
                int origin = projectSection.GetBaseDocumentID();

                BindingSet bindingSet = projectSection.Project.GetBindingSet();
                int bindingBaseDocumentId = bindingSet.BaseDocumentId;
                string bindingClientName = bindingSet.ClientName;

                Connection.AddParameter(cmd, "@ProjectID", projectID);
                Connection.AddParameter(cmd, "@SectionNumber", sectionID);
                Connection.AddParameter(cmd, "@SectionOrigin", origin);
                Connection.AddParameter(cmd, "@BindingDocumentID", bindingBaseDocumentId);
                Connection.AddParameter(cmd, "@BindingClientName", bindingClientName);

                Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

                // The result isn't read; the procedure's changes become visible through GetTags.
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates the section edit history.
        /// </summary>
        /// <param name="projectID">The project ID.</param>
        /// <param name="sectionID">The section ID.</param>
        /// <param name="editType">Type of the edit.</param>
        internal static void UpdateSectionEditHistory(int projectID, long sectionID, string editType)
        {
            using (System.Data.IDbConnection conn = ActiveServer.GetConnection())
            {
                using (System.Data.IDbCommand cmd = conn.CreateCommand())
                {
                    // The private overload deletes any entry of the same edit type and inserts a
                    // new one dated now.
                    UpdateSectionEditHistory(cmd, projectID, sectionID, editType);
                }
            }
        }

        /// <summary>
        /// Updates the tags.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="sectionId">The section id.</param>
        /// <param name="tags">The tags.</param>
        /// <param name="deletedTagIds">The deleted tag ids.</param>
        internal static void UpdateTags(int projectId, Int64 sectionId, TagCollection tags, List<Int32> deletedTagIds)
        {
            IDbTransaction transaction = null;

            try
            {
                using (IDbConnection conn = ActiveServer.GetConnection())
                {
                    using (IDbCommand cmd = conn.CreateCommand())
                    {
                        // Same transaction pattern as StoreTags, but only pending changes are
                        // written and the default timeout applies.
                        transaction = conn.BeginTransaction();
                        cmd.Transaction = transaction;

                        UpdateTags(projectId, sectionId, tags, deletedTagIds, cmd);

                        // Deletions, inserts and updates commit together or are rolled back by the
                        // catch below.
                        transaction.Commit();
                    }
                }
            }
            catch (Exception)
            {
                Connection.RollBackTransaction(transaction);
                throw;
            }
        }
        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// Removes every row of one tag in a section, mapping rows included, since the key is only
        /// project, section and tag id.
        /// </summary>
        private static void DeleteProjectTag(IDbCommand cmd, int projectId, Int64 sectionId, Int32 tagId)
        {
            cmd.CommandType = CommandType.Text;
            // Clearing first lets UpdateTags call this repeatedly on the same command.
            cmd.Parameters.Clear();
            cmd.CommandText = "DELETE FROM dbo.ProjectTags WHERE ProjectID = @ProjectId AND SectionNumber = @SectionId AND TagID = @TagId";
            Connection.AddParameter(cmd, "@ProjectId", projectId);
            Connection.AddParameter(cmd, "@SectionId", sectionId);
            Connection.AddParameter(cmd, "@TagId", tagId);
            Connection.FormatParameters(cmd);
            cmd.ExecuteNonQuery();
        }

        private static void DeleteProjectTags(int projectId, Int64 sectionId, IDbTransaction transaction, IDbConnection conn, IDbCommand cmd)
        {
            // Parameters aren't cleared here, so this relies on a fresh command; StoreTags calls
            // it first, before any other statement uses the command.
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "usp_DeleteProjectTags";
            Connection.AddParameter(cmd, "@ProjectID", projectId);
            Connection.AddParameter(cmd, "@SectionNumber", sectionId);
            Connection.FormatParameters(cmd);
            cmd.ExecuteNonQuery();
        }

        private static DateTime GetBimRefreshDate(IDbCommand cmd, int projectID, long sectionID)
        {
            cmd.Parameters.Clear();
            // Calloffs.Date holds seconds since 1970-01-01, which DATEADD turns into a datetime;
            // e.g. 86400 becomes 1970-01-02. ExecuteScalar takes the first row, which is the
            // newest.
            cmd.CommandText = @"SELECT DATEADD(SECOND, [Date], '1970-01-01')
                                FROM dbo.Calloffs
                                WHERE ProjectID = @projectID AND Section = @sectionID
                                ORDER BY DATE DESC";
            Connection.AddParameter(cmd, "@projectID", projectID);
            Connection.AddParameter(cmd, "@sectionID", sectionID);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            // The scalar is converted with OurConvert.ToDateTime, the same converter the other
            // date reads use.
            return OurConvert.ToDateTime(cmd.ExecuteScalar());
        }

        private static DateTime GetInsertOrSaveDate(IDbCommand cmd, int projectID, long sectionID)
        {
            // Stays the minimum date when there is no edit row, or when the newest one is a delete
            // or has no type.
            DateTime retVal = OurConvert.MinimumDateTime;

            cmd.Parameters.Clear();
            // Picks the newest edit that isn't a markup save; TOP 1 means older entries are never
            // consulted.
            cmd.CommandText = @"SELECT TOP 1 DATEADD(SECOND, [Date], '1970-01-01') AS LastEditDate, Type AS LastEditType
                                        FROM dbo.SectionEdits
                                        WHERE ProjectID = @projectID AND SectionID = @sectionID AND Type != @editTypeMarkupSave
                                        ORDER BY DATE DESC";
            Connection.AddParameter(cmd, "@editTypeMarkupSave", SectionEditTypeStrings.MarkupSave);
            Connection.AddParameter(cmd, "@projectID", projectID);
            Connection.AddParameter(cmd, "@sectionID", sectionID);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

            using (System.Data.IDataReader reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    string lastEditType = OurConvert.ToString(reader["LastEditType"]);

                    // A newest entry of type Delete yields the minimum date rather than the date
                    // of an older save. Example: Save followed later by Delete gives the minimum
                    // date, which lets GetLastModifiedDate fall back to Calloffs for sections
                    // added by bindings.
                    if (false == String.IsNullOrEmpty(lastEditType) && lastEditType != SectionEditTypeStrings.Delete)
                    {
                        retVal = OurConvert.ToDateTime(reader["LastEditDate"]);
                    }
                }
            }

            return retVal;
        }

        internal static String GetSectionNumberForStoring(String normalizedSectionNumber)
        {
            // Int64.Parse throws for null, empty or non-numeric text, so only numeric strings pass
            // on.
            Int64 normalizedNumber = Int64.Parse(normalizedSectionNumber);

            // "0000" parses to 0 and maps to "00000"; "004100" falls through and becomes "4100".
            // The trim works on the original string, so digits after the leading zeros stay as
            // written.
            switch (normalizedNumber)
            {
                case 0:
                    return SpecialSectionNumber_TitlePage;
                case 1:
                    return SpecialSectionNumber_TableOfContents;
            }
            return normalizedSectionNumber.TrimStart('0');
        }

        private static void InsertProjectTag(int projectId, Int64 sectionId, IDbCommand cmd, ProjectTag tag)
        {
            // A tag without mappings becomes one placeholder row with the default paragraph and
            // option indices; a tag with mappings gets one row per mapping and no placeholder row.
            // UpdatePlaceholderProjectTagSelectedState later finds the placeholder row by those
            // same defaults.
            if (0 == tag.GetMappings().Count)
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Clear();
                cmd.CommandText = "usp_InsertProjectTag";
                Connection.AddParameter(cmd, "@ProjectID", projectId);
                Connection.AddParameter(cmd, "@SectionNumber", sectionId);
                Connection.AddParameter(cmd, "@TagID", tag.Id);
                Connection.AddParameter(cmd, "@TagType", (Int32)tag.TagType);
                // Both the extended and the plain tag value are stored.
                Connection.AddParameter(cmd, "@DBTagValue", tag.ExtendedValue);
                Connection.AddParameter(cmd, "@TagValue", tag.Value);
                Connection.AddParameter(cmd, "@ParentID", tag.GetParentTagID());
                Connection.AddParameter(cmd, "@TagOrder", tag.Order);
                Connection.AddParameter(cmd, "@TagNote", tag.Note);
                Connection.AddParameter(cmd, "@ParagraphID", BaseDocumentSectionDalc.DefaultParagraphID);
                Connection.AddParameter(cmd, "@OptionSetIndex", BaseDocumentSectionDalc.DefaultOptionSetIndex);
                Connection.AddParameter(cmd, "@OptionItemIndex", BaseDocumentSectionDalc.DefaultOptionItemIndex);
                // Booleans are sent as 1 or 0.
                Connection.AddParameter(cmd, "@Selected", tag.Selected ? 1 : 0);
                Connection.AddParameter(cmd, "@SelectionOrigin", tag.SelectionOrigin);

                Connection.FormatParameters(cmd);
                cmd.ExecuteNonQuery();
            }
            else
            {
                // Each mapping is written with the tag's own fields repeated on its row.
                foreach (ProjectTagMapping tagMapping in tag.GetMappings())
                {
                    InsertProjectTagMapping(projectId, sectionId, cmd, tag, tagMapping);
                }
            }
        }

        private static void InsertProjectTagMapping(int projectId, Int64 sectionId, IDbCommand cmd, ProjectTag tag, ProjectTagMapping mapping)
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Clear();
            cmd.CommandText = "usp_InsertProjectTag";
            Connection.AddParameter(cmd, "@ProjectID", projectId);
            Connection.AddParameter(cmd, "@SectionNumber", sectionId);
            Connection.AddParameter(cmd, "@TagID", tag.Id);
            // The stored TagType ORs the mapping type into the tag type; GetTags tests bits of
            // this column when reading rows back.
            Connection.AddParameter(cmd, "@TagType", (Int32)mapping.MappingType | (Int32)tag.TagType);
            Connection.AddParameter(cmd, "@DBTagValue", tag.ExtendedValue);
            Connection.AddParameter(cmd, "@TagValue", tag.Value);
            Connection.AddParameter(cmd, "@ParentID", tag.GetParentTagID());
            Connection.AddParameter(cmd, "@TagOrder", tag.Order);
            Connection.AddParameter(cmd, "@TagNote", tag.Note);
            // Math.Max raises any value lower than the shared default to that default, so nothing
            // below the default is stored.
            Connection.AddParameter(cmd, "@ParagraphID", Math.Max(mapping.ParagraphID, BaseDocumentSectionDalc.DefaultParagraphID));
            Connection.AddParameter(cmd, "@OptionSetIndex", Math.Max(mapping.OptionSetIndex, BaseDocumentSectionDalc.DefaultOptionSetIndex));
            Connection.AddParameter(cmd, "@OptionItemIndex", Math.Max(mapping.OptionItemIndex, BaseDocumentSectionDalc.DefaultOptionItemIndex));
            Connection.AddParameter(cmd, "@Selected", mapping.Selected ? 1 : 0);
            // The selection state and origin come from the mapping, not from the tag.
            Connection.AddParameter(cmd, "@SelectionOrigin", (Int32)mapping.SelectionOrigin);

            Connection.FormatParameters(cmd);
            cmd.ExecuteNonQuery();
        }

        private static void StorePublishedContent(System.Data.IDbCommand cmd, int projectID, string sectionNumber, string content, int pageCount)
        {
            // ASCII bytes, so non-ASCII characters are stored as '?'.
            byte[] contentBytes = new System.Text.ASCIIEncoding().GetBytes(content);

            // Receives the display number and converts it here, which is why StoreContent passes
            // its unconverted number.
            string substituteSectionNumber = GetSectionNumberForStoring(sectionNumber);

            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.CommandText = "usp_SetSectionPublishedContent";
            // Clearing is needed because StoreContent hands over a command still holding the
            // parameters of usp_SetSectionContent.
            cmd.Parameters.Clear();
            Connection.AddParameter(cmd, "@ProjectID", projectID);
            Connection.AddParameter(cmd, "@SectionNumber", substituteSectionNumber);
            Connection.AddParameter(cmd, "@PublishedContent", contentBytes);
            Connection.AddParameter(cmd, "@PageCount", pageCount);

            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);

            cmd.ExecuteNonQuery();
        }

        private static void UpdateMappingSelectedStates(Int32 projectId, Int64 sectionId, IDbCommand cmd, MappingCollection mappings)
        {
            foreach (ProjectTagMapping mapping in mappings)
            {
                // Only mappings marked Modified are written; new or unchanged mappings are
                // skipped.
                if (mapping.ModifiedState == PendingUpdateState.Modified)
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Clear();
                    // The WHERE clause names the full row key, so only that mapping's row changes;
                    // TagType is rebuilt with the same OR as InsertProjectTagMapping, and the
                    // option indices with the same Math.Max.
                    cmd.CommandText = @"UPDATE dbo.ProjectTags SET Selected = @Selected, SelectionOrigin = @SelectionOrigin WHERE ProjectID = @ProjectId AND SectionNumber = @SectionId AND TagID = @TagId AND TagType = @TagType AND ParagraphID = @ParagraphId AND OptionSetIndex = @OptionSetIndex AND OptionItemIndex = @OptionItemIndex";
                    Connection.AddParameter(cmd, "@Selected", mapping.Selected ? 1 : 0);
                    Connection.AddParameter(cmd, "@SelectionOrigin", (Int32)mapping.SelectionOrigin);
                    Connection.AddParameter(cmd, "@ProjectId", projectId);
                    Connection.AddParameter(cmd, "@SectionId", sectionId);
                    Connection.AddParameter(cmd, "@TagId", mapping.Tag.Id);
                    Connection.AddParameter(cmd, "@TagType", (Int32)mapping.Tag.TagType | (Int32)mapping.MappingType);
                    Connection.AddParameter(cmd, "@ParagraphId", mapping.ParagraphID);
                    Connection.AddParameter(cmd, "@OptionSetIndex", Math.Max(mapping.OptionSetIndex, BaseDocumentSectionDalc.DefaultOptionSetIndex));
                    Connection.AddParameter(cmd, "@OptionItemIndex", Math.Max(mapping.OptionItemIndex, BaseDocumentSectionDalc.DefaultOptionItemIndex));
                    Connection.FormatParameters(cmd);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        private static void UpdateNeedReapplyChecklistFlag(IDbConnection conn, int projectID, Int64 sectionID, bool needReapplyChecklist)
        {
            // Uses the caller's connection with a new command; StoreLegacyContent calls it after
            // its content write.
            IDbCommand cmd = conn.CreateCommand();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "usp_SetNeedReapplyChecklistFlag";
            Connection.AddParameter(cmd, "@ProjectID", projectID);
            Connection.AddParameter(cmd, "@SectionNumber", sectionID);
            // The bool is passed as is for the flag value.
            Connection.AddParameter(cmd, "@FlagValue", needReapplyChecklist);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        private static void UpdateSectionEditHistory(IDbCommand cmd, int projectID, long sectionID, string editType)
        {
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Parameters.Clear();
            // Deleting first keeps one entry per project, section and edit type: a second Save
            // replaces the first instead of adding a row.
            cmd.CommandText = "DELETE FROM SectionEdits WHERE ProjectID = @projectID AND SectionID = @sectionID AND Type = @editType";
            Connection.AddParameter(cmd, "@projectID", projectID);
            Connection.AddParameter(cmd, "@sectionID", sectionID);
            Connection.AddParameter(cmd, "@editType", editType);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();

            cmd.Parameters.Clear();
            // Date is stored as whole seconds since 1970-01-01 in UTC, the form GetOrigin orders
            // by and GetInsertOrSaveDate reads back with DATEADD. The author comes from
            // EspecsApplicationSettings, not from the caller.
            cmd.CommandText = "INSERT INTO SectionEdits(ProjectID, SectionID, Author, Date, Type) "
                            + "VALUES(@projectID, @sectionID, @authorName, DATEDIFF(second, '1970-01-01', GETUTCDATE()), @editType)";
            Connection.AddParameter(cmd, "@projectID", projectID);
            Connection.AddParameter(cmd, "@sectionID", sectionID);
            Connection.AddParameter(cmd, "@authorName", EspecsApplicationSettings.AuthorName);
            Connection.AddParameter(cmd, "@editType", editType);
            Connection.FormatParameters(cmd, ActiveServer.ConnectionSettings.ConnectionType);
            cmd.ExecuteNonQuery();
        }

        private static void UpdateTags(int projectId, Int64 sectionId, TagCollection tags, List<int> deletedTagIds, IDbCommand cmd)
        {
            // Deletions run before inserts, so a tag id that is both deleted and marked New in one
            // batch ends up inserted.
            foreach (Int32 tag in deletedTagIds)
            {
                DeleteProjectTag(cmd, projectId, sectionId, tag);
            }

            foreach (ProjectTag tag in tags)
            {
                // New tags get full inserts; Modified tags only have their selection state and
                // origin updated; any other state is skipped.
                if (tag.ModifiedState == PendingUpdateState.New)
                {
                    InsertProjectTag(projectId, sectionId, cmd, tag);
                }
                else if (tag.ModifiedState == PendingUpdateState.Modified)
                {
                    // The placeholder update runs even for tags with mappings; when no placeholder
                    // row exists it updates zero rows without error.
                    UpdatePlaceholderProjectTagSelectedState(projectId, sectionId, cmd, tag);
                    MappingCollection mappings = tag.GetMappings();

                    // Only the mappings marked Modified are then written by the helper.
                    if (mappings.Count > 0)
                    {
                        UpdateMappingSelectedStates(projectId, sectionId, cmd, mappings);
                    }
                }
            }
        }

        private static void UpdatePlaceholderProjectTagSelectedState(Int32 projectId, Int64 sectionId, IDbCommand cmd, ProjectTag tag)
        {
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Clear();

            // Matches the row InsertProjectTag writes for a tag without mappings: the bare tag
            // type and the default paragraph and option indices.
            cmd.CommandText = @"UPDATE dbo.ProjectTags SET Selected = @Selected, SelectionOrigin = @SelectionOrigin WHERE ProjectID = @ProjectId AND SectionNumber = @SectionId AND TagID = @TagId AND TagType = @TagType AND ParagraphID = @ParagraphId AND OptionSetIndex = @OptionSetIndex AND OptionItemIndex = @OptionItemIndex";

            Connection.AddParameter(cmd, "@Selected", tag.Selected ? 1 : 0);
            Connection.AddParameter(cmd, "@SelectionOrigin", (Int32)tag.SelectionOrigin);
            Connection.AddParameter(cmd, "@ProjectId", projectId);
            Connection.AddParameter(cmd, "@SectionId", sectionId);
            Connection.AddParameter(cmd, "@TagId", tag.Id);
            Connection.AddParameter(cmd, "@TagType", (Int32)tag.TagType);
            Connection.AddParameter(cmd, "@ParagraphId", BaseDocumentSectionDalc.DefaultParagraphID);
            Connection.AddParameter(cmd, "@OptionSetIndex", BaseDocumentSectionDalc.DefaultOptionSetIndex);
            Connection.AddParameter(cmd, "@OptionItemIndex", BaseDocumentSectionDalc.DefaultOptionItemIndex);
            Connection.FormatParameters(cmd);
            cmd.ExecuteNonQuery();
        }
        #endregion Private Methods
    }
}
