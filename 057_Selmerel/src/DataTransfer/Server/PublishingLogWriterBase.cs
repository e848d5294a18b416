/*
 * Shares state between the log writers: the single queue from PublishingLogsFactory, plus the
 * host, database info and provider, read from JaldaLinContext.Host on every access.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server
{
    public class PublishingLogWriterBase 
    {
        protected IPublishingLogsQueue _Factory;

        protected PublishingLogWriterBase()
        {
            _Factory = PublishingLogsFactory.CreateQueue();
        }

        protected DatabaseInfo DbInfo => Host.DbInfo;
        protected IDbProvider Provider => DbInfo.GetProvider();
        protected IServerComponentHost Host => JaldaLinContext.Host;
    }
}
