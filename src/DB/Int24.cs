/*
 * The .NET types that MySQLDatabase.SQL_to_NET_types gives MEDIUMINT and MEDIUMINT UNSIGNED, the
 * 24-bit integers of MySQL and MariaDB. They only name those SQL types.
 */
namespace RENVEVIK.DB
{
    /// <summary>
    /// Stands for a signed 24-bit integer column (MEDIUMINT).
    /// </summary>
    public struct Int24
    {
    }

    /// <summary>
    /// Stands for an unsigned 24-bit integer column (MEDIUMINT UNSIGNED).
    /// </summary>
    public struct UInt24
    {
    }
}
