using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Belmebex.Connectivity
{
	/// <summary>
	/// Helpers that build commands with named parameters and, for ODBC, rewrite them to positional
	/// "?" placeholders.
	/// </summary>
	public static class Connection
	{
		// Name of the output parameter that holds the return value of a stored procedure,
		// for use with OLE DB and ODBC.
		private const string ReturnValueParameterName = "@RETURN_VALUE";

		// Pattern that matches parameter placeholders in ADO.NET command text.
		private const string NamedParameterPattern = @"(?<!@)@\w+";

		public static IDbDataParameter AddOutputParameter( IDbCommand cmd, string paramName, int? size = null )
		{
			var param = cmd.CreateParameter();
			param.ParameterName = paramName;
			param.Direction = ParameterDirection.Output;

			if ( size != null )
				param.Size = (int) size;

			cmd.Parameters.Add( param );

			return param;
		}

		/// <summary>
		/// Adds an unnamed parameter for a positional placeholder; the call order must match the
		/// placeholder order.
		/// </summary>
		public static void AddParameter( IDbCommand cmd, object value )
		{
			var param = cmd.CreateParameter();
			param.Value = value;

			cmd.Parameters.Add( param );
		}

		public static void AddParameter( IDbCommand cmd, string paramName, object value )
		{
			var param = cmd.CreateParameter();
			param.ParameterName = paramName;

			if ( value is DateTime )
			{
				var date = (DateTime) value;
				// Drops the sub-second part, e.g. 12:30:45.678 becomes 12:30:45; Kind becomes
				// Unspecified.
				param.Value = new DateTime( date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second ); // drops the milliseconds
			}
			else
				param.Value = value;

			cmd.Parameters.Add( param );
		}

		public static IDbDataParameter AddReturnValueParameter( IDbCommand cmd, DbType type = DbType.Int32 )
		{
			var param = cmd.CreateParameter();
			param.ParameterName = ReturnValueParameterName;
			param.DbType = type;
			param.Direction = ParameterDirection.ReturnValue;

			cmd.Parameters.Add( param );

			return param;
		}

		public static void FormatParameters( IDbCommand cmd )
		{
			FormatParameters( cmd, Servers.ActiveServer.ConnectionSettings.ConnectionType );
		}

		public static void FormatParameters( IDbCommand cmd, ConnectionType connectionType )
		{
			// Non-ODBC connections keep their named parameters and command text unchanged.
			if ( connectionType != ConnectionType.ODBC )
				return;

			// if the command is a direct query, reorder its parameters to match the command text
			if ( cmd.CommandType == CommandType.Text )
				ConvertParametersToUnnamed( cmd );

			// convert the command text to use question marks for parameters
			if ( cmd.CommandType == CommandType.Text )
				cmd.CommandText = Regex.Replace( cmd.CommandText, NamedParameterPattern, "?" );
			// convert the stored procedure text to an ODBC command, as in
			// {? = CALL MyProc (?, ?, ?)}
			else if ( cmd.CommandType == CommandType.StoredProcedure )
			{
				string procedureName = cmd.CommandText;
				// The return value becomes the leading "? =" and is not counted, e.g. three inputs
				// plus a return value give "{? = CALL MyProc (?, ?, ?)}".
				int parameterCount = cmd.Parameters.Cast<IDbDataParameter>().Where( p => p.Direction != ParameterDirection.ReturnValue ).Count();
				bool hasReturnValueParameter = cmd.Parameters.Cast<IDbDataParameter>().Any( p => p.Direction == ParameterDirection.ReturnValue );

				cmd.CommandText = GetStoredProcedureCommandText( procedureName, parameterCount, hasReturnValueParameter );
			}
		}

		public static void RollBackTransaction( IDbTransaction transaction )
		{
			// execute rollback in a try/catch block as an error might have
			// occurred before the transaction could even be started.
			if ( transaction != null )
			{
				try
				{
					transaction.Rollback();
				}
				catch
				{ }
			}
		}

		// Converts the named parameters in the command text to question mark parameters,
		// reordering the parameters in the command collection as needed.
		private static void ConvertParametersToUnnamed( IDbCommand cmd )
		{
			// The lookbehind skips names like @@IDENTITY. Any other "@word" in the text, including
			// inside literals, counts as a placeholder.
			Match match = Regex.Match( cmd.CommandText, NamedParameterPattern );
			if ( !match.Success )
				return;

			var orderedValues = new List<object>();

			while ( match.Success )
			{
				string paramName = match.Value;
				if ( !cmd.Parameters.Contains( paramName ) )
				{
					var exMessage = string.Format( "Could not convert command text to unnamed parameters; the named parameter {0} in the command text was not found in the command's parameters. Command text: {1}", paramName, cmd.CommandText );
					throw new InvalidOperationException( exMessage );
				}

				// A name used twice in the text adds its value twice, since each "?" needs its own
				// value, e.g. "@a, @b, @a" yields a, b, a.
				orderedValues.Add( ((IDbDataParameter) cmd.Parameters[paramName]).Value );

				match = match.NextMatch();
			}

			// The rebuilt parameters are plain inputs holding only their values. Direction, type
			// and size are lost, and parameters not named in the text are dropped.
			cmd.Parameters.Clear();

			foreach ( var value in orderedValues )
				AddParameter( cmd, value );
		}

		// Returns appropriately-formatted command text for a stored procedure.
		private static string GetStoredProcedureCommandText( string procedureName, int parameterCount, bool hasReturnValueParameter )
		{
			StringBuilder sb = new StringBuilder();
			sb.Append( "{" );

			if ( hasReturnValueParameter )
				sb.Append( "? = " );

			sb.Append( "CALL " );
			sb.Append( procedureName );

			// With no parameters there are no parentheses: "{CALL MyProc}".
			if ( parameterCount > 0 )
			{
				sb.Append( " (" );

				for ( int i = 0; i < parameterCount; i++ )
				{
					if ( i > 0 )
						sb.Append( ", " );

					sb.Append( "?" );
				}

				sb.Append( ")" );
			}

			sb.Append( "}" );

			return sb.ToString();
		}
	}
}
