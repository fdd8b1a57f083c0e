/*
 * Stores a project's submissions in SQL: the Submission row and its ProjectSubmissions link, a
 * volume, subgroup, division and entry tree joined by SubmissionItems rows that carry an
 * EntryOrder, volume covers, legends, TOC paragraph styles with their tab rows, and output
 * settings kept as project properties. Each database call opens its own connection from
 * ActiveServer, adds any parameters through Connection, and disposes the connection on exit, with
 * no transaction across calls. Trees are read level by level from View_ProjectSubmissions, and
 * section text is read from View_ProjectPublishedSections and decoded as ASCII. Styles and their
 * tab rows must be loaded or created before they are updated, because the updates write by the IDs
 * that loading stores.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs;
using Belmebex.Especs.Projects;
using Belmebex.Especs.Projects.Dalc;
using Belmebex.Utilities;

namespace Belmebex.VersionControl.Dalc
{
    /// <summary>
    /// Has no fields apart from the six property-name constants, so no state is kept between calls.
    /// Everything a call needs comes from its arguments, the database, or ActiveServer's current
    /// connection and connection type.
    /// </summary>
    internal static class VersionControlDalc
    {
        #region Manufacturing Submission Manager Properties

        /// <summary>
        /// These strings are the keys under which ProjectDalc stores each output setting for a
        /// project. GetSubmissionOutputSettings reads and UpdateSubmissionOutputSettings writes the
        /// same keys, so changing a value here means values stored under the old name are no longer
        /// read.
        /// </summary>
        private const String PropertyName_SubmissionProduceIndividualFiles = "SubmissionManager_ProduceIndividualFiles";
        private const String PropertyName_SubmissionCreateSingleFolder = "SubmissionManager_CreateSingleFolder";
        private const String PropertyName_SubmissionCreateMultipleFolders = "SubmissionManager_CreateMultipleFolders";
        private const String PropertyName_SubmissionIncludeSectionName = "SubmissionManager_IncludeSectionName";
        private const String PropertyName_SubmissionProduceCombinedFile = "SubmissionManager_ProduceCombinedFile";
        /// <summary>
        /// The format setting is stored as a MultiExportFormats name and read back through
        /// GetProjectEnumProperty, unlike the five flags above, which go through the bool property
        /// reader.
        /// </summary>
        private const String PropertyName_SubmissionFileFormats = "SubmissionManager_FileFormats";

        #endregion Manufacturing Submission Manager Properties

        #region Submission Table calls

        /// <summary>
        /// Adds a new Submission to the project.
        /// </summary>
        internal static void AddProjectSubmission(Submission item)
        {
            // This connection carries both inserts and is disposed at the end of the block, before
            // the five paragraph styles below are bound to the new ID and loaded.
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // Each insert gets its own command, created from this same connection.
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The column list and the VALUES list must stay in the same order. The flag
                // columns receive the bool properties, and GetSubmissions reads them back with
                // Convert.ToInt32, counting only a stored 1 as true.
                sqlCommand.CommandText = "INSERT INTO Submission ([Name], [Date], [Author], [IncludeSubgroups], [IncludeSectionPrefix], [IncludeDate], [IncludeAuthor], [IncludePageCount], [IncludeVolumes], [IncludeLegend], [IncludeHistory]) OUTPUT INSERTED.ID ";
                sqlCommand.CommandText += "VALUES (@Name, @Date, @Author, @IncludeSubgroups, @IncludeSectionPrefix, @IncludeDate, @IncludeAuthor, @IncludePageCount, @IncludeVolumes, @IncludeLegend, @IncludeHistory)";

                // Name and Author are stored as given. GetSubmissions trims them when reading, so
                // leading or trailing spaces do not survive a round trip.
                Connection.AddParameter(sqlCommand, "@Name", item.Name);
                // Date is stored as given and read back with Convert.ToDateTime, which throws on a
                // NULL column, so a date must always be written.
                Connection.AddParameter(sqlCommand, "@Date", item.Date);
                Connection.AddParameter(sqlCommand, "@Author", item.Author);
                Connection.AddParameter(sqlCommand, "@IncludeSubgroups", item.bIncludeSubgroups);
                Connection.AddParameter(sqlCommand, "@IncludeSectionPrefix", item.bIncludeSectionPrefix);
                Connection.AddParameter(sqlCommand, "@IncludeDate", item.bIncludeDates);
                Connection.AddParameter(sqlCommand, "@IncludeAuthor", item.bIncludeAuthors);
                Connection.AddParameter(sqlCommand, "@IncludePageCount", item.bIncludePageCounts);
                Connection.AddParameter(sqlCommand, "@IncludeVolumes", item.bIncludeVolumes);
                Connection.AddParameter(sqlCommand, "@IncludeLegend", item.bIncludeLegend);
                Connection.AddParameter(sqlCommand, "@IncludeHistory", item.bIncludeHistory);

                // FormatParameters is passed the command after all parameters are added and before
                // it runs, together with the active connection type; most queries in this class
                // follow that same order.
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                // OUTPUT INSERTED.ID returns the new identity. The (int) cast assumes the column
                // is an int, because ExecuteScalar returns it boxed.
                item.ID = (int)sqlCommand.ExecuteScalar();

                // The project link is written on the same connection once the Submission ID is
                // known. There is no transaction, so a failure here leaves a Submission row with
                // no ProjectSubmissions row.
                IDbCommand sqlCommand1 = sqlConn.CreateCommand();

                // This link row is what GetSubmissions joins on. A Submission row without it is
                // never listed for the project.
                sqlCommand1.CommandText = "INSERT INTO ProjectSubmissions ([ProjectID], [SubmissionID]) VALUES (@ProjectID, @SubmissionID)";

                Connection.AddParameter(sqlCommand1, "@ProjectID", item.ProjectID);
                // item.ID here is the identity assigned by the ExecuteScalar just above, so this
                // insert must stay after it.
                Connection.AddParameter(sqlCommand1, "@SubmissionID", item.ID);
                Connection.FormatParameters(sqlCommand1, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand1.ExecuteNonQuery();
            }

            // Each paragraph style is bound to the new submission ID only after the insert.
            // LoadStyleSettings then finds no row for this ID and inserts default style, tab,
            // tab-type and alignment rows.
            item.HeaderStyle.SubmissionID = item.ID;
            item.HeaderStyle.LoadStyleSettings();

            item.VolumeStyle.SubmissionID = item.ID;
            item.VolumeStyle.LoadStyleSettings();

            item.SubgroupStyle.SubmissionID = item.ID;
            item.SubgroupStyle.LoadStyleSettings();

            item.DivisionStyle.SubmissionID = item.ID;
            item.DivisionStyle.LoadStyleSettings();

            item.EntryStyle.SubmissionID = item.ID;
            item.EntryStyle.LoadStyleSettings();
        }



        /// <summary>
        /// Removes the entries and items of a Submission from the database.
        /// </summary>
        internal static void RemoveProjectSubmission(Submission submission)
        {
            // Only the entry tree is removed here. The Submission row, its project link, covers,
            // legend and style rows remain, which lets UpdateProjectSubmission rebuild the
            // contents under the same submission ID.
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // One command is used for both deletes, on this single connection.
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The entry rows are found through SubmissionItems, so they must be deleted before
                // the SubmissionItems rows. Reversing the two statements would leave the entries
                // unreachable and never removed.
                sqlCommand.CommandText = "DELETE FROM Submissionentry where id in (select SubmissionEntryID from SubmissionItems where SubmissionID = @submission)";
                // submission.ID must be the Submission row's id. An ID with no SubmissionItems
                // rows makes both deletes affect nothing, without an error.
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                // The same command is reused, so the old parameters are cleared before the
                // @submission parameter is added again.
                sqlCommand.Parameters.Clear();

                // Rows are matched by SubmissionID only, so every volume, subgroup and division
                // link of the submission is removed at once, while the label rows in
                // SubmissionVolume, SubmissionSubgroup and SubmissionDivision stay.
                sqlCommand.CommandText = "DELETE FROM SubmissionItems WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rewrites only the Submission row's own fields. The volumes, entries and styles are
        /// untouched.
        /// </summary>
        internal static void UpdateSubmissionParameters(Submission item)
        {
            // One connection and one UPDATE; nothing else about the submission is read or written.
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // An ID that matches no row updates nothing. The affected-row count from
                // ExecuteNonQuery is not checked, so no error is raised in that case.
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Eleven columns are written: Date, Name, Author and the eight include flags,
                // filtered by the Submission row's id.
                sqlCommand.CommandText = "UPDATE Submission Set Date = @Date, Name = @Name, Author = @Author, IncludeSubgroups = @IncludeSubgroups, ";
                sqlCommand.CommandText += "IncludeSectionPrefix = @IncludeSectionPrefix, IncludeDate = @IncludeDate,IncludeAuthor = @IncludeAuthor, ";
                sqlCommand.CommandText += "IncludePageCount = @IncludePageCount, IncludeVolumes = @IncludeVolumes, IncludeLegend=@includeLegend, IncludeHistory = @includeHistory WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@Date", item.Date);
                Connection.AddParameter(sqlCommand, "@Name", item.Name);
                Connection.AddParameter(sqlCommand, "@Author", item.Author);
                Connection.AddParameter(sqlCommand, "@IncludeSubgroups", item.bIncludeSubgroups);
                Connection.AddParameter(sqlCommand, "@IncludeSectionPrefix", item.bIncludeSectionPrefix);
                Connection.AddParameter(sqlCommand, "@IncludeDate", item.bIncludeDates);
                Connection.AddParameter(sqlCommand, "@IncludeAuthor", item.bIncludeAuthors);
                Connection.AddParameter(sqlCommand, "@IncludePageCount", item.bIncludePageCounts);
                Connection.AddParameter(sqlCommand, "@IncludeVolumes", item.bIncludeVolumes);
                // These parameter names differ only in case from the placeholders in the SQL. The
                // statement relies on the server matching parameter names case-insensitively.
                Connection.AddParameter(sqlCommand, "@includeLegend", item.bIncludeLegend);
                Connection.AddParameter(sqlCommand, "@includeHistory", item.bIncludeHistory);
                // @id is the Submission row's identity, as set by AddProjectSubmission or read by
                // GetSubmissions.
                Connection.AddParameter(sqlCommand, "@id", item.ID);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Update a Project Submission, deletes the exiting submission and then rebuilds the submission information.
        /// </summary>
        internal static void UpdateProjectSubmission(Submission item)
        {
            // Every SubmissionItems row and every SubmissionEntry row it points to are deleted
            // first, so the loops below rebuild the whole tree from the in-memory volumes. Any
            // volume, subgroup, division or entry that is null or has a null child collection is
            // skipped and is not written back.
            RemoveProjectSubmission(item);

            // This one connection serves the whole rebuild. It is opened only after
            // RemoveProjectSubmission has finished on a connection of its own.
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // The running order starts at 1 and is shared by the whole submission, not reset
                // per volume or division. For example, with two divisions holding 2 and 3 entries,
                // the rows get EntryOrder 1 to 5.
                int Count = 1;
                // item.Volumes and its SubmissionVolumes collection are not checked for null here,
                // so both must exist; only the nested levels below are guarded.
                foreach (SubmissionVolume vol in item.Volumes.SubmissionVolumes)
                {
                    if ((vol != null) && (vol.Subgroups != null))
                    {
                        // A volume whose subgroups are null contributes no rows, and its label and
                        // cover rows are left as they are.
                        foreach (SubmissionSubgroup subgroup in vol.Subgroups.SubmissionSubgroups)
                        {
                            if ((subgroup != null) && (subgroup.SubmissionDivisions != null))
                            {
                                foreach (SubmissionDivision div in subgroup.SubmissionDivisions.SubmissionDivisions)
                                {
                                    if ((div != null) && (div.entries != null))
                                    {
                                        // Entries are visited in collection order within each
                                        // division, and that visiting order alone decides the
                                        // EntryOrder each one receives.
                                        foreach (SubmissionEntry entry in div.entries.SubmissionEntries)
                                        {
                                            if (entry != null)
                                            {
                                                // A fresh command is created for each entry. It runs
                                                // the delete and both inserts, and is replaced by
                                                // another one only when Data is written.
                                                IDbCommand sqlCommand = sqlConn.CreateCommand();

                                                // The entry row is deleted by its old ID before it
                                                // is inserted again, so the rebuilt entry always
                                                // gets a new identity value from the insert below.
                                                sqlCommand.CommandText = "DELETE FROM SubmissionEntry WHERE id = @ID";
                                                // entry.ID still holds the value from before the
                                                // rebuild. When RemoveProjectSubmission has already
                                                // removed that row through SubmissionItems, this
                                                // delete affects no rows.
                                                Connection.AddParameter(sqlCommand, "@ID", entry.ID);
                                                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                                                sqlCommand.ExecuteNonQuery();

                                                sqlCommand.Parameters.Clear();

                                                // Unlike AddSubmissionEntry, this insert also writes
                                                // FileType, so file-type entries keep their type
                                                // across a rebuild.
                                                sqlCommand.CommandText = "INSERT INTO SubmissionEntry ([Name], [Type], [Date], [Author], [PageCount], [FileType]) OUTPUT INSERTED.ID VALUES (@Name, @type, @date, @author, @pagecount, @filetype)";

                                                Connection.AddParameter(sqlCommand, "@Name", entry.Name);
                                                Connection.AddParameter(sqlCommand, "@type", entry.Type);
                                                Connection.AddParameter(sqlCommand, "@date", entry.Date);
                                                Connection.AddParameter(sqlCommand, "@author", entry.Author);
                                                Connection.AddParameter(sqlCommand, "@pagecount", entry.PageCount);
                                                Connection.AddParameter(sqlCommand, "@filetype", entry.FileType);

                                                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                                                // The in-memory entry takes the new identity, so the
                                                // SubmissionItems row and the Data update below
                                                // point at the new row.
                                                entry.ID = (int)sqlCommand.ExecuteScalar();

                                                sqlCommand.Parameters.Clear();
                                                // The items insert asks for OUTPUT INSERTED.ID, but
                                                // it runs through ExecuteNonQuery, which discards
                                                // that value, so the items row's own id is not kept
                                                // anywhere.
                                                sqlCommand.CommandText = "INSERT INTO SubmissionItems ([SubmissionID], [SubmissionVolumeID], [SubmissionSubgroupID], [SubmissionDivisionID], [SubmissionEntryID], [EntryOrder]) OUTPUT INSERTED.ID ";
                                                sqlCommand.CommandText += "VALUES (@SubmissionID, @SubmissionVolumeID, @SubmissionSubgroupID, @SubmissionDivisionID, @SubmissionEntryID, @EntryOrder)";

                                                // The submission ID is read through the volume's
                                                // back-reference, not from the item argument.
                                                // vol.Submission must therefore be set on every
                                                // volume.
                                                Connection.AddParameter(sqlCommand, "@SubmissionID", vol.Submission.ID);
                                                // The volume, subgroup and division IDs are written
                                                // as they stand. Each must already be the id of a
                                                // label row, such as one set by AddVolumeLabel,
                                                // AddSubgroupLabel or AddDivisionLabel.
                                                Connection.AddParameter(sqlCommand, "@SubmissionVolumeID", vol.ID);
                                                Connection.AddParameter(sqlCommand, "@SubmissionSubgroupID", subgroup.ID);
                                                Connection.AddParameter(sqlCommand, "@SubmissionDivisionID", div.ID);
                                                Connection.AddParameter(sqlCommand, "@SubmissionEntryID", entry.ID);
                                                // The post-increment passes the current value and
                                                // then advances the counter. The first entry gets 1
                                                // and Count becomes 2.
                                                Connection.AddParameter(sqlCommand, "@EntryOrder", Count++);

                                                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                                                sqlCommand.ExecuteNonQuery();

                                                // Count has already been advanced here, so
                                                // entry.Order is one greater than the EntryOrder
                                                // just stored. For the first entry, the row holds 1
                                                // and entry.Order holds 2.
                                                entry.Order = Count;

                                                // Section entries get no Data here. Their RTF is
                                                // fetched from the published project later, through
                                                // AddSubmissionEntryData or
                                                // RefreshSubmissionEntryData.
                                                switch (entry.Type)
                                                {
                                                    // Section and empty entries fall through to the
                                                    // default branch and get no Data in this method.
                                                    case SubmissionEntryTypes.SE_PLACEHOLDER:
                                                    case SubmissionEntryTypes.SE_PROJECTFILE:
                                                        // For placeholders and project files, a file path
                                                        // takes precedence over in-memory bytes: the file is
                                                        // read from disk when DataPath is set.
                                                        // File.ReadAllBytes throws if the path is missing,
                                                        // which aborts the rebuild part-way, after earlier
                                                        // entries have already been rewritten.
                                                        if (entry.DataPath != null)
                                                        {
                                                            // The bytes read from disk go only into the row;
                                                            // entry.Data in memory is not updated from them, so
                                                            // it keeps its earlier value.
                                                            byte[] bytes = File.ReadAllBytes(entry.DataPath);

                                                            if (bytes != null)
                                                            {
                                                                sqlCommand.Parameters.Clear();

                                                                // A new command is created for the Data update. The
                                                                // old one has already had its parameters cleared, so
                                                                // nothing carries over.
                                                                sqlCommand = sqlConn.CreateCommand();

                                                                sqlCommand.CommandText = "UPDATE SubmissionEntry Set Data = @data WHERE id = @id";
                                                                Connection.AddParameter(sqlCommand, "@data", bytes);
                                                                Connection.AddParameter(sqlCommand, "@id", entry.ID);
                                                                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                                                                sqlCommand.ExecuteNonQuery();
                                                            }
                                                        }
                                                        else if (entry.Data != null)
                                                        {
                                                            sqlCommand.Parameters.Clear();

                                                            sqlCommand = sqlConn.CreateCommand();

                                                            sqlCommand.CommandText = "UPDATE SubmissionEntry Set Data = @data WHERE id = @id";
                                                            // Bytes already held in memory are written as they
                                                            // are. FileType was already stored by the insert
                                                            // above, so only Data is set here.
                                                            Connection.AddParameter(sqlCommand, "@data", entry.Data);
                                                            Connection.AddParameter(sqlCommand, "@id", entry.ID);
                                                            Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                                                            sqlCommand.ExecuteNonQuery();
                                                        }
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all records and entries associated with the SubmissionID
        /// </summary>
        internal static void RemoveSubmission(Submission submission)
        {
            // Dependent rows are removed before the Submission row itself: styles and tabs first,
            // then entries, covers and legends, then items, then the project link, and the
            // Submission row last.
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // Ten deletes run on this one command and connection, with Parameters.Clear
                // between them so each statement gets only its own parameter.
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Style rows are matched by SubmissionID alone, so every style of the submission
                // is removed, whatever its name.
                sqlCommand.CommandText = "DELETE FROM SubmissionTOCStyles WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                // The tab, tab-type and alignment rows are also matched by SubmissionID, not by
                // style ID, so they go even if their style row was already missing.
                sqlCommand.CommandText = "DELETE FROM SubmissionStyleTabs WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "DELETE FROM SubmissionStyleTabTypes WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "DELETE FROM SubmissionTabAlignments WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                #region Entries

                // As in RemoveProjectSubmission, entries are deleted through SubmissionItems, so
                // this step must run before SubmissionItems is cleared further down.
                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "DELETE FROM Submissionentry where id in (select SubmissionEntryID from SubmissionItems where SubmissionID = @submission)";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                #endregion

                #region cover and legend

                sqlCommand.Parameters.Clear();
                // Covers are keyed by submission and volume; matching on SubmissionID alone
                // removes the cover of every volume in this submission.
                sqlCommand.CommandText = "DELETE FROM SubmissionCovers WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "DELETE FROM SubmissionLegends WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                #endregion

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "DELETE FROM SubmissionItems WHERE SubmissionID = @submission";
                Connection.AddParameter(sqlCommand, "@submission", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                // The project link goes before the Submission row, keeping the link from pointing
                // at a deleted submission while the sequence runs.
                sqlCommand.CommandText = "DELETE FROM ProjectSubmissions WHERE SubmissionID = @id";
                Connection.AddParameter(sqlCommand, "@id", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                // The SubmissionVolume, SubmissionSubgroup and SubmissionDivision label rows have
                // no submission column in this code, and none of them is deleted here.
                sqlCommand.CommandText = "DELETE FROM Submission WHERE id = @id";
                Connection.AddParameter(sqlCommand, "@id", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns all Submissions on the Project.
        /// </summary>
        internal static List<Submission> GetSubmissions(int projectID, string DefFontName)
        {
            // The list is empty, not null, when the project has no linked submissions.
            List<Submission> _submissionList = new List<Submission>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // The reader, command and connection here are all finished with before any legend
                // is loaded further down.
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The inner join limits the result to submissions linked to projectID. With no
                // ORDER BY, the list order is whatever the server returns.
                sqlCommand.CommandText = "SELECT dbo.ProjectSubmissions.ProjectID, dbo.Submission.id, dbo.Submission.Name, dbo.Submission.Date, dbo.Submission.Author, ";
                sqlCommand.CommandText += "dbo.Submission.IncludeSubgroups, dbo.Submission.IncludeSectionPrefix, dbo.Submission.IncludeDate, dbo.Submission.IncludeAuthor, ";
                sqlCommand.CommandText += "dbo.Submission.IncludePageCount, dbo.Submission.IncludeVolumes, dbo.Submission.IncludeLegend, dbo.Submission.IncludeHistory ";
                sqlCommand.CommandText += "FROM  dbo.ProjectSubmissions INNER JOIN dbo.Submission ON dbo.ProjectSubmissions.SubmissionID = dbo.Submission.id ";
                sqlCommand.CommandText += "WHERE (dbo.ProjectSubmissions.ProjectID = @ProjectID)";

                Connection.AddParameter(sqlCommand, "@ProjectID", projectID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                // The reader is disposed at the end of this block, before the connection closes
                // and before the legend loop runs.
                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        int ID = Convert.ToInt32(sqlReader["id"]);
                        string Name = Convert.ToString(sqlReader["Name"]).Trim();
                        DateTime Date = Convert.ToDateTime(sqlReader["Date"]);
                        string author = Convert.ToString(sqlReader["Author"]).Trim();
                        // A NULL in any flag column makes Convert.ToInt32 throw, because DBNull
                        // does not convert to a number, while Convert.ToString turns a NULL name
                        // or author into an empty string.
                        int includesubgroups = Convert.ToInt32(sqlReader["IncludeSubgroups"]);
                        int includesectionprefix = Convert.ToInt32(sqlReader["IncludeSectionPrefix"]);
                        int includedate = Convert.ToInt32(sqlReader["IncludeDate"]);
                        int includeauthor = Convert.ToInt32(sqlReader["IncludeAuthor"]);
                        int includepagecount = Convert.ToInt32(sqlReader["IncludePageCount"]);
                        int includevolumes = Convert.ToInt32(sqlReader["IncludeVolumes"]);
                        int includeLegend = Convert.ToInt32(sqlReader["IncludeLegend"]);
                        int includeHistory = Convert.ToInt32(sqlReader["IncludeHistory"]);

                        // projectID comes from the argument rather than the row; the two match
                        // because of the WHERE filter. DefFontName is passed to every Submission
                        // built here.
                        Submission sub = new Submission(ID, Name, projectID, Date, author, DefFontName);

                        // Only the stored value 1 counts as true. Any other number, including 2 or
                        // -1, reads as false.
                        sub.bIncludeSubgroups = (includesubgroups == 1 ? true : false);
                        sub.bIncludeSectionPrefix = (includesectionprefix == 1 ? true : false);
                        sub.bIncludeDates = (includedate == 1 ? true : false);
                        sub.bIncludeAuthors = (includeauthor == 1 ? true : false);
                        sub.bIncludePageCounts = (includepagecount == 1 ? true : false);
                        sub.bIncludeVolumes = (includevolumes == 1 ? true : false);
                        sub.bIncludeLegend = includeLegend == 1 ? true : false;
                        sub.bIncludeHistory = includeHistory == 1 ? true : false;

                        _submissionList.Add(sub);
                    }
                }
            }

            // Legends are loaded after the reader and its connection are closed, because GetLegend
            // may open its own connection.
            foreach (Submission s in _submissionList)
            {
                // Submissions with the legend flag off are returned with their legend not loaded
                // by this method.
                if (s.bIncludeLegend == true)
                {
                    s.GetLegend();
                }
            }

            return _submissionList;
        }

        /// <summary>
        /// Looks up the header and footer first by the project ID and then, if the header RTF is
        /// still empty, by the project's client ID. Both lookups use the id column of
        /// HeadersAndFooters.
        /// </summary>
        internal static void GetSubmissionHeaderFooter(Submission submission)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT [id], [header], [footer], [fromTop], [fromBottom], [showOnTOC] FROM HeadersAndFooters WHERE id = @ProjectID";

                Connection.AddParameter(sqlCommand, "@ProjectID", submission.ProjectID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        // Because the query filters on id, this value equals submission.ProjectID,
                        // and in the fallback below it equals the client ID.
                        int id = Convert.ToInt32(sqlReader["id"]);
                        // A direct cast to byte[] throws InvalidCastException if the column is
                        // NULL. Both the header and footer columns must hold data.
                        byte[] hArray = (byte[])sqlReader["header"];
                        byte[] fArray = (byte[])sqlReader["footer"];
                        int fromTop = Convert.ToInt32(sqlReader["fromTop"]);
                        int fromBottom = Convert.ToInt32(sqlReader["fromBottom"]);
                        int showOnTOC = Convert.ToInt32(sqlReader["showOnTOC"]);

                        submission.hfSettings.ID = id;

                        // The blobs are decoded as ASCII. Any byte above 127 becomes '?', so the
                        // stored RTF is expected to contain 7-bit text only.
                        ASCIIEncoding AE = new ASCIIEncoding();
                        submission.hfSettings.HeaderRTF = AE.GetString(hArray);
                        submission.hfSettings.FooterRTF = AE.GetString(fArray);
                        submission.hfSettings.DistanceFromTop = fromTop;
                        submission.hfSettings.DistanceFromBottom = fromBottom;
                        // Any non-zero showOnTOC counts as true here, unlike the flags in
                        // GetSubmissions and LoadStyleSettings, where only 1 does. For example, a
                        // stored 2 reads as true.
                        submission.hfSettings.ShowonTOC = showOnTOC == 0 ? false : true;
                    }
                }

                // The client fallback runs only when HeaderRTF equals String.Empty. If hfSettings
                // starts out with a null header, the comparison is false and no fallback happens.
                if (submission.hfSettings.HeaderRTF == String.Empty)
                {
                    // Project and Client are constructed and refreshed while this connection is
                    // still open. The client's Parameters.ID is the key for the second lookup.
                    Project p = new Project(submission.ProjectID);
                    // The project's client name selects the Client, which is refreshed before its
                    // Parameters.ID is taken as the second lookup key.
                    Client c = new Client(p.GetClientName());
                    c.Refresh();
                    int clientID = c.Parameters.ID;

                    // The command from the first lookup is reused. Its first reader is already
                    // disposed, so it can execute again.
                    sqlCommand.Parameters.Clear();
                    sqlCommand.CommandText = "SELECT [id], [header], [footer], [fromTop], [fromBottom], [showOnTOC] FROM HeadersAndFooters WHERE id = @clientID";

                    Connection.AddParameter(sqlCommand, "@clientID", clientID);
                    Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                    using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        // When the client has no row either, hfSettings keeps what the project
                        // lookup set, or its earlier values if that lookup found nothing.
                        if (sqlReader.Read())
                        {
                            int id = Convert.ToInt32(sqlReader["id"]);
                            byte[] hArray = (byte[])sqlReader["header"];
                            byte[] fArray = (byte[])sqlReader["footer"];
                            int fromTop = Convert.ToInt32(sqlReader["fromTop"]);
                            int fromBottom = Convert.ToInt32(sqlReader["fromBottom"]);
                            int showOnTOC = Convert.ToInt32(sqlReader["showOnTOC"]);

                            submission.hfSettings.ID = id;

                            ASCIIEncoding AE = new ASCIIEncoding();
                            submission.hfSettings.HeaderRTF = AE.GetString(hArray);
                            submission.hfSettings.FooterRTF = AE.GetString(fArray);
                            submission.hfSettings.DistanceFromTop = fromTop;
                            submission.hfSettings.DistanceFromBottom = fromBottom;
                            submission.hfSettings.ShowonTOC = showOnTOC == 0 ? false : true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return the list of revision dates and names on the submission.
        /// </summary>
        public static List<Submission> GetSubmissionHistoryList(Submission submission)
        {
            // The list is empty, not null, when no row matches.
            List<Submission> history = new List<Submission>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The filter is the submission's own id, so only rows with that id are listed,
                // each reduced to Name and Date and sorted by Date.
                sqlCommand.CommandText = "SELECT [Name], [Date] FROM Submission WHERE id = @submissionID ORDER BY Date";

                Connection.AddParameter(sqlCommand, "@submissionID", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        // Each history item is a bare Submission with only Name and Date set; its
                        // ID and flags keep whatever the parameterless constructor gives.
                        Submission item = new Submission();

                        item.Name = Convert.ToString(sqlReader["Name"]).Trim();
                        item.Date = Convert.ToDateTime(sqlReader["Date"]);

                        history.Add(item);
                    }
                }
            }

            return history;
        }




        #endregion Submission Table calls

        #region Legend calls -- SubmissionLegend Table

        /// <summary>
        /// Loads the legend RTF into the submission.
        /// </summary>
        internal static string GetLegendRTF(Submission submission)
        {
            // The return value stays empty when the submission has no legend row.
            string rtf = string.Empty;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT LegendRTF FROM SubmissionLegends WHERE SubmissionID = @submissionID";
                Connection.AddParameter(sqlCommand, "@submissionID", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    // Only the first row read is used if more than one legend row exists for the
                    // submission.
                    if (sqlReader.Read())
                    {
                        // As with the header, a NULL LegendRTF makes this cast throw.
                        byte[] data = (byte[])sqlReader["LegendRTF"];

                        ASCIIEncoding encoding = new ASCIIEncoding();
                        // The decoded text is stored on the submission and returned. When no row
                        // exists, submission.LegendRTF is left unchanged, yet the method still
                        // returns an empty string.
                        rtf = submission.LegendRTF = encoding.GetString(data);
                    }
                }
            }

            return rtf;
        }

        /// <summary>
        /// Stores submission.LegendRTF as ASCII bytes in SubmissionLegends, which GetLegendRTF
        /// decodes with the same encoding. Characters above 127 would come back as '?'.
        /// </summary>
        internal static void SetSubmissionLegend(Submission submission)
        {
            // An empty legend is never written, and any existing stored legend is kept. To clear a
            // stored legend, the row has to be removed another way.
            if (submission.LegendRTF == String.Empty)
            {
                return;
            }

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Deleting and then inserting keeps at most one legend row per submission from
                // this method.
                sqlCommand.CommandText = "DELETE FROM SubmissionLegends WHERE submissionID = @submissionID";
                Connection.AddParameter(sqlCommand, "@submissionID", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                ASCIIEncoding encoder = new ASCIIEncoding();
                // A null LegendRTF is not equal to String.Empty, so it passes the check above and
                // makes GetBytes throw after the old legend row has already been deleted.
                byte[] data = encoder.GetBytes(submission.LegendRTF);

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "INSERT INTO SubmissionLegends (SubmissionID, LegendRTF) Values (@submissionID, @rtf)";
                Connection.AddParameter(sqlCommand, "@submissionID", submission.ID);
                Connection.AddParameter(sqlCommand, "@rtf", data);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Updates only an existing legend row. When none exists, nothing is written;
        /// SetSubmissionLegend creates the row.
        /// </summary>
        internal static void UpdateSubmissionLegend(Submission submission)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                ASCIIEncoding encoder = new ASCIIEncoding();
                // A null LegendRTF makes GetBytes throw before the update runs, so the stored
                // legend stays as it was.
                byte[] data = encoder.GetBytes(submission.LegendRTF);

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "UPDATE SubmissionLegends SET LegendRTF = @rtf WHERE SubmissionID = @submissionID";
                Connection.AddParameter(sqlCommand, "@rtf", data);
                Connection.AddParameter(sqlCommand, "@submissionID", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }
        }
        #endregion Legend

        #region Use VolumeLabel Table

        #region VolumeLabel Table
        /// <summary>
        /// Inserts a new volume label row named vol.Name and stores its identity in vol.ID. Names
        /// are not checked for duplicates, unlike AddDivisionLabel, which reuses a row with the
        /// same name.
        /// </summary>
        internal static void AddVolumeLabel(SubmissionVolume vol)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The name is stored untrimmed; GetVolumeLabels trims it when reading.
                sqlCommand.CommandText = "INSERT INTO SubmissionVolume ([Name]) OUTPUT INSERTED.ID VALUES (@Name)";

                Connection.AddParameter(sqlCommand, "@Name", vol.Name);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                // The (int) cast assumes an int identity column, as in the other inserts in this
                // class.
                vol.ID = (int)sqlCommand.ExecuteScalar();
            }
        }
        /// <summary>
        /// Takes a Submission but writes its Name into SubmissionVolume using item.ID as the volume
        /// ID. The caller must pass an object whose ID is a volume ID.
        /// </summary>
        internal static void UpdateVolumeEntry(Submission item)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The label is matched by id alone. SubmissionItems rows refer to a label by that
                // id, so every items row using it, in any submission, now refers to the new name.
                sqlCommand.CommandText = "UPDATE SubmissionVolume Set Name = @Name WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@Name", item.Name);
                Connection.AddParameter(sqlCommand, "@id", item.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Items that reference the label are deleted first, so no SubmissionItems row is left
        /// pointing at a missing volume. Their SubmissionEntry rows are not deleted here.
        /// </summary>
        internal static void RemoveVolumeLabel(int id)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();
                
                // Items are deleted for every submission using this label, not only the current
                // one. IsVolumeLabelInUse tells whether other submissions still use it before this
                // is called.
                sqlCommand.CommandText = "DELETE FROM SubmissionItems WHERE SubmissionVolumeID = @id";
                Connection.AddParameter(sqlCommand, "@id", id);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();

                sqlCommand.CommandText = "DELETE FROM SubmissionVolume WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@id", id);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Returns every row of SubmissionVolume with ID and trimmed Name; without an ORDER BY the
        /// order is the server's, and an empty table gives an empty list.
        /// </summary>
        public static List<SubmissionVolume> GetVolumeLabels()
        {
            List<SubmissionVolume> labels = new List<SubmissionVolume>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT id, Name FROM SubmissionVolume";

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        int ID = Convert.ToInt32(sqlReader["id"]);
                        string name = Convert.ToString(sqlReader["Name"]).Trim();

                        // Labels are built detached from any submission. vol.Submission stays null
                        // until the caller attaches one.
                        SubmissionVolume vol = new SubmissionVolume(null);

                        vol.ID = ID;
                        vol.Name = name;

                        labels.Add(vol);
                    }
                }
            }

            return labels;
        }
        /// <summary>
        /// Returns true if any other submission uses this volume label. Rows of the given
        /// submission itself are excluded, so a label used only here reports false.
        /// </summary>
        public static bool IsVolumeLabelInUse(int SubmissionID, int id)
        {
            bool isInUse = false;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // NOT SubmissionID = @SubmissionID also excludes rows whose SubmissionID is NULL,
                // since a comparison with NULL is unknown. For example, with submissions 4 and 7
                // both using label 12, asking for submission 4 finds the row of 7 and returns
                // true.
                sqlCommand.CommandText = "SELECT id FROM SubmissionItems WHERE NOT SubmissionID = @SubmissionID AND SubmissionVolumeID = @id ";

                Connection.AddParameter(sqlCommand, "@SubmissionID", SubmissionID);
                Connection.AddParameter(sqlCommand, "@id", id);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    // One row is enough; the reader is disposed without reading the rest.
                    if (sqlReader.Read())
                    {
                        isInUse = true;
                    }
                }
            }

            return isInUse;
        }
        #endregion VolumeLabel Table
        #region SubmissionVolume Table
        /// <summary>
        /// Removes the entry rows of one volume in one submission, found through the view. The
        /// SubmissionItems rows are not touched here.
        /// </summary>
        public static void UpdateSubmissionVolume(SubmissionVolume vol)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The SQL names @submissionID while the parameter is added as @SubmissionID. This
                // relies on case-insensitive parameter matching.
                sqlCommand.CommandText = "DELETE FROM SubmissionEntry WHERE id IN (SELECT EntryID FROM View_ProjectSubmissions WHERE id = @submissionID AND VolumeID = @VolumeID)";

                // vol.Submission must be set, because its ID is the first filter. Volumes built by
                // GetVolumeLabels have a null Submission and would fail here.
                Connection.AddParameter(sqlCommand, "@SubmissionID", vol.Submission.ID);
                Connection.AddParameter(sqlCommand, "@VolumeID", vol.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Same rule as IsVolumeLabelInUse, for subgroups: only uses by other submissions count.
        /// </summary>
        public static bool IsSubgroupIDInUse(int SubmissionID, int subgroupid)
        {
            bool isInUse = false;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // A subgroup used only by this submission, or by none, finds no row and returns
                // false.
                sqlCommand.CommandText = "SELECT id FROM SubmissionItems WHERE NOT SubmissionID = @SubmissionID AND SubmissionSubgroupID = @subgroupid ";

                Connection.AddParameter(sqlCommand, "@SubmissionID", SubmissionID);
                Connection.AddParameter(sqlCommand, "@subgroupid", subgroupid);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        isInUse = true;
                    }
                }
            }

            return isInUse;
        }
        /// <summary>
        /// Builds the volumes of one submission from the view, each with its Submission
        /// back-reference set, in the order of their first entry.
        /// </summary>
        internal static List<SubmissionVolume> GetSubmissionVolumes(Submission submission)
        {
            // Volume positions are numbered 1, 2, 3… in the order rows are read, that is, by
            // EntryOrder.
            int i = 1;
            List<SubmissionVolume> volumes = new List<SubmissionVolume>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // DISTINCT applies to VolumeID, VolumeName and EntryOrder together, so one volume
                // returns a row for every entry it holds. The Contains check below removes the
                // repeats, but i still advances per row, so a volume's position number depends on
                // how many rows came before it.
                sqlCommand.CommandText = "SELECT distinct [VolumeID],[VolumeName],[EntryOrder] FROM [dbo].[View_ProjectSubmissions] where id = @Submissionid ORDER by EntryOrder";

                Connection.AddParameter(sqlCommand, "@Submissionid", submission.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        int VolumeID = Convert.ToInt32(sqlReader["VolumeID"]);
                        // VolumeName is not trimmed, unlike the subgroup and division names read
                        // elsewhere in this class.
                        string VolumeName = Convert.ToString(sqlReader["VolumeName"]);

                        // For example, rows for volume A at EntryOrder 1 and 2 and volume B at 3
                        // build A with 1, A again with 2, and B with 3; if the second A counts as
                        // equal to the first, the list is A (1) then B (3).
                        SubmissionVolume vol = new SubmissionVolume(VolumeID, submission, VolumeName, i++);
                        vol.Submission = submission;

                        // Contains uses SubmissionVolume's own equality. If equality compares more
                        // than the ID, such as the position number passed above, the same volume
                        // can be added more than once.
                        if (!volumes.Contains(vol))
                        {
                            volumes.Add(vol);
                        }
                    }
                }
            }

            return volumes;
        }
        /// <summary>
        /// Loads the stored cover for vol.Submission.ID and vol.ID into vol.CoverRTF;
        /// vol.Submission must be set or the parameter line throws.
        /// </summary>
        internal static void GetCoverRTF(SubmissionVolume vol)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();
                // The cover blob can be large, so the timeout is raised to 180 seconds.
                sqlCommand.CommandTimeout = 180;

                sqlCommand.CommandText = "SELECT [CoverRTF] FROM SubmissionCovers WHERE SubmissionID = @SubmissionID AND VolumeID = @VolumeID";

                Connection.AddParameter(sqlCommand, "@SubmissionID", vol.Submission.ID);
                Connection.AddParameter(sqlCommand, "@VolumeID", vol.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                object result = sqlCommand.ExecuteScalar();

                // ExecuteScalar returns null when no row matches and DBNull for a NULL column. In
                // both cases vol.CoverRTF is left unchanged.
                if (result != null && result.GetType() != typeof(DBNull))
                {
                    byte[] megabyte = (byte[])result;

                    ASCIIEncoding AE = new ASCIIEncoding();
                    vol.CoverRTF = AE.GetString(megabyte);
                }
            }
        }
        /// <summary>
        /// Uses the project's published section with number '00000' as the cover, and only when a
        /// project-specific cover is wanted.
        /// </summary>
        internal static void GetProjectCoverRTF(SubmissionVolume vol)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();
                // Uses the same 180-second timeout as GetCoverRTF for the section text.
                sqlCommand.CommandTimeout = 180;

                // If several published rows match '00000', ExecuteScalar returns the first column
                // of the first row.
                sqlCommand.CommandText = "SELECT [SectionRTF] FROM View_ProjectPublishedSections WHERE ProjectID = @ProjectID AND SectionNumber = '00000' ";

                // Only the project ID is used, so every volume of every submission in the project
                // gets the same cover text from here.
                Connection.AddParameter(sqlCommand, "@ProjectID", vol.Submission.ProjectID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                object result = sqlCommand.ExecuteScalar();

                if (result != null && result.GetType() != typeof(DBNull))
                {
                    byte[] megabyte = (byte[])result;

                    ASCIIEncoding AE = new ASCIIEncoding();
                    vol.CoverRTF = AE.GetString(megabyte);
                }
            }
        }
        /// <summary>
        /// Replaces the stored cover for this volume in this submission: any existing row is
        /// deleted, then the current CoverRTF is inserted. A null CoverRTF makes GetBytes throw
        /// after the delete has already run.
        /// </summary>
        internal static void UpdateCoverRTF(SubmissionVolume vol)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Matching on both keys removes only this volume's cover within this submission,
                // leaving the other volumes' covers.
                sqlCommand.CommandText = "DELETE FROM SubmissionCovers WHERE SubmissionID = @submissionID AND VolumeID = @volumeID";

                Connection.AddParameter(sqlCommand, "@submissionID", vol.Submission.ID);
                Connection.AddParameter(sqlCommand, "@volumeID", vol.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();

                ASCIIEncoding encoder = new ASCIIEncoding();
                byte[] data = encoder.GetBytes(vol.CoverRTF);

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "INSERT INTO SubmissionCovers (SubmissionID, VolumeID, CoverRTF) Values (@submissionID, @volumeid, @rtf)";
                Connection.AddParameter(sqlCommand, "@submissionID", vol.Submission.ID);
                Connection.AddParameter(sqlCommand, "@volumeid", vol.ID);
                Connection.AddParameter(sqlCommand, "@rtf", data);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                // Between the delete and this insert the volume has no stored cover, so if the
                // insert fails it is left with none.
                sqlCommand.ExecuteNonQuery();
            }
        }
        #endregion SubmissionVolume Table
        #endregion Volume Label Items

        #region SG Label Items
        #region SubgroupLabel

        /// <summary>
        /// Subgroup labels are shared like volume labels. Duplicate names are not checked, so each
        /// call adds a new row.
        /// </summary>
        internal static void AddSubgroupLabel(SubmissionSubgroup sg)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Each call adds a new row and stores its identity in sg.ID.
                sqlCommand.CommandText = "INSERT INTO SubmissionSubgroup ([Name]) OUTPUT INSERTED.ID VALUES (@Name)";

                Connection.AddParameter(sqlCommand, "@Name", sg.Name);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sg.ID = (int)sqlCommand.ExecuteScalar();
            }
        }
        /// <summary>
        /// Unlike RemoveVolumeLabel, no SubmissionItems rows are deleted first.
        /// </summary>
        internal static void RemoveSubgroupLabel(int id)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Items referring to this id are left in place; IsSubgroupIDInUse reports whether
                // other submissions still use it.
                sqlCommand.CommandText = "DELETE FROM SubmissionSubgroup WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@id", id);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Returns every subgroup label, each built with a null owner and given only ID and trimmed
        /// Name; the order is whatever the server returns.
        /// </summary>
        internal static List<SubmissionSubgroup> GetSubgroupLabels()
        {
            List<SubmissionSubgroup> labels = new List<SubmissionSubgroup>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT id, Name FROM SubmissionSubgroup";

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        int ID = Convert.ToInt32(sqlReader["id"]);
                        string name = Convert.ToString(sqlReader["Name"]).Trim();

                        SubmissionSubgroup subgroup = new SubmissionSubgroup(null);

                        subgroup.ID = ID;
                        subgroup.Name = name;

                        labels.Add(subgroup);
                    }
                }
            }

            return labels;
        }
        #endregion SubgroupLabel
        #region SubmissionSubgroup
        /// <summary>
        /// Reads one row per entry in the volume, ordered by EntryOrder. The Contains check is
        /// meant to keep each subgroup once, in order of first appearance.
        /// </summary>
        internal static List<SubmissionSubgroup> GetSubmissionSubgroups(SubmissionVolume volume)
        {
            List<SubmissionSubgroup> subgroups = new List<SubmissionSubgroup>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // No space follows the column list before FROM in the next line. The closing
                // bracket still separates the tokens.
                sqlCommand.CommandText = "SELECT [SubgroupName],[SubgroupID], [EntryOrder]";
                sqlCommand.CommandText += "FROM [dbo].[View_ProjectSubmissions] where id = @submission AND VolumeID = @volumeid ";
                sqlCommand.CommandText += "ORDER BY EntryOrder";

                // volume.Submission must be set, since its ID filters the view together with
                // volume.ID.
                Connection.AddParameter(sqlCommand, "@submission", volume.Submission.ID);
                Connection.AddParameter(sqlCommand, "@volumeid", volume.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        int subgroupID = Convert.ToInt32(sqlReader["SubgroupID"]);
                        string subgroupName = Convert.ToString(sqlReader["SubgroupName"]).Trim();
                        // A new object is built for every row, so Contains, using
                        // SubmissionSubgroup's own equality, decides whether it repeats one
                        // already listed.
                        SubmissionSubgroup subgroup = new SubmissionSubgroup(subgroupID, volume, subgroupName);

                        if (!subgroups.Contains(subgroup))
                        {
                            subgroups.Add(subgroup);
                        }
                    }
                }
            }

            return subgroups;
        }
        /// <summary>
        /// Removes the entry rows under one subgroup of the submission. SubmissionItems rows
        /// remain.
        /// </summary>
        internal static void UpdateSubmissionSubgroup(SubmissionSubgroup subgroup)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "DELETE FROM SubmissionEntry WHERE id IN (SELECT EntryID FROM View_ProjectSubmissions WHERE id = @submissionID AND SubgroupID = @SubgroupID)";

                // The filter has no VolumeID, so entries under this subgroup are removed in every
                // volume of the submission. The chain subgroup.Volume.Submission must be set.
                Connection.AddParameter(sqlCommand, "@SubmissionID", subgroup.Volume.Submission.ID);
                Connection.AddParameter(sqlCommand, "@SubgroupID", subgroup.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }
        }
        #endregion SubmissionSubgroup
        #endregion SG Label Items

        #region SubDiv

        //Division Label
        internal static void AddDivisionLabel(SubmissionDivision div)
        {
            // -1 marks "no label found" for the check further down; any real identity replaces it.
            int divID = -1;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Reuse is by name only: an existing row with the same name is taken even when its
                // Number differs, and that Number is neither compared nor updated.
                sqlCommand.CommandText = "SELECT id FROM SubmissionDivision WHERE Name = @name";

                Connection.AddParameter(sqlCommand, "@name", div.Name);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    // If several rows share the name, the last one read wins.
                    while (sqlReader.Read())
                    {
                        divID = Convert.ToInt32(sqlReader["id"]);
                    }
                }
            }

            // The ID is set to -1 here and then replaced by the insert below when no match was
            // found.
            div.ID = divID;

            if (divID == -1)
            {
                // The insert runs on a second connection, opened after the lookup's connection has
                // closed.
                using (IDbConnection sqlConn = ActiveServer.GetConnection())
                {
                    IDbCommand sqlCommand = sqlConn.CreateCommand();

                    // A new label stores both the name and div.Number.
                    sqlCommand.CommandText = "INSERT INTO SubmissionDivision ([Name], [Number]) OUTPUT INSERTED.ID VALUES (@Name, @number)";

                    Connection.AddParameter(sqlCommand, "@Name", div.Name);
                    // @Number is added, while the SQL uses @number; this relies on
                    // case-insensitive matching.
                    Connection.AddParameter(sqlCommand, "@Number", div.Number);
                    Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                    div.ID = (int)sqlCommand.ExecuteScalar();
                }
            }
        }
        /// <summary>
        /// Returns the divisions of one subgroup in numeric division order, each loaded with its
        /// entries. Divisions whose name starts with "APPENDIX " always follow the others.
        /// </summary>
        internal static List<SubmissionDivision> GetSubmissionDivisions(int submissionid, int volumeid, SubmissionSubgroup subgroup)
        {
            // divs holds the final order, appendix holds appendix divisions until the end, and
            // divNames detects repeated rows by name.
            List<SubmissionDivision> divs = new List<SubmissionDivision>();
            List<SubmissionDivision> appendix = new List<SubmissionDivision>();
            List<string> divNames = new List<string>();
            
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();
 
                // EntryOrder is selected but not used in the sort; rows arrive in division-number
                // order, then by name.
                sqlCommand.CommandText = "SELECT [DivisionName],[DivisionID],[DivisionNumber],[EntryOrder] ";
                sqlCommand.CommandText += "FROM [dbo].[View_ProjectSubmissions] where id = @submission AND VolumeID = @volumeid AND SubgroupID = @subgroupid ";
                // DivisionNumber is cast to INT, so the ordering is numeric: 2 sorts before 10. A
                // value that is not numeric makes the query fail.
                sqlCommand.CommandText += " ORDER by cast(DivisionNumber as INT), DivisionName";
                // The submission and volume IDs come from the arguments, not from subgroup's
                // back-references, so the caller must pass values that match the subgroup.
                Connection.AddParameter(sqlCommand, "@submission", submissionid);
                Connection.AddParameter(sqlCommand, "@volumeid", volumeid);
                Connection.AddParameter(sqlCommand, "@subgroupid", subgroup.ID);                
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        int divID = Convert.ToInt32(sqlReader["DivisionID"]);
                        string divName = Convert.ToString(sqlReader["DivisionName"]).Trim();
                        // Convert.ToInt32 accepts a numeric or numeric-text DivisionNumber; a NULL
                        // there throws.
                        int divNumber = Convert.ToInt32(sqlReader["DivisionNumber"]);

                        // A new SubmissionDivision is built for every row, even for a name already
                        // seen; repeats are dropped just below.
                        SubmissionDivision div = new SubmissionDivision(divID, subgroup, divName, divNumber);

                        // Each division is kept once; appendix divisions are kept apart so that
                        // they follow the other divisions.
                        if (!divNames.Contains(div.Name))
                        {
                            // For example, rows named General, General and APPENDIX A give divs
                            // [General] and appendix [APPENDIX A], and the final list is General
                            // then APPENDIX A.
                            divNames.Add(div.Name);
                            // StartsWith here is case-sensitive and needs the trailing space:
                            // "APPENDIX A" goes to the appendix list, while "Appendix A" or a bare
                            // "APPENDIX" stays in the main list.
                            if (div.Name.StartsWith("APPENDIX "))
                            {
                                appendix.Add(div);
                            }
                            else
                            {
                                divs.Add(div);
                            }
                        }
                    }
                }

                // Appendix divisions keep the order in which they were read and come after all
                // other divisions.
                foreach (SubmissionDivision d in appendix)
                {
                    divs.Add(d);
                }
            }

            // Entries are loaded only after the reader's connection has closed, with one query per
            // division.
            foreach (SubmissionDivision d in divs)
            {
                // Each division's entries come from a separate call with its own connection and
                // query.
                VersionControlDalc.GetDivisionEntries(submissionid, volumeid, subgroup.ID, d);
            }

            return divs;

        }
        /// <summary>
        /// Deletes the division's stored entries and then inserts them again from div.entries, each
        /// by its type.
        /// </summary>
        internal static void UpdateSubmissionDivision(SubmissionDivision div)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The filter has no VolumeID or SubgroupID, so entries with this division ID are
                // removed across the whole submission. The SubmissionItems rows are left in place.
                sqlCommand.CommandText = "DELETE FROM SubmissionEntry WHERE id IN (SELECT EntryID FROM View_ProjectSubmissions WHERE id = @submissionID AND DivisionID = @divID)";

                // The chain div.Subgroup.Volume.Submission must be set, because its ID is the
                // first filter.
                Connection.AddParameter(sqlCommand, "@SubmissionID", div.Subgroup.Volume.Submission.ID);
                Connection.AddParameter(sqlCommand, "@divID", div.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }

            // Section entries are saved without data (builddata is false), so their RTF is fetched
            // later on demand.
            foreach (SubmissionEntry entry in div.entries.SubmissionEntries.Cast<SubmissionEntry>().ToList())
            {
                // The loop runs over a ToList copy. AddEmptyDivisionEntry adds the entry to
                // entry.Division.entries, which can be this same collection, and changing a
                // collection while it is enumerated would throw.
                switch (entry.Type)
                {
                    case SubmissionEntryTypes.SE_EMPTY:
                        // AddEmptyDivisionEntry writes or reuses only a SubmissionEntry row; no
                        // SubmissionItems row is written for it in this path.
                        AddEmptyDivisionEntry(entry);
                        break;
                    case SubmissionEntryTypes.SE_PROJECTFILE:
			case SubmissionEntryTypes.SE_PLACEHOLDER:
                        // Placeholder and project-file entries are inserted with their in-memory
                        // Data and linked with entry.Order as it stands.
                        AddSubmissionPlaceHolder(entry);
                        break;
                    case SubmissionEntryTypes.SE_SECTION:
                        // Passing false skips AddSubmissionEntryData, so no published text is
                        // fetched during this save.
                        VersionControlDalc.AddSubmissionEntry(entry, false);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion SubDiv

        #region Entries Table Functions

        /// <summary>
        /// Adds to div.entries the entries of one division in EntryOrder. An entry whose name has
        /// already been seen in this call is skipped.
        /// </summary>
        internal static void GetDivisionEntries(int submissionid, int volumeid, int subgroupid, SubmissionDivision div)
        {
            // Names are tracked only within this call, so the same name in another division is
            // still added there.
            List<string> entryNames = new List<string>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // All four filters are applied, so each call sees only one division's rows of one
                // submission.
                sqlCommand.CommandText = "SELECT [id],[VolumeID],[SubgroupID],[DivisionID],[DivisionNumber],[EntryID],[EntryName],[EntryType],[EntryDate],[EntryAuthor],[PageCount], [EntryOrder], [FileType] ";
                sqlCommand.CommandText += "FROM [dbo].[View_ProjectSubmissions] where id = @submission AND VolumeID = @volumeid AND SubgroupID = @subgroupid AND  DivisionID = @divisionid ";
                sqlCommand.CommandText += "order by EntryOrder ";

                Connection.AddParameter(sqlCommand, "@submission", submissionid);
                Connection.AddParameter(sqlCommand, "@volumeid", volumeid);
                Connection.AddParameter(sqlCommand, "@subgroupid", subgroupid);
                Connection.AddParameter(sqlCommand, "@divisionid", div.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        // EntryID is the SubmissionEntry id; the view's id column is the
                        // submission ID used in the filter.
                        int entryid = Convert.ToInt32(sqlReader["EntryID"]);
                        string entryName = Convert.ToString(sqlReader["EntryName"]).Trim();
                        int entryType = Convert.ToInt32(sqlReader["EntryType"]);

                        // Type codes 1, 2 and 3 map to section, project file and empty. Every
                        // other code, including 0, becomes a placeholder.
                        SubmissionEntryTypes type = SubmissionEntryTypes.SE_PLACEHOLDER;

                        // For example, a stored type of 2 gives SE_PROJECTFILE, and a stored 0 or
                        // 5 stays SE_PLACEHOLDER.
                        switch (entryType)
                        {
                            case 1:
                                type = SubmissionEntryTypes.SE_SECTION;
                                break;
                            case 2:
                                type = SubmissionEntryTypes.SE_PROJECTFILE;
                                break;
                            case 3:
                                type = SubmissionEntryTypes.SE_EMPTY;
                                break;
                        }

                        DateTime entryDate;

                        // A NULL date converts to "", and such entries are given today's date.
                        if (Convert.ToString(sqlReader["EntryDate"]) == "")
                        {
                            entryDate = DateTime.Today;
                        }
                        else
                        {
                            entryDate = Convert.ToDateTime(sqlReader["EntryDate"]);
                        }

                        string entryAuthor = Convert.ToString(sqlReader["EntryAuthor"]).Trim();
                        // PageCount is kept as trimmed text, and a NULL becomes an empty string.
                        string pageCount = Convert.ToString(sqlReader["PageCount"]).Trim();

                        if (!entryNames.Contains(entryName))
                        {
                            entryNames.Add(entryName);
                            SubmissionEntry entry = new SubmissionEntry(div, entryid, entryName, type, entryDate, entryAuthor, pageCount, SectionNumberSpacing.None);

                            // The entry joins the division's list before its Data is loaded, so it
                            // is already listed if the load below throws.
                            div.entries.SubmissionEntries.Add(entry);

                            // Only file-type entries load their binary Data now. A section's RTF
                            // is left for GetSubmissionEntryData.
                            if (entry.Type == SubmissionEntryTypes.SE_PROJECTFILE || entry.Type == SubmissionEntryTypes.SE_PLACEHOLDER)
                            {
                                // FileType is read only for file-type entries; sections and empty
                                // entries keep whatever the constructor gives.
                                entry.FileType = Convert.ToString(sqlReader["FileType"]).Trim();
                                // RefreshPlaceHolderData uses its own connection, so it can run
                                // while this reader is still open on this one.
                                RefreshPlaceHolderData(entry);
                            }

                            // Order comes from the stored EntryOrder, so a later
                            // AddSubmissionEntry or UpdateEntryParameters writes that same value
                            // back.
                            entry.Order = Convert.ToInt32(sqlReader["EntryOrder"]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the entry is attached to a full division, subgroup and volume chain.
        /// Inserts the entry and its SubmissionItems link, and fetches the section RTF when
        /// builddata is true.
        /// </summary>
        internal static void AddSubmissionEntry(SubmissionEntry entry, bool builddata)
        {
            // Each guard returns silently, so a detached entry is neither inserted nor given an
            // ID.
            if (entry == null)
                return;

            SubmissionDivision div = entry.Division;
            if (div == null)
                return;

            SubmissionSubgroup sg = entry.Division.Subgroup;
            if (sg == null)
                return;

            // vol.Submission is not checked and must be set, since its ID goes into the items row
            // below.
            SubmissionVolume vol = entry.Division.Subgroup.Volume;
            if (vol == null)
                return;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Only five columns are written; Data and FileType stay unset here, and Data is
                // filled later by AddSubmissionEntryData.
                sqlCommand.CommandText = "INSERT INTO SubmissionEntry ([Name], [Type], [Date], [Author], [PageCount]) OUTPUT INSERTED.ID VALUES (@Name, @type, @date, @author, @pagecount)";

                Connection.AddParameter(sqlCommand, "@Name", entry.Name);
                Connection.AddParameter(sqlCommand, "@type", entry.Type);
                Connection.AddParameter(sqlCommand, "@date", entry.Date);
                Connection.AddParameter(sqlCommand, "@author", entry.Author);
                Connection.AddParameter(sqlCommand, "@pagecount", entry.PageCount);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                // entry.ID takes the new identity before the items insert below uses it.
                entry.ID = (int)sqlCommand.ExecuteScalar();

                // Clearing keeps the five entry parameters from carrying over into the items
                // insert on the same command.
                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "INSERT INTO SubmissionItems ([SubmissionID], [SubmissionVolumeID], [SubmissionSubgroupID], [SubmissionDivisionID], [SubmissionEntryID], [EntryOrder]) OUTPUT INSERTED.ID ";
                sqlCommand.CommandText += "VALUES (@SubmissionID, @SubmissionVolumeID, @SubmissionSubgroupID, @SubmissionDivisionID, @SubmissionEntryID, @EntryOrder)";

                Connection.AddParameter(sqlCommand, "@SubmissionID", vol.Submission.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionVolumeID", vol.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionSubgroupID", sg.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionDivisionID", div.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionEntryID", entry.ID);
                // Stores entry.Order as it is. The caller must set it before the call, because
                // nothing here assigns the order.
                Connection.AddParameter(sqlCommand, "@EntryOrder", entry.Order);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }

            // With builddata true, the section text is fetched by entry.Number and written to
            // Data; with false, the row has no Data until something fetches it.
            if (builddata)
            {
                AddSubmissionEntryData(entry);
            }
        }
        /// <summary>
        /// Updates the name, date and author, and sets the order on every SubmissionItems row that
        /// points at this entry.
        /// </summary>
        internal static void UpdateEntryParameters(SubmissionEntry entry)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Type, PageCount, Data and FileType are not touched by this update.
                sqlCommand.CommandText = "UPDATE SubmissionEntry Set Name = @Name, Date = @date, Author = @author WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@Name", entry.Name);
                Connection.AddParameter(sqlCommand, "@date", entry.Date);
                Connection.AddParameter(sqlCommand, "@author", entry.Author);
                Connection.AddParameter(sqlCommand, "@id", entry.ID);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();

                sqlCommand.Parameters.Clear();
                // Matching by SubmissionEntryID sets the order on every items row of this entry,
                // whichever submission owns it.
                sqlCommand.CommandText = "UPDATE SubmissionItems SET EntryOrder = @order WHERE SubmissionEntryID = @id";

                Connection.AddParameter(sqlCommand, "@order", entry.Order);
                Connection.AddParameter(sqlCommand, "@id", entry.ID);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// RTF takes precedence over binary Data. The FileType is stored only with binary Data.
        /// </summary>
        internal static void UpdateSubmissionEntry(SubmissionEntry entry)
        {
            // Name, date, author and order are written first on their own connection, then the
            // data on a second one.
            UpdateEntryParameters(entry);

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // For example, an entry with RTF "" and non-null Data writes an empty blob,
                // because "" is not null; only a null RTF lets the binary Data through.
                if (entry.RTF != null)
                {
                    sqlCommand.Parameters.Clear();

                    sqlCommand.CommandText = "UPDATE SubmissionEntry Set Data = @data WHERE id = @id";

                    ASCIIEncoding AE = new ASCIIEncoding();
                    // Text is stored as ASCII bytes, the form RefreshSubmissionEntryData decodes.
                    byte[] blob = AE.GetBytes(entry.RTF);

                    Connection.AddParameter(sqlCommand, "@data", blob);
                    Connection.AddParameter(sqlCommand, "@id", entry.ID);
                    Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                    sqlCommand.ExecuteNonQuery();
                }
                else if (entry.Data != null)
                {
                    sqlCommand.Parameters.Clear();

                    // FileType is written together with the binary Data, so the two stay paired in
                    // the row.
                    sqlCommand.CommandText = "UPDATE SubmissionEntry Set Data = @data, FileType = @filetype WHERE id = @id";

                    Connection.AddParameter(sqlCommand, "@data", entry.Data);
                    Connection.AddParameter(sqlCommand, "@filetype", entry.FileType);
                    Connection.AddParameter(sqlCommand, "@id", entry.ID);
                    Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                    sqlCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Only the entry row is deleted. Its SubmissionItems link remains.
        /// </summary>
        internal static void RemoveSubmissionEntry(SubmissionEntry entry)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Only the row matching this id goes; entry.Division's in-memory list is not
                // changed here.
                sqlCommand.CommandText = "DELETE FROM SubmissionEntry WHERE id = @id";
                Connection.AddParameter(sqlCommand, "@id", entry.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }
        #endregion Entry table

        #region EntryType = 0

        /// <summary>
        /// Inserts a placeholder or project-file entry together with its Data and its item link. It
        /// returns early for the same detached cases as AddSubmissionEntry.
        /// </summary>
        internal static void AddSubmissionPlaceHolder(SubmissionEntry entry)
        {
            // The guards match those of AddSubmissionEntry; an entry without division, subgroup or
            // volume is skipped without an ID.
            if (entry == null)
                return;

            SubmissionDivision div = entry.Division;
            if (div == null)
                return;

            SubmissionSubgroup sg = entry.Division.Subgroup;
            if (sg == null)
                return;

            SubmissionVolume vol = entry.Division.Subgroup.Volume;
            if (vol == null)
                return;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Data is written with the row, but FileType is not; it stays unset until
                // UpdateSubmissionEntry writes it with binary Data or a rebuild inserts it.
                sqlCommand.CommandText = "INSERT INTO SubmissionEntry ([Name], [Type], [Date], [Author], [PageCount], [Data]) OUTPUT INSERTED.ID VALUES (@Name, @type, @date, @author, @pagecount, @data)";

                Connection.AddParameter(sqlCommand, "@Name", entry.Name);
                Connection.AddParameter(sqlCommand, "@type", entry.Type);
                Connection.AddParameter(sqlCommand, "@date", entry.Date);
                Connection.AddParameter(sqlCommand, "@author", entry.Author);
                Connection.AddParameter(sqlCommand, "@pagecount", entry.PageCount);
                Connection.AddParameter(sqlCommand, "@data", entry.Data);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                entry.ID = (int)sqlCommand.ExecuteScalar();

                sqlCommand.Parameters.Clear();
                sqlCommand.CommandText = "INSERT INTO SubmissionItems ([SubmissionID], [SubmissionVolumeID], [SubmissionSubgroupID], [SubmissionDivisionID], [SubmissionEntryID], [EntryOrder]) OUTPUT INSERTED.ID ";
                sqlCommand.CommandText += "VALUES (@SubmissionID, @SubmissionVolumeID, @SubmissionSubgroupID, @SubmissionDivisionID, @SubmissionEntryID, @EntryOrder)";

                Connection.AddParameter(sqlCommand, "@SubmissionID", vol.Submission.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionVolumeID", vol.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionSubgroupID", sg.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionDivisionID", div.ID);
                Connection.AddParameter(sqlCommand, "@SubmissionEntryID", entry.ID);
                // entry.Order is written as it stands; the caller sets it before this call.
                Connection.AddParameter(sqlCommand, "@EntryOrder", entry.Order);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        #endregion

        #region EntryType = 3

        /// <summary>
        /// Adds an Empty Entry to the Database
        /// </summary>
        internal static int AddEmptyDivisionEntry(SubmissionEntry entry)
        {
            // -1 is replaced in both branches below, once a row is found or inserted.
            int id = -1;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The lookup matches any SubmissionEntry with the same name, whatever its type or
                // submission, and reuses that row's ID instead of inserting a new one.
                sqlCommand.CommandText = "SELECT id, Type, Date FROM SubmissionEntry WHERE Name = @value";

                Connection.AddParameter(sqlCommand, "@value", entry.Name);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        // Only the first matching row is used when several share the name.
                        id = Convert.ToInt32(sqlReader["id"]);
                        // This read value is not used further; the type is always set to SE_EMPTY.
                        SubmissionEntryTypes type = (SubmissionEntryTypes)Convert.ToInt32(sqlReader["Type"]);

                        entry.ID = id;
                        entry.Type = SubmissionEntryTypes.SE_EMPTY;
                        // The in-memory entry is reset to empty-entry values, with the date taken
                        // from the reused row.
                        entry.Number = "0";
                        entry.PageCount = "0";
                        entry.Date = Convert.ToDateTime(sqlReader["Date"]);
                        entry.Author = "";

                        if (entry.Division != null)
                        {
                            // A found entry is also appended to its division's in-memory list when
                            // it has a division.
                            entry.Division.entries.SubmissionEntries.Add(entry);
                        }
                    }
                    else
                    {
                        // The reader must be closed before the same command and connection run the
                        // insert, because only one open reader per connection is allowed by
                        // default.
                        sqlReader.Close();

                        sqlCommand.Parameters.Clear();
                        // The page count is fixed at 0 in the SQL text.
                        sqlCommand.CommandText = "INSERT INTO SubmissionEntry ([Name], [Type], [Date], [Author], [PageCount]) OUTPUT INSERTED.ID VALUES (@Name, @type, @date, @author, 0)";

                        Connection.AddParameter(sqlCommand, "@Name", entry.Name);
                        // The SQL names @type while this adds @Type, so matching relies on
                        // case-insensitive parameter names, as elsewhere in this class.
                        Connection.AddParameter(sqlCommand, "@Type", SubmissionEntryTypes.SE_EMPTY);
                        // New empty entries are dated today at midnight, whatever entry.Date held.
                        Connection.AddParameter(sqlCommand, "@date", DateTime.Today);
                        Connection.AddParameter(sqlCommand, "@author", "");

                        Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                        id = (int)sqlCommand.ExecuteScalar();

                        entry.ID = id;
                        entry.Type = SubmissionEntryTypes.SE_EMPTY;

                        if (entry.Division != null)
                        {
                            entry.Division.entries.SubmissionEntries.Add(entry);
                        }
                    }
                }
            }
            
            return id;
        }

        #region Empty Label List

        /// <summary>
        /// Inserts a label into the database list..
        /// </summary>
        internal static void AddEmptyEntryLabel(string label)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Labels are not checked for duplicates; each call adds a row.
                sqlCommand.CommandText = "INSERT INTO SubmissionEntryLabels ([Label]) VALUES (@label)";

                Connection.AddParameter(sqlCommand, "@label", label);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                // The INSERT has no OUTPUT clause, so ExecuteScalar returns null and nothing is
                // read from it.
                sqlCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Removes an Empty Entry Label from the database.
        /// </summary>
        internal static void RemoveEmptyEntryLabel(string entry)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Every row with exactly this label is removed, so duplicates go together.
                sqlCommand.CommandText = "DELETE FROM SubmissionEntryLabels WHERE Label = @label";

                Connection.AddParameter(sqlCommand, "@label", entry);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Gets all labels from the database.
        /// </summary>
        internal static List<string> GetEmptyEntryLabels()
        {
            List<string> labels = new List<string>();

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // No ORDER BY, so labels come in server order; FormatParameters runs even though
                // there are no parameters.
                sqlCommand.CommandText = "SELECT Label FROM SubmissionEntryLabels";
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        labels.Add(Convert.ToString(sqlReader["Label"]).Trim());
                    }
                }
            }

            return labels;
        }

        #endregion Empty Label List

        #endregion


        #region Submission Entry Data Functions

        /// <summary>
        /// When the entry has no number, one is derived from its name through Section. The number
        /// then selects the published section RTF of the project.
        /// </summary>
        internal static void GetEntryPreview(SubmissionEntry entry, out string rtf)
        {
            // rtf stays "" unless the published section is found with text.
            rtf = string.Empty;
            string sqlnumber = string.Empty;

            // A number derived here is stored on the entry, so later calls reuse it instead of
            // deriving it again.
            if (entry.Number == null || entry.Number == string.Empty)
            {
                GetSQLSectionNumber(entry.Name, out sqlnumber);
                entry.Number = sqlnumber;
            }

            // Unlike AddSubmissionEntryData, no link in entry.Division.Subgroup.Volume.Submission
            // is checked here, so each must be set.
            GetSubmissionEntryDatafromOrigin(entry.Division.Subgroup.Volume.Submission.ProjectID, entry.Number, out rtf);
        }

        /// <summary>
        /// Overwrites the entry's stored data with the current published section text.
        /// </summary>
        internal static void ReplaceSubmissionEntryData(SubmissionEntry entry)
        {
            string rtf;

            // When no published text exists, rtf is "" and the update below writes an empty blob
            // to Data, since only a null RTF is skipped there.
            GetEntryPreview(entry, out rtf);
            entry.RTF = rtf;
            UpdateSubmissionEntry(entry);
        }

        #endregion

        #region Style Parameters -- SubmissionTOCStyles Data Function

        /// <summary>
        /// Loads the style by submission ID and name, or inserts it with its current values if
        /// missing. The tab, tab-type and alignment rows are then loaded, and each is created when
        /// absent.
        /// </summary>
        internal static void LoadStyleSettings(SubmissionParagraphStyle Parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The lookup is by submission ID and style name; if several rows match, the first
                // one read is used.
                sqlCommand.CommandText = "SELECT [id], [Name],[FontName],[FontSize],[FontBold],[FontItallic],[FontUnderline],[FontColor],[Justification],[SpacingBefore],[SpacingAfter],[Indent], [FontStyle] ";
                sqlCommand.CommandText += "FROM [dbo].[SubmissionTOCStyles] WHERE SubmissionID = @submissionID AND Name = @stylename";

                Connection.AddParameter(sqlCommand, "@submissionID", Parastyle.SubmissionID);
                Connection.AddParameter(sqlCommand, "@stylename", Parastyle.Stylename);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        // ID is the key the tab, tab-type and alignment loads use as
                        // SubmissionStyleID.
                        Parastyle.ID = Convert.ToInt32(sqlReader["id"]);
                        // The font name is trimmed when read.
                        Parastyle.StyleFont = Convert.ToString(sqlReader["FontName"]).Trim();
                        // The based-on and following style names are both set to the font name.
                        Parastyle.Stylebasedon = Parastyle.StyleFont;
                        Parastyle.Styleafter = Parastyle.StyleFont;
                        Parastyle.FontSize = Convert.ToInt32(sqlReader["FontSize"]);
                        // Only a stored 1 is true for bold, italic and underline, matching the 1
                        // or 0 that the write methods store.
                        Parastyle.Bold = (Convert.ToInt32(sqlReader["FontBold"]) == 1) ? true : false;
                        Parastyle.Itallic = (Convert.ToInt32(sqlReader["FontItallic"]) == 1) ? true : false;
                        Parastyle.Underlined = (Convert.ToInt32(sqlReader["FontUnderline"]) == 1) ? true : false;
                        // Colors are stored by name: both write methods store FontColor.Name, and
                        // FromName reads it back.
                        string colorName = Convert.ToString(sqlReader["FontColor"]).Trim();
                        // Color.FromName gives a color with zero ARGB for an unknown name instead
                        // of throwing.
                        Parastyle.FontColor = Color.FromName(colorName);
                        Parastyle.Justification = (Convert.ToInt32(sqlReader["Justification"]));
                        Parastyle.Spacebefore = (Convert.ToInt32(sqlReader["SpacingBefore"]));
                        Parastyle.Spaceafter = (Convert.ToInt32(sqlReader["SpacingAfter"]));
                        Parastyle.Indent = (Convert.ToInt32(sqlReader["Indent"]));

                        // Codes other than 0, 1 and 2 leave FontStyle unchanged.
                        switch (Convert.ToInt32(sqlReader["FontStyle"]))
                        {
                            case 0: Parastyle.FontStyle = TOCFontStyle.FS_NORMAL; break;
                            case 1: Parastyle.FontStyle = TOCFontStyle.FS_ALLCAP; break;
                            case 2: Parastyle.FontStyle = TOCFontStyle.FS_FIRSTLETTERCAP; break;
                        }
                    }
                    else
                    {
                        // When the row is missing, the style's current in-memory values are
                        // inserted as its stored values.
                        AddSubmissionStyle(Parastyle);
                    }
                    // These run whether or not the style row was found. When it was just added,
                    // AddSubmissionStyle has already inserted a tab row, so
                    // LoadSubmissionStyleTabs finds it.
                    LoadSubmissionStyleTabs(Parastyle);
                    // Each nested load opens its own connection while this reader and connection
                    // are still open.
                    LoadSubmissionStyleTabTypes(Parastyle);
                    LoadSubmissionTabAlignment(Parastyle);
                }
            }
        }

        /// <summary>
        /// Normal, and any unlisted style, is stored as 0, matching the read mapping in
        /// LoadStyleSettings.
        /// </summary>
        internal static void UpdateSubmissionStyle(SubmissionParagraphStyle parastyle)
        {
            // For example, FS_ALLCAP is stored as 1 and FS_FIRSTLETTERCAP as 2.
            int fontStyle = 0;

            switch (parastyle.FontStyle)
            {
                case TOCFontStyle.FS_ALLCAP:
                    fontStyle = 1;
                    break;
                case TOCFontStyle.FS_FIRSTLETTERCAP:
                    fontStyle = 2;
                    break;
            }

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "UPDATE SubmissionTOCStyles Set FontName = @FontName, FontSize = @FontSize, ";
                sqlCommand.CommandText += "FontBold = @FontBold, FontItallic = @FontItallic, FontUnderline = @FontUnderline, ";
                sqlCommand.CommandText += "FontColor = @FontColor, Justification = @Justification, SpacingBefore = @SpacingBefore, ";
                // The row is found by parastyle.ID, which LoadStyleSettings or AddSubmissionStyle
                // must have set.
                sqlCommand.CommandText += "SpacingAfter = @SpacingAfter, Indent = @Indent, FontStyle = @fontstyle WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@FontName", parastyle.StyleFont);
                Connection.AddParameter(sqlCommand, "@FontSize", parastyle.FontSize);
                // Booleans are written as 1 or 0, matching the == 1 test in LoadStyleSettings.
                Connection.AddParameter(sqlCommand, "@FontBold", parastyle.Bold ? 1 : 0);
                Connection.AddParameter(sqlCommand, "@FontItallic", parastyle.Itallic ? 1 : 0);
                Connection.AddParameter(sqlCommand, "@FontUnderline", parastyle.Underlined ? 1 : 0);
                Connection.AddParameter(sqlCommand, "@FontColor", parastyle.FontColor.Name);
                Connection.AddParameter(sqlCommand, "@Justification", parastyle.Justification);
                Connection.AddParameter(sqlCommand, "@SpacingBefore", parastyle.Spacebefore);
                Connection.AddParameter(sqlCommand, "@SpacingAfter", parastyle.Spaceafter);
                Connection.AddParameter(sqlCommand, "@Indent", parastyle.Indent);
                Connection.AddParameter(sqlCommand, "@fontstyle", fontStyle);
                Connection.AddParameter(sqlCommand, "@id", parastyle.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                sqlCommand.ExecuteNonQuery();
            }

            // The three tab rows are written afterwards, each by its own stored ID and on its own
            // connection.
            UpdateSubmissionStyleTabs(parastyle);
            UpdateSubmissionStyleTabTypes(parastyle);
            UpdateSubmissionTabAlignment(parastyle);

        }

        /// <summary>
        /// Any exception from the insert is discarded. The tab row is then written with whatever
        /// parastyle.ID holds.
        /// </summary>
        internal static void AddSubmissionStyle(SubmissionParagraphStyle parastyle)
        {

            // Everything from the font-style mapping to the insert is inside the try.
            try
            {
                int fontStyle = 0;

                switch (parastyle.FontStyle)
                {
                    case TOCFontStyle.FS_ALLCAP:
                        fontStyle = 1;
                        break;
                    case TOCFontStyle.FS_FIRSTLETTERCAP:
                        fontStyle = 2;
                        break;
                }

                using (IDbConnection sqlConn = ActiveServer.GetConnection())
                {
                    IDbCommand sqlCommand = sqlConn.CreateCommand();

                    // The style name goes into Name; LoadStyleSettings finds the row by that name.
                    sqlCommand.CommandText = "INSERT INTO SubmissionTOCStyles (SubmissionID, Name, FontName, FontSize, ";
                    sqlCommand.CommandText += "FontBold, FontItallic, FontUnderline, FontColor, Justification, SpacingBefore, ";
                    sqlCommand.CommandText += "SpacingAfter, Indent, FontStyle)  OUTPUT INSERTED.ID VALUES (@SubmissionID, @Name, @FontName, @FontSize, ";
                    sqlCommand.CommandText += "@FontBold, @FontItallic, @FontUnderline, @FontColor, @Justification, @SpacingBefore, ";
                    sqlCommand.CommandText += "@SpacingAfter, @Indent, @fontstyle) ";

                    Connection.AddParameter(sqlCommand, "@SubmissionID", parastyle.SubmissionID);
                    Connection.AddParameter(sqlCommand, "@Name", parastyle.Stylename);
                    Connection.AddParameter(sqlCommand, "@FontName", parastyle.StyleFont);
                    Connection.AddParameter(sqlCommand, "@FontSize", parastyle.FontSize);
                    Connection.AddParameter(sqlCommand, "@FontBold", parastyle.Bold ? 1 : 0);
                    Connection.AddParameter(sqlCommand, "@FontItallic", parastyle.Itallic ? 1 : 0);
                    Connection.AddParameter(sqlCommand, "@FontUnderline", parastyle.Underlined ? 1 : 0);
                    Connection.AddParameter(sqlCommand, "@FontColor", parastyle.FontColor.Name);
                    Connection.AddParameter(sqlCommand, "@Justification", parastyle.Justification);
                    Connection.AddParameter(sqlCommand, "@SpacingBefore", parastyle.Spacebefore);
                    Connection.AddParameter(sqlCommand, "@SpacingAfter", parastyle.Spaceafter);
                    Connection.AddParameter(sqlCommand, "@Indent", parastyle.Indent);
                    Connection.AddParameter(sqlCommand, "@fontstyle", fontStyle);
                    Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                    // On success parastyle.ID holds the new identity, which the tab row below uses
                    // as SubmissionStyleID.
                    parastyle.ID = (int)sqlCommand.ExecuteScalar();
                }
            }

            catch
            {
            }
            
            // AddSubmissionStyleTabs runs outside the try, so its exceptions still reach the
            // caller. Only the tab row is added here; the tab-type and alignment rows are added by
            // their load methods when missing.
            AddSubmissionStyleTabs(parastyle);
        }
	
	/// <summary>
	/// Reads the ten tab positions into Tabs[0..9], or inserts a row from the current values when
	/// none exists. Tabs must have at least ten elements.
	/// </summary>
	internal static void LoadSubmissionStyleTabs(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // For example, column Tab3 goes to Tabs[2]: column n maps to index n - 1.
                sqlCommand.CommandText = "SELECT [id], [Tab1],[Tab2],[Tab3],[Tab4],[Tab5],[Tab6],[Tab7],[Tab8],[Tab9],[Tab10] ";
                sqlCommand.CommandText += "FROM [dbo].[SubmissionStyleTabs] WHERE SubmissionID = @SubmissionID AND SubmissionStyleID = @SubmissionStyleID";

                Connection.AddParameter(sqlCommand, "@SubmissionID", parastyle.SubmissionID);
                // parastyle.ID must already hold the style row's ID, since it is the
                // SubmissionStyleID key.
                Connection.AddParameter(sqlCommand, "@SubmissionStyleID", parastyle.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        parastyle.TabStyleID = Convert.ToInt32(sqlReader["id"]);
                        parastyle.Tabs[0] = Convert.ToInt32(sqlReader["Tab1"]);
                        parastyle.Tabs[1] = Convert.ToInt32(sqlReader["Tab2"]);
                        parastyle.Tabs[2] = Convert.ToInt32(sqlReader["Tab3"]);
                        parastyle.Tabs[3] = Convert.ToInt32(sqlReader["Tab4"]);
                        parastyle.Tabs[4] = Convert.ToInt32(sqlReader["Tab5"]);
                        parastyle.Tabs[5] = Convert.ToInt32(sqlReader["Tab6"]);
                        parastyle.Tabs[6] = Convert.ToInt32(sqlReader["Tab7"]);
                        parastyle.Tabs[7] = Convert.ToInt32(sqlReader["Tab8"]);
                        parastyle.Tabs[8] = Convert.ToInt32(sqlReader["Tab9"]);
                        parastyle.Tabs[9] = Convert.ToInt32(sqlReader["Tab10"]);
                    }
                    else
                    {
                        // A missing row is created from the current Tabs values, and TabStyleID is
                        // set from that insert.
                        AddSubmissionStyleTabs(parastyle);
                    }
                }
            }
        }

        /// <summary>
        /// Writes by TabStyleID, which must have been set by a load or an insert.
        /// </summary>
        internal static void UpdateSubmissionStyleTabs(SubmissionParagraphStyle style)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Ten values are written; an unknown TabStyleID updates nothing, without an error.
                sqlCommand.CommandText = "UPDATE SubmissionStyleTabs Set Tab1 = @Tab1, Tab2 = @Tab2, Tab3 = @Tab3, Tab4 = @Tab4, Tab5 = @Tab5, ";
                sqlCommand.CommandText += "Tab6 = @Tab6, Tab7 = @Tab7, Tab8 = @Tab8, Tab9 = @Tab9, Tab10 = @Tab10 ";
                sqlCommand.CommandText += "WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@Tab1", style.Tabs[0]);
                Connection.AddParameter(sqlCommand, "@Tab2", style.Tabs[1]);
                Connection.AddParameter(sqlCommand, "@Tab3", style.Tabs[2]);
                Connection.AddParameter(sqlCommand, "@Tab4", style.Tabs[3]);
                Connection.AddParameter(sqlCommand, "@Tab5", style.Tabs[4]);
                Connection.AddParameter(sqlCommand, "@Tab6", style.Tabs[5]);
                Connection.AddParameter(sqlCommand, "@Tab7", style.Tabs[6]);
                Connection.AddParameter(sqlCommand, "@Tab8", style.Tabs[7]);
                Connection.AddParameter(sqlCommand, "@Tab9", style.Tabs[8]);
                Connection.AddParameter(sqlCommand, "@Tab10", style.Tabs[9]);
                // TabStyleID alone selects the row.
                Connection.AddParameter(sqlCommand, "@id", style.TabStyleID);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts one tab row from Tabs[0..9] and stores its identity in TabStyleID. It does not
        /// check for an existing row; LoadSubmissionStyleTabs calls it only after finding none.
        /// </summary>
        internal static void AddSubmissionStyleTabs(SubmissionParagraphStyle style)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "INSERT INTO SubmissionStyleTabs (SubmissionID, SubmissionStyleID, Tab1, Tab2, Tab3, ";
                sqlCommand.CommandText += "Tab4, Tab5, Tab6, Tab7, Tab8, Tab9, Tab10) ";
                sqlCommand.CommandText += " OUTPUT INSERTED.ID VALUES (@SubmissionID, @SubmissionStyleID, @Tab1, @Tab2, @Tab3, ";
                sqlCommand.CommandText += "@Tab4, @Tab5, @Tab6, @Tab7, @Tab8, @Tab9,@Tab10)";

                Connection.AddParameter(sqlCommand, "@SubmissionID", style.SubmissionID);
                // style.ID is the SubmissionStyleID link. After an insert that failed inside
                // AddSubmissionStyle, it holds whatever value it had before.
                Connection.AddParameter(sqlCommand, "@SubmissionStyleID", style.ID);
                Connection.AddParameter(sqlCommand, "@Tab1", style.Tabs[0]);
                Connection.AddParameter(sqlCommand, "@Tab2", style.Tabs[1]);
                Connection.AddParameter(sqlCommand, "@Tab3", style.Tabs[2]);
                Connection.AddParameter(sqlCommand, "@Tab4", style.Tabs[3]);
                Connection.AddParameter(sqlCommand, "@Tab5", style.Tabs[4]);
                Connection.AddParameter(sqlCommand, "@Tab6", style.Tabs[5]);
                Connection.AddParameter(sqlCommand, "@Tab7", style.Tabs[6]);
                Connection.AddParameter(sqlCommand, "@Tab8", style.Tabs[7]);
                Connection.AddParameter(sqlCommand, "@Tab9", style.Tabs[8]);
                Connection.AddParameter(sqlCommand, "@Tab10", style.Tabs[9]);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                style.TabStyleID = (int)sqlCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Inserts one tab-type row from TabStyles[0..9] and stores its identity in TabStyleTypeID;
        /// TabStyles must have at least ten elements.
        /// </summary>
        internal static void AddSubmissionStyleTabTypes(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "INSERT INTO SubmissionStyleTabTypes (SubmissionID, SubmissionStyleID, TabType1, TabType2, TabType3, ";
                sqlCommand.CommandText += "TabType4, TabType5, TabType6, TabType7, TabType8, TabType9, TabType10) ";
                sqlCommand.CommandText += " OUTPUT INSERTED.ID VALUES (@SubmissionID, @SubmissionStyleID, @TabType1, @TabType2, @TabType3, ";
                sqlCommand.CommandText += "@TabType4, @TabType5, @TabType6, @TabType7, @TabType8, @TabType9,@TabType10)";

                Connection.AddParameter(sqlCommand, "@SubmissionID", parastyle.SubmissionID);
                Connection.AddParameter(sqlCommand, "@SubmissionStyleID", parastyle.ID);
                Connection.AddParameter(sqlCommand, "@TabType1", parastyle.TabStyles[0]);
                Connection.AddParameter(sqlCommand, "@TabType2", parastyle.TabStyles[1]);
                Connection.AddParameter(sqlCommand, "@TabType3", parastyle.TabStyles[2]);
                Connection.AddParameter(sqlCommand, "@TabType4", parastyle.TabStyles[3]);
                Connection.AddParameter(sqlCommand, "@TabType5", parastyle.TabStyles[4]);
                Connection.AddParameter(sqlCommand, "@TabType6", parastyle.TabStyles[5]);
                Connection.AddParameter(sqlCommand, "@TabType7", parastyle.TabStyles[6]);
                Connection.AddParameter(sqlCommand, "@TabType8", parastyle.TabStyles[7]);
                Connection.AddParameter(sqlCommand, "@TabType9", parastyle.TabStyles[8]);
                Connection.AddParameter(sqlCommand, "@TabType10", parastyle.TabStyles[9]);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                parastyle.TabStyleTypeID = (int)sqlCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Writes by TabStyleTypeID, which is set by LoadSubmissionStyleTabTypes or
        /// AddSubmissionStyleTabTypes.
        /// </summary>
        internal static void UpdateSubmissionStyleTabTypes(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "UPDATE SubmissionStyleTabTypes Set TabType1 = @TabType1, TabType2 = @TabType2, TabType3 = @TabType3, TabType4 = @TabType4, TabType5 = @TabType5, ";
                sqlCommand.CommandText += "TabType6 = @TabType6, TabType7 = @TabType7, TabType8 = @TabType8, TabType9 = @TabType9, TabType10 = @TabType10 ";
                sqlCommand.CommandText += "WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@TabType1", parastyle.TabStyles[0]);
                Connection.AddParameter(sqlCommand, "@TabType2", parastyle.TabStyles[1]);
                Connection.AddParameter(sqlCommand, "@TabType3", parastyle.TabStyles[2]);
                Connection.AddParameter(sqlCommand, "@TabType4", parastyle.TabStyles[3]);
                Connection.AddParameter(sqlCommand, "@TabType5", parastyle.TabStyles[4]);
                Connection.AddParameter(sqlCommand, "@TabType6", parastyle.TabStyles[5]);
                Connection.AddParameter(sqlCommand, "@TabType7", parastyle.TabStyles[6]);
                Connection.AddParameter(sqlCommand, "@TabType8", parastyle.TabStyles[7]);
                Connection.AddParameter(sqlCommand, "@TabType9", parastyle.TabStyles[8]);
                Connection.AddParameter(sqlCommand, "@TabType10", parastyle.TabStyles[9]);
                Connection.AddParameter(sqlCommand, "@id", parastyle.TabStyleTypeID);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads TabType1 to TabType10 into TabStyles[0..9] by the same n to n - 1 mapping as the
        /// tab positions, or inserts a row from the current values when none exists.
        /// </summary>
        internal static void LoadSubmissionStyleTabTypes(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT [id], [TabType1],[TabType2],[TabType3],[TabType4],[TabType5],[TabType6],[TabType7],[TabType8],[TabType9],[TabType10] ";
                sqlCommand.CommandText += "FROM [dbo].[SubmissionStyleTabTypes] WHERE SubmissionID = @SubmissionID AND SubmissionStyleID = @SubmissionStyleID";

                Connection.AddParameter(sqlCommand, "@SubmissionID", parastyle.SubmissionID);
                Connection.AddParameter(sqlCommand, "@SubmissionStyleID", parastyle.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        parastyle.TabStyleTypeID = Convert.ToInt32(sqlReader["id"]);
                        parastyle.TabStyles[0] = Convert.ToInt32(sqlReader["TabType1"]);
                        parastyle.TabStyles[1] = Convert.ToInt32(sqlReader["TabType2"]);
                        parastyle.TabStyles[2] = Convert.ToInt32(sqlReader["TabType3"]);
                        parastyle.TabStyles[3] = Convert.ToInt32(sqlReader["TabType4"]);
                        parastyle.TabStyles[4] = Convert.ToInt32(sqlReader["TabType5"]);
                        parastyle.TabStyles[5] = Convert.ToInt32(sqlReader["TabType6"]);
                        parastyle.TabStyles[6] = Convert.ToInt32(sqlReader["TabType7"]);
                        parastyle.TabStyles[7] = Convert.ToInt32(sqlReader["TabType8"]);
                        parastyle.TabStyles[8] = Convert.ToInt32(sqlReader["TabType9"]);
                        parastyle.TabStyles[9] = Convert.ToInt32(sqlReader["TabType10"]);
                    }
                    else
                    {
                        AddSubmissionStyleTabTypes(parastyle);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one alignment row from TabAlignments[0..9] and stores its identity in
        /// TabStyleAlignID; TabAlignments must have at least ten elements.
        /// </summary>
        internal static void AddSubmissionTabAlignment(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "INSERT INTO SubmissionTabAlignments (SubmissionID, SubmissionStyleID, TabAlign1, TabAlign2, TabAlign3, ";
                sqlCommand.CommandText += "TabAlign4, TabAlign5, TabAlign6, TabAlign7, TabAlign8, TabAlign9, TabAlign10) ";
                sqlCommand.CommandText += " OUTPUT INSERTED.ID VALUES (@SubmissionID, @SubmissionStyleID, @TabAlign1, @TabAlign2, @TabAlign3, ";
                sqlCommand.CommandText += "@TabAlign4, @TabAlign5, @TabAlign6, @TabAlign7, @TabAlign8, @TabAlign9,@TabAlign10)";

                Connection.AddParameter(sqlCommand, "@SubmissionID", parastyle.SubmissionID);
                Connection.AddParameter(sqlCommand, "@SubmissionStyleID", parastyle.ID);
                Connection.AddParameter(sqlCommand, "@TabAlign1", parastyle.TabAlignments[0]);
                Connection.AddParameter(sqlCommand, "@TabAlign2", parastyle.TabAlignments[1]);
                Connection.AddParameter(sqlCommand, "@TabAlign3", parastyle.TabAlignments[2]);
                Connection.AddParameter(sqlCommand, "@TabAlign4", parastyle.TabAlignments[3]);
                Connection.AddParameter(sqlCommand, "@TabAlign5", parastyle.TabAlignments[4]);
                Connection.AddParameter(sqlCommand, "@TabAlign6", parastyle.TabAlignments[5]);
                Connection.AddParameter(sqlCommand, "@TabAlign7", parastyle.TabAlignments[6]);
                Connection.AddParameter(sqlCommand, "@TabAlign8", parastyle.TabAlignments[7]);
                Connection.AddParameter(sqlCommand, "@TabAlign9", parastyle.TabAlignments[8]);
                Connection.AddParameter(sqlCommand, "@TabAlign10", parastyle.TabAlignments[9]);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                parastyle.TabStyleAlignID = (int)sqlCommand.ExecuteScalar();
            }
        }

        /// <summary>
        /// Writes by TabStyleAlignID, which is set by LoadSubmissionTabAlignment or
        /// AddSubmissionTabAlignment.
        /// </summary>
        internal static void UpdateSubmissionTabAlignment(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "UPDATE SubmissionTabAlignments Set TabAlign1 = @TabAlign1, TabAlign2 = @TabAlign2, TabAlign3 = @TabAlign3, TabAlign4 = @TabAlign4, TabAlign5 = @TabAlign5, ";
                sqlCommand.CommandText += "TabAlign6 = @TabAlign6, TabAlign7 = @TabAlign7, TabAlign8 = @TabAlign8, TabAlign9 = @TabAlign9, TabAlign10 = @TabAlign10 ";
                sqlCommand.CommandText += "WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@TabAlign1", parastyle.TabAlignments[0]);
                Connection.AddParameter(sqlCommand, "@TabAlign2", parastyle.TabAlignments[1]);
                Connection.AddParameter(sqlCommand, "@TabAlign3", parastyle.TabAlignments[2]);
                Connection.AddParameter(sqlCommand, "@TabAlign4", parastyle.TabAlignments[3]);
                Connection.AddParameter(sqlCommand, "@TabAlign5", parastyle.TabAlignments[4]);
                Connection.AddParameter(sqlCommand, "@TabAlign6", parastyle.TabAlignments[5]);
                Connection.AddParameter(sqlCommand, "@TabAlign7", parastyle.TabAlignments[6]);
                Connection.AddParameter(sqlCommand, "@TabAlign8", parastyle.TabAlignments[7]);
                Connection.AddParameter(sqlCommand, "@TabAlign9", parastyle.TabAlignments[8]);
                Connection.AddParameter(sqlCommand, "@TabAlign10", parastyle.TabAlignments[9]);
                Connection.AddParameter(sqlCommand, "@id", parastyle.TabStyleAlignID);

                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads TabAlign1 to TabAlign10 into TabAlignments[0..9], or inserts a row from the
        /// current values when none exists.
        /// </summary>
        internal static void LoadSubmissionTabAlignment(SubmissionParagraphStyle parastyle)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT [id], [TabAlign1],[TabAlign2],[TabAlign3],[TabAlign4],[TabAlign5],[TabAlign6],[TabAlign7],[TabAlign8],[TabAlign9],[TabAlign10] ";
                sqlCommand.CommandText += "FROM [dbo].[SubmissionTabAlignments] WHERE SubmissionID = @SubmissionID AND SubmissionStyleID = @SubmissionStyleID";

                Connection.AddParameter(sqlCommand, "@SubmissionID", parastyle.SubmissionID);
                Connection.AddParameter(sqlCommand, "@SubmissionStyleID", parastyle.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    if (sqlReader.Read())
                    {
                        parastyle.TabStyleAlignID = Convert.ToInt32(sqlReader["id"]);
                        parastyle.TabAlignments[0] = Convert.ToInt32(sqlReader["TabAlign1"]);
                        parastyle.TabAlignments[1] = Convert.ToInt32(sqlReader["TabAlign2"]);
                        parastyle.TabAlignments[2] = Convert.ToInt32(sqlReader["TabAlign3"]);
                        parastyle.TabAlignments[3] = Convert.ToInt32(sqlReader["TabAlign4"]);
                        parastyle.TabAlignments[4] = Convert.ToInt32(sqlReader["TabAlign5"]);
                        parastyle.TabAlignments[5] = Convert.ToInt32(sqlReader["TabAlign6"]);
                        parastyle.TabAlignments[6] = Convert.ToInt32(sqlReader["TabAlign7"]);
                        parastyle.TabAlignments[7] = Convert.ToInt32(sqlReader["TabAlign8"]);
                        parastyle.TabAlignments[8] = Convert.ToInt32(sqlReader["TabAlign9"]);
                        parastyle.TabAlignments[9] = Convert.ToInt32(sqlReader["TabAlign10"]);
                    }
                    else
                    {
                        AddSubmissionTabAlignment(parastyle);
                    }
                }
            }
        }
        #endregion

        #region SubmissionEntry Data
        /// <summary>
        /// Does nothing unless the entry is fully attached to a project (ProjectID other than -1)
        /// and the published section has text. On success, entry.RTF is set and stored as ASCII
        /// bytes.
        /// </summary>
        internal static void AddSubmissionEntryData(SubmissionEntry entry)
        {
            // Each guard returns without changing entry.RTF or the row, for example for an entry
            // built without a division.
            if (entry.Division == null)
                return;

            if (entry.Division.Subgroup == null)
                return;

            if (entry.Division.Subgroup.Volume == null)
                return;

            if (entry.Division.Subgroup.Volume.Submission == null)
                return;

            // A ProjectID of -1 stops the method; no other project value is checked.
            if (entry.Division.Subgroup.Volume.Submission.ProjectID == -1)
                return;

            int projectId = entry.Division.Subgroup.Volume.Submission.ProjectID;
            string rtf = string.Empty;

            // entry.Number is used as it is; unlike GetEntryPreview, nothing here derives it from
            // the name.
            GetSubmissionEntryDatafromOrigin(projectId, entry.Number, out rtf);

            // When the published section is missing or NULL, the method stops, leaving entry.RTF
            // and the row unchanged.
            if (rtf == string.Empty)
                return;

            entry.RTF = rtf;

            ASCIIEncoding AE = new ASCIIEncoding();
            byte[] blob = AE.GetBytes(rtf);

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // The parameter is named @rtf, but the bytes go into the Data column.
                sqlCommand.CommandText = "UPDATE SubmissionEntry Set Data = @rtf WHERE id = @id";

                Connection.AddParameter(sqlCommand, "@rtf", blob);
                Connection.AddParameter(sqlCommand, "@id", entry.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Fetches the data only when RTF is null. An empty string counts as loaded.
        /// </summary>
        internal static void GetSubmissionEntryData(SubmissionEntry entry)
        {
            // For example, after a refresh that found no text and left RTF as "", later calls here
            // do nothing.
            if (entry.RTF == null)
            {
                RefreshSubmissionEntryData(entry);
            }
        }

	/// <summary>
	/// Loads the raw Data bytes into entry.Data without decoding; a missing row or NULL Data leaves
	/// entry.Data unchanged.
	/// </summary>
	internal static void RefreshPlaceHolderData(SubmissionEntry entry)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT Data FROM SubmissionEntry WHERE id = @ID";

                Connection.AddParameter(sqlCommand, "@ID", entry.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                object result = sqlCommand.ExecuteScalar();

                if (result != null && result.GetType() != typeof(DBNull))
                {
                    entry.Data = (byte[])result;
                }
            }
        }

        /// <summary>
        /// Sets RTF to empty first, so a missing row leaves "" rather than null. When the stored
        /// Data is NULL, the text is fetched again from the published section.
        /// </summary>
        internal static void RefreshSubmissionEntryData(SubmissionEntry entry)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT Data FROM SubmissionEntry WHERE id = @ID";

                Connection.AddParameter(sqlCommand, "@ID", entry.ID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                object result = sqlCommand.ExecuteScalar();
                entry.RTF = string.Empty;

                if (result != null && result.GetType() != typeof(DBNull))
                {
                    byte[] megabyte = (byte[])result;

                    ASCIIEncoding AE = new ASCIIEncoding();
                    // Stored bytes are decoded as ASCII, the encoding used when section text is
                    // written.
                    entry.RTF = AE.GetString(megabyte);
                }
		else
                {
                    // Called while this connection is still open. AddSubmissionEntryData opens a
                    // second connection of its own.
                    AddSubmissionEntryData(entry);
                }
            }
        }
        #endregion

        //helper functions
        #region Utilities

        internal static void GetSQLSectionNumber(string sectiontitle, out string number)
        {
            // The number is the section ID derived from the display number, as text.
            number = String.Empty;
            // The section ID is a long and is returned as its decimal text, which GetEntryPreview
            // then uses as the SectionNumber filter.
            long seconds = 0;
            string sectName = Section.ExtractSectionNumber(sectiontitle);
            seconds = Section.GetSectionIdFromDisplayNumber(sectName);
            number = Convert.ToString(seconds);
        }

        /// <summary>
        /// Lists sections with data and no markup flag whose number is above 100, with the name as
        /// a display title and the number taken from the title.
        /// </summary>
        internal static SubmissionEntryCollection GetPublishedSections(int ProjectID)
        {
            // One Project is built and used for every row's display title and base document.
            Project p = new Project(ProjectID);
            SubmissionEntryCollection outputEntries = new SubmissionEntryCollection();
            
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                // Keeps sections with data length above zero, markup flag 0 in both tables and a
                // section number above 100, ordered by number.
                sqlCommand.CommandText = "SELECT        dbo.SectionData.SectionNumber, dbo.Sections.SectionName, dbo.SectionData.PageCount\r\nFROM            dbo.Projects\r\nINNER JOIN\r\n                dbo.SectionData ON dbo.Projects.id = dbo.SectionData.ProjectID\r\nINNER JOIN\r\n                dbo.Sections ON dbo.SectionData.ProjectID = dbo.Sections.ProjectID AND dbo.SectionData.SectionNumber = dbo.Sections.SectionNumber\r\nWHERE           [DataLength] > 0 AND (dbo.Sections.MarkupFlag = 0) AND (dbo.SectionData.MarkupFlag = 0) AND SectionData.SectionNumber > 100 AND SectionData.ProjectID = @ProjectID\r\nORDER BY SectionData.SectionNumber";

                Connection.AddParameter(sqlCommand, "@ProjectID", ProjectID);
                // This overload is called without the connection type, unlike the other queries
                // here.
                Connection.FormatParameters(sqlCommand);

                using (IDataReader sqlReader = sqlCommand.ExecuteReader())
                {
                    while (sqlReader.Read())
                    {
                        // The title is trimmed before it is turned into a display title and a
                        // number.
                        string sectiontitle = Convert.ToString(sqlReader["SectionName"]).Trim();
                        // ProjectSection is built only to produce the display title, and its ID is
                        // -1.
                        ProjectSection sect = new ProjectSection(p, -1, sectiontitle, p.GetBaseDocument().Id);

                        string sectionnumber = Convert.ToString(sqlReader["SectionNumber"]);
                        string pagecount = Convert.ToString(sqlReader["PageCount"]).Trim();

                        // Each entry is built with a null argument and given only Name, Number and
                        // PageCount here; its ID is not set.
                        SubmissionEntry entry = new SubmissionEntry(null);
                        entry.Name = sect.GetDisplayTitle();
                        // Number is taken from the title, not from the SectionNumber column.
                        entry.Number = Section.ExtractSectionNumber(sectiontitle);
                        entry.PageCount = pagecount;

                        outputEntries.SubmissionEntries.Add(entry);
                    }
                }
            }

            return outputEntries;
        }

        /// <summary>
        /// Returns an empty string when the section is missing or has NULL text.
        /// </summary>
        internal static void GetSubmissionEntryDatafromOrigin(int ProjectID, string sectionnumber, out string rtf)
        {
            rtf = string.Empty;

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                IDbCommand sqlCommand = sqlConn.CreateCommand();

                sqlCommand.CommandText = "SELECT SectionRTF ";
                sqlCommand.CommandText += "FROM View_ProjectPublishedSections ";
                sqlCommand.CommandText += "WHERE SectionNumber = @sectionNumber AND ProjectID = @ProjectID ";

                // The section number is passed as text.
                Connection.AddParameter(sqlCommand, "@sectionNumber", sectionnumber);
                Connection.AddParameter(sqlCommand, "@ProjectID", ProjectID);
                Connection.FormatParameters(sqlCommand, ActiveServer.ConnectionSettings.ConnectionType);

                // If several rows match, ExecuteScalar returns the first column of the first row.
                object result = sqlCommand.ExecuteScalar();

                if (result != null && result.GetType() != typeof(DBNull))
                {
                    byte[] megabyte = (byte[])result;

                    ASCIIEncoding AE = new ASCIIEncoding();
                    rtf = AE.GetString(megabyte);
                }
            }
        }
        #endregion Helper Functions

        #region Copy Submission

        /// <summary>
        /// Copying is done by the stored procedure, and its return value is the new submission ID.
        /// </summary>
        internal static int CopySubmission(int projectId, int submissionId, string newName, DateTime newDate, string newAuthor)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // The command is disposed by its own using block, inside the connection's.
                using (IDbCommand sqlCommand = sqlConn.CreateCommand())
                {
                    sqlCommand.CommandType = CommandType.StoredProcedure;
                    sqlCommand.CommandText = "usp_CopyProjectSubmission";

                    // The return-value parameter is added before the inputs and read after
                    // execution, once the procedure's return value is available.
                    IDbDataParameter result = Connection.AddReturnValueParameter(sqlCommand, DbType.Int32);
                    Connection.AddParameter(sqlCommand, "@ProjectId", projectId);
                    Connection.AddParameter(sqlCommand, "@SubmissionId", submissionId);
                    Connection.AddParameter(sqlCommand, "@NewSubmissionName", newName);
                    Connection.AddParameter(sqlCommand, "@NewSubmissionDate", newDate);
                    Connection.AddParameter(sqlCommand, "@NewSubmissionAuthor", newAuthor);

                    // Like GetPublishedSections, this calls the FormatParameters overload without
                    // a connection type.
                    Connection.FormatParameters(sqlCommand);

                    sqlCommand.ExecuteNonQuery();

                    return OurConvert.ToInt(result.Value);
                }
            }
        }

        #endregion Copy Submission

        #region Submission Output Settings Management

        /// <summary>
        /// Each property falls back to the given default when it is not stored: individual files
        /// and a single folder default to true, the others to false, and the file format defaults
        /// to Rtf.
        /// </summary>
        internal static SubmissionOutputSettings GetSubmissionOutputSettings(int projectId)
        {
            SubmissionOutputSettings settings = new SubmissionOutputSettings(projectId);

            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                // One command is shared by the six reads; each ProjectDalc call receives it with
                // the project ID and property name.
                using (IDbCommand sqlCommand = sqlConn.CreateCommand())
                {
                    settings.ProduceIndividualFiles = ProjectDalc.GetProjectBoolProperty(sqlCommand, projectId, PropertyName_SubmissionProduceIndividualFiles, true);
                    settings.CreateSingleFolder = ProjectDalc.GetProjectBoolProperty(sqlCommand, projectId, PropertyName_SubmissionCreateSingleFolder, true);
                    settings.CreateMultipleFolders = ProjectDalc.GetProjectBoolProperty(sqlCommand, projectId, PropertyName_SubmissionCreateMultipleFolders, false);
                    settings.IncludeSectionName = ProjectDalc.GetProjectBoolProperty(sqlCommand, projectId, PropertyName_SubmissionIncludeSectionName, false);
                    settings.ProduceCombinedFile = ProjectDalc.GetProjectBoolProperty(sqlCommand, projectId, PropertyName_SubmissionProduceCombinedFile, false);
                    settings.FileFormats = ProjectDalc.GetProjectEnumProperty<MultiExportFormats>(sqlCommand, projectId, PropertyName_SubmissionFileFormats, MultiExportFormats.Rtf);
                }
            }

            return settings;
        }

        /// <summary>
        /// Values are stored as text: bool.ToString gives "True" or "False", and the enum gives its
        /// name. The readers must parse these forms.
        /// </summary>
        internal static void UpdateSubmissionOutputSettings(SubmissionOutputSettings submissionOutputSettings)
        {
            using (IDbConnection sqlConn = ActiveServer.GetConnection())
            {
                using (IDbCommand sqlCommand = sqlConn.CreateCommand())
                {
                    // The project comes from the settings object, which
                    // GetSubmissionOutputSettings built with that ID.
                    int projectId = submissionOutputSettings.ProjectId;

                    // For example, a true ProduceIndividualFiles is stored as "True" under
                    // SubmissionManager_ProduceIndividualFiles.
                    ProjectDalc.SetProjectProperty(sqlCommand, projectId, PropertyName_SubmissionProduceIndividualFiles, submissionOutputSettings.ProduceIndividualFiles.ToString());
                    ProjectDalc.SetProjectProperty(sqlCommand, projectId, PropertyName_SubmissionCreateSingleFolder, submissionOutputSettings.CreateSingleFolder.ToString());
                    ProjectDalc.SetProjectProperty(sqlCommand, projectId, PropertyName_SubmissionCreateMultipleFolders, submissionOutputSettings.CreateMultipleFolders.ToString());
                    ProjectDalc.SetProjectProperty(sqlCommand, projectId, PropertyName_SubmissionIncludeSectionName, submissionOutputSettings.IncludeSectionName.ToString());
                    ProjectDalc.SetProjectProperty(sqlCommand, projectId, PropertyName_SubmissionProduceCombinedFile, submissionOutputSettings.ProduceCombinedFile.ToString());
                    // For example, MultiExportFormats.Rtf is stored as "Rtf".
                    ProjectDalc.SetProjectProperty(sqlCommand, projectId, PropertyName_SubmissionFileFormats, submissionOutputSettings.FileFormats.ToString());
                }
            }
        }

        #endregion Submission Output Settings Management
    }
}
