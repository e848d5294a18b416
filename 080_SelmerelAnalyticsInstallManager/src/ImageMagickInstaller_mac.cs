namespace Selmerel.AnalyticsInstallManager
{
    internal class ImageMagickInstaller_mac : PrerequisiteInstallerBase_mac
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.ImageMagickArguments, StaticFilePaths.InstallationDirectory);

        public ImageMagickInstaller_mac(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.ImageMagick;

        protected override string FileName => FileStrings.ImageMagick;

        protected override string UninstallArguments => UninstallerArguments.ImageMagickArguments;

        public override string InstalledPath => InstalledPaths.ImageMagick;

        public override string UninstalledPath => UninstallerPaths.ImageMagick;

        public override string Name()
        {
            return "Image Magick";
        }
    }
}
