/*
 * Drives a DbDataAdapter stored in DbAgentServer.ObjectManager under this agent's Guid. The public
 * fields name the Guids of registered select, insert, update and delete commands and the action
 * lists to replay on each. Before every Fill, FillSchema or Update, SetProperties rebuilds all
 * four adapter commands from these fields and copies UpdateBatchSize.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;

namespace Selmerel.Database
{
    [Serializable]
    public class DbDataAdapterAgent : AgentObjectBase
    {
        private readonly IServerComponentHost _host;

        public CommandActionList DeleteActions;
        public Guid? DeleteCommand;

        public CommandActionList InsertActions;
        public Guid? InsertCommand;

        public CommandActionList SelectActions;
        public Guid? SelectCommand;

        public CommandActionList UpdateActions;
        /// <summary>
        /// Copied to the adapter on every call; if never set, 0 is assigned.
        /// </summary>
        public int UpdateBatchSize;
        public Guid? UpdateCommand;

        public DbDataAdapterAgent(IServerComponentHost host)
        {
            _host = host;
        }

        public DbDataAdapterAgent(Guid guid, IServerComponentHost host) : this(host)
        {
            Guid = guid;
        }

        public DbDataAdapterAgent(DbClientInfo client, IServerComponentHost host) : this(host)
        {
            var adapter = DbAgentServer.DbFactory.CreateDataAdapter(client.ProviderType);

            Add(adapter, client);
        }
        public DataTable[] FillSchema(DataSet dataSet, SchemaType schemaType)
        {
            SetProperties();

            return Adapter.FillSchema(dataSet, schemaType);
        }

        /// <summary>
        /// Looked up again on each access, so SetProperties alone performs five registry lookups.
        /// </summary>
        private DbDataAdapter Adapter => DbAgentServer.ObjectManager.GetAdapter(Guid);

        public int Fill(DataSet dataSet)
        {
            SetProperties();

            return Adapter.Fill(dataSet);
        }

        public int Update(DataSet dataSet, string licenseType)
        {
            SetProperties();

            return Adapter.Update(dataSet);
        }

        private void SetProperties()
        {
            // A null command Guid sets that adapter command to null, clearing whatever an earlier
            // call assigned.
            Adapter.SelectCommand = GetCommandWithConnection(SelectCommand, SelectActions);
            Adapter.InsertCommand = GetCommandWithConnection(InsertCommand, InsertActions);
            Adapter.UpdateCommand = GetCommandWithConnection(UpdateCommand, UpdateActions);
            Adapter.DeleteCommand = GetCommandWithConnection(DeleteCommand, DeleteActions);
            Adapter.UpdateBatchSize = UpdateBatchSize;
        }

        private DbCommand GetCommandWithConnection(Guid? commandGuid, CommandActionList actions)
        {
            DbCommand dbCommand = null;

            if (commandGuid is not null)
            {
                // The agent reattaches to the registered command, and Prepare replays the actions,
                // which may set its connection and transaction, before the command is prepared.
                var command = new DbCommandAgent(commandGuid.Value, _host);

                command.Prepare(actions);

                dbCommand = command.GetCommand();
            }

            return dbCommand;
        }
    }
}
