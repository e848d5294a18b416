namespace Selmerel.AnalyticsInstallManager
{
    internal class PyServerInstaller_mac : PrerequisiteInstallerBase_mac
    {
        protected override string Arguments => null;

        public PyServerInstaller_mac(CancellationToken cancelToken) : base(cancelToken)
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
            ExtractDownloadedFile();
        }

        protected override void StartUninstall()
        {
            Directory.Delete(StaticFilePaths.PyServerDirectory, true);
        }
    }
}
