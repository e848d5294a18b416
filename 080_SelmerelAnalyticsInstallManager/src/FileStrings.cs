/*
 * Names the files that downloads are saved under; tools that ship separate Windows and macOS
 * installers pick their name through PlatformDetector on each access.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public static class FileStrings
    {
        /// <summary>
        /// The const members are fixed compile-time strings shared by both platforms, so unlike the
        /// properties they can appear in constant expressions.
        /// </summary>
        public const string Python311 = "Python311.zip";
        public static string R => PlatformDetector.GetPlatformSpecificPath("R-4.0.2-win.exe", "R-4.0.2.pkg");
        public const string PythonScripts = "PythonInterpreterScripts.zip";
        public static string PythonServer => "PythonServer.zip";
        public static string Ffmpeg => PlatformDetector.GetPlatformSpecificPath("ffmpeg-7.0.2-essentials_build.zip", "ffmpeg-7.0.2-macosx10.9.zip");
        public static string Jdk => PlatformDetector.GetPlatformSpecificPath("jdk-17_windows-x64_bin.exe", "jdk-17_macosx-x64_bin.dmg");
        public static string ImageMagick => PlatformDetector.GetPlatformSpecificPath("ImageMagick-7.1.0-40-Q16-HDRI-x64-dll.exe", "ImageMagick-7.1.0-40-Q16-HDRI-x64-dll.dmg");
        public static string Tesseract => PlatformDetector.GetPlatformSpecificPath("tesseract-ocr-w64-setup-v5.1.0.20220510.exe", "tesseract-5.1.0.pkg");
        public const string RLibsTextPath = "RLibs.txt";
    }
}
