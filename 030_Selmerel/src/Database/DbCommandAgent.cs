/*
 * Wraps one ADO.NET command held in DbAgentServer.ObjectManager under this agent's Guid and runs
 * it through the provider for its type. Every execute or prepare call first replays a client-sent
 * action list onto the command in list order, setting properties, creating parameters and
 * assigning parameter values, and only then executes. ExecuteReader registers the resulting reader
 * under a new Guid tied to the same client info. Connections and transactions are referred to by
 * their own Guids and looked up in the same object manager.
 */
using System;
using Selmerel.Core;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Selmerel.Database
{
    [Serializable]
    public class DbCommandAgent : AgentObjectBase
    {
        private readonly IDbCommand _command;
        private readonly IDbProvider _provider;
        private readonly IServerComponentHost _host;

        public DbCommandAgent(IServerComponentHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Reattaches to a command already registered under guid; the provider is taken from
        /// ProviderType rather than from a client record.
        /// </summary>
        public DbCommandAgent(Guid guid, IServerComponentHost host) : this(host)
        {
            Guid = guid;

            _command = DbAgentServer.ObjectManager.GetCommand(guid);

            _provider = host.DbProviders.GetDbProvider(ProviderType);
        }

        /// <summary>
        /// Creates and registers a new command; the provider is resolved from the client's
        /// ProviderType.
        /// </summary>
        public DbCommandAgent(DbClientInfo client, IServerComponentHost host) : this(host)
        {
            // The command is created for the client's provider type and registered with its client
            // info, and the Guid returned by the registry becomes this agent's identity.
            var command = DbAgentServer.DbFactory.CreateCommand(client.ProviderType);

            Guid = DbAgentServer.ObjectManager.Add(command, client);

            _command = command;

            _provider = host.DbProviders.GetDbProvider(client.ProviderType);
        }

        public void Cancel()
        {
            _command.Cancel();
        }

        public Guid ExecuteReader(CommandActionList actions, CommandBehavior behavior)
        {
            ApplyActions(actions);

            IDataReader reader = _provider.ExecuteReader(_command, behavior);

            // The reader takes on the command's client info, so it is registered for the same
            // client, and the returned Guid is what GetRows and CloseReader later use.
            var clientInfo = DbAgentServer.ObjectManager.GetClientInfo(Guid);

            return DbAgentServer.ObjectManager.Add(reader, clientInfo);
        }

        private void ApplyActions(IEnumerable<CommandActionBase> actions)
        {
            foreach (var action in actions)
            {
                ApplyAction(action);
            }
        }

        private void ApplyAction(CommandActionBase action)
        {
            // Action types other than the three handled cases fall through the switch and are
            // ignored.
            switch (action)
            {
                case CommandActionPropertySet propertySet:
                    ApplyPropertySet(propertySet);
                    break;
                case CommandActionParameterSet parameterSet:
                    ApplyParameterSet(parameterSet);
                    break;
                case CommandActionParameterCreate parameterCreate:
                    ApplyParameterCreate(parameterCreate);
                    break;
            }
        }

        private void ApplyParameterCreate(CommandActionParameterCreate action)
        {
            _command.Parameters.Add(_provider.CreateParameter(action.Name, action.CoreDbType));
        }

        private void ApplyParameterSet(CommandActionParameterSet action)
        {
            // A null or empty name selects the parameter by Index; otherwise Name is used and
            // Index is not read.
            if (string.IsNullOrEmpty(action.Name))
            {
                _provider.SetParameterValue(_command, action.Index, action.Value);
            }
            else
            {
                _provider.SetParameterValue(_command, action.Name, action.Value);
            }
        }

        private void ApplyPropertySet(CommandActionPropertySet action)
        {
            switch (action.Property)
            {
                case CommandProperty.Text:
                    _command.CommandText = (string)action.Value;
                    break;
                case CommandProperty.Timeout:
                    // Convert.ToInt32 accepts any convertible value, for example a boxed long 30
                    // or the string "30", both of which a direct (int) cast would reject.
                    _command.CommandTimeout = Convert.ToInt32(action.Value);
                    break;
                case CommandProperty.CommandType:
                    _command.CommandType = (CommandType)action.Value;
                    break;
                case CommandProperty.Connection:
                    _command.Connection = GetConnection(action.Value);
                    break;
                case CommandProperty.Transaction:
                    _command.Transaction = GetTransaction(action.Value);
                    break;
                case CommandProperty.UpdateRowSource:
                    _command.UpdatedRowSource = (UpdateRowSource)action.Value;
                    break;
            }
        }

        private DbTransaction GetTransaction(object transactionGuid)
        {
            // The value may be a Guid or its string form, since both pass through ToString; a null
            // value throws here, and text that is not in a Guid format throws FormatException.
            var guid = new Guid(transactionGuid.ToString());
            return DbAgentServer.ObjectManager.GetTransaction(guid);
        }

        private DbConnection GetConnection(object connectionGuid)
        {
            var guid = new Guid(connectionGuid.ToString());
            return DbAgentServer.ObjectManager.GetConnection(guid);
        }

        public int ExecuteNonQuery(CommandActionList actions)
        {
            ApplyActions(actions);

            return _provider.ExecuteNonQuery(_command);
        }

        public object ExecuteScalar(CommandActionList actions)
        {
            ApplyActions(actions);

            return _provider.ExecuteScalar(_command);
        }

        /// <summary>
        /// The actions run first, so text, parameters and connection are set before Prepare is
        /// called on the command.
        /// </summary>
        public void Prepare(CommandActionList actions)
        {
            ApplyActions(actions);

            _command.Prepare();
        }

        /// <summary>
        /// Throws InvalidCastException if the stored command is not a DbCommand; DbDataAdapterAgent
        /// needs this type to assign the adapter's commands.
        /// </summary>
        public DbCommand GetCommand() => (DbCommand)_command;
    }
}
