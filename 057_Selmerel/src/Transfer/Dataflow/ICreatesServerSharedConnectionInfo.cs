/*
 * Builds a ServerSharedConnectionInfo, told whether authorization is applied.
 */
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Dataflow
{
    public interface ICreatesServerSharedConnectionInfo
    {
        ServerSharedConnectionInfo CreateSharedConnectionInfo(bool isAuthorizationApplied);
    }
}
