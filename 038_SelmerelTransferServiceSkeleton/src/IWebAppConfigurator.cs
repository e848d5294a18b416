/*
 * Contract for starting the web applications with a cancellation token.
 */
using System.Threading;

namespace Selmerel.TransferServiceSkeleton;

public interface IWebAppConfigurator
{
    void StartWebAppsAsync(CancellationToken cancellationToken);
}
