/*
 * Reads and writes library-specific data: properties inside a library database, the
 * licensed-libraries value held in ESPECS_SYSTEM, the critical flag on BaseDocs rows, and the
 * library's registration row in DocTypes. Each method opens and disposes its own connection on the
 * active server. LibraryDatabase keeps the value from GetLicensedLibs and later hands it to
 * SetLicensedLibs, and it calls AddLibraryInfo after attaching.
 */
using System.Collections.Generic;
using System.Data;
using Belmebex.Utilities;

namespace Belmebex.Connectivity.Databases.Dalc
{
    internal static class LibraryDatabaseDalc
    {
        /// <summary>
        /// Returns the Value column of the Properties row whose Name matches.
        /// </summary>
        internal static string GetLibraryProperty(string dbName, string propertyName)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection(dbName))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT Value FROM Properties WHERE Name = @propertyName";
                Connection.AddParameter(cmd, "@propertyName", propertyName);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                return OurConvert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Picks the Versions column from the database name by testing MSFL, MSSF and MSOT in that
        /// order, so the first contained substring wins. A name with none of them returns 0 without
        /// querying.
        /// </summary>
        internal static int GetLicensedLibs(string dbName)
        {
            int libs = 0;
            string libColumn = string.Empty;

            if (dbName.Contains("MSFL"))
            {
                libColumn = "FLL";
            }
            else if (dbName.Contains("MSSF"))
            {
                libColumn = "SFL";
            }
            else if (dbName.Contains("MSOT"))
            {
                libColumn = "OLL";
            }

            if (string.IsNullOrEmpty(libColumn))
            {
                return libs;
            }

            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                // The column name is one of three fixed literals chosen above, so it is formatted
                // into the text rather than passed as a parameter.
                cmd.CommandText = string.Format("SELECT {0} FROM Versions", libColumn);

                libs = OurConvert.ToInt(cmd.ExecuteScalar());
            }

            return libs;
        }

        /// <summary>
        /// Rewrites the critical flag on BaseDocs from a bit mask. Rows below 2 are first cleared
        /// to 0, then set to 1 when their section's ActiveLib shares a bit with licensedLibs; rows
        /// at 2 or more are never changed. For example, with licensedLibs 5, ActiveLib 4 gives 4
        /// &amp; 5 = 4 and is marked, while ActiveLib 2 gives 0 and stays cleared. A mask of 0
        /// leaves every such row at 0.
        /// </summary>
        internal static void SetLicensedLibs(string dbName, int licensedLibs)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection(dbName))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "UPDATE BaseDocs SET critical = 0 WHERE critical < 2";
                cmd.ExecuteNonQuery();

                cmd.Parameters.Clear();
                cmd.CommandText =
                @"UPDATE BaseDocs 
SET critical = 1
WHERE critical < 2 
AND SectionNumber IN
(SELECT SectionNumber FROM DocLibs WHERE (ActiveLib & @licensedLibs) != 0)";
                Connection.AddParameter(cmd, "@licensedLibs", licensedLibs);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Does the same two-step rewrite as the mask overload, but selects sections by their
        /// numbers.
        /// </summary>
        internal static void SetLicensedLibs(string dbName, ICollection<long> sectionNumbers)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection(dbName))
            {
                using (IDbCommand cmd = dbConn.CreateCommand())
                {
                    cmd.CommandText = "UPDATE BaseDocs SET critical = 0 WHERE critical < 2";
                    cmd.ExecuteNonQuery();
                }

                // The reset above has already run, so a null or empty list leaves every row below
                // 2 at 0. Returning here also avoids an empty IN () list, which SQL rejects.
                if (sectionNumbers == null || sectionNumbers.Count == 0)
                {
                    return;
                }

                using (IDbCommand cmd = dbConn.CreateCommand())
                {
                    // Section numbers go straight into the IN list text built by
                    // GetCommaSeparatedList rather than as parameters.
                    string sectionNumbersStr = StringUtilities.GetCommaSeparatedList(sectionNumbers);
                    cmd.CommandText = "UPDATE BaseDocs\r\n" +
                                      "SET critical = 1\r\n" +
                                      "WHERE critical < 2\r\n" +
                                      "AND SectionNumber IN (" + sectionNumbersStr + ")";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Registers the library in DocTypes unless a row for its database name already exists. A
        /// custom library whose id is used by a different database gets the next free custom id;
        /// the object's own LibraryID is not changed.
        /// </summary>
        internal static void AddLibraryInfo(LibraryDatabase library)
        {
            int libId = GetLibraryId(library.Name);

            if (libId != 0)
            {
                return;
            }

            int newLibraryId = library.LibraryID;

            if (library.IsCustom)
            {
                string dbName = DatabaseDalc.GetDatabaseName(library.LibraryID);

                if (!string.IsNullOrEmpty(dbName) && dbName != library.Name)
                {
                    // A library with this lib id already exists. 
                    // Get the next library id.
                    newLibraryId = GetNextCustomLibraryId();
                }
            }

            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                // Values are positional, so their order must match the DocTypes column order; the
                // NULLs fill columns this method does not set.
                cmd.CommandText = "INSERT INTO DocTypes Values(" +
                                  "@libraryId" +
                                  ", @name" +
                                  ", NULL" +
                                  ", NULL" +
                                  ", @dbName" +
                                  ", NULL" +
                                  ", NULL" +
                                  ", @formatId" +
                                  ", @rank" +
                                  ")";
                Connection.AddParameter(cmd, "@libraryId", newLibraryId);
                Connection.AddParameter(cmd, "@name", library.LibraryName);
                Connection.AddParameter(cmd, "@dbName", library.Name);
                Connection.AddParameter(cmd, "@formatId", library.FormatID);
                Connection.AddParameter(cmd, "@rank", library.Rank);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the DocType registered for the database name; AddLibraryInfo treats 0 as not
        /// registered.
        /// </summary>
        internal static int GetLibraryId(string dbName)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT DocType from DocTypes WHERE DB_Name = @dbName";
                Connection.AddParameter(cmd, "@dbName", dbName);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                return OurConvert.ToInt(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Returns one past the largest DocType, but never less than 1000, the same floor
        /// LibraryDatabase.IsCustom uses. A maximum of 57 gives 1000, and a maximum of 1003 gives
        /// 1004.
        /// </summary>
        private static int GetNextCustomLibraryId()
        {
            using (IDbConnection cnn = Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = cnn.CreateCommand();
                cmd.CommandText = "SELECT MAX(DocType) from DocTypes";

                int newLibId = OurConvert.ToInt(cmd.ExecuteScalar());

                // Just in case
                return newLibId < 1000 ? 1000 : newLibId + 1;
            }
        }

        /// <summary>
        /// Stores a named property value through the usp_SetMasterProperty procedure in the library
        /// database.
        /// </summary>
        internal static void SetLibraryProperty(string dbName, string propertyName, string propertyValue)
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection(dbName))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "usp_SetMasterProperty";

                Connection.AddParameter(cmd, "@Name", propertyName);
                Connection.AddParameter(cmd, "@Value", propertyValue);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }
    }
}
