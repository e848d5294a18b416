/*
 * Windows JDK prerequisite whose download, install and uninstall run in the base class; after a
 * fresh install Package calls Configure to set JAVA_HOME for the whole machine.
 */
namespace Selmerel.AnalyticsInstallManager
{
    internal class JDKInstaller_windows : PrerequisiteInstallerBase_windows, IRequiresConfiguration
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.JdkArguments, StaticFilePaths.InstallationDirectory);

        public JDKInstaller_windows(CancellationToken cancelToken) : base(cancelToken)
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

        public void Configure()
        {
            // This reads the process environment, so JAVA_HOME is written only when it is missing
            // or empty here. The value written is the parent folder of JdkEnv, because
            // GetDirectoryName turns a\b\c into a\b.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("JAVA_HOME")))
            {
                Environment.SetEnvironmentVariable("JAVA_HOME", Path.GetDirectoryName(InstalledPaths.JdkEnv), EnvironmentVariableTarget.Machine);
            }
        }
    }
}
