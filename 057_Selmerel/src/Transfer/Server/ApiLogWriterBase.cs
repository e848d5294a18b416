/*
 * Gives both writers the host, the shared log queue and database access. DbInfo and Provider are
 * looked up from the host on every access rather than cached.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class ApiLogWriterBase
{
    protected IApiClientLogsQueue _Factory;

    protected ApiLogWriterBase(IServerComponentHost host)
    {
        Host = host;
        _Factory = ApiClientLogsFactory.CreateQueue(host);
    }

    protected DatabaseInfo DbInfo => Host.DbInfo;
    protected IDbProvider Provider => DbInfo.GetProvider();
    protected IServerComponentHost Host { get; }
}
