/*
 * Starts and stops the WinAppDriver server process through cmd.exe. Start first kills any running
 * instance, so every start gives a fresh server. Stop does nothing when no instance is running.
 * Failures in either are logged and rethrown.
 */
using System.Diagnostics;
using Selmerel.UIRegression;
using Selmerel.UIRegression.Localization;

public class WinAppDriverManager
{
    static string WinAppDriverPath;
    static Process WinAppDriverProcess;
    private static string FindWinAppDriverPath()
    {
        // The x86 folder is checked first and the first path that exists wins. A null from
        // FirstOrDefault means neither path exists.
        string winAppDriverPath = new string[]
        {
            @"C:\Program Files (x86)\Windows Application Driver\WinAppDriver.exe",
            @"C:\Program Files\Windows Application Driver\WinAppDriver.exe"
        }.FirstOrDefault(File.Exists);
        if (winAppDriverPath == null)
        {
            throw new Exception(LocMessages.ExceptionMessageWinAppDriverIsNotInstalled.Text);
        }
        return winAppDriverPath;
    }
    public static void StartWinAppDriver()
    {
        if(IsWinAppDriverRunning())
        {
            Log.Debug(LocMessages.WinAppDriverIsAlreadyRunning.Text, 2);
            CloseRunningWinAppDriverInstances();
        }
        try
        {
            WinAppDriverPath = FindWinAppDriverPath();
            // start /min with an empty title argument opens the driver in its own minimized
            // window, and cmd returns at once. The quotes keep the path intact despite its spaces.
            var process = new ProcessStartInfo
            {
                FileName = "cmd.exe",
                Arguments = $"/c start /min \"\" \"{WinAppDriverPath}\"",
                UseShellExecute = false,
                CreateNoWindow = true
            };
            // The returned process is cmd.exe, not WinAppDriver itself, so only a missing process
            // counts as a failed start.
            WinAppDriverProcess = Process.Start(process);
            if (WinAppDriverProcess == null)
            {
                throw new Exception(LocMessages.ExceptionMessageFailedToStartWinAppDriverProcess.Text);
            }

            Log.Debug(string.Format(LocMessages.WinAppDriverProcessStartedFromPath.Text, WinAppDriverPath), 2);
        }
        catch (Exception ex)
        {
            Log.Error(LocMessages.ExceptionMessageFailedToStartWinAppDriverProcess.Text, ex, 3);
            throw;
        }

    }
    /// <summary>
    /// Stops instances by image name, not through the stored WinAppDriverProcess.
    /// </summary>
    public static void StopWinAppDriver()
    {
        if (!IsWinAppDriverRunning())
        {
            Log.Debug(LocMessages.WinAppDriverIsNotRunning.Text, 2);
            return;
        }
        try
        {
            CloseRunningWinAppDriverInstances();
        }
        catch (Exception ex)
        {
            Log.Error(LocMessages.ExceptionMessageFailedToCloseWinAppDriverProcess.Text,ex,3);
            throw;
        }
    }
    private static bool IsWinAppDriverRunning()
    {
        return Process.GetProcessesByName("WinAppDriver").Any();
    }
    /// <summary>
    /// taskkill /F by image name ends every WinAppDriver instance and discards its output. The call
    /// waits for cmd to exit before returning.
    /// </summary>
    private static void CloseRunningWinAppDriverInstances()
    {
        var psi = new ProcessStartInfo();
        psi.FileName = "cmd.exe";
        psi.Arguments = "/c taskkill /F /IM WinAppDriver.exe >nul 2>&1";

        Process.Start(psi)?.WaitForExit();
    }
}
