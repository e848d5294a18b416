/*
 * Shared Windows workflow for one prerequisite. DownloadAsync saves Url as FileName in a Selmerel
 * folder under the system temp path. Install calls StartInstall, which launches that file with
 * Arguments, and Uninstall calls StartUninstall, which launches UninstalledPath with
 * UninstallArguments. Subclasses supply the names and paths and may override StartInstall,
 * StartUninstall or IsInstalled to extract archives or delete folders instead. Download and
 * install check the token first, and child processes are killed when it is cancelled. Each step
 * logs its start and end and raises a start event and then SubProcessCompleted, with the Name()
 * string as sender; errors are logged and rethrown.
 */
using System.Diagnostics;

namespace Selmerel.AnalyticsInstallManager
{
    public abstract class PrerequisiteInstallerBase_windows : IPrerequisite
    {
        /// <summary>
        /// Holds the registration that kills the current child process on cancellation.
        /// StartProcess and StartUninstall each overwrite it and dispose it once the process exits,
        /// so a later cancel no longer reaches a finished process.
        /// </summary>
        private CancellationTokenRegistration _cancellationRegister;

        protected PrerequisiteInstallerBase_windows(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
        }

        protected abstract string Url { get; }

        protected abstract string FileName { get; }

        protected abstract string Arguments { get; }

        protected abstract string UninstallArguments { get; }

        public abstract string InstalledPath { get; }

        public abstract string UninstalledPath { get; }

        /// <summary>
        /// When a subclass returns true, IsInstalled reports false even if InstalledPath exists, so
        /// the item is downloaded and installed again.
        /// </summary>
        public virtual bool CanOverwrite { get; } = false;

        protected CancellationToken CancelToken { get; }

        /// <summary>
        /// Recomputed on each access. DownloadAsync writes into it and StartInstall reads from it,
        /// so both use the same folder: the system temp folder plus Selmerel.
        /// </summary>
        protected string TempDirectory => GetTempPath();

        /// <summary>
        /// Raised by the On* helpers with the Name() string as sender and null arguments;
        /// SubProcessCompleted follows each step that succeeds.
        /// </summary>
        public event EventHandler? SubProcessCompleted;
        public event EventHandler? DownloadStarted;
        public event EventHandler? InstallationStarted;
        public event EventHandler? UninstallationStarted;

        protected void OnSubProcessComplete(object? sender, EventArgs? e)
        {
            SubProcessCompleted?.Invoke(sender, e);
        }

        protected void OnDownloadStart(object? sender, EventArgs? e)
        {
            DownloadStarted?.Invoke(sender, e);
        }

        protected void OnInstallationStart(object? sender, EventArgs? e)
        {
            InstallationStarted?.Invoke(sender, e);
        }

        private void OnUninstallationStart(object? sender, EventArgs? e)
        {
            UninstallationStarted?.Invoke(sender, e);
        }

        public async Task DownloadAsync()
        {
            try
            {
                // If the token is already cancelled, this returns without logging or raising
                // events, so the file is simply not fetched.
                if (CancelToken.IsCancellationRequested)
                {
                    return;
                }

                LogManager.LogInstallationStep(Name(), "Download", "Started");
                OnDownloadStart(Name(), null);
                // CreateClient is called with the token before each download. The file lands at
                // TempDirectory joined with FileName, the same path StartInstall later runs.
                HttpClientHelper.CreateClient(CancelToken);
                await HttpClientHelper.DownloadFile(Url, TempDirectory, FileName);
                LogManager.Log($"Downloaded {FileName} from {Url} to {TempDirectory}");
                LogManager.LogInstallationStep(Name(), "Download", "Completed");
                OnSubProcessComplete(Name(), null);
            }
            catch (Exception e)
            {
                // Errors are logged with the prerequisite's name and rethrown, so Package can
                // decide between a quiet cancel and a failure.
                LogManager.Log($"Download failed for {Name()}", e);
                throw;
            }
        }

        private async Task CopyFileWithProgressAsync(string sourcePath, string destPath)
        {
            var fileInfo = new FileInfo(sourcePath);
            var totalBytes = fileInfo.Length;

            using var sourceStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read);
            using var destStream = new FileStream(destPath, FileMode.Create, FileAccess.Write);

            const int bufferSize = 80 * 1024;
            var buffer = new byte[bufferSize];
            long totalBytesRead = 0;
            int bytesRead;

