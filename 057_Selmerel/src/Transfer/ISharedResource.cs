/*
 * Named resource that reports which server shared connection type it is.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
    public interface ISharedResource : INamed
    {
        ServerSharedConnectionType SharedConnectionType { get; }
    }
}
