/*
 * Supplies silent command-line arguments for the bundled installers and uninstallers, with each
 * property returning a Windows or a macOS form through PlatformDetector. Install strings carry a
 * {0} placeholder for a target directory; uninstall strings carry none.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public static class InstallArguments
    {
        /// <summary>
        /// The R, Python, ImageMagick and JDK subfolders of {0} match the folder names
        /// InstalledPaths expects under BaseDir, such as Python311 on Windows and Python on macOS.
        /// Default uses {0} itself.
        /// </summary>
        public static string RArguments => PlatformDetector.GetPlatformSpecificPath("/VERYSILENT /DIR=\"{0}\\R 4.0.2\"",
            "--prefix=\"{0}/R 4.0.2\" --quiet");

        public static string PythonArguments => PlatformDetector.GetPlatformSpecificPath("/quiet DefaultJustForMeTargetDir=\"{0}\\Python311\"",
            "--prefix=\"{0}/Python\" --quiet");

        public static string TesseractArguments => PlatformDetector.GetPlatformSpecificPath("/S TargetDir=\"{0}\\Tesseract\"",
            "--prefix=\"{0}/Tesseract\" --quiet");

        public static string ImageMagickArguments => PlatformDetector.GetPlatformSpecificPath("/VERYSILENT /DIR=\"{0}\\ImageMagick\"",
            "--prefix=\"{0}/ImageMagick\" --quiet");

        /// <summary>
        /// The Windows form uses {0} twice, so the JDK and JRE folders sit side by side under one
        /// directory.
        /// </summary>
        public static string JdkArguments => PlatformDetector.GetPlatformSpecificPath("/s INSTALLDIR=\"{0}\\JDK\" /INSTALLDIRPUBJRE=\"{0}\\JRE\"",
            "--prefix=\"{0}/JDK\" --quiet");

        public static string Default => PlatformDetector.GetPlatformSpecificPath("/s /v/qn /vINSTALLDIR=\"{0}\"",
            "--prefix=\"{0}\" --quiet");
    }

    public static class UninstallerArguments
    {
        public static string RArguments => PlatformDetector.GetPlatformSpecificPath("/VERYSILENT",
            "--uninstall --quiet");

        public static string TesseractArguments => PlatformDetector.GetPlatformSpecificPath("/S",
            "--uninstall --quiet");

        public static string ImageMagickArguments => PlatformDetector.GetPlatformSpecificPath("/VERYSILENT",
            "--uninstall --quiet");

        public static string JdkArguments => PlatformDetector.GetPlatformSpecificPath("/X{A2B43423-25AE-511B-9487-A304DCCA672A} /qn",
            "--uninstall --quiet");
    }
}
