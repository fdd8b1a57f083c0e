/*
 * Holds process-wide settings as static read-write properties shared by all callers, with no
 * persistence or validation here.
 */
namespace Belmebex.Especs
{
	public static class EspecsApplicationSettings
    {
        public static string AuthorName { get; set; }

        public static bool GenerateKeynotesForImportedSections { get; set; }

        public static bool IsProfessional { get; set; }

        public static bool SyncKeynotesOnRefresh { get; set; }
	}
}
