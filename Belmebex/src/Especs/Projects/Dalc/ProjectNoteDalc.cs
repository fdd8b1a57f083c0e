/*
 * Reads and writes note rows in two places. One is the ProjectNotes table on the active server's
 * default connection, keyed by project id. The other is a MasterNotes table inside a document's
 * own database. Each method opens its own connection through ActiveServer, builds one command,
 * runs it and disposes the connection; the command text and parameter style depend on the
 * configured connection type, with positional ? markers for ODBC and named @ markers for SQL.
 * Adding a note writes the database-generated id back onto the ProjectNote object, which is the id
 * the later update and remove calls match on. The master-note read and add paths create
 * MasterNotes in the document database when it is missing, but remove and update do not.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs.Projects.Dalc;

namespace Belmebex.Especs.Projects.Dalc
{
    /// <summary>
    /// Holds no fields, so every call works only from its arguments and the global ActiveServer
    /// settings.
    /// </summary>
    internal static class ProjectNoteDalc
    {
        #region Project Notes
        /// <summary>
        /// Returns every ProjectNotes row whose ProjectID equals project.GetId() as a ProjectNote
        /// that keeps a reference to the given project. When no rows match, the collection is
        /// empty.
        /// </summary>
        internal static ProjectNoteCollection GetProjectNotes(Project project)
        {
            ProjectNoteCollection masterProjectNotes = new ProjectNoteCollection();
            int projectId = project.GetId();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                // Both branches run the same query and differ only in placeholder style: ODBC
                // binds the project id by position to ?, SQL by name to @projectId.
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText = "SELECT id, ParentNoteID, SectionNumber, Author, " +
                                             "Date, Summary, MessageBody " +
                                             "FROM ProjectNotes WHERE ProjectID = ?";
                        Connection.AddParameter(cmd, projectId);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText = "SELECT id, ParentNoteID, SectionNumber, Author, " +
                                             "Date, Summary, MessageBody " +
                                             "FROM ProjectNotes WHERE ProjectID = @projectId";
                        Connection.AddParameter(cmd, "@projectId", projectId);
                        break;
                }

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by name, so SELECT order does not matter, but the
                        // constructor takes Date last, after MessageBody. Convert.ToString turns a
                        // NULL Author into an empty string, while Convert.ToInt32 on a NULL
                        // integer column throws.
                        masterProjectNotes.Add(new ProjectNote(project,
                               Convert.ToInt32(reader["id"]),
                               Convert.ToInt32(reader["ParentNoteID"]),
                               Convert.ToString(reader["SectionNumber"]),
                               Convert.ToString(reader["Author"]),
                               Convert.ToString(reader["Summary"]),
                               Convert.ToString(reader["MessageBody"]),
                               Convert.ToInt32(reader["Date"])
                               ));
                    }
                    reader.Close();
                }
            }
            return masterProjectNotes;
        }

        /// <summary>
        /// Inserts the note under project.GetId() and stores the generated id in note.ID when the
        /// batch returns a row. If no row comes back, note.ID keeps its prior value.
        /// </summary>
        internal static void AddProjectNote(Project project, ProjectNote note)
        {
            int projectId = project.GetId();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        // The OUTPUT clause copies the identity value of the inserted row into the
                        // table variable, and the trailing SELECT returns it as a one-row result
                        // that the reader below picks up.
                        cmd.CommandText  = "DECLARE @newnotice TABLE(id int); ";
                        cmd.CommandText += "INSERT INTO ProjectNotes(ProjectID, ParentNoteID, SectionNumber, Author, Date, Summary, MessageBody) ";
                        cmd.CommandText += "OUTPUT [INSERTED].[id] INTO @newnotice VALUES(?, ?, ?, ?, ?, ?, ?);";
                        cmd.CommandText += "SELECT id FROM @newnotice";
                        // ODBC parameters bind by position, so these calls must stay in the
                        // column-list order: ProjectID, ParentNoteID, SectionNumber, Author, Date,
                        // Summary, MessageBody.
                        Connection.AddParameter(cmd, projectId);
                        Connection.AddParameter(cmd, note.ParentID);
                        Connection.AddParameter(cmd, note.SectionNumber);
                        Connection.AddParameter(cmd, note.Author);
                        Connection.AddParameter(cmd, note.Date);
                        Connection.AddParameter(cmd, note.Summary);
                        Connection.AddParameter(cmd, note.MessageBody);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText  = "DECLARE @newnotice TABLE(id int); ";
                        cmd.CommandText += "INSERT INTO ProjectNotes(ProjectID, ParentNoteID, SectionNumber, Author, Date, Summary, MessageBody) ";
                        // In this branch each @ marker is matched to the parameter added with the
                        // same name below, so the names in the text and in the AddParameter calls
                        // must agree.
                        cmd.CommandText += " OUTPUT [INSERTED].[id] INTO @newnotice VALUES(@ProjectID, @ParentNoteID, @SectionNumber, @Author, @Date, @Summary, @MessageBody)";
                        cmd.CommandText += "SELECT id FROM @newnotice";
                        Connection.AddParameter(cmd, "@ProjectID", projectId);
                        Connection.AddParameter(cmd, "@ParentNoteID", note.ParentID);
                        Connection.AddParameter(cmd, "@SectionNumber", note.SectionNumber);
                        Connection.AddParameter(cmd, "@Author", note.Author);
                        Connection.AddParameter(cmd, "@Date", note.Date);
                        Connection.AddParameter(cmd, "@Summary", note.Summary);
                        Connection.AddParameter(cmd, "@MessageBody", note.MessageBody);
                        break;
                }

                // ExecuteReader is used rather than ExecuteNonQuery because the new id comes back
                // as a result set, not as an affected-row count.
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        note.ID = Convert.ToInt32(reader["id"]);
                    }
                }
            }
        }

        
        /// <summary>
        /// Deletes the ProjectNotes row with this id and makes no project check. An id with no
        /// matching row deletes nothing and raises no error, since the affected-row count is
        /// ignored.
        /// </summary>
        internal static void RemoveProjectNote(int noteID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText += "DELETE FROM ProjectNotes WHERE id = ?";
                        Connection.AddParameter(cmd, noteID);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText += "DELETE FROM ProjectNotes WHERE id = @ID";
                        Connection.AddParameter(cmd, "@ID", noteID);
                        break;
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rewrites only Date, Summary and MessageBody of the row matched by note.ID alone, leaving
        /// ParentNoteID, SectionNumber, Author and ProjectID as stored.
        /// </summary>
        internal static void UpdateProjectNote(Project project, ProjectNote note)
        {
            int projectId = project.GetId();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText += "UPDATE ProjectNotes Set Date = ?, Summary = ?, MessageBody = ? " +
                                           "WHERE id = ?";
                        // Order matches the four ? markers: the three SET values first, then the
                        // id for the WHERE clause.
                        Connection.AddParameter(cmd, note.Date);
                        Connection.AddParameter(cmd, note.Summary);
                        Connection.AddParameter(cmd, note.MessageBody);
                        Connection.AddParameter(cmd, note.ID);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText += "UPDATE ProjectNotes Set Date = @Date, Summary = @Summary, MessageBody = @MessageBody " +
                                           "WHERE id = @id";
                        Connection.AddParameter(cmd, "@Date", note.Date);
                        Connection.AddParameter(cmd, "@Summary", note.Summary);
                        Connection.AddParameter(cmd, "@MessageBody", note.MessageBody);
                        Connection.AddParameter(cmd, "@id", note.ID);
                        break;
                }
                cmd.ExecuteNonQuery();
            }
        }
        #endregion



        #region Document Notes
        /// <summary>
        /// Returns all MasterNotes rows from the document's database with no filter, first creating
        /// the table when the existence check reports it absent.
        /// </summary>
        internal static ProjectNoteCollection GetMasterNotes(BaseDocument master)
        {
            // Ensures MasterNotes exists before it is queried; a freshly built table holds no
            // rows.
            if (!DoesDocumentNotesTableExist(master))
            {
                BuildDocumentNotesTable(master);
            }

            ProjectNoteCollection masterProjectNotes = new ProjectNoteCollection();

            // Connects to the database named by the document, not the server's default database
            // that the project-note methods use.
            using (IDbConnection conn = ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText = "SELECT id, ParentNoteID, SectionNumber, Author, " +
                                             "Date, Summary, MessageBody " +
                                             "FROM MasterNotes";
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText = "SELECT id, ParentNoteID, SectionNumber, Author, " +
                                                 "Date, Summary, MessageBody " +
                                                 "FROM MasterNotes";
                        break;
                }
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A null project means these notes carry no project link; the
                        // column-to-argument mapping is otherwise the same as in GetProjectNotes.
                        masterProjectNotes.Add(new ProjectNote(null,
                                               Convert.ToInt32(reader["id"]),
                                               Convert.ToInt32(reader["ParentNoteID"]),
                                               Convert.ToString(reader["SectionNumber"]),
                                               Convert.ToString(reader["Author"]),
                                               Convert.ToString(reader["Summary"]),
                                               Convert.ToString(reader["MessageBody"]),
                                               Convert.ToInt32(reader["Date"])));
                    }
                    reader.Close();
                }
            }
            return masterProjectNotes;
        }

        /// <summary>
        /// Uses the same insert-and-read-back pattern as AddProjectNote, but writes to MasterNotes
        /// in the document's database with no ProjectID column, and creates the table first if it
        /// is missing.
        /// </summary>
        internal static void AddNoteToMaster(BaseDocument master, ProjectNote note)
        {
            if (!DoesDocumentNotesTableExist(master))
            {
                BuildDocumentNotesTable(master);
            }
 
            using (IDbConnection conn = ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText  = "DECLARE @newnotice TABLE(id int); ";
                        cmd.CommandText += "INSERT INTO MasterNotes(ParentNoteID, SectionNumber, Author, Date, Summary, MessageBody) ";
                        cmd.CommandText += "OUTPUT [INSERTED].[id] INTO @newnotice VALUES(?, ?, ?, ?, ?, ?);";
                        cmd.CommandText += "SELECT id FROM @newnotice";
                        // Six positional parameters in column order; unlike the project insert,
                        // there is no leading ProjectID.
                        Connection.AddParameter(cmd, note.ParentID);
                        Connection.AddParameter(cmd, note.SectionNumber);
                        Connection.AddParameter(cmd, note.Author);
                        Connection.AddParameter(cmd, note.Date);
                        Connection.AddParameter(cmd, note.Summary);
                        Connection.AddParameter(cmd, note.MessageBody);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText = "DECLARE @newnotice TABLE(id int); ";
                        cmd.CommandText += "INSERT INTO MasterNotes(ParentNoteID, SectionNumber, Author, Date, Summary, MessageBody) ";
                        cmd.CommandText += " OUTPUT [INSERTED].[id] INTO @newnotice VALUES(@ParentNoteID, @SectionNumber, @Author, @Date, @Summary, @MessageBody)";
                        cmd.CommandText += "SELECT id FROM @newnotice";
                        Connection.AddParameter(cmd, "@ParentNoteID", note.ParentID);
                        Connection.AddParameter(cmd, "@SectionNumber", note.SectionNumber);
                        Connection.AddParameter(cmd, "@Author", note.Author);
                        Connection.AddParameter(cmd, "@Date", note.Date);
                        Connection.AddParameter(cmd, "@Summary", note.Summary);
                        Connection.AddParameter(cmd, "@MessageBody", note.MessageBody);
                        break;
                }

                // If the batch returns no row, note.ID is left unchanged.
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        note.ID = Convert.ToInt32(reader["id"]);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes by id from MasterNotes in the document's database. Unlike the read and add
        /// paths, it does not create the table when it is missing.
        /// </summary>
        internal static void RemoveMasterNote(BaseDocument master, int noteID)
        {
            using (IDbConnection conn = ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText += "DELETE FROM MasterNotes WHERE id = ?";
                        Connection.AddParameter(cmd, noteID);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText += "DELETE FROM MasterNotes WHERE id = @ID";
                        Connection.AddParameter(cmd, "@ID", noteID);
                        break;
                }

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Like UpdateProjectNote, this changes only Date, Summary and MessageBody, matched by
        /// note.ID, but in the document's MasterNotes table.
        /// </summary>
        internal static void UpdateMasterNote(BaseDocument master, ProjectNote note)
        {
            using (IDbConnection conn = ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = conn.CreateCommand();
                switch (ActiveServer.ConnectionSettings.ConnectionType)
                {
                    case ConnectionType.ODBC:
                        cmd.CommandText += "UPDATE MasterNotes Set Date = ?, Summary = ?, MessageBody = ? " +
                                           "WHERE id = ?";
                        Connection.AddParameter(cmd, note.Date);
                        Connection.AddParameter(cmd, note.Summary);
                        Connection.AddParameter(cmd, note.MessageBody);
                        Connection.AddParameter(cmd, note.ID);
                        break;

                    case ConnectionType.SQL:
                        cmd.CommandText += "UPDATE MasterNotes Set Date = @Date, Summary = @Summary, MessageBody = @MessageBody " +
                                           "WHERE id = @id";
                        Connection.AddParameter(cmd, "@Date", note.Date);
                        Connection.AddParameter(cmd, "@Summary", note.Summary);
                        Connection.AddParameter(cmd, "@MessageBody", note.MessageBody);
                        Connection.AddParameter(cmd, "@id", note.ID);
                        break;
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Looks up a user table (xtype 'U') named MasterNotes in the sysobjects catalog of the
        /// document's database. The query yields the single value 1 when the table exists and no
        /// row otherwise, in which case ExecuteScalar returns null. The scalar is passed to
        /// OurConvert.ToBoolean for the yes/no answer.
        /// </summary>
        private static bool DoesDocumentNotesTableExist(BaseDocument baseDoc)
        {
            using (IDbConnection conn = ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand cmd = conn.CreateCommand();
                cmd.CommandText = string.Format(@"SELECT	1 FROM sysobjects 
                        WHERE	name = 'MasterNotes'
                        AND	xtype = 'U'");
                return Utilities.OurConvert.ToBoolean(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Creates MasterNotes with the columns the read, insert and update methods use, plus a
        /// Description column. Callers run it only after DoesDocumentNotesTableExist reports the
        /// table absent, because CREATE TABLE fails on an existing table.
        /// </summary>
        private static void BuildDocumentNotesTable(BaseDocument baseDoc)
        {
            using (IDbConnection conn = ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand cmd = conn.CreateCommand();
                string buildSql;

                // IDENTITY(1,1) numbers ids from 1 upward in steps of 1, so the first note added
                // gets id 1 and the next gets 2; these are the values the OUTPUT clause in
                // AddNoteToMaster returns. ParentNoteID, SectionNumber, Date and Summary are NOT
                // NULL, so every insert must supply them. Date is stored as an int, Summary and
                // MessageBody hold at most 512 characters, and SectionNumber and Author hold at
                // most 128.
                buildSql = "CREATE TABLE [dbo].[MasterNotes](" +
                    "[id] [int] IDENTITY(1,1) NOT NULL, " +
                    "[ParentNoteID] [int] NOT NULL, " +
                    "[SectionNumber] [varchar](128) NOT NULL, " +
                    "[Author] [varchar](128) NULL, " +
                    "[Date] [int] NOT NULL, " +
                    "[Description] [nvarchar](max) NULL, " +
                    "[Summary] [varchar](512) NOT NULL, " +
                    "[MessageBody] [varchar](512) NULL," +
                    ") ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

                cmd.CommandText = buildSql;
                cmd.ExecuteNonQuery();
            }
        }
        #endregion
    }
}
