/*
 * Database lookup settings: whether to keep connections open, how many to keep open, and the
 * command pool size.
 */
namespace Selmerel.Transfer
{
    public interface IDbLookup
    {
        bool KeepDatabaseConnectionsOpen { get; set; }

        int NumberOfConnectionsToKeepOpen { get; set; }

        int CommandPoolSize { get; set; }
    }
}
