/*
 * Kind of database connection: unknown, ODBC, or SQL.
 */
namespace Belmebex.Connectivity
{
    public enum ConnectionType
    {
        Unknown,
        ODBC,
        SQL
    }
}
