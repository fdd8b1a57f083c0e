/*
 * Reads one tag's value and parent id from the DocTagData table. The connection is opened on the
 * database named by the section's base document, not on the default connection.
 */
using System;
using Belmebex.Especs;
using System.Data;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Utilities;

namespace Belmebex.Integration.Bindings.Dalc
{
    internal static class BoundTagDalc
    {
        internal static void GetTagInfo(int tagId, Section section, out string tagText, out int parentId)
        {
            // The section must be a BaseDocumentSection; otherwise bds is null and the next line
            // throws.
            var bds = section as BaseDocumentSection;
            string db = bds.BaseDoc.GetDbName();

            using (IDbConnection conn = ActiveServer.GetConnection(db))
            {
                IDbCommand command = conn.CreateCommand();

                command.CommandText = "SELECT TagValue, ParentID FROM DocTagData WHERE SectionNumber = @sectionId AND TagId = @tagId";

                Connection.AddParameter(command, "@sectionId", bds.Id);
                Connection.AddParameter(command, "@tagId", tagId);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = command.ExecuteReader())
                {
                    // Only the first matching row is used, and its text is upper-cased and
                    // trimmed. When no row matches, an Exception naming both the tag id and the
                    // section id is thrown and reaches BoundTag's callers.
                    if (reader.Read())
                    {
                        tagText = OurConvert.ToString(reader["TagValue"]).ToUpper().Trim();
                        parentId = OurConvert.ToInt(reader["ParentID"]);
                    }
                    else
                    {
                        throw new Exception(string.Format("Could not find Tag ({0}) in Section ({1})", tagId, bds.Id));
                    }
                }
            }
        }
    }
}
