// Stand-in for SQL Server for this project's tests and example: one client connection. It speaks the
// part of TDS 7.4 that SqlClient uses (PRELOGIN, LOGIN7, SQL batches, RPC, transaction-manager
// requests, bulk load) and runs every statement on MariaDB through one MySqlConnection.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace SqlServerStandIn
{
	/// <summary>
	/// Serves one SqlClient connection.
	/// </summary>
	internal class TdsSession
	{
		private const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
		private const ushort More = 0x01, Error = 0x02, Count = 0x10, Attention = 0x20;

		private readonly TdsServer server;
		private readonly TcpClient client;
		private readonly Stream stream;
		private MemoryStream outBuffer = new MemoryStream();
		private BinaryWriter w;
		private long lastDone = -1;
		private int packetSize = 4096;
		private MySqlConnection db;
		private string loginDb = "master";
		private string user, password, dataFolder;
		private long transaction;
		private string bulkTable;
		private string[] bulkColumns;

		public TdsSession( TdsServer server, TcpClient client )
		{
			this.server = server;
			this.client = client;
			stream = client.GetStream();
			w = new BinaryWriter( outBuffer );
		}

		/// <summary>Reads requests and answers them until the client closes the connection.</summary>
		public void Run()
		{
			try
			{
				byte type, status;
				byte[] message;
				while ( ( message = ReadMessage( out type, out status ) ) != null )
				{
					// On a reset-connection flag, the only thing undone here is an open
					// transaction, which is rolled back. SQL Server also resets the session's SET
					// options, temporary tables and other state; here all of that stays as it was.
					if ( ( status & 0x08 ) != 0 && transaction != 0 )
						Rollback();
					var r = new BinaryReader( new MemoryStream( message ), Encoding.Unicode );
					switch ( type )
					{
						case 0x12: PreLogin(); break;
						case 0x10: if ( !Login( r ) ) return; break;
						case 0x01: SkipHeaders( r ); Batch( Encoding.Unicode.GetString( r.ReadBytes( message.Length ) ) ); break;
						case 0x03: SkipHeaders( r ); Rpc( r ); break;
						case 0x0E: SkipHeaders( r ); TransactionRequest( r ); break;
						case 0x07: BulkLoad( r ); break;
						case 0x06: WriteDone( Done, Attention, 0 ); break;
					}
					Send();
				}
			}
			catch ( Exception ex )
			{
				// A client that drops the connection ends it quietly.
				if ( !( ex is IOException ) )
					Console.Error.WriteLine( "SQL Server stand-in: connection ended: " + ex.Message );
			}
			finally
			{
				if ( db != null )
					db.Dispose();
				client.Close();
			}
		}

		#region Packets

		private byte[] ReadMessage( out byte type, out byte status )
		{
			var message = new MemoryStream();
			var header = new byte[8];
			type = status = 0;
			do
			{
				if ( !ReadFully( header, 8 ) )
					return null;
				type = header[0];
				status |= header[1];
				var body = new byte[( header[2] << 8 | header[3] ) - 8];
				if ( !ReadFully( body, body.Length ) )
					return null;
				message.Write( body, 0, body.Length );
			}
			while ( ( header[1] & 0x01 ) == 0 );
			return message.ToArray();
		}

		private bool ReadFully( byte[] buffer, int count )
		{
			for ( int done = 0, n; done < count; done += n )
				if ( ( n = stream.Read( buffer, done, count - done ) ) <= 0 )
					return false;
			return true;
		}

		/// <summary>Sends the buffered tokens as one reply (packet type 4).</summary>
		private void Send()
		{
			if ( lastDone >= 0 )
				outBuffer.GetBuffer()[lastDone] &= unchecked( (byte) ~More );
			byte[] data = outBuffer.ToArray();
			int max = packetSize - 8, offset = 0;
			byte id = 1;
			do
			{
				int n = Math.Min( max, data.Length - offset );
				bool last = offset + n == data.Length;
				var packet = new byte[n + 8];
				packet[0] = 0x04;
				packet[1] = (byte) ( last ? 1 : 0 );
				packet[2] = (byte) ( ( n + 8 ) >> 8 );
				packet[3] = (byte) ( n + 8 );
				packet[6] = id++;
				Array.Copy( data, offset, packet, 8, n );
				stream.Write( packet, 0, packet.Length );
				offset += n;
			}
			while ( offset < data.Length );
			outBuffer = new MemoryStream();
			w = new BinaryWriter( outBuffer );
			lastDone = -1;
		}

		private static void SkipHeaders( BinaryReader r )
		{
			r.BaseStream.Position = r.ReadUInt32();
		}

		#endregion

		#region Tokens

		private void WriteBVarChar( string s )
		{
			w.Write( (byte) s.Length );
			w.Write( Encoding.Unicode.GetBytes( s ) );
		}

		private void WriteUsVarChar( string s )
		{
			w.Write( (ushort) s.Length );
			w.Write( Encoding.Unicode.GetBytes( s ) );
		}

		private static string ReadBVarChar( BinaryReader r )
		{
			return Encoding.Unicode.GetString( r.ReadBytes( r.ReadByte() * 2 ) );
		}

		private void WriteEnvChange( byte type, byte[] newValue, byte[] oldValue )
		{
			w.Write( (byte) 0xE3 );
			w.Write( (ushort) ( 3 + newValue.Length + oldValue.Length ) );
			w.Write( type );
			w.Write( (byte) ( type == 7 || type >= 8 ? newValue.Length : newValue.Length / 2 ) );
			w.Write( newValue );
			w.Write( (byte) ( type == 7 || type >= 8 ? oldValue.Length : oldValue.Length / 2 ) );
			w.Write( oldValue );
		}

		private void WriteEnvChange( byte type, string newValue, string oldValue )
		{
			WriteEnvChange( type, Encoding.Unicode.GetBytes( newValue ), Encoding.Unicode.GetBytes( oldValue ) );
		}

		private void WriteDone( byte token, ushort status, long count, bool select = false )
		{
			w.Write( token );
			w.Flush();
			lastDone = outBuffer.Position;
			w.Write( status );
			// SqlClient adds the count to RecordsAffected unless the command is a SELECT (0xC1).
			w.Write( (ushort) ( select ? 0xC1 : 0xC3 ) );
			w.Write( count );
		}

		private void WriteError( int number, string message, byte severity )
		{
			var body = new MemoryStream();
			var saved = w;
			w = new BinaryWriter( body );
			w.Write( number );
			w.Write( (byte) 1 );
			w.Write( severity );
			WriteUsVarChar( message );
			WriteBVarChar( "STANDIN" );
			WriteBVarChar( "" );
			w.Write( 1 );
			w = saved;
			w.Write( (byte) 0xAA );
			w.Write( (ushort) body.Length );
			w.Write( body.ToArray() );
		}

		private void WriteColumns( IList<string> names, IList<TdsType> types )
		{
			w.Write( (byte) 0x81 );
			w.Write( (ushort) names.Count );
			for ( int i = 0; i < names.Count; i++ )
			{
				w.Write( 0 );
				w.Write( (ushort) 0x0009 );
				types[i].Write( w );
				WriteBVarChar( names[i] );
			}
		}

		#endregion

		#region Login

		private void PreLogin()
		{
			// VERSION 11.0.3000, ENCRYPTION not supported, INSTOPT ok, MARS off.
			w.Write( new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
				11, 0, 0x0B, 0xB8, 0, 0, 2, 0, 0 } );
		}

		private bool Login( BinaryReader r )
		{
			r.BaseStream.Position = 8;
			packetSize = Math.Max( 512, Math.Min( 32767, r.ReadInt32() ) );
			Func<int, byte[]> field = at =>
			{
				r.BaseStream.Position = at;
				int offset = r.ReadUInt16(), length = r.ReadUInt16();
				r.BaseStream.Position = offset;
				return r.ReadBytes( length * 2 );
			};
			// Only the user name and password fields are read, and they are passed straight to
			// MariaDB as its credentials. Integrated Windows authentication, which SQL Server
			// accepts, is not handled.
			user = Encoding.Unicode.GetString( field( 40 ) );
			byte[] scrambled = field( 44 );
			for ( int i = 0; i < scrambled.Length; i++ )
			{
				byte b = (byte) ( scrambled[i] ^ 0xA5 );
				scrambled[i] = (byte) ( ( b << 4 ) | ( b >> 4 ) );
			}
			password = Encoding.Unicode.GetString( scrambled );
			string database = Encoding.Unicode.GetString( field( 68 ) );
			if ( database.Length > 0 )
				loginDb = database;
			var builder = new MySqlConnectionStringBuilder
			{
				Server = server.MariaDbHost,
				Port = (uint) server.MariaDbPort,
				UserID = user,
				Password = password,
				SslMode = MySqlSslMode.Disabled,
				AllowUserVariables = true,
				AllowPublicKeyRetrieval = true,
				Pooling = false,
				CharacterSet = "utf8mb4",
				ConvertZeroDateTime = true,
				DefaultCommandTimeout = 0,
			};
			if ( !IsMaster( loginDb ) )
				builder.Database = loginDb;
			try
			{
				db = new MySqlConnection( builder.ConnectionString );
				db.Open();
				// MSSQL mode reads [brackets].
				string dataDir = (string) new MySqlCommand( "SET sql_mode = CONCAT(@@sql_mode, ',MSSQL'); SELECT @@datadir", db ).ExecuteScalar();
				dataFolder = server.DataFolder.Length > 0 ? server.DataFolder : Path.GetFullPath( Path.Combine( dataDir, "..", "detached" ) );
			}
			catch ( MySqlException ex )
			{
				WriteError( 18456, ex.Message, 14 );
				WriteDone( Done, Error, 0 );
				Send();
				return false;
			}
			WriteEnvChange( 1, loginDb, "master" );
			WriteEnvChange( 7, TdsType.Collation, new byte[0] );
			WriteEnvChange( 2, "us_english", "" );
			w.Write( (byte) 0xAD );
			byte[] progName = Encoding.Unicode.GetBytes( "Microsoft SQL Server" );
			w.Write( (ushort) ( 10 + progName.Length ) );
			w.Write( new byte[] { 1, 0x74, 0, 0, 4, (byte) ( progName.Length / 2 ) } );
			w.Write( progName );
			w.Write( new byte[] { 11, 0, 0x0B, 0xB8 } );
			WriteEnvChange( 4, packetSize.ToString(), "4096" );
			WriteDone( Done, 0, 0 );
			return true;
		}

		private static bool IsMaster( string database )
		{
			return string.Equals( database, "master", StringComparison.OrdinalIgnoreCase );
		}

		#endregion

		#region Requests

		private void Batch( string sql )
		{
			Match fmt = Regex.Match( sql, @"SET FMTONLY ON select \* from (.+?) SET FMTONLY OFF", RegexOptions.IgnoreCase );
			Match bulk = Regex.Match( sql, @"^\s*insert bulk (\S+) \((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline );
			if ( fmt.Success )
				BulkMetadata( SqlRewriter.TableName( fmt.Groups[1].Value ) );
			else if ( bulk.Success )
			{
				bulkTable = SqlRewriter.TableName( bulk.Groups[1].Value );
				bulkColumns = Regex.Matches( bulk.Groups[2].Value, @"\[((?:[^\]]|\]\])+)\]" ).Cast<Match>().Select( m => m.Groups[1].Value.Replace( "]]", "]" ) ).ToArray();
				WriteDone( Done, 0, 0 );
			}
			else
				Execute( Rewrite( sql ), null, Done );
		}

		private string Rewrite( string sql )
		{
			return SqlRewriter.Rewrite( sql, db.Database, dataFolder );
		}

		/// <summary>
		/// Runs MariaDB SQL and writes its result sets and done tokens; an error becomes an ERROR token.
		/// Returns false on error.
		/// </summary>
		private bool Execute( string sql, IEnumerable<MySqlParameter> parameters, byte doneToken, Action<MySqlDataReader> consume = null )
		{
			try
			{
				var cmd = new MySqlCommand( sql, db ) { CommandTimeout = 0 };
				if ( parameters != null )
					cmd.Parameters.AddRange( parameters.ToArray() );
				bool any = false;
				using ( var reader = cmd.ExecuteReader() )
				{
					do
					{
						if ( reader.FieldCount == 0 )
							continue;
						if ( consume != null )
						{
							consume( reader );
							continue;
						}
						any = true;
						WriteResult( reader, doneToken );
					}
					while ( reader.NextResult() );
					if ( !any && consume == null )
						WriteDone( doneToken, More | Count, Math.Max( 0, reader.RecordsAffected ) );
				}
				return true;
			}
			catch ( Exception ex )
			{
				// The error number is MariaDB's own, or 50000 for any other exception. So
				// SqlException.Number does not carry the number SQL Server would give for the same
				// fault.
				WriteError( ex is MySqlException ? ( (MySqlException) ex ).Number : 50000, ex.Message, 16 );
				WriteDone( doneToken, More | Error, 0 );
				return false;
			}
		}

		private void WriteResult( MySqlDataReader reader, byte doneToken )
		{
			var schema = reader.GetSchemaTable();
			var rows = new List<object[]>();
			while ( reader.Read() )
			{
				var row = new object[reader.FieldCount];
				reader.GetValues( row );
				rows.Add( row );
			}
			var names = new List<string>();
			var types = new List<TdsType>();
			for ( int i = 0; i < reader.FieldCount; i++ )
			{
				DataRow column = schema.Rows[i];
				// Counts, literals and the catalogue's ids are int on SQL Server but BIGINT on MariaDB.
				Type type = reader.GetFieldType( i );
				bool small = ( type == typeof( long ) || type == typeof( ulong ) || type == typeof( uint ) )
					&& string.IsNullOrEmpty( column["BaseSchemaName"] as string )
					&& rows.All( row => row[i] is DBNull || Convert.ToDecimal( row[i] ) <= int.MaxValue && Convert.ToDecimal( row[i] ) >= int.MinValue );
				int scale = column["NumericScale"] is DBNull ? 0 : Convert.ToInt32( column["NumericScale"] );
				names.Add( reader.GetName( i ) );
				types.Add( TdsType.ForColumn( type, reader.GetDataTypeName( i ), small, scale ) );
			}
			WriteColumns( names, types );
			foreach ( var row in rows )
			{
				w.Write( (byte) 0xD1 );
				for ( int i = 0; i < types.Count; i++ )
					types[i].WriteValue( w, row[i] );
			}
			WriteDone( doneToken, More | Count, rows.Count, true );
		}

		private class Parameter
		{
			public string Name;
			public bool Output;
			public TdsType Type;
			public object Value;
		}

		private void Rpc( BinaryReader r )
		{
			ushort nameLength = r.ReadUInt16();
			// Of the built-in procedure ids, only 10 (sp_executesql) is recognised. Any other id
			// becomes "?" and is then tried as a MariaDB procedure of that name, where SQL Server
			// would run the built-in procedure.
			string name = nameLength == 0xFFFF ? ( r.ReadUInt16() == 10 ? "sp_executesql" : "?" ) : Encoding.Unicode.GetString( r.ReadBytes( nameLength * 2 ) );
			r.ReadUInt16();
			var ps = new List<Parameter>();
			while ( r.BaseStream.Position < r.BaseStream.Length )
			{
				var p = new Parameter { Name = ReadBVarChar( r ), Output = ( r.ReadByte() & 1 ) != 0 };
				p.Type = TdsType.Read( r );
				p.Value = p.Type.ReadValue( r );
				ps.Add( p );
			}
			name = SqlRewriter.TableName( name );
			int returnStatus = 0;
			var outputs = new Dictionary<Parameter, object>();
			bool ok;
			switch ( name.ToLowerInvariant() )
			{
				case "sp_executesql":
					ok = Execute( Rewrite( (string) ps[0].Value ), ps.Skip( 2 ).Select( p => new MySqlParameter( p.Name, p.Value ) ), DoneInProc );
					break;
				case "sp_attach_db":
				case "sp_detach_db":
					ok = AttachOrDetach( name.ToLowerInvariant() == "sp_attach_db", (string) ps[0].Value, ps.Count > 1 ? ps[1].Value as string : null );
					break;
				default:
					string call = SqlRewriter.SystemProcedure( name, ps.Select( p => p.Value ).ToArray(), db.Database );
					ok = call != null ? Execute( call, null, DoneInProc ) : CallProcedure( name, ps, outputs, ref returnStatus );
					break;
			}
			if ( ok )
			{
				w.Write( (byte) 0x79 );
				w.Write( returnStatus );
				foreach ( var pair in outputs )
				{
					w.Write( (byte) 0xAC );
					w.Write( (ushort) ps.IndexOf( pair.Key ) );
					WriteBVarChar( pair.Key.Name );
					w.Write( (byte) 1 );
					w.Write( 0 );
					w.Write( (ushort) 0x0009 );
					pair.Key.Type.Write( w );
					pair.Key.Type.WriteValue( w, pair.Value );
				}
			}
			WriteDone( DoneProc, ok ? (ushort) 0 : Error, 0 );
		}

		/// <summary>
		/// Calls a MariaDB procedure with the arguments in its declared order, matched by name
		/// (without '@', any case); OUT parameters come back, and one named RETURN_VALUE is the return status.
		/// </summary>
		private bool CallProcedure( string name, List<Parameter> ps, Dictionary<Parameter, object> outputs, ref int returnStatus )
		{
			var declared = new List<string[]>();
			var lookup = new MySqlCommand( "SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS " +
				"WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @n AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", db );
			lookup.Parameters.AddWithValue( "@n", name );
			using ( var reader = lookup.ExecuteReader() )
				while ( reader.Read() )
					declared.Add( new[] { reader.GetString( 0 ), reader.GetString( 1 ) } );
			var args = new List<string>();
			var mysqlParameters = new List<MySqlParameter>();
			var sets = new StringBuilder();
			for ( int i = 0; i < declared.Count; i++ )
			{
				Parameter given = ps.FirstOrDefault( p => string.Equals( p.Name.TrimStart( '@' ), declared[i][0], StringComparison.OrdinalIgnoreCase ) );
				var value = new MySqlParameter( "@_in" + i, given != null ? given.Value : DBNull.Value );
				mysqlParameters.Add( value );
				if ( declared[i][1] == "IN" )
					args.Add( value.ParameterName );
				else
				{
					sets.Append( "SET @_out" + i + " = @_in" + i + "; " );
					args.Add( "@_out" + i );
				}
			}
			if ( !Execute( sets + "CALL " + SqlRewriter.Quote( name ) + "(" + string.Join( ", ", args ) + ")", mysqlParameters, DoneInProc ) )
				return false;
			var outs = Enumerable.Range( 0, declared.Count ).Where( i => declared[i][1] != "IN" ).ToList();
			if ( outs.Count == 0 )
				return true;
			var values = new object[outs.Count];
			Execute( "SELECT " + string.Join( ", ", outs.Select( i => "@_out" + i ) ), null, DoneInProc, reader =>
			{
				reader.Read();
				reader.GetValues( values );
			} );
			for ( int k = 0; k < outs.Count; k++ )
			{
				string declaredName = declared[outs[k]][0];
				// The return status comes only from an OUT parameter named RETURN_VALUE that is
				// declared last. In every other case it stays 0, unlike SQL Server, which returns
				// the value of the procedure's RETURN.
				if ( string.Equals( declaredName, "RETURN_VALUE", StringComparison.OrdinalIgnoreCase ) && k == outs.Count - 1 )
					returnStatus = values[k] is DBNull ? 0 : Convert.ToInt32( values[k] );
				else
				{
					Parameter given = ps.FirstOrDefault( p => p.Output && string.Equals( p.Name.TrimStart( '@' ), declaredName, StringComparison.OrdinalIgnoreCase ) );
					if ( given != null )
						outputs[given] = values[k];
				}
			}
			return true;
		}

		/// <summary>
		/// sp_detach_db writes the database to a dump file in the data folder and drops it;
		/// sp_attach_db creates it again from that file.
		/// </summary>
		private bool AttachOrDetach( bool attach, string name, string file )
		{
			Directory.CreateDirectory( dataFolder );
			// Detaching here writes a mariadb-dump text file named after the database in lower
			// case with an .mdf ending, then drops the database. Attaching feeds such a file
			// through the mariadb client into a newly created database. SQL Server instead
			// detaches and reopens its real data files.
			if ( !attach )
				file = Path.Combine( dataFolder, name.ToLowerInvariant() + ".mdf" );
			string quoted = SqlRewriter.Quote( name );
			if ( attach && !File.Exists( file ) )
			{
				WriteError( 5120, "Unable to open the physical file \"" + file + "\".", 16 );
				return false;
			}
			if ( attach && !NonQuery( "CREATE DATABASE " + quoted, null ) )
				return false;
			var start = new System.Diagnostics.ProcessStartInfo( attach ? "mariadb" : "mariadb-dump",
				string.Format( "--host={0} --port={1} --user={2} {3} {4}", server.MariaDbHost, server.MariaDbPort, user, attach ? "" : "--routines", name ) )
			{
				UseShellExecute = false,
				RedirectStandardInput = attach,
				RedirectStandardOutput = !attach,
				RedirectStandardError = true,
			};
			start.EnvironmentVariables["MYSQL_PWD"] = password;
			try
			{
				using ( var process = System.Diagnostics.Process.Start( start ) )
				{
					var error = process.StandardError.ReadToEndAsync();
					if ( attach )
					{
						using ( var input = File.OpenText( file ) )
							process.StandardInput.Write( input.ReadToEnd() );
						process.StandardInput.Close();
					}
					else
						using ( var output = File.CreateText( file ) )
							output.Write( process.StandardOutput.ReadToEnd() );
					process.WaitForExit();
					if ( process.ExitCode != 0 )
						throw new InvalidOperationException( error.Result.Trim() );
				}
			}
			catch ( Exception ex ) when ( ex is IOException || ex is InvalidOperationException || ex is System.ComponentModel.Win32Exception )
			{
				WriteError( 5120, ex.Message, 16 );
				if ( attach )
					new MySqlCommand( "DROP DATABASE IF EXISTS " + quoted, db ).ExecuteNonQuery();
				return false;
			}
			return attach || NonQuery( "DROP DATABASE " + quoted, null );
		}

		private void TransactionRequest( BinaryReader r )
		{
			ushort request = r.ReadUInt16();
			long old = transaction;
			bool ok = true;
			// Only begin (5), commit (7) and rollback (8) do anything here, and begin ignores the
			// requested isolation level. Any other transaction-manager request, such as a save
			// point, gets a plain success DONE and changes nothing.
			if ( request == 5 && ( ok = NonQuery( "START TRANSACTION", null ) ) )
			{
				// The descriptor is the current clock ticks, not one issued by SQL Server. It is
				// non-zero and is sent back as the old value when the transaction commits or rolls
				// back.
				transaction = DateTime.UtcNow.Ticks;
				WriteEnvChange( 8, BitConverter.GetBytes( transaction ), new byte[0] );
			}
			else if ( ( request == 7 || request == 8 ) && ( ok = NonQuery( request == 7 ? "COMMIT" : "ROLLBACK", null ) ) )
			{
				transaction = 0;
				WriteEnvChange( (byte) ( request == 7 ? 9 : 10 ), new byte[0], BitConverter.GetBytes( old ) );
			}
			WriteDone( Done, ok ? (ushort) 0 : Error, 0 );
		}

		/// <summary>Runs a statement without results; an error is written as an ERROR token.</summary>
		private bool NonQuery( string sql, IEnumerable<MySqlParameter> parameters )
		{
			try
			{
				var cmd = new MySqlCommand( sql, db ) { CommandTimeout = 0 };
				if ( parameters != null )
					cmd.Parameters.AddRange( parameters.ToArray() );
				cmd.ExecuteNonQuery();
				return true;
			}
			catch ( MySqlException ex )
			{
				WriteError( ex.Number, ex.Message, 16 );
				return false;
			}
		}

		private void Rollback()
		{
			new MySqlCommand( "ROLLBACK", db ).ExecuteNonQuery();
			transaction = 0;
		}

		#endregion

		#region Bulk copy

		/// <summary>
		/// Answers SqlBulkCopy's first query: @@trancount, the table's columns, and their collations.
		/// </summary>
		private void BulkMetadata( string table )
		{
			var intType = new TdsType( TdsType.IntN, 4 );
			WriteColumns( new[] { "" }, new[] { intType } );
			w.Write( (byte) 0xD1 );
			intType.WriteValue( w, transaction != 0 ? 1 : 0 );
			WriteDone( Done, More | Count, 1 );
			var names = new List<string>();
			if ( !Execute( "SELECT * FROM " + SqlRewriter.Quote( table ) + " LIMIT 0", null, Done, reader =>
			{
				WriteResult( reader, Done );
				for ( int i = 0; i < reader.FieldCount; i++ )
					names.Add( reader.GetName( i ) );
			} ) )
				return;
			var text = new TdsType( TdsType.NVarChar, 256 );
			var types = new[] { intType, text, new TdsType( TdsType.VarBinary, 8 ), text };
			WriteColumns( new[] { "colid", "name", "tds_collation", "collation" }, types );
			for ( int i = 0; i < names.Count; i++ )
			{
				w.Write( (byte) 0xD1 );
				intType.WriteValue( w, i + 1 );
				text.WriteValue( w, names[i] );
				// Both collation columns are always null here, where SQL Server gives each
				// character column's collation.
				types[2].WriteValue( w, null );
				text.WriteValue( w, null );
			}
			WriteDone( Done, Count, names.Count );
		}

		/// <summary>
		/// Reads the rows of a bulk load (after "insert bulk") and inserts them into the table.
		/// </summary>
		private void BulkLoad( BinaryReader r )
		{
			r.ReadByte();
			int count = r.ReadUInt16();
			var types = new TdsType[count];
			var names = new string[count];
			for ( int i = 0; i < count; i++ )
			{
				r.ReadBytes( 6 );
				types[i] = TdsType.Read( r );
				names[i] = ReadBVarChar( r );
			}
			var rows = new List<object[]>();
			while ( r.ReadByte() == 0xD1 )
				rows.Add( types.Select( t => t.ReadValue( r ) ).ToArray() );
			string[] columns = bulkColumns ?? names;
			string insert = "INSERT INTO " + SqlRewriter.Quote( bulkTable ) + " (" + string.Join( ", ", columns.Select( c => "`" + c.Replace( "`", "``" ) + "`" ) ) + ") VALUES ";
			bulkTable = null;
			bulkColumns = null;
			for ( int start = 0; start < rows.Count; start += 500 )
			{
				var ps = new List<MySqlParameter>();
				var values = rows.Skip( start ).Take( 500 ).Select( ( row, n ) => "(" + string.Join( ", ", row.Select( ( v, c ) =>
				{
					ps.Add( new MySqlParameter( "@b" + n + "_" + c, v ) );
					return "@b" + n + "_" + c;
				} ) ) + ")" );
				if ( !NonQuery( insert + string.Join( ", ", values ), ps ) )
				{
					WriteDone( Done, Error, 0 );
					return;
				}
			}
			WriteDone( Done, Count, rows.Count );
		}

		#endregion
	}
}
