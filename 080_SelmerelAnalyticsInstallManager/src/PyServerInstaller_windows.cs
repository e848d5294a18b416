using SharpCompress.Readers;

namespace Selmerel.AnalyticsInstallManager
{
    internal class PyServerInstaller_windows : PrerequisiteInstallerBase_windows
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.Default, StaticFilePaths.PyServerDirectory);

        public PyServerInstaller_windows(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.PythonServer;

        protected override string FileName => FileStrings.PythonServer;

        protected override string UninstallArguments => null;

        public override string InstalledPath => InstalledPaths.PyServer;

        public override string UninstalledPath => null;

        public override string Name()
        {
            return "Python Server";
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

            LogManager.Log($"Extracting Python Server from {zipPath} to {StaticFilePaths.InstallationDirectory}");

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
            Directory.Delete(StaticFilePaths.PyServerDirectory, true);
        }
    }
}
