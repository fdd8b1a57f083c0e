/*
 * Loads assembly codes from the Assemblies table with their category names, and replaces the
 * table's contents from an AssemblyCodeCollection. Category names are resolved against categories
 * fetched before the codes query runs, so loading codes reads categories first. The write runs in
 * one transaction that is rolled back and rethrown on any failure.
 */
using System;
using System.Data;
using Belmebex.Utilities;
using Belmebex.Connectivity.Servers;
using Belmebex.Connectivity;

namespace Belmebex.Integration.Assemblies.Dalc
{
    static class AssemblyCodesDalc
    {
        public static AssemblyCodeCollection GetAssemblyCodes()
        {
            AssemblyCategoryCollection categories = AssemblyCategories.GetAssemblyCategories();
            AssemblyCodeCollection codes = new AssemblyCodeCollection();

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                // Rows come back ordered by Code, and the ContainsAssemblyCode check below keeps
                // only the first row seen for each code.
                command.CommandText = "SELECT Code, AssemblyDescription, CodeLevel, CodeClass from Assemblies ORDER BY Code";
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string code = OurConvert.ToString(reader["Code"]);
                        if (!codes.ContainsAssemblyCode(code))
                        {
                            string description = OurConvert.ToString(reader["AssemblyDescription"]);
                            int level = OurConvert.ToInt(reader["CodeLevel"]);
                            
                            int id;
                            // CodeClass is read as text and parsed. "12" gives 12, while an empty
                            // or non-numeric value gives -1, which GetCategoryName turns into an
                            // empty name unless a category with id -1 exists.
                            if (!int.TryParse(OurConvert.ToString(reader["CodeClass"]), out id))
                            {
                                id = -1;
                            }
                            
                            string categoryName = categories.GetCategoryName(id);
                            AssemblyCode ac = new AssemblyCode(code, description, level, id, categoryName);
                            codes.Add(ac);
                        }
                    }
                }
            }

            return codes;
        }

        internal static void SetAssemblyCodes(AssemblyCodeCollection assemblyCodes)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                // Starts as null so the catch block can pass it along even when BeginTransaction
                // itself fails.
                IDbTransaction tran = null;
                try
                {
                    tran = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = tran;
                    // Every existing row is deleted first, and the inserts below restore the table
                    // from the given collection within the same transaction.
                    command.CommandText = "DELETE FROM dbo.Assemblies";
                    command.ExecuteNonQuery();
                    foreach (AssemblyCode c in assemblyCodes)
                    {
                        command.Parameters.Clear();
                        command.CommandText = "INSERT INTO dbo.Assemblies" +
                            "(Code, AssemblyDescription, CodeLevel, CodeClass) " +
                            "VALUES(@code, @description, @level, @categoryId)";
                        Connection.AddParameter(command, "@code", c.Code);
                        Connection.AddParameter(command, "@description", c.Description);
                        Connection.AddParameter(command, "@level", c.Level);
                        // -1 is written as an empty string, which the reader side parses back to
                        // -1, so codes without a category round-trip.
                        Connection.AddParameter(command, "@categoryId",
                            c.CategoryId == -1 ? string.Empty : c.CategoryId.ToString());
                        Connection.FormatParameters(command);
                        command.ExecuteNonQuery();
                    }
                    tran.Commit();
                }
                catch (Exception)
                {
                    // Any delete or insert failure undoes the whole replacement, and the exception
                    // is rethrown to the caller with its original stack.
                    Connection.RollBackTransaction(tran);
                    throw;
                }
            }
        }
    }
}
