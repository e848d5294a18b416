/*
 * Job manager that adds nothing to ServerComponentInprocJobManager beyond passing the host on.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Server;

internal class ServerComponentRtJobManager : ServerComponentInprocJobManager
{
    public ServerComponentRtJobManager(IServerComponentHost host) : base(host)
    {
        
    }
}
