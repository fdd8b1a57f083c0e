/*
 * Runs user queries on a command object owned by the caller, so the caller controls the
 * connection, command type and lifetime. Each method clears the command's parameters before
 * setting its own text, which lets DatabaseDalc run them one after another on a single command.
 */
using System.Data;
using Belmebex.Utilities;

namespace Belmebex.Connectivity.Databases.Dalc
{
    internal static class DatabaseUserDalc
    {
        /// <summary>
        /// Adds each fixed database role the user is a direct member of; membership in any role
        /// outside the nine listed names is ignored. Empty role names are skipped.
        /// </summary>
        internal static void PopulateRoles(IDbCommand cmd, DatabaseUser user)
        {
            cmd.Parameters.Clear();

            cmd.CommandText =
                @"SELECT U2.name AS 'rolename'
                  FROM
                  (SELECT * FROM sysusers U
                   INNER JOIN sysmembers M
                   ON U.uid = M.memberuid AND U.name = @userName) Q1
                  INNER JOIN sysusers U2
                   ON (Q1.groupuid = U2.uid
                       AND U2.name IN 
                       ('db_owner', 
                        'db_accessadmin',
                        'db_securityadmin',
                        'db_ddladmin',
                        'db_backupoperator',
                        'db_datareader',
                        'db_datawriter',
                        'db_denydatareader',
                        'db_denydatawriter'))";
            Connection.AddParameter(cmd, "@userName", user.Name);

            // Substitute ?'s for actual parameter names for OleDb connections
            Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

            using (IDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    string role = OurConvert.ToString(reader["rolename"]);

                    if (!string.IsNullOrEmpty(role))
                    {
                        user.AddRole(role);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the user to every role in its list through sp_addrolemember, one call per role. The
        /// caller must already have set the command type to StoredProcedure, because only the
        /// procedure name is set here.
        /// </summary>
        internal static void RestoreRoles(IDbCommand cmd, DatabaseUser user)
        {
            foreach (string role in user.Roles)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "sp_addrolemember";
                Connection.AddParameter(cmd, "@rolename", role);
                Connection.AddParameter(cmd, "@membername", user.Name);

                // Substitute ?'s for actual parameter names for OleDb connections
                Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A non-null scalar means a sysusers row with that name exists.
        /// </summary>
        internal static bool UserExists(IDbCommand cmd, string userName)
        {
            // Check if user name has been added
            cmd.Parameters.Clear();
            cmd.CommandText = "SELECT 1 FROM sysusers WHERE name = @userName";
            Connection.AddParameter(cmd, "@userName", userName);
            Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);

            object result = cmd.ExecuteScalar();

            return result != null;
        }
    }
}
