/*
 * Integer id constants for the MasterSpec outline, short-form and full-length base documents, with
 * two variants of each.
 */
namespace Belmebex.Especs
{
	public static class BaseDocumentIds
	{
		public const int MasterSpecFullLength04 = 7;
		public const int MasterSpecFullLength95 = 4;
		public const int MasterSpecOutline04 = 6;
		public const int MasterSpecOutline95 = 1;
		public const int MasterSpecShortForm04 = 8;
		public const int MasterSpecShortForm95 = 3;
	}
}
