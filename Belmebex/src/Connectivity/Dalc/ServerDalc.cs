/*
 * Runs single-value queries on the active server. They report the SQL Server product version,
 * instance name and edition from master, and the application version stored in ESPECS_SYSTEM. Each
 * method opens and disposes its own connection, so the calls are independent and need no order.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Belmebex.Utilities;

namespace Belmebex.Connectivity.Dalc
{
    internal static class ServerDalc
    {
        internal static Version GetSqlVersion()
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT SERVERPROPERTY('PRODUCTVERSION')";
                // ExecuteScalar returns text such as "10.50.1600.1", which becomes a four-part
                // Version; text that Version cannot parse makes the constructor throw.
                return new Version(OurConvert.ToString(cmd.ExecuteScalar()));
            }
        }

        internal static string GetServerName()
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT @@ServerName";
                return OurConvert.ToString(cmd.ExecuteScalar());
            }
        }

        internal static string GetEspecsServerVersion()
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("ESPECS_SYSTEM"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT especs_version FROM Versions";
                // Keeps only the first major.minor pair, so "5.2.3 build 7" becomes "5.2"; text
                // without such a pair gives an empty string.
                return Regex.Match(OurConvert.ToString(cmd.ExecuteScalar()), @"\d+\.\d+").Value;
            }
        }

        internal static string GetSqlEdition()
        {
            using (IDbConnection dbConn = Servers.ActiveServer.GetConnection("master"))
            {
                IDbCommand cmd = dbConn.CreateCommand();
                cmd.CommandText = "SELECT SERVERPROPERTY('Edition')";
                return OurConvert.ToString(cmd.ExecuteScalar());
            }
        }
    }
}
