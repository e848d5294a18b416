/*
 * Holds an ordered list of prerequisites and takes them through download, install and uninstall in
 * that order. Each phase asks IsInstalled afresh through IsPrereqAlreadyInstalled, which logs the
 * answer. Downloads and installs skip items that are already present, and uninstall touches only
 * items that are present. DownloadItemsAsync is meant to run before InstallItems, because the base
 * installers run files from the temp folder that the download fills. In all three phases an
 * exception is swallowed when the token is cancelled; otherwise it is logged and rethrown.
 */
namespace Selmerel.AnalyticsInstallManager;

public class Package
{
    public string PrerequisiteGroupDisplayName { get; set; } = string.Empty;

    /// <summary>
    /// Public field; items run in insertion order, so the order of AddPrereq calls is the install
    /// order.
    /// </summary>
    public List<IPrerequisite> PreRequisites = new();

    public void AddPrereq(IPrerequisite prereq)
    {
        PreRequisites.Add(prereq);
        LogManager.Log($"Added prerequisite: {prereq.Name()}");
    }

    public void InstallItems(CancellationToken cancelToken)
    {
        try
        {
            LogManager.Log("Starting installation of all prerequisites");

            foreach (var prereq in PreRequisites)
            {
                if (!IsPrereqAlreadyInstalled(prereq))
                {
                    LogManager.Log($"Installing {prereq.Name()}");
                    prereq.Install();
                    // Configure runs only right after this install, so an item that was already
                    // installed is never reconfigured.
                    if (prereq is IRequiresConfiguration requireConfiguration)
                    {
                        LogManager.Log($"Configuring {prereq.Name()}");
                        requireConfiguration.Configure();
                        LogManager.Log($"Configuration completed for {prereq.Name()}");
                    }
                }
                else
                {
                    LogManager.Log($"Skipping installation of {prereq.Name()} - already installed");
                }

                // Libraries are installed even when the prerequisite itself was skipped as already
                // installed.
                if (prereq is IRequiresLibraries libraryInstaller)
                {
                    LogManager.Log($"Installing libraries for {prereq.Name()}");
                    libraryInstaller.InstallLibraries();
                    LogManager.Log($"Library installation completed for {prereq.Name()}");
                }
            }

            LogManager.Log("All prerequisites installed successfully");
        }
        catch (Exception e)
        {
            // A failure caused by cancellation ends the call quietly, so only the token tells a
            // cancelled run apart from a finished one.
            if (cancelToken.IsCancellationRequested)
            {
                LogManager.Log("Installation cancelled by user");
                return;
            }
            LogManager.Log("Installation failed", e);
            throw;
        }
    }

    public async Task DownloadItemsAsync(CancellationToken cancelToken)
    {
        try
        {
            LogManager.Log("Starting download of all prerequisites");
            // Where is deferred, so each IsInstalled check runs just before that item's download
            // rather than all up front.
            var itemsToDownload = PreRequisites.Where(prereq => !IsPrereqAlreadyInstalled(prereq));

            foreach (var prereq in itemsToDownload)
            {
                LogManager.Log($"Downloading {prereq.Name()}");
                await prereq.DownloadAsync();
                LogManager.Log($"Download completed for {prereq.Name()}");
            }

            LogManager.Log("All prerequisites downloaded successfully");
        }
        catch (Exception e)
        {
            if (cancelToken.IsCancellationRequested)
            {
                LogManager.Log("Download cancelled by user");
                return;
            }
            LogManager.Log("Download failed", e);
            throw;
        }
    }

    public void UninstallItems(CancellationToken cancelToken)
    {
        try
        {
            LogManager.Log("Starting uninstallation of prerequisites");
            var itemsToInstall = PreRequisites.Where(IsPrereqAlreadyInstalled);

            foreach (IPrerequisite prereq in itemsToInstall)
            {
                // The token is checked between items, so an uninstall that is already running
                // finishes before the loop stops.
                if (cancelToken.IsCancellationRequested)
                {
                    LogManager.Log("Uninstallation cancelled by user");
                    return;
                }

                LogManager.Log($"Uninstalling {prereq.Name()}");
                prereq.Uninstall();
                LogManager.Log($"Successfully uninstalled {prereq.Name()}");
            }

            LogManager.Log("All prerequisites uninstalled successfully");
        }
        catch (Exception e)
        {
            if (cancelToken.IsCancellationRequested)
            {
                LogManager.Log("Uninstallation cancelled by user");
                return;
            }
            LogManager.Log("Uninstallation failed", e);
            throw;
        }
    }

    private bool IsPrereqAlreadyInstalled(IPrerequisite prereq)
    {
        var isInstalled = prereq.IsInstalled();
        LogManager.Log($"Checking if {prereq.Name()} is installed: {isInstalled}");
        return isInstalled;
    }
}
