/*
 * Performs the server-side work behind Database and LibraryDatabase. That covers reading a
 * database's id and file path, listing connected clients and users with their roles, checking for
 * a table, attaching, detaching and re-creating users. Each method opens its own connection on the
 * active server, either to master or to the named database, and disposes it before returning.
 * Parameterised queries pass through Connection.FormatParameters after all parameters are added,
 * while identifiers that SQL cannot take as parameters are spliced in through QuoteName.
 * DatabaseUserDalc does the per-user work on a command object that the caller lends it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Belmebex.Utilities;

namespace Belmebex.Connectivity.Databases.Dalc
{
    internal static class DatabaseDalc
    {
        /// <summary>
        /// Looks the name up in master's sysdatabases and reads only the first matching row. When
        /// no row exists, mdfPath is set empty and dbId 0, and Database.RefreshProperties reads
        /// that 0 as not attached.
        /// </summary>
        internal static void GetDbInfo(string dbName, out int dbId, out string mdfPath)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT filename, dbid FROM sysdatabases WHERE name = @dbName";
                Connection.AddParameter(cmd, "@dbName", dbName);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                IDataReader reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    mdfPath = OurConvert.ToString(reader["filename"]);
                    dbId = OurConvert.ToInt(reader["dbid"]);
                }
                else
                {
                    mdfPath = string.Empty;
                    dbId = 0;
                }
            }
        }

        /// <summary>
        /// Lists processes whose dbid belongs to the named database. DISTINCT collapses several
        /// processes with the same login, host and program into one entry, so the result counts
        /// distinct clients rather than sessions.
        /// </summary>
        internal static List<ActiveConnection> GetActiveConnections(String dbName)
        {
            List<ActiveConnection> activeConns = new List<ActiveConnection>();

            using (IDbConnection cnnMaster = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = cnnMaster.CreateCommand();
                cmd.CommandText =
                    "SELECT DISTINCT loginame, hostname, program_name FROM sysprocesses WHERE dbid IN (SELECT dbid FROM sysdatabases WHERE name = @dbName)";
                Connection.AddParameter(cmd, "@dbName", dbName);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        // Trim removes the trailing padding carried by these fixed-length
                        // sysprocesses columns.
                        string app = OurConvert.ToString(rdr["program_name"]).Trim();
                        string host = OurConvert.ToString(rdr["hostname"]).Trim();
                        string login = OurConvert.ToString(rdr["loginame"]).Trim();
                        activeConns.Add(new ActiveConnection(dbName, app, host, login));
                    }
                }
            }

            return activeConns;
        }

        /// <summary>
        /// Connects to the database itself because sysobjects is per database. xtype 'U' limits the
        /// match to user tables, and ExecuteScalar yields null when no row matches.
        /// </summary>
        internal static bool TableExists(string dbName, string tableName)
        {
            using (IDbConnection cnn = Servers.ActiveServer.GetConnection(dbName))
            {
                IDbCommand cmd = cnn.CreateCommand();
                cmd.CommandText = "SELECT 1 FROM sysobjects WHERE name = @tableName AND xtype = 'U'";
                Connection.AddParameter(cmd, "@tableName", tableName);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                object result = cmd.ExecuteScalar();
                return result != null;
            }
        }

        /// <summary>
        /// Attaches the data file under the given name with sp_attach_db, then turns AUTO_CLOSE off
        /// so the database stays open between connections.
        /// </summary>
        internal static void AttachDatabase(string dbName, string dbFilePath)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "sp_attach_db";
                Connection.AddParameter(cmd, "@dbname", dbName);
                Connection.AddParameter(cmd, "@filename1", dbFilePath);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // For SE early versions - If log file missing.
                    // Solution: Do nothing, as you are still able to attach Database.
                    if (!ex.Message.Contains("New log file"))
                    {
                        // A bare throw keeps the original stack trace for every other error.
                        throw;
                    }
                }

                // The attach parameters must be removed before the same command is reused as plain
                // text for ALTER DATABASE.
                cmd.Parameters.Clear();

                cmd.CommandType = CommandType.Text;
                // The database name is an identifier and cannot be a parameter, so it is
                // bracket-quoted instead.
                cmd.CommandText = "ALTER DATABASE " + QuoteName(dbName) + " SET AUTO_CLOSE OFF";
                cmd.ExecuteNonQuery();
            }
        }

        internal static void CreateUser(string dbName, DatabaseUser user)
        {
            CreateUsers(dbName, new List<DatabaseUser> { user });
        }

        /// <summary>
        /// Adds each user that does not yet exist in the database, together with its roles, reusing
        /// one command for every step. Existing users are skipped entirely, so their roles are left
        /// as they are.
        /// </summary>
        internal static void CreateUsers(string dbName, IEnumerable<DatabaseUser> users)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection(dbName))
            {
                IDbCommand cmd = dbConn.CreateCommand();

                foreach (DatabaseUser user in users)
                {
                    // Reset on each pass because RestoreRoles leaves the command set to
                    // StoredProcedure from the previous user.
                    cmd.CommandType = CommandType.Text;

                    if (DatabaseUserDalc.UserExists(cmd, user.Name))
                    {
                        continue;
                    }

                    // Drops the @userName parameter that UserExists left behind, since CREATE USER
                    // takes none.
                    cmd.Parameters.Clear();
                    cmd.CommandText = "CREATE USER " + QuoteName(user.Name) + " FOR LOGIN " + QuoteName(user.Login);
                    cmd.ExecuteNonQuery();

                    // RestoreRoles sets only the procedure name, so it depends on this command
                    // type being set first.
                    cmd.CommandType = CommandType.StoredProcedure;
                    DatabaseUserDalc.RestoreRoles(cmd, user);
                }
            }
        }

        /// <summary>
        /// Empties the pools first so pooled connections no longer hold the database, then detaches
        /// from master with sp_detach_db.
        /// </summary>
        internal static void DetachDatabase(string dbName)
        {
            // Clear existing connection pools in order to free up database for detaching.
            Servers.ActiveServer.ClearConnectionPools();

            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                // Allows the detach 90 seconds instead of the provider's default command timeout.
                cmd.CommandTimeout = 90;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "sp_detach_db";
                cmd.Parameters.Clear();
                Connection.AddParameter(cmd, "@dbname", dbName);
                // Passing "true" to @skipchecks makes sp_detach_db skip updating statistics before
                // detaching.
                Connection.AddParameter(cmd, "@skipchecks", "true");

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Maps a library id to its database name through DocTypes in ESPECS_SYSTEM.
        /// LibraryDatabaseDalc.AddLibraryInfo uses it to detect an id already held by another
        /// database.
        /// </summary>
        internal static string GetDatabaseName(int libraryId)
        {
            using (IDbConnection cnn = Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = cnn.CreateCommand();
                cmd.CommandText = "SELECT DB_Name from DocTypes WHERE DocType = @libraryId";
                Connection.AddParameter(cmd, "@libraryId", libraryId);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                return OurConvert.ToString(cmd.ExecuteScalar());
            }
        }

        internal static List<DatabaseUser> GetUsers(string dbName)
        {
            List<DatabaseUser> users = new List<DatabaseUser>();

            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection(dbName))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                // Returns users that have database access and a matching server login, minus the
                // built-in names listed. The inner join on sid drops any user whose login no
                // longer exists on the server.
                cmd.CommandText =
                @"SELECT sysusers.name as UserName, logins.name as LoginName
                      FROM sysusers
                      INNER JOIN master.dbo.syslogins logins
                      ON sysusers.sid = logins.sid
                      AND sysusers.hasdbaccess > 0 
                      AND sysusers.name NOT IN ('public','guest','INFORMATION_SCHEMA','sys', 'dbo')";

                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string userName = OurConvert.ToString(reader["UserName"]);
                        string loginName = OurConvert.ToString(reader["LoginName"]);

                        DatabaseUser user = new DatabaseUser(dbName, userName);
                        user.Login = loginName;
                        users.Add(user);
                    }
                }

                // Roles are loaded only after the reader is disposed, because PopulateRoles runs
                // new readers on the same command and connection.
                foreach (DatabaseUser user in users)
                {
                    DatabaseUserDalc.PopulateRoles(cmd, user);
                }
            }

            return users;
        }

        /// <summary>
        /// Wraps an identifier in brackets and doubles any closing bracket, so "my]db" becomes
        /// "[my]]db]"; null is treated as empty.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