            var lastProgressReport = DateTime.Now;
            const int progressReportInterval = 100;

            while ((bytesRead = await sourceStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                if (CancelToken.IsCancellationRequested)
                {
                    break;
                }

                await destStream.WriteAsync(buffer, 0, bytesRead);
                totalBytesRead += bytesRead;

                var now = DateTime.Now;
                if ((now - lastProgressReport).TotalMilliseconds >= progressReportInterval)
                {
                    DownloadProgress.Report(totalBytesRead, totalBytes, FileName);
                    lastProgressReport = now;
                }
            }

            DownloadProgress.Report(totalBytesRead, totalBytes, FileName);
        }

        /// <summary>
        /// Same flow as DownloadAsync, but for a URL and file name given by the caller; the start
        /// is announced with Name() plus Libraries as sender.
        /// </summary>
        protected virtual async Task DownloadLibrariesAsync(string url, string fileName)
        {
            try
            {
                if (CancelToken.IsCancellationRequested)
                {
                    return;
                }

                LogManager.LogInstallationStep(Name(), "Library Download", "Started");
                OnDownloadStart(Name() + " Libraries", null);
                HttpClientHelper.CreateClient(CancelToken);
                await HttpClientHelper.DownloadFile(url, TempDirectory, fileName);
                LogManager.Log($"Downloaded libraries for {Name()} from {url}");
                LogManager.LogInstallationStep(Name(), "Library Download", "Completed");
                OnSubProcessComplete(Name(), null);
            }
            catch (Exception e)
            {
                LogManager.Log($"Library download failed for {Name()}", e);
                throw;
            }
        }

        public void Install()
        {
            // Cancellation is checked before the try, so a cancelled install leaves no log entry
            // and raises no events.
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                LogManager.LogInstallationStep(Name(), "Installation", "Started");
                OnInstallationStart(Name(), null);
                // StartInstall is virtual; subclasses that install from an archive extract it
                // instead of launching a process.
                StartInstall();
                LogManager.LogInstallationStep(Name(), "Installation", "Completed");
                OnSubProcessComplete(Name(), null);
            }
            catch (Exception e)
            {
                LogManager.Log($"Installation failed for {Name()}", e);
                throw;
            }
        }

        protected virtual void StartInstall()
        {
            // Builds the path with a backslash: TempDirectory C:\Temp\Selmerel and FileName
            // setup.exe give C:\Temp\Selmerel\setup.exe.
            string path = $"{TempDirectory}\\{FileName}";
            LogManager.Log($"Starting installation process for {Name()} from {path}");

            // UseShellExecute must be false for output redirection. Output and error are
            // redirected so StartProcess can log every line.
            var startInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = path,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = Arguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            StartProcess(startInfo);
        }

