/*
 * Picks the bulk writer when the host's provider is InMemory, and the row-by-row
 * PublishingLogWriter for any other provider.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server
{
    public class PublishingLogWriterFactory
    {
        public static IWritesPublishingLogs Create()
        {
            return JaldaLinContext.Host.DbInfo.DataProvider != DataProviderType.InMemory
                ? new PublishingLogWriter()
                : new PublishingWriterBulk();

        }
    }
}
