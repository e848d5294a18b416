/*
 * Lets MassTransit receive endpoints wait for the app: Ready completes at once when
 * JaldaLinContext.IsReady is set, otherwise it polls every 250 ms.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using MassTransit.Transports;

namespace Selmerel.ApiFramework;

public sealed class AppReadyEndpointDependency : IReceiveEndpointDependency
{
    public Task Ready
    {
        get
        {
            if (!JaldaLinContext.IsReady)
                return WaitUntilReadyAsync();

            return Task.CompletedTask;
        }
    }

    private async Task WaitUntilReadyAsync()
    {
        while (!JaldaLinContext.IsReady)
        {
            await Task.Delay(250);
        }
    }
}
