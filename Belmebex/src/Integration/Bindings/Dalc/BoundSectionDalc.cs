/*
 * Reads the tag ids bound to one section under one binding key and builds them into a tag
 * collection owned by that section. The filter uses the key's set (base document id and client
 * name), the section number and the binding value, so tags come only from rows of that exact
 * binding. The collection is ordered by tag id.
 */
using Belmebex.Especs;
using System.Data;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Utilities;

namespace Belmebex.Integration.Bindings.Dalc
{
    internal static class BoundSectionDalc
    {
        internal static TagCollection GetBoundTags(BoundSection section)
        {
            TagCollection collection = new TagCollection(section);
            int docType = section.BindingKey.BindingSet.BaseDocumentId;
            string clientName = section.BindingKey.BindingSet.ClientName;
            string bindingValue = section.BindingKey.GetBindingValue();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "SELECT DISTINCT TagId FROM BindingData WHERE DocType = @docType AND ClientName = @clientName AND SectionNumber = @sectionId AND BindingValue = @bindingValue ORDER BY TagId";

                Connection.AddParameter(command, "@docType", docType);
                Connection.AddParameter(command, "@clientName", clientName);
                Connection.AddParameter(command, "@sectionId", section.Id);
                Connection.AddParameter(command, "@bindingValue", bindingValue);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int tagId = OurConvert.ToInt(reader["TagID"]);
                        // Each tag carries the section's key and loads its text and parent lazily.
                        // If an id repeats, the first tag read is kept and the new one is
                        // discarded.
                        BoundTag tag = new BoundTag(collection, tagId, section.BindingKey);
                        if (!collection.ContainsTag(tagId))
                        {
                            collection.Add(tag);
                        }
                    }
                }

                // Returning from inside the using block still disposes the connection before the
                // caller receives the collection.
                return collection;
            }
        }
    }
}
