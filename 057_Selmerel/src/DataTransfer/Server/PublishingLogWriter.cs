/*
 * Writes queued log items one at a time through one parameterized INSERT into "Request". The
 * constructor builds that command once from the item's properties. Write drains the shared queue,
 * then for each item opens a connection, sets the parameters and executes. A failure is raised to
 * the host and rethrown, and items already dequeued are not put back.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Server
{
    public class PublishingLogWriter : PublishingLogWriterBase , IWritesPublishingLogs
    {
        /// <summary>
        /// The command is reused for every item, and its parameter values are overwritten before
        /// each run.
        /// </summary>
        private IDbCommand _Command;

        public PublishingLogWriter()
        {
            InitailizeCommand();
        }

        public void Write()
        {
            try
            {
                _Factory.DequeueAllLogs().ForEach(WriteItem);
            }
            catch (Exception ex)
            {
                Host?.RaiseErrorEvent(new ErrorInfo(ex));
                throw;
            }
        }

        private void WriteItem(PublishingLogItem item)
        {
            // With no command, nothing is written and no error is raised.
            if (_Command == null) { return; }
            // Each item gets its own connection, which is disposed after its insert.
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.None))
            {
                SetParameters(_Command,item);
                _Command.Connection = connection;
                Provider.ExecuteNonQuery(_Command);
            }
        }

        private void SetParameters(IDbCommand command,PublishingLogItem item)
        {
            PublishingLogItemList.GetPropertiesInfo().ForEach(x => Provider.SetParameterValue(command,x.Name, x.GetValue(item)));
        }

        private void InitailizeCommand()
        {
            var insert = new SqlInsert("Request");
            var propertyInfos = PublishingLogItemList.GetPropertiesInfo();
            // There is one parameter per property, named after it, and SetParameters fills them by
            // the same names.
            propertyInfos.ForEach(x => insert.AddSetWithParam(x.Name));
            var sql = DbInfo.CreateSqlCodeGenerator(insert).GenerateSql();
            _Command = Provider.CreateCommand(sql);
            propertyInfos.ForEach(x => Provider.AddParameterType(_Command,x.Name,x.PropertyType.GetCoreDbType()));
        }
    }
}
