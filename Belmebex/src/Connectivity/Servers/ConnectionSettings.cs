namespace Belmebex.Connectivity.Servers
{
	/// <summary>
	/// How the library reaches the spec server. The host application fills these in before the
	/// first database call (see <see cref="ActiveServer.ConnectionSettings"/>).
	/// </summary>
	public class ConnectionSettings
	{
		/// <summary>
		/// Starts with an Unknown connection type, Windows authentication and the spec server's DSN name.
		/// </summary>
		public ConnectionSettings()
		{
			ConnectionType = ConnectionType.Unknown;
			AuthType = AuthType.NT;
			ServerAddress = string.Empty;
			Login = string.Empty;
			Password = string.Empty;
			DsnName = Dsn.EspecsDsnName;
		}

		/// <summary>
		/// SQL opens SqlClient connections, ODBC opens connections through the DSN named by
		/// <see cref="DsnName"/>. While Unknown, no connection can be opened.
		/// </summary>
		public ConnectionType ConnectionType { get; set; }

		/// <summary>
		/// SQL signs in with <see cref="Login"/> and <see cref="Password"/>; NT (and Unknown) use the
		/// Windows account of the process.
		/// </summary>
		public AuthType AuthType { get; set; }

		/// <summary>
		/// Name or IP address of the server, with an instance name or a port after a comma where
		/// needed, e.g. "SPECSERVER\ESPECS" or "127.0.0.1,14330".
		/// </summary>
		public string ServerAddress { get; set; }

		/// <summary>
		/// SQL Server login, used with AuthType.SQL.
		/// </summary>
		public string Login { get; set; }

		/// <summary>
		/// Password of <see cref="Login"/>, used with AuthType.SQL.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Name of the ODBC data source, used with ConnectionType.ODBC; "ESPECS40" by default.
		/// </summary>
		public string DsnName { get; set; }
	}
}
