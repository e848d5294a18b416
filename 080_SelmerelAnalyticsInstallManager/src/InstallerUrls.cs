/*
 * Lists where installers, library scripts, cloud builds and version files are downloaded from,
 * with platform-specific entries chosen through PlatformDetector. HttpClientHelper passes every
 * URL through Resolve before requesting it, so one environment setting can point all downloads at
 * another host while each URL keeps its path.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public static class InstallerUrls
    {
        /// <summary>
        /// The setting (an environment variable) whose value, e.g. http://127.0.0.1:8080, takes the place of the
        /// scheme and host of every URL the manager downloads from; unset, the URLs are used as written.
        /// </summary>
        public const string HostSetting = "SELMEREL_INSTALLER_HOST";

        /// <summary>
        /// The variable is read on every call, so changing it mid-run affects later requests. When
        /// it is set, only the path and query of the URL survive: scheme, host and port come from
        /// the setting. Trailing slashes on the setting are dropped, so exactly one slash joins the
        /// two parts, and PathAndQuery keeps escapes such as %20. A URL with path /a/b.zip thus
        /// becomes the setting's host and port followed by /a/b.zip. new Uri throws for a relative
        /// or malformed URL, but only when an override is set.
        /// </summary>
        public static string Resolve(string url)
        {
            var host = Environment.GetEnvironmentVariable(HostSetting);
            return string.IsNullOrEmpty(host) ? url : host.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// The entries use two different hosts, and an override maps both onto the single host it
        /// names, so that host must serve both path trees.
        /// </summary>
        public static string R => PlatformDetector.GetPlatformSpecificPath("https://wp.installer-host.example/Downloads/InstallManager/Installers/R-4.0.2-win.exe",
            "https://wp.installer-host.example/Downloads/InstallManager/Installers/R-4.0.2.pkg");

        public static string FfmpegLibrary => PlatformDetector.GetPlatformSpecificPath("https://wp.installer-host.example/Downloads/InstallManager/Installers/ffmpeg-7.0.2-essentials_build.zip",
            "https://wp.installer-host.example/Downloads/InstallManager/Installers/ffmpeg-7.0.2-macosx10.9.zip");

        public const string PythonServer = "https://download.installer-host.example/Downloads/InstallManager/Installers/PythonServer.zip";
        public const string Python311 = "https://download.installer-host.example/Downloads/InstallManager/Installers/Python311.zip";
        /// <summary>
        /// The %20 is already escaped, so Resolve passes it through unchanged.
        /// </summary>
        public const string PythonLibrariesDs = "https://wp.installer-host.example/Downloads/InstallManager/Python-Libraries/Data%20Science/DSPackages.py";
        public const string PythonLibrariesAutoMl = "https://wp.installer-host.example/Downloads/InstallManager/Python-Libraries/Data%20Science/AutoMLPackages.py";
        public static string Jdk => PlatformDetector.GetPlatformSpecificPath("https://wp.installer-host.example/Downloads/InstallManager/Installers/jdk-17_windows-x64_bin.exe",
            "https://wp.installer-host.example/Downloads/InstallManager/Installers/jdk-17_macosx-x64_bin.dmg");

        public static string ImageMagick => PlatformDetector.GetPlatformSpecificPath("https://wp.installer-host.example/Downloads/InstallManager/Installers/ImageMagick-7.1.0-40-Q16-HDRI-x64-dll.exe",
            "https://wp.installer-host.example/Downloads/InstallManager/Installers/ImageMagick-7.1.0-40-Q16-HDRI-x64-dll.dmg");

        public static string Tesseract => PlatformDetector.GetPlatformSpecificPath("https://wp.installer-host.example/Downloads/InstallManager/Installers/tesseract-ocr-w64-setup-v5.1.0.20220510.exe",
            "https://wp.installer-host.example/Downloads/InstallManager/Installers/tesseract-5.1.0.pkg");

        public static string PythonLibrariesRm => PlatformDetector.GetPlatformSpecificPath("https://download.installer-host.example/Downloads/InstallManager/Python-Libraries/OCRPackages_311.py",
            "https://download.installer-host.example/Downloads/InstallManager/Python-Libraries/OCRPackages_Mac.py");

        /// <summary>
        /// The trailing slash lets a package file name be appended directly.
        /// </summary>
        public const string RLibrariesDir = "https://wp.installer-host.example/Downloads/InstallManager/R-Packages/src/contrib/";
        public const string RmCloudInstaller = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/ReportMiner.exe";
        public const string DpbCloudInstaller = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/DataPipelineBuilder.exe";
        /// <summary>
        /// Cloud builds come in three channels, Testing, Production and Staging, and each channel
        /// has an installer and a version text file in the same folder.
        /// </summary>
        public const string DpCloudInstallerTesting = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/Testing/Dataprep.exe";
        public const string DpCloudInstallerProduction = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/Production/Dataprep.exe";
        public const string DpCloudInstallerStaging = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/Staging/Dataprep.exe";
        public const string VersionTextFileTesting = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/Testing/120.txt";
        public const string VersionTextFileProduction = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/Production/120.txt";
        public const string VersionTextFileStaging = "https://download.installer-host.example/Downloads/Builds/Cloud/12/0/0/Staging/120.txt";

    }
}
