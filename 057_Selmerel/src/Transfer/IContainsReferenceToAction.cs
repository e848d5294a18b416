/*
 * Item data that holds database info and applies shared connection info. It adds whether a
 * connection is shared, the shared connection's name, and its server connection type.
 */
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    public interface IContainsReferenceToAction : IHasDbInfo, IAppliesSharedConnectionInfo, IFlowItemData
    {
        bool SharingConnection { get; set; }

        string SharedConnectionName { get; set; }

        ServerSharedConnectionType ConnectionType { get; }
    }
}
