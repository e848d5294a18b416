/*
 * Marks components that may need libraries, toggled by LibrariesRequired.
 */
namespace Selmerel.AnalyticsInstallManager;

internal interface IRequiresLibraries
{
    bool LibrariesRequired { get; set; }

    void InstallLibraries();
}
