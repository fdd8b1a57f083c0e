using System;
using System.Data;

using Belmebex.Base.Forms;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Servers;
using Belmebex.Especs.Projects;
using Belmebex.Utilities;

namespace Belmebex.Integration.Assemblies.Dalc
{
    /// <summary>
    /// An assembly source is stored as one Drawings row, found by its AssemblySourceID, and its
    /// exported assemblies as DrawingAssemblies rows of that drawing, in the form
    /// ProjectDalc.GetAssemblies reads back: TypeName holds "family - type", FamilyName the
    /// category, and each parameter is a row of its own whose code is
    /// "assembly code::Parameter::name" and whose description is the parameter value.
    /// </summary>
    internal static class AssemblySourceDalc
    {
        /// <summary>
        /// The project the source exports to, or null when the source has no Drawings row or its
        /// project no longer exists.
        /// </summary>
        internal static Project GetEspecsProject(string projectKey)
        {
            object projectId;
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT ProjectID FROM Drawings WHERE AssemblySourceID = @sourceId";
                Connection.AddParameter(command, "@sourceId", projectKey);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                projectId = command.ExecuteScalar();
            }

            if (projectId == null || projectId == DBNull.Value)
            {
                return null;
            }

            return Projects.GetProject(OurConvert.ToInt(projectId));
        }

        /// <summary>
        /// Binds the source to the project, adding its Drawings row on first use.
        /// </summary>
        internal static void SetEspecsProject(string assemblySourceId, int projectId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "UPDATE Drawings SET ProjectID = @projectId WHERE AssemblySourceID = @sourceId";
                Connection.AddParameter(command, "@projectId", projectId);
                Connection.AddParameter(command, "@sourceId", assemblySourceId);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                if (command.ExecuteNonQuery() > 0)
                {
                    return;
                }

                command.Parameters.Clear();
                command.CommandText = "INSERT INTO Drawings (ProjectID, AssemblySourceID) VALUES (@projectId, @sourceId)";
                Connection.AddParameter(command, "@projectId", projectId);
                Connection.AddParameter(command, "@sourceId", assemblySourceId);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the assemblies and their parameters under the source's drawing in one
        /// transaction, reporting progress per assembly when a form is given. A source without a
        /// Drawings row stores nothing, as no row matches the drawing lookup.
        /// </summary>
        internal static void StoreAssemblies(AssemblyCollection assemblies, string assemblySourceId, WorkerForm form)
        {
            if (form != null)
            {
                form.ProgressMax = assemblies.Count;
                form.CheckAndUpdateProgress(0, "Storing Assemblies...");
            }

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbTransaction tran = null;
                try
                {
                    tran = conn.BeginTransaction();
                    IDbCommand command = conn.CreateCommand();
                    command.Transaction = tran;

                    int counter = 0;
                    foreach (Assembly assembly in assemblies)
                    {
                        string typeName = assembly.Family + " - " + assembly.TypeName;
                        InsertDrawingAssembly(command, assemblySourceId, assembly.Code, assembly.Description, typeName, assembly.Category, assembly.Count);
                        foreach (AssemblyParameter parameter in assembly.Parameters)
                        {
                            InsertDrawingAssembly(command, assemblySourceId, parameter.GetCodeForDisplay(), parameter.Value, typeName, assembly.Category, assembly.Count);
                        }

                        counter++;
                        if (form != null)
                        {
                            form.CheckAndUpdateProgress(counter, assembly.Description);
                        }
                    }

                    tran.Commit();
                }
                catch (Exception)
                {
                    Connection.RollBackTransaction(tran);
                    throw;
                }
            }
        }

        /// <summary>
        /// Removes the source's exported assemblies and keeps its project binding.
        /// </summary>
        internal static void ClearAssemblies(string assemblySourceId)
        {
            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "DELETE FROM DrawingAssemblies WHERE DrawingID IN (SELECT id FROM Drawings WHERE AssemblySourceID = @sourceId)";
                Connection.AddParameter(command, "@sourceId", assemblySourceId);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes the source's assemblies and its Drawings row, so it looks never exported.
        /// </summary>
        internal static void ClearAllData(string assemblySourceId)
        {
            ClearAssemblies(assemblySourceId);

            using (IDbConnection conn = ActiveServer.GetConnection())
            {
                IDbCommand command = conn.CreateCommand();
                command.CommandText = "DELETE FROM Drawings WHERE AssemblySourceID = @sourceId";
                Connection.AddParameter(command, "@sourceId", assemblySourceId);
                Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
                command.ExecuteNonQuery();
            }
        }

        private static void InsertDrawingAssembly(IDbCommand command, string assemblySourceId, string code, string description, string typeName, string familyName, int count)
        {
            command.Parameters.Clear();
            command.CommandText = "INSERT INTO DrawingAssemblies (DrawingID, Code, Description, TypeName, FamilyName, Count) " +
                "SELECT id, @code, @description, @typeName, @familyName, @count FROM Drawings WHERE AssemblySourceID = @sourceId";
            Connection.AddParameter(command, "@code", code);
            Connection.AddParameter(command, "@description", description);
            Connection.AddParameter(command, "@typeName", typeName);
            Connection.AddParameter(command, "@familyName", familyName);
            Connection.AddParameter(command, "@count", count);
            Connection.AddParameter(command, "@sourceId", assemblySourceId);
            Connection.FormatParameters(command, ActiveServer.ConnectionSettings.ConnectionType);
            command.ExecuteNonQuery();
        }
    }
}
