using System.Diagnostics;
using SharpCompress.Readers;

namespace Selmerel.AnalyticsInstallManager
{
    internal class PyInstaller_windows : PrerequisiteInstallerBase_windows, IRequiresLibraries
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.PythonArguments, StaticFilePaths.InstallationDirectory);

        public PyInstaller_windows(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.Python311;

        protected override string FileName => FileStrings.Python311;

        protected override string UninstallArguments => null;

        public override string InstalledPath => InstalledPaths.Py;

        public override string UninstalledPath => null;

        public string LibsUrl { get; init; }

        public string LibsFileName { get; init; }

        public bool LibrariesRequired { get; set; }

        public override string Name()
        {
            return "Python 3.11.0";
        }

        public override bool IsInstalled()
        {
            var pythonPath = Path.Combine(StaticFilePaths.PyDirectory, StaticFilePaths.PyExecuter);
            var installed = File.Exists(pythonPath);
            LogManager.Log($"Checking if Python 3.11 is installed at {pythonPath}: {installed}");
            return installed;
        }

        public void InstallLibraries()
        {
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            DownloadLibrariesAsync(LibsUrl, LibsFileName).Wait();
            RunPythonScript();
        }

        private void RunPythonScript()
        {
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            OnInstallationStart(Name() + " Libraries", null);

            var requirementsFilePath = TempDirectory + @"\" + LibsFileName;

            var startInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(StaticFilePaths.PyDirectory, StaticFilePaths.PyExecuter),
                Arguments = "\"" + requirementsFilePath + "\"",
                UseShellExecute = false,
                CreateNoWindow = true
            };

            StartProcess(startInfo);
            OnSubProcessComplete(Name(), null);
        }

        protected override void StartInstall()
        {
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            if (!Directory.Exists(StaticFilePaths.InstallationDirectory))
            {
                Directory.CreateDirectory(StaticFilePaths.InstallationDirectory);
            }

            var zipPath = TempDirectory + @"\" + FileName;

            LogManager.Log($"Extracting Python from {zipPath} to {StaticFilePaths.InstallationDirectory}");

            using (Stream stream = File.OpenRead(zipPath))
            {
                var reader = SharpCompress.Readers.ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (CancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    if (!reader.Entry.IsDirectory)
                    {
                        var options = new SharpCompress.Common.ExtractionOptions()
                        {
                            ExtractFullPath = true,
                            Overwrite = true
                        };
                        reader.WriteEntryToDirectory(StaticFilePaths.InstallationDirectory, options);
                    }
                }
            }
        }

        protected override void StartUninstall()
        {
            Directory.Delete(StaticFilePaths.PyDirectory, true);
        }
    }
}
