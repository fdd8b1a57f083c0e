/*
 * Reads and writes project keynotes through stored procedures on the active server's default
 * connection, passing a project ID where a procedure selects by project. Public methods open a
 * connection and pass a stored-procedure command to a private overload that clears, adds and
 * formats parameters and executes. Unlike master keynotes, each row's origin is stored and read
 * back. UpdateSelected alone builds plain SQL text instead of calling a procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Belmebex.Connectivity;
using Servers = Belmebex.Connectivity.Servers;
using Belmebex.Utilities;

namespace Belmebex.Integration.Keynotes.Dalc
{
	internal static class ProjectKeynoteDalc
	{
		#region Methods

		/// <summary>
		/// Clears every keynote of the given section within the given project.
		/// </summary>
		internal static void DeleteKeynotes(int projectID, int sectionID)
		{
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "usp_DeleteKeynotes";
				Connection.AddParameter(cmd, "@ProjectID", projectID);
				Connection.AddParameter(cmd, "@SectionNumber", sectionID);
				Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Deletes by keynote ID alone; the project is not passed.
		/// </summary>
		internal static void DeleteProjectKeynote(Keynote keynote)
		{
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				DeleteProjectKeynote(cmd, keynote);
			}
		}

		/// <summary>
		/// Loads every keynote of the section, selected or not.
		/// </summary>
		internal static bool GetProjectKeynotes(ProjectKeynoteSet projectKeynotes, long sectionId)
		{
			return GetProjectKeynotes(projectKeynotes, sectionId, false);
		}

		/// <summary>
		/// Reads all rows for the project and section and keeps those passing the filter: with
		/// selectedOnly false every row is added, with it true only rows whose IsSelected is true.
		/// The return value counts only added rows, so a section whose keynotes are all unselected
		/// gives false when selectedOnly is true.
		/// </summary>
		internal static bool GetProjectKeynotes(ProjectKeynoteSet projectKeynotes, long sectionId, bool selectedOnly)
		{
			int count = 0;
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "usp_GetKeynotesBySection";
				cmd.Parameters.Clear();
				Connection.AddParameter(cmd, "@ProjectID", projectKeynotes.Project.GetId());
				Connection.AddParameter(cmd, "@SectionNumber", sectionId);
				Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
				using (IDataReader rdr = cmd.ExecuteReader())
				{
					while (rdr.Read())
					{
						bool isSelectedKeynote = Convert.ToBoolean(rdr["IsSelected"]);
						if (!selectedOnly || isSelectedKeynote)
						{
							count++;
							Guid id = OurConvert.ToGuid(rdr["ID"]);
							string suffix = OurConvert.ToString(rdr["Suffix"]).Trim();
							int suffixModifier = OurConvert.ToInt(rdr["SuffixModifier"]);
							string kval = OurConvert.ToString(rdr["Value"]).Trim();
							int tagId = OurConvert.ToInt(rdr["TagID"]);
							// Origin is stored as an integer and cast straight to the enum; a
							// number with no named member is kept as that number.
							KeynoteOrigin origin = (KeynoteOrigin)OurConvert.ToInt(rdr["Origin"]);
							projectKeynotes.AddExistingKeynote(sectionId, suffix, suffixModifier, kval, isSelectedKeynote, tagId, origin, id);
						}
					}
				}
			}
			return (count > 0);
		}

		/// <summary>
		/// Returns the project's section numbers that have selected keynotes, in reader order; none
		/// gives an empty array.
		/// </summary>
		internal static long[] GetProjectSectionsHavingSelectedKeynotes(int projectId)
		{
			List<long> sectionIds = new List<long>();
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "usp_GetSectionsWithSelectedKeynotes";
				cmd.Parameters.Clear();
				Connection.AddParameter(cmd, "@ProjectID", projectId);
				Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
				using (IDataReader rdr = cmd.ExecuteReader())
				{
					while (rdr.Read())
					{
						long id = OurConvert.ToLong(rdr["SectionNumber"]);
						sectionIds.Add(id);
					}
				}
			}
			return sectionIds.ToArray();
		}

		internal static void InsertProjectKeynote(int projectId, Keynote keynote)
		{
			//call proper overload
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				InsertProjectKeynote(cmd, projectId, keynote);
			}
		}

		internal static void UpdateProjectKeynote(Keynote keynote)
		{
			//call proper overload
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				UpdateProjectKeynote(cmd, keynote);
			}
		}

		/// <summary>
		/// Sets IsSelected on all listed keynotes in one UPDATE; an empty list returns before any
		/// SQL is built or connection opened, so the IN list is never empty.
		/// </summary>
		internal static void UpdateSelected(bool selected, List<Guid> keynoteIds)
		{
			if (keynoteIds.Count == 0)
			{
				return;
			}
			StringBuilder sql = new StringBuilder();
			sql.Append("UPDATE dbo.Keynotes SET IsSelected = @selected WHERE ID IN (");
			// Starts false and turns true after the first ID is written, so a comma precedes every
			// ID after the first: IDs A and B give IN ('A','B').
			bool first = false;
			foreach (Guid id in keynoteIds)
			{
				if (first)
				{
					sql.Append(",");
				}
				//can't use parameters in an IN () clause; using @guid syntax and providing parameter results
				//in this error from MSSQL: "Explicit conversion from data type nvarchar to uniqueidentifier is not allowed."
				sql.Append("'" + id.ToString() + "'");
				first = true;
			}
			sql.Append(")");
			// Runs as plain text, not a stored procedure, with @selected as its only parameter;
			// FormatParameters is called without a connection type.
			using (IDbConnection conn = Servers.ActiveServer.GetConnection())
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandText = sql.ToString();
				Connection.AddParameter(cmd, "@selected", selected);
				Connection.FormatParameters(cmd);
				cmd.ExecuteNonQuery();
			}
		}

		private static void DeleteProjectKeynote(IDbCommand cmd, Keynote keynote)
		{
			cmd.CommandText = "usp_DeleteKeynote";
			cmd.Parameters.Clear();
			Connection.AddParameter(cmd, "@ID", keynote.Id);
			Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Clears parameters first and sends the project ID and origin along with the keynote
		/// fields.
		/// </summary>
		private static void InsertProjectKeynote(IDbCommand cmd, int projectId, Keynote keynote)
		{
			cmd.CommandText = "usp_InsertKeynote";
			cmd.Parameters.Clear();
			Connection.AddParameter(cmd, "@ID", keynote.Id);
			Connection.AddParameter(cmd, "@ProjectID", projectId);
			Connection.AddParameter(cmd, "@SectionNumber", keynote.SectionId);
			Connection.AddParameter(cmd, "@Suffix", keynote.Suffix);
			Connection.AddParameter(cmd, "@SuffixModifier", keynote.SuffixModifier);
			Connection.AddParameter(cmd, "@KeynoteValue", keynote.Value);
			Connection.AddParameter(cmd, "@TagID", keynote.TagId);
			Connection.AddParameter(cmd, "@IsSelected", keynote.Selected);
			Connection.AddParameter(cmd, "@Origin", keynote.Origin);
			Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
			cmd.ExecuteNonQuery();
		}

		private static void UpdateProjectKeynote(IDbCommand cmd, Keynote keynote)
		{
			cmd.CommandText = "usp_UpdateKeynote";
			cmd.Parameters.Clear();
			Connection.AddParameter(cmd, "@ID", keynote.Id);
			Connection.AddParameter(cmd, "@NewSuffix", keynote.Suffix);
			Connection.AddParameter(cmd, "@NewSuffixModifier", keynote.SuffixModifier);
			Connection.AddParameter(cmd, "@NewKeynoteValue", keynote.Value);
			Connection.AddParameter(cmd, "@NewTagID", keynote.TagId);
			Connection.AddParameter(cmd, "@NewIsSelected", keynote.Selected);
			Connection.AddParameter(cmd, "@NewOrigin", keynote.Origin);
			Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
			cmd.ExecuteNonQuery();
		}

		#endregion
	}
}
