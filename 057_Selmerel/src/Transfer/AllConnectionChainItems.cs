/*
 * Groups dataflow chain items into one list per shared connection type. Lists for four types are
 * created up front, so the indexer and the named properties can read them before anything is
 * added.
 */
using System.Collections.Generic;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    class AllConnectionChainItems
    {
        private readonly Dictionary<ServerSharedConnectionType, ProcessorChainItemList> _connectionChainMap;

        /// <summary>
        /// Reading a type that was neither created up front nor added through AddItemToChain throws
        /// KeyNotFoundException from the dictionary.
        /// </summary>
        public ProcessorChainItemList this[ServerSharedConnectionType connectionType] => _connectionChainMap[connectionType];

        public AllConnectionChainItems()
        {
            _connectionChainMap = new Dictionary<ServerSharedConnectionType, ProcessorChainItemList>()
            {
                { ServerSharedConnectionType.Database, new ProcessorChainItemList() },
                { ServerSharedConnectionType.CloudFile, new ProcessorChainItemList() },
                { ServerSharedConnectionType.RestApi, new ProcessorChainItemList() },
                { ServerSharedConnectionType.Mcp, new ProcessorChainItemList() },
            };
        }

        /// <summary>
        /// Each property reads through the indexer, so it returns the same list instance that
        /// AddItemToChain appends to.
        /// </summary>
        public ProcessorChainItemList SharedDatabaseConnections => this[ServerSharedConnectionType.Database];
        public ProcessorChainItemList SharedCloudConnections => this[ServerSharedConnectionType.CloudFile];
        public ProcessorChainItemList SharedRestApiConnections => this[ServerSharedConnectionType.RestApi];
        public ProcessorChainItemList SharedMcpConnections => this[ServerSharedConnectionType.Mcp];

        public void AddItemToChain(ServerSharedConnectionType connectionType, DataflowChainItemBase item)
        {
            // Any type outside the four created up front gets an empty list on first use, so later
            // reads of it through the indexer succeed.
            if (!_connectionChainMap.ContainsKey(connectionType))
                _connectionChainMap.Add(connectionType, new ProcessorChainItemList());
            _connectionChainMap[connectionType].Add(item);
        }
    }
}
