/*
 * Picks the row-by-row writer for any data provider other than NullProvider, and the bulk writer
 * only when the provider type is NullProvider.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class ApiLogWriterFactory
{
    public static IWritesApiClientLogs Create(IServerComponentHost host)
    {
        return host.DbInfo.DataProvider != DataProviderType.NullProvider
            ? new ApiClientLogWriter(host)
            : new ApiClientWriterBulk(host);
    }
}