        protected void StartProcess(ProcessStartInfo startInfo)
        {
            Process exeProcess = new Process
            {
                StartInfo = startInfo
            };

            try
            {
                // Handlers are attached before Start so no line is missed. Null and empty lines
                // are dropped, including the null sent at the end of the stream.
                exeProcess.OutputDataReceived += (sender, args) =>
                {
                    if (!string.IsNullOrEmpty(args.Data))
                    {
                        var outputContent = $"[{Name()} Output] {args.Data}";
                        LogManager.Log(outputContent);
                    }
                };

                exeProcess.ErrorDataReceived += (sender, args) =>
                {
                    if (!string.IsNullOrEmpty(args.Data))
                    {
                        var errorContent = $"[{Name()} Error] {args.Data}";
                        LogManager.Log(errorContent);
                    }
                };

                // If the token is cancelled while the process runs, the callback kills it.
                // InvalidOperationException covers a process that has already exited or was never
                // started, and other errors are only logged, so the callback itself never throws.
                _cancellationRegister = CancelToken.Register(() =>
                {
                    try
                    {
                        if (!exeProcess.HasExited)
                        {
                            LogManager.Log($"Process cancelled for {Name()}");
                            exeProcess.Kill();
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        LogManager.Log($"Process already exited when attempting to cancel {Name()}: {ex.Message}");
                    }
                    catch (Exception ex)
                    {
                        LogManager.Log($"Error while cancelling process for {Name()}: {ex.Message}");
                    }
                });

                try
                {
                    LogManager.Log($"Attempting to start process for {Name()}");
                    // Start returns false when no new process resource was started, and that case
                    // is turned into an exception.
                    if (!exeProcess.Start())
                    {
                        throw new InvalidOperationException($"Failed to start process for {Name()}");
                    }

                    // The async readers start only when their stream is redirected, because
                    // BeginOutputReadLine and BeginErrorReadLine throw otherwise. RunPythonScript
                    // depends on this, since it redirects neither stream.
                    if (startInfo.RedirectStandardOutput)
                    {
                        exeProcess.BeginOutputReadLine();
                    }

                    if (startInfo.RedirectStandardError)
                    {
                        exeProcess.BeginErrorReadLine();
                    }

                    // Waits without a timeout, which also waits for the redirected streams to
                    // drain, so all logged output comes before the exit-code check.
                    exeProcess.WaitForExit();
                    _cancellationRegister.Dispose();

                    // Any non-zero exit code fails the step, and a process killed on cancellation
                    // also ends with a non-zero code.
                    if (exeProcess.ExitCode != 0)
                    {
                        LogManager.Log($"Process exited with code {exeProcess.ExitCode} for {Name()}");
                        throw new Exception($"Process for {Name()} failed with exit code {exeProcess.ExitCode}");
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Log($"Error during process execution for {Name()}: {ex.Message}");
                    throw;
                }
            }
            finally
            {
                // The process object is disposed whether the run succeeded, failed or was
                // cancelled.
                exeProcess.Dispose();
            }
        }

        public void Uninstall()
        {
            try
            {
                LogManager.LogInstallationStep(Name(), "Uninstallation", "Started");
                // StartUninstall is virtual; subclasses that install into a folder delete
                // directories instead of running a program. Exceptions are logged and rethrown.
                OnUninstallationStart(Name(), null);
                StartUninstall();
                LogManager.LogInstallationStep(Name(), "Uninstallation", "Completed");
                OnSubProcessComplete(Name(), null);
            }
            catch (Exception e)
            {
                LogManager.Log($"Uninstallation failed for {Name()}", e);
                throw;
            }
        }

        public virtual bool IsInstalled()
        {
            // A file that exists with CanOverwrite false gives true, and the item is skipped. A
            // missing file, or CanOverwrite true, gives false.
            return File.Exists(InstalledPath) && !CanOverwrite;
        }

        protected virtual void StartUninstall()
        {
            LogManager.Log($"Starting uninstallation process for {Name()}");

            // Runs UninstalledPath directly with UninstallArguments, with no window and both
            // streams redirected for logging.
            var startInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = UninstalledPath,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = UninstallArguments,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            Process exeProcess = new Process
            {
                StartInfo = startInfo
            };

            try
            {
                exeProcess.OutputDataReceived += (sender, args) =>
                {
                    if (!string.IsNullOrEmpty(args.Data))
                    {
                        var outputContent = $"[{Name()} Uninstall Output] {args.Data}";
                        LogManager.Log(outputContent);
                    }
                };

                exeProcess.ErrorDataReceived += (sender, args) =>
                {
                    if (!string.IsNullOrEmpty(args.Data))
                    {
                        var errorContent = $"[{Name()} Uninstall Error] {args.Data}";
                        LogManager.Log(errorContent);
                    }
                };

                // On cancellation the uninstaller process is killed; the registration is disposed
                // right after the process exits.
                _cancellationRegister = CancelToken.Register(() =>
                {
                    LogManager.Log($"Uninstallation process cancelled for {Name()}");
                    exeProcess.Kill();
                });

                exeProcess.Start();
                exeProcess.BeginOutputReadLine();
                exeProcess.BeginErrorReadLine();

                exeProcess.WaitForExit();
                _cancellationRegister.Dispose();

                // Non-zero exit codes, including the one left after a kill, make Uninstall log and
                // rethrow.
                if (exeProcess.ExitCode != 0)
                {
                    LogManager.Log($"Uninstallation process exited with code {exeProcess.ExitCode} for {Name()}");
                    throw new Exception($"Uninstallation failed for {Name()} with exit code {exeProcess.ExitCode}");
                }
            }
            finally
            {
                exeProcess.Dispose();
            }
        }

        /// <summary>
        /// Name() labels every log line and is the sender of every event.
        /// </summary>
        public abstract string Name();

        private string GetTempPath()
        {
            // Path.Combine adds the separator, so C:\Temp\ plus Selmerel gives C:\Temp\Selmerel.
            return Path.Combine(Path.GetTempPath(), "Selmerel");
        }
    }
}
