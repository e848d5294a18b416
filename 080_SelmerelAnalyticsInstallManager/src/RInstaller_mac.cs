namespace Selmerel.AnalyticsInstallManager
{
    internal class RInstaller_mac : PrerequisiteInstallerBase_mac
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.RArguments, StaticFilePaths.InstallationDirectory);

        public RInstaller_mac(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.R;

        protected override string FileName => FileStrings.R;

        protected override string UninstallArguments => UninstallerArguments.RArguments;

        public override string InstalledPath => InstalledPaths.R;

        public override string UninstalledPath => UninstallerPaths.R;

        public override string Name()
        {
            return "R 4.0.2";
        }
    }
}
