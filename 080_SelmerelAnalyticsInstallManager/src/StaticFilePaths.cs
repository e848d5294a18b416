/*
 * Collects fixed directory paths, with Windows and macOS forms chosen through PlatformDetector,
 * plus download folder URLs and library file names. The directory properties are rebuilt on each
 * access, while the const strings are the same on both platforms.
 */
using System.IO;

namespace Selmerel.AnalyticsInstallManager
{
    public static class StaticFilePaths
    {
        /// <summary>
        /// Same strings as InstalledPaths.BaseDir. The paths below spell this prefix out again
        /// rather than combining it, so a change to it must be repeated in each one.
        /// </summary>
        public static string InstallationDirectory => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares",
            "/Applications/Selmerel Software/Softwares");

        public static string RLibraryDirectory => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares\\R 4.0.2\\library",
            "/Applications/Selmerel Software/Softwares/R 4.0.2/library");

        public static string PyDirectory => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares\\Python311",
            "/Applications/Selmerel Software/Softwares/Python");

        public static string PyServerDirectory => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares\\PythonServer",
            "/Applications/Selmerel Software/Softwares/PythonServer");

        public static string PyServerTempDirectory => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares\\PythonServer\\dist\\SelmerelAPI\\temp",
            "/Applications/Selmerel Software/Softwares/PythonServer/dist/SelmerelAPI/temp");

        public static string FfmpegDirectory => PlatformDetector.GetPlatformSpecificPath(
            "C:\\Program Files\\Selmerel Software\\Softwares\\ffmpeg-7.0.2-essentials_build",
            "/Applications/Selmerel Software/Softwares/ffmpeg-7.0.2-essentials_build");

        /// <summary>
        /// The macOS form starts with a slash and the Windows form does not.
        /// </summary>
        public static string PyExecuter => PlatformDetector.GetPlatformSpecificPath(
            "python.exe",
            "/python3");

        /// <summary>
        /// On Windows this is the user's temp folder from Path.GetTempPath, which ends with a
        /// separator; macOS uses the fixed /tmp, which does not.
        /// </summary>
        public static string TempDirectory => PlatformDetector.GetPlatformSpecificPath(
            Path.GetTempPath(),
            "/tmp");

        public const string PackagesDirectoryPath = "https://installer-host.example/Downloads/InstallManager/R-Packages/src/contrib";
        public const string InstallersDirectoryPath = "https://installer-host.example/Downloads/InstallManager/Installers";
        public const string PyLibraryDirForDs = "https://installer-host.example/Downloads/InstallManager/Python-Libraries/Data-Science/";
        public const string PyLibraryDirForRm = "https://installer-host.example/Downloads/InstallManager/Python-Libraries/Data-Extraction/";
        /// <summary>
        /// As a wildcard pattern, *zip matches any name ending in zip, with or without a dot before
        /// it.
        /// </summary>
        public const string PackagesFileExtension = "*zip";
        /// <summary>
        /// These names match the last segments of the corresponding InstallerUrls entries.
        /// </summary>
        public const string DsPythonFile = "DSPackages.py";
        public const string RmPythonFile = "OCRPackages_311.py";
        public const string RmPythonFile_Mac = "OCRPackages_Mac.py";
        public const string AutoMLPythonFile = "AutoMLPackages.py";
        public const string ProductTypeFile = "ProductType.txt";
    }
}
