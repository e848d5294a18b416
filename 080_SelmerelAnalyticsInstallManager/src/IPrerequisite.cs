/*
 * Contract for one installable component: its name, download, install, uninstall and installed
 * check. It also declares events for the start of each stage and for completed sub-steps, and
 * exposes installed and uninstalled paths.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public interface IPrerequisite
    {
        event EventHandler SubProcessCompleted;
        event EventHandler DownloadStarted;
        event EventHandler InstallationStarted;
        event EventHandler UninstallationStarted;

        string InstalledPath { get; }
        string UninstalledPath { get; }

        bool CanOverwrite { get; }

        string Name();

        Task DownloadAsync();

        void Install();

        void Uninstall();

        bool IsInstalled();
    }
}
