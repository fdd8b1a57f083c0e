// Stand-in for SQL Server for this project's tests and example: rewrites the T-SQL that the library
// sends into MariaDB's dialect, and maps the catalogue and system procedures
// onto MariaDB's own. Only what MariaDB can't read is touched; the session runs with sql_mode MSSQL,
// which already reads [brackets].
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	/// <summary>
	/// T-SQL to MariaDB rewriting.
	/// </summary>
	internal static class SqlRewriter
	{
		private const RegexOptions Ic = RegexOptions.IgnoreCase | RegexOptions.Singleline;

		private const string Grantee = "SUBSTRING_INDEX(SUBSTRING(GRANTEE, 2), '''@''', 1)";

		// A database user is an account with privileges on the database; roles are the privilege sets below.
		private const string Roles = "CASE PRIVILEGE_TYPE WHEN 'CREATE ROUTINE' THEN 'db_owner' WHEN 'SELECT' THEN 'db_datareader' WHEN 'INSERT' THEN 'db_datawriter' ELSE 'db_ddladmin' END";

		private static readonly string[][] RolePrivileges =
		{
			new[] { "db_owner", "ALL PRIVILEGES" },
			new[] { "db_datareader", "SELECT" },
			new[] { "db_datawriter", "INSERT, UPDATE, DELETE" },
			new[] { "db_ddladmin", "CREATE, ALTER, DROP, INDEX" },
		};

		/// <summary>
		/// Rewrites one command text; currentDb is the session's database, dataFolder where detached databases lie.
		/// </summary>
		public static string Rewrite( string sql, string currentDb, string dataFolder )
		{
			// MariaDB reads "--" as a comment only when a space follows.
			string s = Regex.Replace( sql, @"--(?=[^\s-])", "-- " );

			// DECLARE @t TABLE(id int); INSERT ... OUTPUT INSERTED.id INTO @t VALUES (...) SELECT id FROM @t
			s = Regex.Replace( s, @"^\s*DECLARE\s+@\w+\s+TABLE\s*\([^)]*\)\s*;?", "", Ic );
			s = Regex.Replace( s, @";?\s*SELECT\s+\w+\s+FROM\s+@\w+\s*;?\s*$", "", Ic );
			Match m = Regex.Match( s, @"\s+OUTPUT\s+\[?inserted\]?\.\[?(\w+)\]?(\s+INTO\s+@\w+)?", Ic );
			if ( m.Success )
				s = s.Remove( m.Index, m.Length ).TrimEnd().TrimEnd( ';' ) + " RETURNING " + m.Groups[1].Value;

			m = Regex.Match( s, @"\bTOP\s*(\(\s*\d+\s*\)|\d+)", Ic );
			if ( m.Success )
				s = s.Remove( m.Index, m.Length ).TrimEnd().TrimEnd( ';' ) + " LIMIT " + m.Groups[1].Value.Trim( '(', ')', ' ' );

			s = Regex.Replace( s, @"\bCONVERT\s*\(\s*bigint\s*,\s*([^()]+?)\s*\)", "CAST($1 AS SIGNED)", Ic );
			s = Regex.Replace( s, @"\bDATEADD\s*\(\s*(\w+)\s*,\s*([^,]+?)\s*,\s*('[^']*')\s*\)", "TIMESTAMPADD($1, $2, CAST($3 AS DATETIME))", Ic );
			s = Regex.Replace( s, @"\bDATEDIFF\s*\(", "TIMESTAMPDIFF(", Ic );
			s = Regex.Replace( s, @"\bGETUTCDATE\s*\(\s*\)", "UTC_TIMESTAMP()", Ic );
			s = Regex.Replace( s, @"\bLEN\s*\(", "CHAR_LENGTH(", Ic );
			s = Regex.Replace( s, @"\bDATALENGTH\s*\(", "LENGTH(", Ic );
			s = Regex.Replace( s, @"\bCHARINDEX\s*\(", "LOCATE(", Ic );
			// OFFSET is reserved in MariaDB, not in T-SQL: the column ParagraphFormat.Offset (StyleSheetDalc).
			s = Regex.Replace( s, @"(?<![@\w`\[.])Offset\b(?![`\]])", "`Offset`", Ic );
			// String concatenation with + (ProjectDalc: x + '::Parameter::%').
			s = Regex.Replace( s, @"([\w.]+)\s*\+\s*('[^']*')", "CONCAT($1, $2)" );

			s = Regex.Replace( s, @"\bSERVERPROPERTY\s*\(\s*'PRODUCTVERSION'\s*\)", "SUBSTRING_INDEX(VERSION(), '-', 1)", Ic );
			s = Regex.Replace( s, @"\bSERVERPROPERTY\s*\(\s*'Edition'\s*\)", "@@version_comment", Ic );
			s = Regex.Replace( s, @"@@ServerName\b", "@@hostname", Ic );

			// The catalogue, as derived tables over information_schema and the account tables.
			s = Regex.Replace( s, @"\b(FROM|JOIN)\s+(?:master\.dbo\.|dbo\.)?(sysdatabases|sysprocesses|sysobjects|sysusers|sysmembers|syslogins)\b(\s+(?!WHERE\b|INNER\b|ON\b|JOIN\b|LEFT\b|ORDER\b|GROUP\b)\w+)?", x =>
				x.Groups[1].Value + " (" + Catalogue( x.Groups[2].Value.ToLowerInvariant(), dataFolder ) + ") " + ( x.Groups[3].Success ? x.Groups[3].Value.Trim() : x.Groups[2].Value ), Ic );

			s = Regex.Replace( s, @"(\[dbo\]|\bdbo)\.", "", Ic );

			if ( Regex.IsMatch( s, @"^\s*ALTER\s+DATABASE\s+.*\bSET\s+AUTO_CLOSE\s+OFF\s*$", Ic ) )
				return "DO 0";
			m = Regex.Match( s, @"^\s*CREATE\s+USER\s+\[((?:[^\]]|\]\])*)\]\s+FOR\s+LOGIN\s+\[", Ic );
			if ( m.Success )
			{
				string account = Account( m.Groups[1].Value.Replace( "]]", "]" ) );
				return "CREATE USER IF NOT EXISTS " + account + "; GRANT SHOW VIEW ON " + Quote( currentDb ) + ".* TO " + account;
			}
			m = Regex.Match( s, @"^\s*IF\s+(NOT\s+EXISTS\s*\(.*?\))\s*(INSERT\b.*)$", Ic );
			if ( m.Success )
				s = "IF " + m.Groups[1].Value + " THEN " + m.Groups[2].Value + "; END IF";

			if ( Regex.IsMatch( s, @"^\s*CREATE\s+TABLE\b", Ic ) )
			{
				s = Regex.Replace( s, @"\[(int|varchar|nvarchar|varbinary)\]", "$1", Ic );
				s = Regex.Replace( s, @"\bn?varchar\s*\(\s*max\s*\)", "LONGTEXT", Ic );
				s = Regex.Replace( s, @"\bvarbinary\s*\(\s*max\s*\)", "LONGBLOB", Ic );
				s = Regex.Replace( s, @"\bIDENTITY\s*\(\s*1\s*,\s*1\s*\)", "AUTO_INCREMENT UNIQUE", Ic );
				s = Regex.Replace( s, @"\s+ON\s+\[PRIMARY\](\s+TEXTIMAGE_ON\s+\[PRIMARY\])?", "", Ic );
				s = Regex.Replace( s, @",\s*\)\s*$", ")" );
			}
			return JoinUpdate( s );
		}

		/// <summary>
		/// The MariaDB statement for a system procedure other than sp_attach_db/sp_detach_db, or null.
		/// </summary>
		public static string SystemProcedure( string name, object[] args, string currentDb )
		{
			if ( !string.Equals( name, "sp_addrolemember", System.StringComparison.OrdinalIgnoreCase ) )
				return null;
			string[] role = RolePrivileges.FirstOrDefault( r => string.Equals( r[0], (string) args[0], System.StringComparison.OrdinalIgnoreCase ) );
			// The other fixed roles have no MariaDB privileges that match them.
			if ( role == null )
				return "DO 0";
			return "GRANT " + role[1] + " ON " + Quote( currentDb ) + ".* TO " + Account( (string) args[1] );
		}

		/// <summary>A T-SQL object name ([dbo].[X], dbo.X, X) without schema and brackets.</summary>
		public static string TableName( string name )
		{
			return Regex.Replace( name.Trim(), @"^(\[dbo\]|dbo)\.", "", RegexOptions.IgnoreCase ).Replace( "[", "" ).Replace( "]", "" );
		}

		private static string Catalogue( string table, string dataFolder )
		{
			switch ( table )
			{
				case "sysdatabases":
					return "SELECT SCHEMA_NAME AS name, (CRC32(LOWER(SCHEMA_NAME)) & 0x7FFFFFFF) AS dbid, CONCAT('" + dataFolder.Replace( "'", "''" ) + "/', LOWER(SCHEMA_NAME), '.mdf') AS filename FROM information_schema.SCHEMATA" +
						" UNION ALL SELECT 'master', 1, '" + dataFolder.Replace( "'", "''" ) + "/master.mdf'";
				case "sysprocesses":
					return "SELECT USER AS loginame, SUBSTRING_INDEX(HOST, ':', 1) AS hostname, '' AS program_name, (CRC32(LOWER(DB)) & 0x7FFFFFFF) AS dbid FROM information_schema.PROCESSLIST";
				case "sysobjects":
					return "SELECT TABLE_NAME AS name, CASE TABLE_TYPE WHEN 'BASE TABLE' THEN 'U' ELSE 'V' END AS xtype FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE()";
				case "sysusers":
					return "SELECT DISTINCT " + Grantee + " AS name, CRC32(" + Grantee + ") & 0x7FFFFFFF AS uid, " + Grantee + " AS sid, 1 AS hasdbaccess FROM information_schema.SCHEMA_PRIVILEGES WHERE TABLE_SCHEMA = DATABASE()" +
						string.Concat( RolePrivileges.Select( r => " UNION ALL SELECT '" + r[0] + "', CRC32('" + r[0] + "') & 0x7FFFFFFF, NULL, 0" ) );
				case "sysmembers":
					return "SELECT CRC32(" + Grantee + ") & 0x7FFFFFFF AS memberuid, CRC32(" + Roles + ") & 0x7FFFFFFF AS groupuid FROM information_schema.SCHEMA_PRIVILEGES p WHERE TABLE_SCHEMA = DATABASE() AND PRIVILEGE_TYPE IN ('CREATE ROUTINE', 'SELECT', 'INSERT', 'CREATE')" +
						// db_owner (all privileges) stands alone.
						" AND (PRIVILEGE_TYPE = 'CREATE ROUTINE' OR NOT EXISTS (SELECT 1 FROM information_schema.SCHEMA_PRIVILEGES o WHERE o.GRANTEE = p.GRANTEE AND o.TABLE_SCHEMA = p.TABLE_SCHEMA AND o.PRIVILEGE_TYPE = 'CREATE ROUTINE'))";
				default:
					return "SELECT DISTINCT User AS name, User AS sid FROM mysql.user";
			}
		}

		/// <summary>UPDATE t SET ... FROM (derived) alias WHERE ... becomes UPDATE t, (derived) alias SET ... WHERE ...</summary>
		private static string JoinUpdate( string s )
		{
			Match m = Regex.Match( s, @"^\s*UPDATE\s+(\S+)\s+(--[^\n]*\n\s*)*SET\b", Ic );
			if ( !m.Success )
				return s;
			int from = TopLevel( s, "FROM", m.Index + m.Length );
			if ( from < 0 )
				return s;
			int where = TopLevel( s, "WHERE", from );
			string source = where < 0 ? s.Substring( from + 4 ) : s.Substring( from + 4, where - from - 4 );
			string set = s.Substring( m.Index + m.Length, from - m.Index - m.Length );
			return "UPDATE " + m.Groups[1].Value + ", " + source.Trim() + " SET" + set + ( where < 0 ? "" : " " + s.Substring( where ) );
		}

		private static int TopLevel( string s, string word, int start )
		{
			int depth = 0;
			bool quoted = false;
			for ( int i = start; i < s.Length; i++ )
			{
				char c = s[i];
				if ( !quoted && c == '-' && i + 1 < s.Length && s[i + 1] == '-' )
					while ( i < s.Length && s[i] != '\n' ) i++;
				else if ( c == '\'' ) quoted = !quoted;
				else if ( quoted ) continue;
				else if ( c == '(' ) depth++;
				else if ( c == ')' ) depth--;
				else if ( depth == 0 && i + word.Length <= s.Length && string.Compare( s, i, word, 0, word.Length, true ) == 0
					&& ( i == 0 || !char.IsLetterOrDigit( s[i - 1] ) ) && ( i + word.Length == s.Length || !char.IsLetterOrDigit( s[i + word.Length] ) ) )
					return i;
			}
			return -1;
		}

		public static string Quote( string name )
		{
			return "`" + ( name ?? "" ).Replace( "`", "``" ) + "`";
		}

		private static string Account( string user )
		{
			return "'" + user.Replace( "'", "''" ) + "'@'%'";
		}
	}
}
