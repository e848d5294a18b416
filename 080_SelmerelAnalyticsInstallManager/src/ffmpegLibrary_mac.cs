namespace Selmerel.AnalyticsInstallManager
{
    internal class ffmpegLibrary_mac : PrerequisiteInstallerBase_mac
    {
        protected override string Arguments => null;

        public ffmpegLibrary_mac(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.FfmpegLibrary;

        protected override string FileName => FileStrings.Ffmpeg;

        protected override string UninstallArguments => null;

        public override string InstalledPath => InstalledPaths.Ffmpeg;

        public override string UninstalledPath => null;

        public override string Name()
        {
            return "ffmpeg library";
        }

        protected override void StartInstall()
        {
            ExtractDownloadedFile();
        }

        protected override void StartUninstall()
        {
            Directory.Delete(StaticFilePaths.FfmpegDirectory, true);
        }
    }
}
