/*
 * No-op job manager: it sets itself Active at construction and gives both pulse methods empty
 * bodies, so it never polls or caches jobs; an optional ErrorInfo is passed to the base.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    internal class ServerComponentNullJobManager : ServerComponentJobManagerBase
    {
        public ServerComponentNullJobManager(IServerComponentHost host, ErrorInfo errorInfo = null)
            : base(host, errorInfo)
        {
            //don't pulse
            Status = ServerComponentStatus.Active;
        }

        public override void JobPulse()
        {
            // don't do anything
        }
        public override void ShortJobInfoCachePulse()
        {
            // don't do anything
        }
    }
}
