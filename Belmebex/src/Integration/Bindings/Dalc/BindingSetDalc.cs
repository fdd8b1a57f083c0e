/*
 * Reads every distinct binding value stored for a set's base document id and client name, in
 * sorted order, and wraps each one in a BindingKey tied back to that set.
 */
using Belmebex.Especs;
using System.Data;
using Belmebex.Connectivity.Servers;
using Belmebex.Connectivity;
using Belmebex.Utilities;

namespace Belmebex.Integration.Bindings.Dalc
{
    internal static class BindingSetDalc
    {
        internal static BindingKeyCollection GetBindingKeys(BindingSet bindings)
        {
            int docType = bindings.BaseDocumentId;
            string clientName = bindings.ClientName;
            BindingKeyCollection keys = new BindingKeyCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "SELECT DISTINCT BindingValue FROM BindingData WHERE DocType = @docType AND ClientName = @clientName ORDER BY BindingValue";

                Connection.AddParameter(command, "@docType", docType);
                Connection.AddParameter(command, "@clientName", clientName);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        BindingKey bindingKey = new BindingKey(OurConvert.ToString(reader["BindingValue"]), bindings);
                        // Stored values go in unchanged. Because BindingSet upper-cases what it
                        // looks up, only keys whose GetBindingValue() is upper case can be found
                        // through it, and a repeated binding value makes Add throw.
                        keys.Add(bindingKey);
                    }
                }
            }

            return keys;
        }
    }
}
