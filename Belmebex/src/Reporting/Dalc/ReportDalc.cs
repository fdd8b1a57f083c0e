using System.Data;

using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;

namespace Belmebex.Reporting.Dalc
{
    /// <summary>
    /// Reads the data of the reports.
    /// </summary>
    internal static class ReportDalc
    {
        /// <summary>
        /// Lists the bindings of one binding document and client: each binding value with the
        /// sections and tags it is bound to. It runs in the library database so section titles and
        /// tag values come from the library's BaseDocs and DocTagData; the bindings are read from
        /// ESPECS. Sections or tags missing from the library leave their title or value empty.
        /// </summary>
        internal static DataTable GetBindingsReport(int baseDocId, string libraryDbName, string clientName)
        {
            DataTable table = new DataTable("Bindings");

            using (IDbConnection conn = ActiveServer.GetConnection(libraryDbName))
            {
                IDbCommand command = conn.CreateCommand();
                // A tag with several mappings has several DocTagData rows; DISTINCT lists it once.
                command.CommandText = "SELECT DISTINCT b.BindingValue AS [Binding Value], b.SectionNumber AS [Section Number], " +
                    "s.SectionTitle AS [Section Title], b.TagId AS [Tag ID], t.TagValue AS [Tag] " +
                    "FROM ESPECS.dbo.BindingData b " +
                    "LEFT OUTER JOIN dbo.BaseDocs s ON s.SectionNumber = b.SectionNumber " +
                    "LEFT OUTER JOIN dbo.DocTagData t ON t.SectionNumber = b.SectionNumber AND t.TagID = b.TagId " +
                    "WHERE b.DocType = @docType AND b.ClientName = @clientName " +
                    "ORDER BY [Binding Value], [Section Number], [Tag ID]";
                Connection.AddParameter(command, "@docType", baseDocId);
                Connection.AddParameter(command, "@clientName", clientName);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);

                using (IDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
            }

            return table;
        }
    }
}
