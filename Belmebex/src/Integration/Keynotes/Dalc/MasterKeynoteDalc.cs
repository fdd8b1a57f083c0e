/*
 * Reads and writes keynotes in a base document's own database, named by its GetDbName, through
 * stored procedures on the active server. Public methods open a connection, create a
 * stored-procedure command and pass it to a private overload that sets the text, clears and adds
 * parameters, formats them for the connection type and executes. StoreMasterKeynotes replaces a
 * section's keynotes by deleting them and then running every insert on one shared command.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Belmebex.Connectivity;
using Servers = Belmebex.Connectivity.Servers;
using Belmebex.Utilities;
using Belmebex.Especs;

namespace Belmebex.Integration.Keynotes.Dalc
{
	internal static class MasterKeynoteDalc
	{
		#region Methods

		/// <summary>
		/// Loads the section's keynotes into the given set and returns true when at least one row
		/// came back; zero rows leave the set untouched and return false.
		/// </summary>
		internal static bool GetMasterKeynotes(MasterKeynoteSet masterKeynotes, long sectionId)
		{
			string dbName = masterKeynotes.Master.GetDbName();
			int count = 0;
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(dbName))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "usp_GetKeynotesBySection";
				cmd.Parameters.Clear();
				Connection.AddParameter(cmd, "@SectionNumber", sectionId);
				Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
				using (IDataReader rdr = cmd.ExecuteReader())
				{
					while (rdr.Read())
					{
						count++;
						Guid id = OurConvert.ToGuid(rdr["ID"]);
						string suffix = OurConvert.ToString(rdr["Suffix"]).Trim();
						int suffixModifier = OurConvert.ToInt(rdr["SuffixModifier"]);
						string kval = OurConvert.ToString(rdr["Value"]).Trim();
						// Convert.ToBoolean throws on a DBNull value instead of defaulting, unlike
						// the other columns.
						bool isSelected = Convert.ToBoolean(rdr["IsSelected"]);
						int tagId = OurConvert.ToInt(rdr["TagID"]);
						// No Origin column is read; every keynote loaded here is marked Master.
						masterKeynotes.AddExistingKeynote(sectionId, suffix, suffixModifier, kval, isSelected, tagId, KeynoteOrigin.Master, id);
					}
				}
			}
			return (count > 0);
		}

		/// <summary>
		/// Collects the SectionNumber of every row the procedure returns, in reader order; no
		/// parameters are sent, and an empty result gives an empty array.
		/// </summary>
		internal static long[] GetMasterSectionsHavingSelectedKeynotes(BaseDocument baseDoc)
		{
			List<long> sectionIds = new List<long>();
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "usp_GetSectionsWithSelectedKeynotes";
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

		/// <summary>
		/// These public overloads take the base document and own the connection, which is disposed
		/// when the call returns.
		/// </summary>
		internal static void InsertMasterKeynote(BaseDocument master, Keynote keynote)
		{
			//call proper overload
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(master.GetDbName()))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				InsertMasterKeynote(cmd, keynote);
			}
		}

		internal static void DeleteMasterKeynote(BaseDocument master, Keynote keynote)
		{
			//call proper overload
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(master.GetDbName()))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				DeleteMasterKeynote(cmd, keynote);
			}
		}

		internal static void UpdateMasterKeynote(BaseDocument master, Keynote keynote)
		{
			//call proper overload
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(master.GetDbName()))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				UpdateMasterKeynote(cmd, keynote);
			}
		}

		/// <summary>
		/// Parameters are cleared first so one command can be reused for many inserts, as
		/// StoreMasterKeynotes does; no project ID or origin is sent.
		/// </summary>
		private static void InsertMasterKeynote(IDbCommand cmd, Keynote keynote)
		{
			cmd.CommandText = "usp_InsertKeynote";
			cmd.Parameters.Clear();
			Connection.AddParameter(cmd, "@ID", keynote.Id);
			Connection.AddParameter(cmd, "@SectionNumber", keynote.SectionId);
			Connection.AddParameter(cmd, "@Suffix", keynote.Suffix);
			Connection.AddParameter(cmd, "@SuffixModifier", keynote.SuffixModifier);
			Connection.AddParameter(cmd, "@KeynoteValue", keynote.Value);
			Connection.AddParameter(cmd, "@TagID", keynote.TagId);
			Connection.AddParameter(cmd, "@IsSelected", keynote.Selected);
			Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
			cmd.ExecuteNonQuery();
		}

		private static void DeleteMasterKeynote(IDbCommand cmd, Keynote keynote)
		{
			cmd.CommandText = "usp_DeleteKeynote";
			cmd.Parameters.Clear();
			Connection.AddParameter(cmd, "@ID", keynote.Id);
			Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
			cmd.ExecuteNonQuery();
		}

		private static void UpdateMasterKeynote(IDbCommand cmd, Keynote keynote)
		{
			cmd.CommandText = "usp_UpdateKeynote";
			cmd.Parameters.Clear();
			Connection.AddParameter(cmd, "@ID", keynote.Id);
			Connection.AddParameter(cmd, "@NewSuffix", keynote.Suffix);
			Connection.AddParameter(cmd, "@NewSuffixModifier", keynote.SuffixModifier);
			Connection.AddParameter(cmd, "@NewKeynoteValue", keynote.Value);
			Connection.AddParameter(cmd, "@NewTagID", keynote.TagId);
			Connection.AddParameter(cmd, "@NewIsSelected", keynote.Selected);
			Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Deletes all keynotes of the section on a separate connection, then inserts each given
		/// keynote; an empty sequence just clears the section, and an exception mid-loop leaves the
		/// delete and earlier inserts in place.
		/// </summary>
		internal static void StoreMasterKeynotes(BaseDocument baseDoc, long sectionId, IEnumerable<Keynote> keynotes)
		{
			DeleteKeynotes(baseDoc.GetDbName(), sectionId);
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(baseDoc.GetDbName()))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				foreach (Keynote kn in keynotes)
				{
					InsertMasterKeynote(cmd, kn);
				}
			}
		}

		/// <summary>
		/// Takes the database name instead of a base document; the command is new, so no Clear is
		/// needed before adding the section number.
		/// </summary>
		internal static void DeleteKeynotes(string baseDocumentDbName, long sectionId)
		{
			using (IDbConnection conn = Servers.ActiveServer.GetConnection(baseDocumentDbName))
			{
				IDbCommand cmd = conn.CreateCommand();
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "usp_DeleteKeynotes";
				Connection.AddParameter(cmd, "@SectionNumber", sectionId);
				Connection.FormatParameters(cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType);
				cmd.ExecuteNonQuery();
			}
		}

		#endregion
	}
}
