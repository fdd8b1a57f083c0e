/*
 * Runs against the shared spec server: each test makes a throwaway library database and drops it
 * in finally. The tests cover detaching and reattaching a library with its DocTypes registration,
 * creating and restoring the especs database user, and saving and restoring licensed-library flags
 * in BaseDocs. Rows the tests add to or change in ESPECS_SYSTEM are deleted or set back before the
 * test ends.
 */
using System;
using System.Data;
using System.Linq;
using Belmebex.Connectivity;
using Belmebex.Connectivity.Databases;
using Belmebex.Connectivity.Servers;
using Xunit;

namespace Belmebex.Tests
{
	[Collection( "SpecServer" )]
	public class DatabaseTests
	{
		/// <summary>
		/// Joins the critical value of every BaseDocs row, ordered by SectionNumber, into one comma
		/// list such as "1,0,2,3", so one assertion checks all rows and their order.
		/// </summary>
		private static string Critical( string database )
		{
			using ( IDbConnection cnn = ActiveServer.GetConnection( database ) )
			{
				IDbCommand cmd = cnn.CreateCommand();
				cmd.CommandText = "SELECT critical FROM BaseDocs ORDER BY SectionNumber";
				using ( IDataReader reader = cmd.ExecuteReader() )
				{
					var values = new System.Collections.Generic.List<string>();
					while ( reader.Read() )
						values.Add( reader[0].ToString() );
					return string.Join( ",", values );
				}
			}
		}

		private static string CreateLibraryDatabase( string fragment )
		{
			// "BX", the fragment and the first 8 hex digits of a new GUID, e.g. "BXLIB" plus 8
			// characters, so repeated runs do not clash; the name is bracket-quoted in SQL.
			string name = "BX" + fragment + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
			SpecServerFixture.Scalar( "master", "CREATE DATABASE [" + name + "]" );
			SpecServerFixture.Scalar( name, "CREATE TABLE Properties (Name varchar(128) NOT NULL PRIMARY KEY, Value varchar(1024))" );
			// RefreshProperties reads these rows; the test asserts Version "7.2" and Schema "3".
			SpecServerFixture.Scalar( name, "INSERT INTO Properties (Name, Value) VALUES ('Version', '7.2'), ('Schema', '3')" );
			return name;
		}

		[Fact]
		public void DetachedLibraryIsAttachedBackAndRegisteredUnderAFreeCustomId()
		{
			string name = CreateLibraryDatabase( "LIB" );
			try
			{
				var db = new LibraryDatabase( name );
				db.RefreshProperties();
				Assert.True( db.Attached );
				Assert.Equal( "7.2", db.Version );
				Assert.Equal( "3", db.Schema );
				Assert.Contains( db.GetActiveConnections(), c => c.Login.Length > 0 );

				db.Detach();
				Assert.False( ActiveServer.GetDatabase( name ).Attached );

				// A custom id held by another library is replaced by the next free one.
				string taken = "BXTAKEN" + Guid.NewGuid().ToString( "N" ).Substring( 0, 8 );
				// One above the largest DocType, or 1000 when the table is empty (COALESCE gives
				// 999, then +1); it is registered to another database name, so Attach cannot use
				// it.
				int takenId = Convert.ToInt32( SpecServerFixture.Scalar( "ESPECS_SYSTEM", "SELECT COALESCE(MAX(DocType), 999) + 1 FROM DocTypes" ) );
				SpecServerFixture.Scalar( "ESPECS_SYSTEM", "INSERT INTO DocTypes (DocType, TypeName, DB_Name) VALUES (@id, 'taken', @db)", "@id", takenId, "@db", taken );

				var library = new LibraryDatabase( name ) { FilePath = db.FilePath, LibraryName = "Test library", LibraryID = takenId, FormatID = 1, Rank = 5 };
				library.Attach();

				Assert.True( ActiveServer.GetDatabase( name ).Attached );
				// The library asked for takenId but is stored under takenId + 1, the next free id.
				Assert.Equal( takenId + 1, Convert.ToInt32( SpecServerFixture.Scalar( "ESPECS_SYSTEM", "SELECT DocType FROM DocTypes WHERE DB_Name = @db", "@db", name ) ) );
				SpecServerFixture.Scalar( "ESPECS_SYSTEM", "DELETE FROM DocTypes WHERE DB_Name IN (@a, @b)", "@a", name, "@b", taken );
			}
			finally
			{
				// IF EXISTS keeps the cleanup from failing when a failed test leaves the database
				// detached.
				SpecServerFixture.Scalar( "master", "DROP DATABASE IF EXISTS [" + name + "]" );
			}
		}

