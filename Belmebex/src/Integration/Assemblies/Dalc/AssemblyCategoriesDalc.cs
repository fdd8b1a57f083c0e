/*
 * Reads and rewrites the AssemblyCategories table over the active server connection.
 * GetAssemblyCategories turns each row into an AssemblyCategory and adds it to a collection keyed
 * by CategoryId. StoreAssemblyCategories empties the table and then inserts every category in the
 * given collection, inside one transaction.
 */
using System.Data;

using Belmebex.Connectivity.Servers;
using Belmebex.Utilities;
using Belmebex.Connectivity;

namespace Belmebex.Integration.Assemblies.Dalc
{
    static class AssemblyCategoriesDalc
    {

        public static AssemblyCategoryCollection GetAssemblyCategories()
        {
            AssemblyCategoryCollection categories = new AssemblyCategoryCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT CategoryId, CategoryName, Discipline from AssemblyCategories";
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The collection is keyed by id, so two rows sharing a CategoryId make
                        // categories.Add throw.
                        int id = OurConvert.ToInt(reader["CategoryId"]);
                        string name = OurConvert.ToString(reader["CategoryName"]);
                        string discipline = OurConvert.ToString(reader["Discipline"]);
                        AssemblyCategory ac = new AssemblyCategory(id, name, discipline);
                        categories.Add(ac);
                    }
                }
            }

            return categories;
        }

        public static void StoreAssemblyCategories(AssemblyCategoryCollection categories)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                IDbTransaction transaction = conn.BeginTransaction();
                command.Transaction = transaction;
                // Every stored category is replaced. All changes run in one transaction, so
                // rows deleted before a failing insert are restored.
                command.CommandText = "DELETE FROM AssemblyCategories";
                command.ExecuteNonQuery();

                foreach (AssemblyCategory c in categories)
                {
                    // One command object is reused for every insert, so the previous row's
                    // parameters are cleared before new ones are bound.
                    command.Parameters.Clear();
                    // No column list is given, so the values must match the table's column order:
                    // id, name, discipline.
                    command.CommandText = "INSERT INTO AssemblyCategories VALUES(@id, @name, @discipline)";
                    Connection.AddParameter(command, "@id", c.Id);
                    Connection.AddParameter(command, "@name", c.Name);
                    Connection.AddParameter(command, "@discipline", c.Discipline);

                    Connection.FormatParameters(command, Belmebex.Connectivity.Servers.ActiveServer.ConnectionSettings.ConnectionType);
                    command.ExecuteNonQuery();
                }
                // The commit runs only after every insert has succeeded. An exception before this
                // point leaves the transaction uncommitted.
                transaction.Commit();
            }
        }
    }
}
