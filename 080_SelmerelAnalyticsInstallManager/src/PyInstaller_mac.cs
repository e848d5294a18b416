namespace Selmerel.AnalyticsInstallManager
{
    internal class PyInstaller_mac : PrerequisiteInstallerBase_mac, IRequiresLibraries
    {
        protected override string Arguments => null;

        public PyInstaller_mac(CancellationToken cancelToken) : base(cancelToken)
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

        public void InstallLibraries()
        {
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            DownloadLibrariesAsync(LibsUrl, LibsFileName).Wait();
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            OnInstallationStart(Name() + " Libraries", null);
            MakeExecutable(InstalledPath);
            StartProcess(InstalledPath, Path.Combine(TempDirectory, LibsFileName));
            OnSubProcessComplete(Name(), null);
        }

        protected override void StartInstall()
        {
            ExtractDownloadedFile();
        }

        protected override void StartUninstall()
        {
            Directory.Delete(StaticFilePaths.PyDirectory, true);
        }
    }
}