		[Fact]
		public void EspecsUserIsCreatedOnceAndRestored()
		{
			string name = CreateLibraryDatabase( "USR" );
			try
			{
				var db = ActiveServer.GetDatabase( name );
				db.CreateEspecsUser();

				var users = db.RetrieveUsers();
				// Assert.Single proves CreateEspecsUser left exactly one user of that name,
				// compared case-insensitively.
				Assert.Single( users, u => u.Name.Equals( DatabaseUser.EspecsUserName, StringComparison.OrdinalIgnoreCase ) );
				Assert.Contains( "db_owner", users.First( u => u.Name.Equals( DatabaseUser.EspecsUserName, StringComparison.OrdinalIgnoreCase ) ).Roles );

				// Existing users are skipped, so a restore onto the same database does not fail.
				db.RestoreUsers();
			}
			finally
			{
				SpecServerFixture.Scalar( "master", "DROP DATABASE IF EXISTS [" + name + "]" );
			}
		}

		[Fact]
		public void LicensedLibraryFlagsSurviveALibraryReplacement()
		{
			string name = CreateLibraryDatabase( "MSFL" );
			// FLL is a server-wide value the test changes, so it is read first and written back in
			// finally.
			object fll = SpecServerFixture.Scalar( "ESPECS_SYSTEM", "SELECT FLL FROM Versions" );
			try
			{
				SpecServerFixture.Scalar( name, "CREATE TABLE BaseDocs (SectionNumber bigint NOT NULL PRIMARY KEY, critical int)" );
				SpecServerFixture.Scalar( name, "CREATE TABLE DocLibs (SectionNumber bigint NOT NULL, ActiveLib int NOT NULL)" );
				SpecServerFixture.Scalar( name, "INSERT INTO BaseDocs VALUES (10, 0), (20, 1), (30, 2), (40, 3)" );
				// Section 10 (critical 0) and section 20 (critical 1) are in libraries 2 and 4;
				// sections 30 and 40 hold critical 2 and 3.
				SpecServerFixture.Scalar( name, "INSERT INTO DocLibs VALUES (10, 2), (20, 4), (30, 2), (40, 2)" );
				// With FLL set to 2, the expected result turns section 10 (library 2) into 1 and
				// section 20 (library 4) into 0.
				SpecServerFixture.Scalar( "ESPECS_SYSTEM", "UPDATE Versions SET FLL = 2" );

				var library = new LibraryDatabase( name );
				library.RefreshProperties();
				Assert.True( library.IsMasterSpec );
				library.SaveLicensedLibs();
				library.RestoreLicensedLibs();

				// Sections of licensed libraries become 1, others 0; trial (2) and custom (3) stay.
				Assert.Equal( "1,0,2,3", Critical( name ) );

				// Without a save, a restore writes 0: every section below 2 is unlicensed.
				library = new LibraryDatabase( name );
				// A fresh instance has nothing saved, so the restore below turns section 10 from 1
				// to 0 as well.
				library.RefreshProperties();
				library.RestoreLicensedLibs();
				Assert.Equal( "0,0,2,3", Critical( name ) );
			}
			finally
			{
				SpecServerFixture.Scalar( "ESPECS_SYSTEM", "UPDATE Versions SET FLL = @fll", "@fll", fll );
				SpecServerFixture.Scalar( "master", "DROP DATABASE IF EXISTS [" + name + "]" );
			}
		}
	}
}
