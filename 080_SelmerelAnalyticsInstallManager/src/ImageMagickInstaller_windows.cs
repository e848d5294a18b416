/*
 * Describes the Windows ImageMagick prerequisite only through the settings the shared base class
 * reads: where to download from, the file name, the installer and uninstaller arguments, and the
 * paths that mark it as installed. Download, install, uninstall and the installed check all run in
 * the base class.
 */
namespace Selmerel.AnalyticsInstallManager
{
    internal class ImageMagickInstaller_windows : PrerequisiteInstallerBase_windows
    {        
        protected override string Arguments { get; } = string.Format(InstallArguments.ImageMagickArguments, StaticFilePaths.InstallationDirectory);

        public ImageMagickInstaller_windows(CancellationToken cancelToken) : base(cancelToken)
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
