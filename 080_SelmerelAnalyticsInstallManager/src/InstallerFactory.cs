/*
 * Builds each prerequisite installer for the operating system the process runs on. The Windows
 * class is chosen when PlatformDetector reports Windows and the mac class otherwise, so Linux and
 * any other platform also get the mac variant. Every method passes the caller's cancellation token
 * to the installer, which keeps it for downloads, installs and process kills. The two Python
 * methods also pass a libraries URL and file name through object initializers, and both default to
 * null when the caller leaves them out. Callers see only the IPrerequisite view.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public static class InstallerFactory
    {
        public static IPrerequisite CreatePyServerInstaller(CancellationToken cancelToken)
        {
            if (PlatformDetector.IsWindows)
                return new PyServerInstaller_windows(cancelToken);
            else
                return new PyServerInstaller_mac(cancelToken);
        }

        public static IPrerequisite CreateTesseractInstaller(CancellationToken cancelToken)
        {
            if (PlatformDetector.IsWindows)
                return new TesseractInstaller_windows(cancelToken);
            else
                return new TesseractInstaller_mac(cancelToken);
        }

        public static IPrerequisite CreateImageMagickInstaller(CancellationToken cancelToken)
        {
            if (PlatformDetector.IsWindows)
                return new ImageMagickInstaller_windows(cancelToken);
            else
                return new ImageMagickInstaller_mac(cancelToken);
        }

        public static IPrerequisite CreateJDKInstaller(CancellationToken cancelToken)
        {
            if (PlatformDetector.IsWindows)
                return new JDKInstaller_windows(cancelToken);
            else
                return new JDKInstaller_mac(cancelToken);
        }

        public static IPrerequisite CreateFfmpegInstaller(CancellationToken cancelToken)
        {
            if (PlatformDetector.IsWindows)
                return new ffmpegLibrary_windows(cancelToken);
            else
                return new ffmpegLibrary_mac(cancelToken);
        }

        public static IPrerequisite CreateRInstaller(CancellationToken cancelToken)
        {
            if (PlatformDetector.IsWindows)
                return new RInstaller_windows(cancelToken);
            else
                return new RInstaller_mac(cancelToken);
        }

        /// <summary>
        /// The libraries URL and file name are set right after construction. The OCR package passes
        /// the ReportMiner libraries URL with a script name chosen per platform; leaving them out
        /// keeps both properties null.
        /// </summary>
        public static IPrerequisite CreatePyInstaller(CancellationToken cancelToken, string? libsUrl = null, string? libsFileName = null)
        {
            if (PlatformDetector.IsWindows)
                return new PyInstaller_windows(cancelToken) { LibsUrl = libsUrl, LibsFileName = libsFileName };
            else
                return new PyInstaller_mac(cancelToken) { LibsUrl = libsUrl, LibsFileName = libsFileName };
        }

        public static IPrerequisite CreatePyAIInstaller(CancellationToken cancelToken, string? libsUrl = null, string? libsFileName = null)
        {
            if (PlatformDetector.IsWindows)
                return new PyAIInstaller_windows(cancelToken) { LibsUrl = libsUrl, LibsFileName = libsFileName };
            else
                return new PyAIInstaller_mac(cancelToken) { LibsUrl = libsUrl, LibsFileName = libsFileName };
        }
    }
}
