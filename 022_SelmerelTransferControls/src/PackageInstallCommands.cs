using System;
using System.IO;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.Diagnostics;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A class for Package Install Action.
    /// </summary>
    public class PackageInstallCommands : CommandBaseWPF
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageInstallCommands"/> class.
        /// </summary>
        public PackageInstallCommands()
        {
            // The menu command stays enabled; on platforms that are neither Windows nor Mac,
            // Perform does nothing.
            Category = "Packages";
            Descriptor = Commands.PackageInstallCommand;
        }

        /// <summary>
        /// The Package Install menu will aways be enabled.
        /// </summary>
        public override bool Enabled => true;
        /// <summary>
        /// Runs Package Install manager application as a separate process.
        /// Handles different scenarios for MAC and WINDOWS.
        /// </summary>
        protected override void Perform()
        {
            if (JaldaLinContext.IsWindows)
            {
                RunInstallManager();
                return;
            }
            if (JaldaLinContext.IsMac)
                RunInstallManagerForMac();
        }
        /// <summary>
        /// Runs Install Manager for Mac.
        /// </summary>
        private void RunInstallManagerForMac()
        {
            try
            {
                // Get the path to the current application directory
                string installManagerPath = null;
                string appDirectory = AppDomain.CurrentDomain.BaseDirectory;

                // Check for the Selmerel Install Manager in the same directory
                string sameDirectoryPath = System.IO.Path.Combine(appDirectory, "Selmerel Install Manager");

                // First, try the same directory approach
                if (File.Exists(sameDirectoryPath))
                {
                    installManagerPath = sameDirectoryPath;
                }

                else
                {
                    // If not found, try the traditional Mac app bundle path
                    string appBundlePath = appDirectory;
                    // Inside a bundle the base directory looks like
                    // "/Applications/X.app/Contents/MacOS/". The path is cut just after that
                    // marker, so the tool must sit in the bundle's MacOS folder.
                    if (appBundlePath.Contains(".app/Contents/MacOS/"))
                    {
                        string potentialPath = System.IO.Path.Combine(
                            appBundlePath.Substring(0, appBundlePath.IndexOf(".app/Contents/MacOS/", StringComparison.Ordinal) +
                            ".app/Contents/MacOS/".Length),
                            "Selmerel Install Manager");

                        if (File.Exists(potentialPath))
                        {
                            installManagerPath = potentialPath;
                        }
                    }
                }

                if (installManagerPath == null)
                {
                    InfoBoxWPF.ShowError(null, "Could not find Selmerel Install Manager executable.");
                    return;
                }

                // Ensure executable permissions
                var chmodStartInfo = new ProcessStartInfo("chmod");
                chmodStartInfo.ArgumentList.Add("+x");
                chmodStartInfo.ArgumentList.Add(installManagerPath);
                Process.Start(chmodStartInfo)?.WaitForExit();

                using var process = Process.Start(new ProcessStartInfo
                {
                    FileName = installManagerPath,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                string appName = GetAppNameForMac();

                // Matches the English OS message text; on other locales the raw message is shown
                // instead.
                if (ex.Message.Contains("Permission denied"))
                    InfoBoxWPF.ShowError(ex, $"Please restart {appName} with administrative privileges to run Selmerel Install Manager.");
                else
                    InfoBoxWPF.ShowError(ex, ex.Message);
            }
        }

        /// <summary>
        /// Runs Install Manager for Windows.
        /// </summary>
        private void RunInstallManager()
        {
            try
            {
                string appDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // Check for the Selmerel Install Manager in the same directory
                string installManagerPath = System.IO.Path.Combine(appDirectory, "Selmerel Install Manager", "Selmerel Install Manager.exe");

                if (!File.Exists(installManagerPath))
                {
                    InfoBoxWPF.ShowError(null, $"Selmerel Install Manager not found at: {installManagerPath}");
                    return;
                }

                using var process = Process.Start(new ProcessStartInfo
                {
                    FileName = installManagerPath,
                    UseShellExecute = true,
                    WorkingDirectory = appDirectory
                });
            }
            catch (Exception ex)
            {
                string appName = GetAppName();

                if (ex.Message.Contains("The requested operation requires elevation."))
                    InfoBoxWPF.ShowError(ex, $"Please restart {appName} with administrative privileges to run Selmerel Install Manager.");
                else
                    InfoBoxWPF.ShowError(ex, ex.Message);
            }
        }
        /// <summary>
        /// Gets application name.
        /// </summary>
        private string GetAppName()
        {
            return AppDomain.CurrentDomain.FriendlyName;
        }

        private string GetAppNameForMac()
        {
            try
            {
                string appDirectory = AppDomain.CurrentDomain.BaseDirectory;

                if (!appDirectory.Contains(".app"))
                {
                    return AppDomain.CurrentDomain.FriendlyName;
                }

                // For "/Applications/X.app/Contents/MacOS/", the last '/' before ".app" is at
                // index 13 and ".app" starts at 15, so "X" is returned. An index of 0 falls
                // through to the process name.
                int appEndIndex = appDirectory.IndexOf(".app", StringComparison.Ordinal);
                if (appEndIndex > 0)
                {
                    // Find the last directory separator before .app
                    int appStartIndex = appDirectory.LastIndexOf('/', appEndIndex);
                    if (appStartIndex >= 0)
                        return appDirectory.Substring(appStartIndex + 1, appEndIndex - appStartIndex - 1);
                }

                using Process currentProcess = Process.GetCurrentProcess();
                return currentProcess.ProcessName;
            }
            catch
            {
                return AppDomain.CurrentDomain.FriendlyName;
            }
        }
        
    }
}
