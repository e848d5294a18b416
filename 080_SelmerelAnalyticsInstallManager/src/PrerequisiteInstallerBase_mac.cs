using System.Diagnostics;
using System.IO.Compression;
using SharpCompress.Readers;

namespace Selmerel.AnalyticsInstallManager
{
    /// <summary>
    /// Base of the installers used off Windows. The manager downloads everything up front only on Windows,
    /// so here Install fetches the file itself before installing it.
    /// </summary>
    public abstract class PrerequisiteInstallerBase_mac : IPrerequisite
    {
        protected PrerequisiteInstallerBase_mac(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
        }

        protected abstract string Url { get; }

        protected abstract string FileName { get; }

        protected abstract string Arguments { get; }

        protected abstract string UninstallArguments { get; }

        public abstract string InstalledPath { get; }

        public abstract string UninstalledPath { get; }

        public virtual bool CanOverwrite { get; } = false;

        protected CancellationToken CancelToken { get; }

        protected string TempDirectory => Path.Combine(Path.GetTempPath(), "Selmerel");

        protected string DownloadedFilePath => Path.Combine(TempDirectory, FileName);

        public event EventHandler? SubProcessCompleted;
        public event EventHandler? DownloadStarted;
        public event EventHandler? InstallationStarted;
        public event EventHandler? UninstallationStarted;

        protected void OnSubProcessComplete(object? sender, EventArgs? e)
        {
            SubProcessCompleted?.Invoke(sender, e);
        }

        protected void OnInstallationStart(object? sender, EventArgs? e)
        {
            InstallationStarted?.Invoke(sender, e);
        }

        public async Task DownloadAsync()
        {
            await DownloadFileAsync(Url, FileName, "Download");
        }

        protected async Task DownloadLibrariesAsync(string url, string fileName)
        {
            await DownloadFileAsync(url, fileName, "Library Download");
        }

        private async Task DownloadFileAsync(string url, string fileName, string step)
        {
            try
            {
                if (CancelToken.IsCancellationRequested)
                {
                    return;
                }

                LogManager.LogInstallationStep(Name(), step, "Started");
                DownloadStarted?.Invoke(Name(), null);
                HttpClientHelper.CreateClient(CancelToken);
                await HttpClientHelper.DownloadFile(url, TempDirectory, fileName);
                LogManager.Log($"Downloaded {fileName} from {url} to {TempDirectory}");
                LogManager.LogInstallationStep(Name(), step, "Completed");
                OnSubProcessComplete(Name(), null);
            }
            catch (Exception e)
            {
                LogManager.Log($"{step} failed for {Name()}", e);
                throw;
            }
        }

        public void Install()
        {
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                DownloadAsync().GetAwaiter().GetResult();
                if (CancelToken.IsCancellationRequested)
                {
                    return;
                }

                LogManager.LogInstallationStep(Name(), "Installation", "Started");
                OnInstallationStart(Name(), null);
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
            LogManager.Log($"Starting installation process for {Name()} from {DownloadedFilePath}");
            MakeExecutable(DownloadedFilePath);
            StartProcess(DownloadedFilePath, Arguments);
        }

        /// <summary>
        /// Unpacks the downloaded archive into the installation directory, keeping its folders.
        /// </summary>
        protected void ExtractDownloadedFile()
        {
            Directory.CreateDirectory(StaticFilePaths.InstallationDirectory);
            LogManager.Log($"Extracting {Name()} from {DownloadedFilePath} to {StaticFilePaths.InstallationDirectory}");

            using Stream stream = File.OpenRead(DownloadedFilePath);
            using var zip = ZipFile.OpenRead(DownloadedFilePath);
            var reader = ReaderFactory.Open(stream);
            while (reader.MoveToNextEntry())
            {
                if (CancelToken.IsCancellationRequested)
                {
                    return;
                }

                if (!reader.Entry.IsDirectory)
                {
                    reader.WriteEntryToDirectory(StaticFilePaths.InstallationDirectory, new SharpCompress.Common.ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                    // SharpCompress keeps no Unix mode: the zip's central directory holds it in the upper 16 bits of the external attributes.
                    var mode = (UnixFileMode)((zip.GetEntry(reader.Entry.Key).ExternalAttributes >> 16) & 0x1FF);
                    if (mode != 0)
                    {
                        File.SetUnixFileMode(Path.Combine(StaticFilePaths.InstallationDirectory, reader.Entry.Key), mode);
                    }
                }
            }
        }

        protected static void MakeExecutable(string path)
        {
            File.SetUnixFileMode(path, File.GetUnixFileMode(path) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
        }

        protected void StartProcess(string fileName, string arguments)
        {
            var startInfo = new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = arguments ?? string.Empty,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using var exeProcess = new Process { StartInfo = startInfo };
            exeProcess.OutputDataReceived += (sender, args) =>
            {
                if (!string.IsNullOrEmpty(args.Data))
                {
                    LogManager.Log($"[{Name()} Output] {args.Data}");
                }
            };

            exeProcess.ErrorDataReceived += (sender, args) =>
            {
                if (!string.IsNullOrEmpty(args.Data))
                {
                    LogManager.Log($"[{Name()} Error] {args.Data}");
                }
            };

            LogManager.Log($"Attempting to start process for {Name()}");
            if (!exeProcess.Start())
            {
                throw new InvalidOperationException($"Failed to start process for {Name()}");
            }

            exeProcess.BeginOutputReadLine();
            exeProcess.BeginErrorReadLine();

            using (CancelToken.Register(() =>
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
            }))
            {
                exeProcess.WaitForExit();
            }

            if (exeProcess.ExitCode != 0)
            {
                LogManager.Log($"Process exited with code {exeProcess.ExitCode} for {Name()}");
                throw new Exception($"Process for {Name()} failed with exit code {exeProcess.ExitCode}");
            }
        }

        public void Uninstall()
        {
            try
            {
                LogManager.LogInstallationStep(Name(), "Uninstallation", "Started");
                UninstallationStarted?.Invoke(Name(), null);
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

        protected virtual void StartUninstall()
        {
            LogManager.Log($"Starting uninstallation process for {Name()}");
            StartProcess(UninstalledPath, UninstallArguments);
        }

        public virtual bool IsInstalled()
        {
            return File.Exists(InstalledPath) && !CanOverwrite;
        }

        public abstract string Name();
    }
}
