/*
 * Checks a remote text file for the newest build number, downloads an installer, and stops the
 * running target process. The constructor creates an UpdateInfo, then locates the target and reads
 * its version in that order. GetBuildNumberAsync returns just the build part that
 * UpdateInfo.SetLatestVersion expects. Failures are logged and returned as null or false instead
 * of thrown.
 */
using System.Diagnostics;

namespace Selmerel.AnalyticsInstallManager.Core.Update;

public class UpdateService : IUpdateService
    {
        public UpdateInfo UpdateInfo { get; }

        private readonly HttpClient _httpClient;
        public ProductType ProductType { get; }
        
        /// <summary>
        /// Recomputed from ProductType on each read.
        /// </summary>
        private string VersionTextFileUrl => GetVersionUrl();

        public UpdateService(string targetAppName, ProductType productType)
        {
            _httpClient = new HttpClient();
            ProductType = productType;
            UpdateInfo = new UpdateInfo(targetAppName);
            
            UpdateInfo.FindTargetApplication();
            UpdateInfo.LoadCurrentVersion();
        }
        
        /// <summary>
        /// Testing gets its own file. Production, Staging and every other product fall to the
        /// production file.
        /// </summary>
        private string GetVersionUrl()
        {
            var versionTextFileUrl = string.Empty;
            switch (ProductType)
            {
                case ProductType.DataPrepCloud_Production:
                    versionTextFileUrl = "https://download.vendor.example/Downloads/Builds/Cloud/12/0/0/Production/120.txt";
                    break;
                case ProductType.DataPrepCloud_Testing:
                    versionTextFileUrl = "https://download.vendor.example/Downloads/Builds/Cloud/12/0/0/Testing/120.txt";
                    break;
                default:
                    versionTextFileUrl = "https://download.vendor.example/Downloads/Builds/Cloud/12/0/0/Production/120.txt";
                    break;
            }
            return versionTextFileUrl;
        }
        
        public async Task<string> GetBuildNumberAsync()
        {
            try
            {
                // The URL passes through InstallerUrls.Resolve before the request. Network errors
                // reach the outer catch and return null.
                var response = await _httpClient.GetStringAsync(InstallerUrls.Resolve(VersionTextFileUrl));
                var lines = response.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    if (line.StartsWith("LatestClientVersion:", StringComparison.OrdinalIgnoreCase))
                    {
                        // Format is: "LatestClientVersion: 12.1.0.11407"
                        var versionString = line.Split(':')[1].Trim();
                        // Splitting on ':' keeps the first segment after the label, trimmed. The
                        // fourth dotted part is the build, so 12.1.0.11407 gives 11407. Fewer than
                        // four parts throws, and the catch below returns null.
                        var buildNumber = versionString.Split('.')[3];
                        return buildNumber;
                    }
                }
                
                LogManager.Log("Could not find LatestClientVersion in the response");
                // Null here and in the catch means no build was found, and SetLatestVersion
                // ignores it.
                return null;
            }
            catch (Exception e)
            {
                LogManager.Log("Error getting build number", e);
                return null;
            }
        }
        
        /// <summary>
        /// Returns false for an empty URL, for any thrown error, or when cancellation is seen after
        /// the download returns. Otherwise it returns true.
        /// </summary>
        public async Task<bool> DownloadAndUpdateAsync(string installerUrl, string downloadPath, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(installerUrl))
            {
                return false;
            }
            
            try
            {
                // Ensure download directory exists
                if (!Directory.Exists(downloadPath))
                {
                    Directory.CreateDirectory(downloadPath);
                }
                
                // Get file name from URL
                var fileName = Path.GetFileName(installerUrl);
                if (string.IsNullOrEmpty(fileName))
                {
                    // Fallback for URLs whose last segment is empty, such as one ending in a
                    // slash.
                    fileName = "SelmerelUpdate.exe";
                }
                
                // Download the installer
                HttpClientHelper.CreateClient(cancellationToken);
                // CreateClient is given the token before DownloadFile is called. The file is saved
                // under fileName inside downloadPath.
                await HttpClientHelper.DownloadFile(installerUrl, downloadPath, fileName);
                
                return !cancellationToken.IsCancellationRequested;
            }
            catch (Exception e)
            {
                LogManager.Log("Failed to download and update", e);
                return false;
            }
        }
        
        public void CloseTargetApplicationIfRunning()
        {
            try
            {
                // No path means the target was never found, so there is no process name to match.
                if (string.IsNullOrEmpty(UpdateInfo.TargetAppPath))
                {
                    return;
                }
                
                // Process names carry no extension, so the executable name is stripped before
                // matching.
                var appName = Path.GetFileNameWithoutExtension(UpdateInfo.TargetAppPath);
                var processes = Process.GetProcessesByName(appName);
                
                foreach (var process in processes)
                {
                    try
                    {
                        LogManager.Log($"Attempting to close {appName}");
                        process.CloseMainWindow();
                        // The window is asked to close first, and the process is killed if it has
                        // not exited within 3000 ms. Each process has its own try, so one failure
                        // does not stop the rest.
                        if (!process.WaitForExit(3000))
                        {
                            LogManager.Log($"Force closing {appName}");
                            process.Kill();
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.Log($"Failed to close {appName}", e);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Log("Error when trying to close target application", e);
            }
        }
    }
