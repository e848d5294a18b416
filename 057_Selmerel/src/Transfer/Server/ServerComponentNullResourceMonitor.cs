/*
 * Null-object resource monitor component that reports the ResourceMonitor type and keeps the
 * optional error in ErrorInfo as well as passing it to the base.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;
internal class ServerComponentNullResourceMonitor : NullServerComponent, IServerResourceMonitor
{
    protected override ServerComponentTypes ComponentType => ServerComponentTypes.ResourceMonitor;

    public ServerComponentNullResourceMonitor(IServerComponentHost host, ErrorInfo? errorInfo = null)
        : base(host, errorInfo)
    {
        ErrorInfo = errorInfo;
    }
}
