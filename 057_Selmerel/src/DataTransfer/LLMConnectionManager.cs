/*
 * Catalog connection manager for LLM connections: it lists those deployed for the current user and
 * wraps each as a shared LLM connection keyed by SharedConnectionName. A repeated name makes
 * ToDictionary throw.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public class LLMConnectionManager : BaseConnectionManager<DataflowItemDataSharedLLMConnection>
{
    public LLMConnectionManager(FileContext fileContext) : base(fileContext)
    {
    }

    protected override IDictionary<string, DataflowItemDataSharedLLMConnection> LoadCatalogConnections()
    {
        var connections = SharedItemsProvider.GetDeployedLLMConnections(UserInfo).ToDictionary(
            item => item.SharedConnectionName,
            item => new DataflowItemDataSharedLLMConnection()
            {
                LLMConnectInfo = item
            });

        return connections;
    }
}
