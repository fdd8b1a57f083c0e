using System.Data;

using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Utilities;

namespace Belmebex.Integration.Assemblies.Dalc
{
    /// <summary>
    /// Custom field sets are stored whole, one CustomFields row per set name, with the version
    /// and the XML text of the set.
    /// </summary>
    internal static class CustomFieldsDalc
    {
        /// <summary>
        /// The XML text of the named set; an empty string when the set is not stored.
        /// </summary>
        internal static string GetCustomFieldsAsString(string fieldSetName)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT Contents FROM CustomFields WHERE FieldSetName = @name";
                Connection.AddParameter(command, "@name", fieldSetName);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                return OurConvert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Stores the version and contents of the named set, replacing what was stored for it.
        /// </summary>
        internal static void UpdateCustomFields(string fieldSetName, string version, string contents)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "UPDATE CustomFields SET Version = @version, Contents = @contents WHERE FieldSetName = @name";
                Connection.AddParameter(command, "@version", version);
                Connection.AddParameter(command, "@contents", contents);
                Connection.AddParameter(command, "@name", fieldSetName);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                if (command.ExecuteNonQuery() > 0)
                {
                    return;
                }

                command.Parameters.Clear();
                command.CommandText = "INSERT INTO CustomFields (FieldSetName, Version, Contents) VALUES (@name, @version, @contents)";
                Connection.AddParameter(command, "@name", fieldSetName);
                Connection.AddParameter(command, "@version", version);
                Connection.AddParameter(command, "@contents", contents);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                command.ExecuteNonQuery();
            }
        }
    }
}
