/*
 * Single entry point that processes an endpoint request context.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public interface IEndpointManager
{     
    void ProcessRequest(IEndpointRequest context);
}
