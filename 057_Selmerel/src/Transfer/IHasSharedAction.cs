/*
 * Flow item data that can use a shared connection: a sharing flag, the shared connection's name
 * and its server connection type, all read-only.
 */
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    public interface IHasSharedAction : IFlowItemData, IAppliesSharedConnectionInfo
    {
        bool SharingConnection { get; }
        string SharedConnectionName { get; }
        ServerSharedConnectionType ConnectionType { get; }
    }
}
