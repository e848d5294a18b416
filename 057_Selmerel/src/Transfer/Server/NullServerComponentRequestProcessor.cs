/*
 * Request processor whose Enqueue discards every request, leaving only the error state set up by
 * NullServerComponent.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

#pragma warning disable IDE0052
internal class NullServerComponentRequestProcessor : NullServerComponent, IServerComponentRequestProcessor
{
    public NullServerComponentRequestProcessor(IServerComponentHost host, ErrorInfo errorInfo = null) : base(host, errorInfo)
    {
    }

    protected override ServerComponentTypes ComponentType => ServerComponentTypes.RequestProcessor;

    public void Enqueue(ServerRequest request)
    {
    }
}
