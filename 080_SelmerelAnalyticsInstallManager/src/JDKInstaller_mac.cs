namespace Selmerel.AnalyticsInstallManager
{
    internal class JDKInstaller_mac : PrerequisiteInstallerBase_mac
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.JdkArguments, StaticFilePaths.InstallationDirectory);

        public JDKInstaller_mac(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.Jdk;

        protected override string FileName => FileStrings.Jdk;

        protected override string UninstallArguments => UninstallerArguments.JdkArguments;

        public override string InstalledPath => InstalledPaths.Jdk;

        public override string UninstalledPath => UninstallerPaths.Jdk;

        public override string Name()
        {
            return "JDK 17.0.2";
        }
    }
}
