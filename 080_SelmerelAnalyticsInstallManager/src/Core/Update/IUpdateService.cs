/*
 * Contract for reading a remote build number, downloading an installer, and closing the running
 * target application.
 */
namespace Selmerel.AnalyticsInstallManager.Core.Update;

public interface IUpdateService
{
    UpdateInfo UpdateInfo { get; }
    Task<string> GetBuildNumberAsync();
    Task<bool> DownloadAndUpdateAsync(string installerUrl, string downloadPath, CancellationToken cancellationToken);
    void CloseTargetApplicationIfRunning();
}
