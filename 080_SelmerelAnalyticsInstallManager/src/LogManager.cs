/*
 * Writes timestamped entries to one log file in the temp folder, and optionally to the console,
 * through static state guarded by a lock. Log calls Initialize on demand, so whichever comes first
 * decides console output: a Log before Initialize(true) opens with the console off, and later
 * Initialize calls return early. Close writes a final line, releases the file and clears the
 * initialized flag.
 */
using System;
using System.IO;
using System.Text;

namespace Selmerel.AnalyticsInstallManager
{
    public static class LogManager
    {
        private static readonly string LogDirectory = Path.Combine(Path.GetTempPath(), "SelmerelInstallManager");
        /// <summary>
        /// The timestamp is taken once, when the class is first used, so a process writes to one
        /// file, and reopening after Close appends to that same file.
        /// </summary>
        private static readonly string LogFilePath = Path.Combine(LogDirectory, $"InstallLog_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
        private static readonly object LogLock = new();
        private static StreamWriter? _logWriter;
        private static bool _isInitialized;
        private static bool _consoleEnabled;

        public static string CurrentLogPath => LogFilePath;

        public static void Initialize(bool enableConsole = false)
        {
            if (_isInitialized)
                return;

            // Set before the try so the console choice holds even if the file cannot be opened.
            _consoleEnabled = enableConsole;

            // A failure is swallowed and leaves the flag false. Every later Log then retries
            // Initialize and, until one succeeds, writes only to the console if it is enabled.
            try
            {
                if (!Directory.Exists(LogDirectory))
                {
                    Directory.CreateDirectory(LogDirectory);
                }

                // AutoFlush writes each line through at once, so lines already logged reach the
                // file even if the process exits abruptly.
                _logWriter = new StreamWriter(LogFilePath, append: true, Encoding.UTF8)
                {
                    AutoFlush = true
                };

                // Set before LogSystemInfo, whose Log calls would otherwise re-enter Initialize
                // and recurse.
                _isInitialized = true;
                LogSystemInfo();
            }
            catch (Exception)
            {
            }
        }

        private static void LogSystemInfo()
        {
            Log("Installation Process Started");
            Log("System Information:");
            Log($"OS Version: {Environment.OSVersion}");
            Log($"Machine Name: {Environment.MachineName}");
            Log($"User Name: {Environment.UserName}");
            Log($"Process Architecture: {Environment.ProcessorCount} processors, {(Environment.Is64BitProcess ? "64-bit" : "32-bit")}");
            Log(new string('-', 80));
        }

        public static void Log(string message, Exception? exception = null)
        {
            if (!_isInitialized)
            {
                Initialize();
            }

            try
            {
                lock (LogLock)
                {
                    var timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    var logMessage = $"[{timestamp}] {message}";

                    if (exception != null)
                    {
                        logMessage += $"\nException: {exception.GetType().Name}";
                        logMessage += $"\nMessage: {exception.Message}";
                        logMessage += $"\nStack Trace:\n{exception.StackTrace}";

                        if (exception.InnerException != null)
                        {
                            logMessage += $"\nInner Exception: {exception.InnerException.GetType().Name}";
                            logMessage += $"\nInner Message: {exception.InnerException.Message}";
                            logMessage += $"\nInner Stack Trace:\n{exception.InnerException.StackTrace}";
                        }
                    }

                    _logWriter?.WriteLine(logMessage);
                    _logWriter?.WriteLine(new string('-', 80));

                    // Also write to console if enabled
                    if (_consoleEnabled)
                    {
                        Console.Out.WriteLine(logMessage);
                        Console.Out.WriteLine(new string('-', 80));

                        // Entries with an exception go to both stdout and stderr, so a terminal
                        // that shows both prints them twice.
                        if (exception != null)
                        {
                            Console.Error.WriteLine(logMessage);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Silently fail if logging fails to prevent cascading failures
            }
        }

        public static void LogInstallationStep(string component, string step, string status)
        {
            Log($"Component: {component} | Step: {step} | Status: {status}");
        }

        public static void Close()
        {
            try
            {
                // Log takes the same lock again from inside; C# locks are reentrant, so this does
                // not deadlock.
                lock (LogLock)
                {
                    if (_logWriter != null)
                    {
                        Log("Installation Process Completed");
                        _logWriter.Flush();
                        _logWriter.Close();
                        _logWriter = null;
                    }
                    // Cleared even when there is no writer, so the next Log reinitializes and logs
                    // the system details again.
                    _isInitialized = false;
                }
            }
            catch (Exception)
            {
                // Silently fail if closing fails
            }
        }
    }
}
