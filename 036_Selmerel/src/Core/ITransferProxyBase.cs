/*
 * Extends the proxy base with an in-process server flag and settable cluster information.
 */
using System.Net.Http.Headers;
using Type = System.Type;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;

namespace Selmerel.Core
{
    public interface ITransferProxyBase : IProxyBase
    {
        bool IsInprocServer { get;}
        
        ClusterInfo ClusterInfo { get; set; }
    }
}
