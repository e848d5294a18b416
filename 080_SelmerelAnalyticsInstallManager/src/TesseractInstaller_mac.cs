namespace Selmerel.AnalyticsInstallManager
{
    internal class TesseractInstaller_mac : PrerequisiteInstallerBase_mac
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.TesseractArguments, StaticFilePaths.InstallationDirectory);

        public TesseractInstaller_mac(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.Tesseract;

        protected override string FileName => FileStrings.Tesseract;

        protected override string UninstallArguments => UninstallerArguments.TesseractArguments;

        public override string InstalledPath => InstalledPaths.Tesseract;

        public override string UninstalledPath => UninstallerPaths.Tesseract;

        public override string Name()
        {
            return "Tesseract 5.1.0";
        }
    }
}
