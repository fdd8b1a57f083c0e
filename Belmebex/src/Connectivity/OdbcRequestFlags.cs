namespace Belmebex.Connectivity
{
	/// <summary>
	/// Defines the different requests a programmer can make through the various
	/// ODBC Admin wrapping functions.
	/// </summary>
	internal enum OdbcRequestFlags
	{
		/// <summary>
		/// Values are passed to the ODBC admin functions, so they must stay as numbered.
		/// </summary>
		ODBC_ADD_DSN = 1,
		ODBC_CONFIG_DSN = 2,
		ODBC_REMOVE_DSN = 3,
		ODBC_ADD_SYS_DSN = 4,
		ODBC_CONFIG_SYS_DSN = 5,
		ODBC_REMOVE_SYS_DSN = 6,
		ODBC_REMOVE_DEFAULT_DSN = 7
	}
}
