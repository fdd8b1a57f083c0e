/*
 * Stores file attachments as binary database rows and reads them back, in two places: the
 * ProjectFiles table (with FileAssociations linking assemblies to each file) and a MasterFiles
 * table in a document's own database, which is created the first time it is needed. The list
 * methods return metadata only, and the bytes are fetched later by id into a MemoryStream. Storing
 * a file inserts a new row, commits it, then deletes the row under the file's previous ID, so a
 * ProjectFile's ID changes on every store. Each method opens its own connection from
 * Servers.ActiveServer, and most writes run in a transaction that is rolled back and rethrown on
 * failure.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;

using Belmebex.Connectivity;
using Servers = Belmebex.Connectivity.Servers;
using Belmebex.Especs.Projects.Dalc;
using Belmebex.Integration.Assemblies;
using Belmebex.Utilities;

namespace Belmebex.Especs.Projects.Dalc
{
    internal static class ProjectFileDalc
    {
        /// <summary>
        /// Builds one ProjectFile per ProjectFiles row of the project, sorted by file name. The
        /// Data column is left out of the query, so the list stays light and the bytes are loaded
        /// later through GetFileStream using the ID set here.
        /// </summary>
        internal static ProjectFileCollection GetProjectFiles(Project project)
        {
            ProjectFileCollection filecol = new ProjectFileCollection();

            int id = project.GetId();

            using (IDbConnection connection = Connectivity.Servers.ActiveServer.GetConnection("ESPECS"))
            {
                IDbCommand cmd = connection.CreateCommand();
                // Rows are matched by project only, so an empty collection comes back when the
                // project has no files.
                cmd.CommandText = "SELECT id, Filename, Description, Length FROM ProjectFiles WHERE ProjectID = @projectId ORDER BY Filename";
                Connection.AddParameter(cmd, "@projectId", id);

                // Runs after every parameter is added and before the command executes, using the
                // active server's connection type.
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // ProjectID, filename, file description, data
                        string filename = Convert.ToString(dr["Filename"]);
                        long size = OurConvert.ToInt(dr["Length"]);

                        // The full path points into the temp folder under the stored name: with a
                        // temp path of C:\Temp\ and a name of spec.pdf it is C:\Temp\spec.pdf.
                        // Nothing is written there by this method.
                        ProjectFile file = new ProjectFile(project, System.IO.Path.GetTempPath() + filename, filename, "", Convert.ToString(dr["Description"]), size);
                        file.ID = Convert.ToInt32(dr["id"]);
                        filecol.Add(file);
                    }
                    dr.Close();
                }
            } // connection

            return filecol;
        }

        /// <summary>
        /// Inserts the file's bytes as a new ProjectFiles row, puts the new identity into file.ID,
        /// and then deletes the row under the ID the file had before. If the insert fails, the
        /// transaction is rolled back, file.ID keeps its old value and the exception is rethrown.
        /// </summary>
        internal static void StoreProjectFile(Project project, ProjectFile file)
        {
            using (IDbConnection connection = Servers.ActiveServer.GetConnection())
            {
                IDbCommand cmd = connection.CreateCommand();
                IDbTransaction transaction = connection.BeginTransaction();
                cmd.Transaction = transaction;
                // Kept so the old row can be found again after file.ID has been overwritten by the
                // insert.
                int previousId = file.ID;
                try
                {
                    int id = project.GetId();

                    // When FullPath is empty, this one-element array is stored as-is, so the row
                    // gets Length 1 and a single zero byte.
                    byte[] fileBytes = new byte[1];
                    if (file.FullPath != string.Empty)
                    {
                        fileBytes = System.IO.File.ReadAllBytes(file.FullPath);
                    }

                    cmd.Parameters.Clear();

                    // OUTPUT INSERTED.id returns the new identity as a one-row result, which is
                    // why the command is run with ExecuteReader rather than ExecuteNonQuery.
                    cmd.CommandText = "INSERT INTO ProjectFiles (ProjectID, Filename, Description, Length, Data)  " +
                        "OUTPUT INSERTED.id " +
                        "VALUES (@projectId, @Filename, @Description, @Length, @Data)";

                    Connection.AddParameter(cmd, "@projectId", id);
                    Connection.AddParameter(cmd, "@Filename", file.GetAttachmentName());
                    Connection.AddParameter(cmd, "@Description", file.Description);
                    if (fileBytes != null)
                    {
                        Connection.AddParameter(cmd, "@Length", fileBytes.Length);
                        Connection.AddParameter(cmd, "@Data", fileBytes);
                    }
                    else
                    {
                        Connection.AddParameter(cmd, 0);
                        Connection.AddParameter(cmd, "@Data", fileBytes);
                    }

                    Connection.FormatParameters(cmd);

                    // Reads the single OUTPUT row. If no row comes back, file.ID keeps its
                    // previous value and the later delete targets that same ID.
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            file.ID = Convert.ToInt32(dr["id"]);
                        }
                    }

                }
                catch (Exception)
                {
                    // The exception is rethrown after the rollback, so callers see the original
                    // failure and nothing from this insert is kept.
                    Connection.RollBackTransaction(transaction);
                    throw;
                }

                // The commit must come before the delete below, because the delete runs on a
                // separate connection and could not see an uncommitted row.
                cmd.Transaction.Commit();

                // The row with this file's previous ID is deleted only after the new row is
                // committed, so storing the same file again replaces it rather than adding a
                // second row. The delete runs through RemoveProjectFile on its own connection.
                int newId = file.ID;
                // RemoveProjectFile reads the ID from the file object, so the old ID is put back
                // for the length of that call. The finally block sets the new ID again even if the
                // delete throws, and in that case the new row stays committed.
                file.ID = previousId;
                try
                {
                    // This also deletes the FileAssociations rows keyed to the old ID, so the new
                    // row starts with no associations until SetFileAssociations is called for it.
                    RemoveProjectFile(project, file);
                }
                finally
                {
                    file.ID = newId;
                }
            } // connection
        }

        /// <summary>
        /// Deletes the file's associations first, on their own connection and transaction, and then
        /// the ProjectFiles row matched by both project and file ID. If the second delete fails,
        /// the associations are already gone.
        /// </summary>
        internal static void RemoveProjectFile(Project project, ProjectFile file)
        {
            RemoveProjectFileAssociation(project, file);

            using (IDbConnection connection = Servers.ActiveServer.GetConnection())
            {
                IDbCommand cmd = connection.CreateCommand();
                IDbTransaction transaction = connection.BeginTransaction();
                cmd.Transaction = transaction;
                try
                {
                    int id = project.GetId();
                    cmd.CommandText = "DELETE FROM ProjectFiles WHERE ProjectID = @projectId AND id = @Id";
                    Connection.AddParameter(cmd, "@projectId", id);
                    Connection.AddParameter(cmd, "@Id", file.ID);
                    Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                    Connection.RollBackTransaction(transaction);
                    throw;
                }
                cmd.Transaction.Commit();
            } // connection


        }

        /// <summary>
        /// Renames the stored file with a single UPDATE outside any transaction. Only the database
        /// row changes; the ProjectFile object passed in is not modified here.
        /// </summary>
        internal static void ChangeProjectFileName(ProjectFile file, string name)
        {
            int id = file.Project.GetId();

            int fileid = file.ID;

            using (IDbConnection connection = Servers.ActiveServer.GetConnection("ESPECS"))
            {
                IDbCommand cmd = connection.CreateCommand();
                // Matching on the project as well as the id means a file ID from another project
                // updates nothing.
                cmd.CommandText = "UPDATE ProjectFiles SET filename=@name WHERE ProjectID = @projectId AND id = @fileid";
                Connection.AddParameter(cmd, "@name", name);
                Connection.AddParameter(cmd, "@projectId", id);
                Connection.AddParameter(cmd, "@fileid", fileid);

                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces the contents of file.AssemblyList with the assembly descriptions linked to this
        /// file in this project.
        /// </summary>
        internal static void GetFileAssociations(Project project, ProjectFile file)
        {
            int id = project.GetId();

            int fileid = file.ID;

            using (IDbConnection connection = Servers.ActiveServer.GetConnection("ESPECS"))
            {
                IDbCommand cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT AssemblyDescription FROM FileAssociations WHERE ProjectID = @projectId AND FileID = @fileid";
                Connection.AddParameter(cmd, "@projectId", id);
                Connection.AddParameter(cmd, "@fileid", fileid);

                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader dr = cmd.ExecuteReader())
                {
                    // The list is cleared only after the query has run, so a failed query leaves
                    // the existing list unchanged.
                    file.AssemblyList.Clear();
                    while (dr.Read())
                    {
                        string aDescr = Convert.ToString(dr["AssemblyDescription"]);
                        file.AssemblyList.Add(aDescr);
                    }
                    dr.Close();
                }
            }
        }

        /// <summary>
        /// Rewrites the file's associations from file.AssemblyList: the old rows are deleted first,
        /// then each description is inserted. With an empty list, only the delete takes effect.
        /// </summary>
        internal static void SetFileAssociations(Project project, ProjectFile file)
        {
            //remove all assemblys associated with file
            RemoveProjectFileAssociation(project, file);

            int id = project.GetId();

            int fileid = file.ID;
            using (IDbConnection connection = Servers.ActiveServer.GetConnection())
            {
                //insert all selected assemblies to project file association list
                IDbCommand cmd = connection.CreateCommand();
                // Each description is inserted and committed in its own transaction. If the third
                // insert fails, the first two stay committed and the old associations are already
                // deleted.
                foreach (string aDescr in file.AssemblyList)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "";
                    // A new transaction is started for each loop pass and assigned to the reused
                    // command before it runs.
                    IDbTransaction transaction = connection.BeginTransaction();
                    cmd.Transaction = transaction;
                    try
                    {
                        cmd.Parameters.Clear();

                        cmd.CommandText = "INSERT INTO FileAssociations (ProjectID, FileID, AssemblyDescription) VALUES (@projectId, @fileId, @ad)";

                        Connection.AddParameter(cmd, "@projectId", id);
                        Connection.AddParameter(cmd, "@fileId", fileid);
                        Connection.AddParameter(cmd, "@ad", aDescr);

                        Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
                        cmd.ExecuteNonQuery();

                    }
                    catch (Exception)
                    {
                        Connection.RollBackTransaction(transaction);
                        throw;
                    }
                    cmd.Transaction.Commit();

                }
            } // connection
        }

        /// <summary>
        /// Deletes every FileAssociations row for this project and file ID in one transaction. It
        /// is also called by SetFileAssociations and by RemoveProjectFile before the file row
        /// itself is deleted.
        /// </summary>
        internal static void RemoveProjectFileAssociation(Project project, ProjectFile file)
        {
            using (IDbConnection connection = Servers.ActiveServer.GetConnection())
            {
                //remove all assemblies associated with project file
                IDbCommand cmd = connection.CreateCommand();
                IDbTransaction transaction = connection.BeginTransaction();

                cmd.Transaction = transaction;
                try
                {
                    int id = project.GetId();

                    cmd.CommandText = "DELETE FROM FileAssociations WHERE ProjectID = @projectId AND FileID = @Id";
                    Connection.AddParameter(cmd, "@projectId", id);
                    Connection.AddParameter(cmd, "@Id", file.ID);

                    Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                    Connection.RollBackTransaction(transaction);
                    throw;
                }
                cmd.Transaction.Commit();
            } // connection

        }

        /// <summary>
        /// Loads a file's bytes into a MemoryStream positioned at the start. It returns null when
        /// no row has the file's ID.
        /// </summary>
        internal static MemoryStream GetFileStream(ProjectFile file)
        {
            MemoryStream fileStream = null;
            using (IDbConnection connection = Servers.ActiveServer.GetConnection())
            {
                try
                {
                    IDbCommand cmd = connection.CreateCommand();
                    // The row is found by id alone, not by project.
                    cmd.CommandText = "SELECT Data FROM ProjectFiles WHERE id = @Id";
                    Connection.AddParameter(cmd, "@Id", file.ID);
                    Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            // A NULL Data value makes this cast throw, and the catch below turns
                            // that into an exception naming the file.
                            byte[] barrFile = (byte[])dr["Data"];
                            fileStream = new MemoryStream(barrFile, 0, barrFile.Length);
                        }
                        dr.Close();
                    }
                }
                catch (Exception e)
                {
                    // The original exception is kept as the inner exception, and its text is also
                    // copied into the message.
                    throw new System.Exception(string.Format("Could not get Data for File ({0}). Details: {1}", file.Name, e.ToString()), e);
                }
            }
            return fileStream;
        }

        /// <summary>
        /// Adds one Assembly to col for each section association of the project, with TypeName set
        /// to the section's name. col is appended to and not cleared, so an assembly linked to two
        /// sections is added twice.
        /// </summary>
        internal static void GetSectionAssociations(Project project, ref AssemblyCollection col)
        {
            int id = project.GetId();

            using (IDbConnection connection = Servers.ActiveServer.GetConnection("ESPECS"))
            {
                IDbCommand cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT Assemblies.Code, Assemblies.AssemblyDescription, Sections.SectionNumber, Sections.SectionName " +
                                    "FROM SectionAssociations INNER JOIN  Assemblies ON SectionAssociations.AssemblyCode = Assemblies.Code INNER JOIN " +
                                    "Sections ON SectionAssociations.ProjectID = Sections.ProjectID AND SectionAssociations.SectionID = Sections.SectionNumber " +
                                    "WHERE (SectionAssociations.ProjectID = @projectId)";
                Connection.AddParameter(cmd, "@projectId", id);
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        string aCode = Convert.ToString(dr["Code"]);
                        string aDescr = Convert.ToString(dr["AssemblyDescription"]);
                        string sectionName = Convert.ToString(dr["SectionName"]);

                        // Each Assembly is built from the joined Assemblies row, so an association
                        // whose code or section has no matching row is dropped by the inner joins.
                        Assembly a = new Assembly(aCode, aDescr);
                        a.TypeName = sectionName;
                        col.Add(a);
                    }
                    dr.Close();
                }
            } // connection
        }

        // Master Files

        #region Document Files

        private static bool DoesDocumentFileTableExist(BaseDocument baseDoc)
        {
            // Looks for a user table (xtype 'U') named MasterFiles in the document's database.
            // ExecuteScalar yields 1 when the table is there and no value when it is not.
            using (IDbConnection connection = Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand cmd = connection.CreateCommand();
                cmd.CommandText = string.Format(@"SELECT	1 FROM sysobjects 
                        WHERE	name = 'MasterFiles'
                        AND	xtype = 'U'", baseDoc.GetDbName());
                return OurConvert.ToBoolean(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Creates MasterFiles with an identity id that starts at 1 and steps by 1, a required file
        /// name and length, and nullable description and data. The master-file methods call it
        /// whenever the existence check finds no table.
        /// </summary>
        private static void BuildDocumentFilesTable(BaseDocument baseDoc)
        {
            using (IDbConnection connection = Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
            {
                IDbCommand cmd = connection.CreateCommand();
                string sqlCreateDDC = "CREATE TABLE [dbo].[MasterFiles](" +
                    "[id] [int] IDENTITY(1,1) NOT NULL, " +
                    "[Filename] [varchar](max) NOT NULL," +
                    "[Description] [nvarchar](max) NULL, " +
                    "[Length] [int] NOT NULL," +
                    "[Data] [varbinary](max) NULL) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                
                cmd.CommandText = sqlCreateDDC;
                cmd.ExecuteNonQuery();
            }
        }

        #region MasterFiles

        /// <summary>
        /// Returns metadata for every master file of the document, sorted by name, and creates the
        /// table first if it does not exist, so a new document gives an empty collection.
        /// </summary>
        internal static ProjectFileCollection GetMasterFiles(BaseDocument master)
        {
            if (!DoesDocumentFileTableExist(master))
            {
                BuildDocumentFilesTable(master);
            }

            ProjectFileCollection filecol = new ProjectFileCollection();
         
            using (IDbConnection connection = Servers.ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = connection.CreateCommand();
                cmd.CommandText = "SELECT id, Filename, Description, Length FROM MasterFiles ORDER BY Filename";
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // ProjectID, filename, file description, data
                        string filename = Convert.ToString(dr["Filename"]);
                        string description = Convert.ToString(dr["Description"]);
                        int size = Convert.ToInt32(dr["Length"]);

                        // Master files belong to no project, so null is passed where the project
                        // goes. The path is built in the temp folder the same way as for project
                        // files.
                        ProjectFile file = new ProjectFile(null, System.IO.Path.GetTempPath() + filename, filename, "", description, size);
                        file.ID = Convert.ToInt32(dr["id"]);
                        filecol.Add(file);
                    }
                    dr.Close();
                }
            } // connection

            return filecol;
        }

        /// <summary>
        /// Stores a master file the same way StoreProjectFile stores a project file: insert and
        /// take the new identity, commit, then delete the row under the previous ID. It creates the
        /// table first if needed.
        /// </summary>
        internal static void StoreMasterFile(BaseDocument master, ProjectFile file)
        {
            if (!DoesDocumentFileTableExist(master))
            {
                BuildDocumentFilesTable(master);
            }

            using (IDbConnection connection = Servers.ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = connection.CreateCommand();
                IDbTransaction transaction = connection.BeginTransaction();
                cmd.Transaction = transaction;
                int previousId = file.ID;
                try
                {
                    string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    // An empty FullPath leaves this one-byte array in place, so the stored Length
                    // is 1.
                    byte[] fileBytes = new byte[1];
                    if (file.FullPath != string.Empty)
                    {
                        fileBytes = System.IO.File.ReadAllBytes(file.FullPath);
                    }

                    cmd.Parameters.Clear();
                    // The SQL text depends on the connection type. ODBC uses positional ? markers,
                    // so the parameters must be added in column order: name, description, length,
                    // data.
                    switch (Servers.ActiveServer.ConnectionSettings.ConnectionType)
                    {
                        case ConnectionType.ODBC:
                            cmd.CommandText = "INSERT INTO MasterFiles (Filename, Description, Length, Data ) OUTPUT INSERTED.id VALUES (?, ?, ?, ?)";

                            Connection.AddParameter(cmd, file.GetAttachmentName());
                            Connection.AddParameter(cmd, file.Description);
                            if (fileBytes != null)
                            {
                                Connection.AddParameter(cmd, fileBytes.Length);
                                Connection.AddParameter(cmd, fileBytes);
                            }

                            break;
                        case ConnectionType.SQL:
                            cmd.CommandText = "INSERT INTO MasterFiles (Filename, Description, Length, Data)  " +
                                "OUTPUT INSERTED.id " +
                                "VALUES (@Filename, @Description, @Len, @Data)";

                            Connection.AddParameter(cmd, "@Filename", file.GetAttachmentName());
                            Connection.AddParameter(cmd, "@Description", file.Description);
                            if (fileBytes != null)
                            {
                                Connection.AddParameter(cmd, "@Len", fileBytes.Length);
                                Connection.AddParameter(cmd, "@Data", fileBytes);
                            }
                            break;
                    }

                    // The single OUTPUT INSERTED.id row gives the new identity. If no row is read,
                    // file.ID keeps its previous value.
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            file.ID = Convert.ToInt32(dr["id"]);
                        }
                    }
                }
                catch (Exception)
                {
                    Connection.RollBackTransaction(transaction);
                    throw;
                }
                cmd.Transaction.Commit();

                // As with project files, the old row is deleted on its own connection only after
                // the new row is committed.
                int newId = file.ID;
                // The old ID is put back only for the delete, and the finally block restores the
                // new ID whether or not RemoveMasterFile throws.
                file.ID = previousId;
                try
                {
                    RemoveMasterFile(master, file);
                }
                finally
                {
                    file.ID = newId;
                }
            } // connection
        }

        /// <summary>
        /// Deletes the MasterFiles row with the file's ID in one transaction. The table is created
        /// first if it is missing, so the DELETE runs against a fresh database instead of failing
        /// on a missing table.
        /// </summary>
        internal static void RemoveMasterFile(BaseDocument master, ProjectFile file)
        {
            if (!DoesDocumentFileTableExist(master))
            {
                BuildDocumentFilesTable(master);
            }

            using (IDbConnection connection = Servers.ActiveServer.GetConnection(master.DatabaseName))
            {
                IDbCommand cmd = connection.CreateCommand();
                IDbTransaction transaction = connection.BeginTransaction();
                cmd.Transaction = transaction;
                try
                {
                    cmd.CommandText = "DELETE FROM MasterFiles WHERE id = @Id";
                    Connection.AddParameter(cmd, "@Id", file.ID);

                    Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
      
                    cmd.ExecuteNonQuery();

                }
                catch (Exception)
                {
                    Connection.RollBackTransaction(transaction);
                    throw;
                }
                cmd.Transaction.Commit();
            } // connection

        }

        /// <summary>
        /// Loads a master file's bytes into a MemoryStream at position 0, and returns null when no
        /// row has that ID. Errors, including a NULL Data value, are rethrown wrapped with the file
        /// name.
        /// </summary>
        internal static MemoryStream GetMasterFileStream(BaseDocument master, ProjectFile file)
        {
            MemoryStream fileStream = null;
            using (IDbConnection connection = Servers.ActiveServer.GetConnection(master.DatabaseName))
            {
                try
                {
                    IDbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = "SELECT Data FROM MasterFiles WHERE id = @Id";
                    Connection.AddParameter(cmd, "@Id", file.ID);
                    Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            byte[] barrFile = (byte[])dr["Data"];
                            fileStream = new MemoryStream(barrFile, 0, barrFile.Length);
                        }
                        dr.Close();
                    }
                }
                catch (Exception e)
                {
                    throw new System.Exception(string.Format("Could not get Data for File ({0}). Details: {1}", file.Name, e.ToString()), e);
                }
            }
            return fileStream;
        }

        #endregion MasterFiles

        #endregion Document Files
    }
}
