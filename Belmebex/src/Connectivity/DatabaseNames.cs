namespace Belmebex.Connectivity
{
	/// <summary>
	/// Names of the databases the application connects to.
	/// </summary>
	public static class DatabaseNames
	{
		/// <summary>
		/// Used as database names in connections; changing them changes which database is used.
		/// </summary>
		public const string EspecsData = "ESPECS";
		public const string EspecsSystem = "ESPECS_SYSTEM";
		public const string Master = "master";
	}
}
