/*
 * Returns PublishingLogWriter whenever a data provider other than NullProvider is configured, and
 * PublishingWriterBulk otherwise.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class PublishingLogWriterFactory
    {
        public static IWritesPublishingLogs Create(IServerComponentHost host)
        {
            if (host.DbInfo.DataProvider != DataProviderType.NullProvider)
                return new PublishingLogWriter(host);
            return new PublishingWriterBulk(host);
        }
    }
}
