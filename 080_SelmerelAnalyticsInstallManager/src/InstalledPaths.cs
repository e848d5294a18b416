/*
 * Gives the locations where installed tools' executables are expected, mostly under one base
 * directory, with Windows or macOS forms chosen through PlatformDetector; UninstallerPaths gives a
 * second set, some of which reuse BaseDir. BaseDir is a static readonly field evaluated once, when
 * the class is first used. Every other member is a property that rebuilds its path on each access.
 */
using System.IO;

namespace Selmerel.AnalyticsInstallManager
{
    public static class InstalledPaths
    {
        public static readonly string BaseDir = PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares",
            "/Applications/Selmerel Software/Softwares");

        /// <summary>
        /// Path.Combine keeps the forward slashes inside the relative part, so the Windows results
        /// mix separators, which Windows file APIs accept.
        /// </summary>
        public static string R => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "R 4.0.2/bin/Rscript.exe"),
            Path.Combine(BaseDir, "R 4.0.2/bin/Rscript"));

        public static string Py => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "Python311/python.exe"),
            Path.Combine(BaseDir, "Python/bin/python3"));

        /// <summary>
        /// Yields the same path as Py on both platforms.
        /// </summary>
        public static string Py311ForAI => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "Python311/python.exe"),
            Path.Combine(BaseDir, "Python/bin/python3"));

        public static string PyServer => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "PythonServer/dist/SelmerelAPI/SelmerelAPI.exe"),
            Path.Combine(BaseDir, "PythonServer/dist/SelmerelAPI/SelmerelAPI"));

        public static string Ffmpeg => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "ffmpeg-7.0.2-essentials_build/bin/ffmpeg.exe"),
            Path.Combine(BaseDir, "ffmpeg-7.0.2-essentials_build/bin/ffmpeg"));

        public static string Jdk => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "JDK/bin/java.exe"),
            Path.Combine(BaseDir, "JDK/bin/java"));

        public static string ImageMagick => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "ImageMagick/magick.exe"),
            Path.Combine(BaseDir, "ImageMagick/bin/magick"));

        /// <summary>
        /// These are fixed absolute locations that do not depend on BaseDir.
        /// </summary>
        public static string Tesseract => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Tesseract-OCR\\tesseract.exe",
            "/usr/local/bin/tesseract");

        /// <summary>
        /// This is a directory rather than an executable, and it has the same form on both
        /// platforms.
        /// </summary>
        public static string JdkEnv => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(BaseDir, "JDK/bin"),
            Path.Combine(BaseDir, "JDK/bin"));
    }

    public static class UninstallerPaths
    {
        public static string R => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(InstalledPaths.BaseDir, "R 4.0.2/unins000.exe"),
            Path.Combine(InstalledPaths.BaseDir, "R 4.0.2/unins000"));

        /// <summary>
        /// Points to a java executable in a system location rather than to an uninstaller under
        /// BaseDir.
        /// </summary>
        public static string Jdk => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Java\\jdk-17\\bin\\java.exe",
            "/usr/bin/java");

        public static string ImageMagick => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(InstalledPaths.BaseDir, "ImageMagick/unins000.exe"),
            Path.Combine(InstalledPaths.BaseDir, "ImageMagick/unins000"));

        /// <summary>
        /// The Windows form lies under BaseDir, not at InstalledPaths.Tesseract's location.
        /// </summary>
        public static string Tesseract => PlatformDetector.GetPlatformSpecificPath(
            Path.Combine(InstalledPaths.BaseDir, "Tesseract/tesseract.exe"),
            "/usr/local/bin/tesseract");
    }
}
