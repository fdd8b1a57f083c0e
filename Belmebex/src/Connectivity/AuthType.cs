/*
 * Authentication kind for a connection: unknown, SQL, or NT.
 */
namespace Belmebex.Connectivity
{
    public enum AuthType
    {
        Unknown,
        SQL,
        NT
    }
}
