/*
 * Loads the sections a binding key points to from the BindingData table. Rows are filtered by the
 * key's base document id, client name and binding value, and only section numbers above zero are
 * kept. Each row becomes a BoundSection whose base document comes from the row's SectionOrigin
 * column rather than from the set's id.
 */
using Belmebex.Especs;
using Belmebex.Utilities;
using System.Data;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;

namespace Belmebex.Integration.Bindings.Dalc
{
    internal static class BindingKeyDalc
    {

        internal static SectionCollection GetBoundSections(BindingKey key)
        {
            SectionCollection collection = new SectionCollection();
            string bindingValue = key.GetBindingValue();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "SELECT DISTINCT BindingValue, SectionNumber, SectionOrigin FROM BindingData WHERE DocType = @docType AND ClientName = @clientName AND BindingValue = @bindingValue AND SectionNumber > CONVERT(bigint, 0) ORDER BY SectionNumber";

                Connection.AddParameter(command, "@docType", key.BindingSet.BaseDocumentId);
                Connection.AddParameter(command, "@clientName", key.BindingSet.ClientName);
                Connection.AddParameter(command, "@bindingValue", bindingValue);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        long id = OurConvert.ToLong(reader["SectionNumber"]);
                        int docId = OurConvert.ToInt(reader["SectionOrigin"]);
                        BoundSection section = new BoundSection(id, docId, key);
                        // DISTINCT applies to the whole row, so one section number can come back
                        // with two origins. Only the first one read is kept, and ORDER BY
                        // SectionNumber does not fix which origin that is.
                        if (!collection.ContainsSection(id))
                        {
                            collection.Add(section);
                        }
                    }
                }
            }

            return collection;
        }
    }
}
