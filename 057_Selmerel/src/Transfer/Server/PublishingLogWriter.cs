/*
 * Drains the shared in-memory publishing log queue and inserts each item into the Request table
 * through the host's database provider. The insert statement and its typed parameters are built
 * once, in the constructor, from the item's declared properties. Each write sets values on that
 * one command and runs it on a fresh JobLogs connection. The base class holds the host and the
 * queue from PublishingLogsFactory.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class PublishingLogWriter : PublishingLogWriterBase, IWritesPublishingLogs
    {
        private IDbCommand _Command;

        public PublishingLogWriter(IServerComponentHost host) : base(host)
        {
            InitailizeCommand();
        }

        /// <summary>
        /// All items leave the queue before any insert runs. If an insert throws, the error is
        /// raised to the host and rethrown, and the remaining dequeued items are neither written
        /// nor put back.
        /// </summary>
        public void Write()
        {
            try
            {
                var itemList = _Factory.DequeueAllLogs();
                itemList.ForEach(WriteItem);
            }
            catch (System.Exception ex)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(ex));
                throw;
            }
        }

        private void WriteItem(PublishingLogItem item)
        {
            var command = _Command;
            if (command == null)
                return;

            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.JobLogs))
            {
                SetParameters(command, item);
                command.Connection = connection;

                Provider.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// Parameter names equal property names, matching the registration in InitailizeCommand, so
        /// both must use the same GetPropertiesInfo list.
        /// </summary>
        private void SetParameters(IDbCommand command, PublishingLogItem item)
        {
            var propertyInfoList = PublishingLogItemList.GetPropertiesInfo();
            propertyInfoList.ForEach(x => Provider.SetParameterValue(command, x.Name, x.GetValue(item)));
        }

        private void InitailizeCommand()
        {
            var insert = new SqlInsert("Request");
            var propertyInfoList = PublishingLogItemList.GetPropertiesInfo();
            propertyInfoList.ForEach(x => insert.AddSetWithParam(x.Name));

            string sql = DbInfo.CreateSqlCodeGenerator(insert).GenerateSql();

            _Command = Provider.CreateCommand(sql);
            propertyInfoList.ForEach(x => Provider.AddParameterType(_Command, x.Name, x.PropertyType.GetCoreDbType()));
        }
    }

    public class PublishingLogWriterBase
    {
        protected IPublishingLogsQueue _Factory;

        protected PublishingLogWriterBase(IServerComponentHost host)
        {
            Host = host;
            _Factory = PublishingLogsFactory.CreateQueue();
        }

        protected DatabaseInfo DbInfo => Host.DbInfo;

        protected IDbProvider Provider => DbInfo.GetProvider();

        protected IServerComponentHost Host { get; }
    }
}
