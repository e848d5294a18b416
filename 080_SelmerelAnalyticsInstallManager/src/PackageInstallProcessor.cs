/*
 * Ties one cancellation source to an InstallationManager. BuildPackages hands the manager the
 * options and the chosen operation, and RunProcessorAsync then runs that operation and raises a
 * completion event.
 */
namespace Selmerel.AnalyticsInstallManager;

public class PackageInstallProcessor
{
    public InstallationManager Manager;
    private readonly CancellationTokenSource _cancelTokenSource;

    public event EventHandler? InstallationCompleted;

    public event EventHandler? UninstallationCompleted;

    public PackageInstallProcessor(CancellationTokenSource cancelToken)
    {
        _cancelTokenSource = cancelToken;
        Manager = new InstallationManager(_cancelTokenSource.Token);
    }

    public void BuildPackages(InstallationManagerOptions? options, Operation selectedOperation)
    {
        Manager.Options = options;
        Manager.BuildPackage(selectedOperation);
    }

    public async Task RunProcessorAsync(Operation selectedOperation)
    {
        switch (selectedOperation)
        {
            // Install and Update take the same path.
            case Operation.Install:
            case Operation.Update:
                await Manager.InstallPackagesAsync();
                // A completion event is raised only when the token was not cancelled. It carries a
                // null sender and null arguments, so handlers cannot use either.
                if (_cancelTokenSource.Token.IsCancellationRequested)
                {
                    return;
                }

                InstallationCompleted?.Invoke(null, null);
                break;
            case Operation.Uninstall:
                Manager.UninstallPackages();
                if (_cancelTokenSource.Token.IsCancellationRequested)
                {
                    return;
                }

                UninstallationCompleted?.Invoke(null, null);
                break;
        }
    }
}
