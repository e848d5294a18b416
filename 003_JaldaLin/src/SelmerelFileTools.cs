/*
 * Builds the app's file and folder paths, mostly under the platform data directory that SystemInfo
 * supplies on each access. Several getters create their folder as a side effect. Backup and cache
 * file names come from a local time stamp to the minute plus a random number.
 */
using System;
using System.Globalization;
using System.IO;

namespace JaldaLin
{
    public static class SelmerelFileTools
    {
        #region BASE PATHS

        static string AppDataDirectory => SystemInfo.Current.AppDataDirectory;

        //USED FOR DATABASE AND LOG
        public static string GetDatabasePath()
        {
            string databaseDirectory = AppDataDirectory;

            // On Android every "files" in the data path is replaced by "databases"; File.Exists is
            // false for a folder, so CreateDirectory runs each time and does nothing when the
            // folder already exists.
            if (SystemInfo.Current.IsAndroid)
            {
                databaseDirectory = databaseDirectory.Replace("files", "databases");
                if (!File.Exists(databaseDirectory))
                {
                    Directory.CreateDirectory(databaseDirectory);
                }
            }
            return Path.Combine(databaseDirectory, "selmerel-led");
        }

        #endregion

        #region ELECTRONIC SIGNATURE

        /// <summary>
        /// Each read creates the folder if it is absent.
        /// </summary>
        public static string BackupsDirectory => AppExternalDataDirectory;


        #endregion

        #region APP EXTERNAL DATA DIRECTORY

        /// <summary>
        /// Shares the "jaldalin10" folder with the firmware paths below.
        /// </summary>
        static string AppExternalDataDirectory
        {
            get
            {
                // Created on every read if absent, so callers can write into it directly.
                string appExternalDataDirectory = Path.Combine(AppDataDirectory, "jaldalin10");
                EnsureDirectoryExists(appExternalDataDirectory);
                return appExternalDataDirectory;
            }
        }

        #endregion

        #region SOUNDS

        /// <summary>
        /// Only a path; the folder is not created.
        /// </summary>
        public static string SoundsDirectory => Path.Combine(AppDataDirectory, "sounds");

        #endregion

        #region FIRMWARES

        /// <summary>
        /// Firmware folders are only combined into paths here; nothing is created.
        /// </summary>
        static string FirmwaresDirectory => Path.Combine(AppDataDirectory, "jaldalin10", "firmwares");
        public static string FirmwaresCurrentDirectory => Path.Combine(FirmwaresDirectory, FirmwareType.FileCurrent.ToDirectory());
        public static string FirmwaresLastDirectory => Path.Combine(FirmwaresDirectory, FirmwareType.FileLast.ToDirectory());
        public static string FirmwaresCustomDirectory => Path.Combine(FirmwaresDirectory, FirmwareType.FileCustom.ToDirectory());

        public static string DownloadedReleaseNotesXml => Path.Combine(FirmwaresCurrentDirectory, "release_notes_downloaded.xml");
        public static string DownloadedReleaseNotesHtml => Path.Combine(FirmwaresCurrentDirectory, "release_notes_downloaded.html");

        #endregion

        public static string LoggerFileOutputFile => Path.Combine(AppDataDirectory, "logger_output.txt");

        #region TARGETS MAPS

        public static string TargetsMapsFile => Path.Combine(AppDataDirectory, "targets_maps.txt");


        #endregion

        #region RELEASE NOTES

        public static string ReleaseNotesHtml => Path.Combine(AppDataDirectory, "release_notes.html");

        #endregion

        #region KEYPAD STORE

        public static string KeypadStoreFile => Path.Combine(AppDataDirectory, "keypad_store_data.json");

        #endregion

        #region Light Log decompress

        public static string GetLightLogPathDecompressed(string name)
        {
            return Path.Combine(AppDataDirectory, name);
        }

        #endregion

        #region MISC

        /// <summary>
        /// The name is local time to the minute as yyyy_MM_dd_HH_mm plus a random number from 0 to
        /// 16777214, since NextDouble stays below 1; names made in the same minute differ only by
        /// that number.
        /// </summary>
        static string GenerateFileName()
        {
            string datetime;
            int randomUInt32;

            DateTime datetimeNow = DateTime.UtcNow;
            datetimeNow = datetimeNow.ToLocalTime();
            datetime = datetimeNow.ToString("yyyy_MM_dd_HH_mm", CultureInfo.InvariantCulture);

            Random rnd = new Random();
            randomUInt32 = (int)(rnd.NextDouble() * 16777215);

            return $"{datetime}_{randomUInt32}";
        }

        #endregion

        #region CACHED FILES

        public static string GetPassOnControlPath(bool giving)
        {
            string takingOrGiving = giving ? "giving" : "taking";
            return Path.Combine(AppDataDirectory, takingOrGiving + ".jaldalin");
        }

        /// <summary>
        /// The cache file name is prefix_timestamp_random.ext, so prefix "log" with ext "txt" gives
        /// log_&lt;time&gt;_&lt;n&gt;.txt.
        /// </summary>
        public static string GenerateCachedFilePath(string prefix, string ext)
        {
            string cacheDirectory = SystemInfo.Current.CacheDirectory;

            string fileName = GenerateFileName();

            //GIVE SOME CONTEXT
            fileName = prefix + "_" + fileName;

            fileName += "." + ext;

            return Path.Combine(cacheDirectory, fileName);
        }

        #endregion

        #region SPECIFIED PATHS

        /// <summary>
        /// Backups go into the jaldalin10 folder, which reading BackupsDirectory creates, with the
        /// .jaldalin extension that IsBackupFile checks.
        /// </summary>
        public static string GenerateBackupFilePath()
        {
            string dir = BackupsDirectory;

            string fileName = GenerateFileName();
            fileName += ".jaldalin";

            return Path.Combine(dir, fileName);
        }

        /// <summary>
        /// Uses the name as given, with .cs added.
        /// </summary>
        public static string GenerateXmlClassFilePath(string name)
        {
            string dir = AppDataDirectory;

            string fileName = name + ".cs";

            return Path.Combine(dir, fileName);
        }

        //IMPORT FILENAME
        const string import_filename = "import.data";        

        #endregion

        /// <summary>
        /// A plain suffix test that is case-sensitive, so .JALDALIN is not recognized.
        /// </summary>
        public static bool IsBackupFile(string path)
        {
            return path.EndsWith(".jaldalin");
        }

        /// <summary>
        /// Both import paths are fixed names in the data folder.
        /// </summary>
        public static string GetImportFilePath()
        {
            string importFilePath = Path.Combine(AppDataDirectory, import_filename);
            return importFilePath;
        }

        const string processing_import_filename = "processing_import.data";
        public static string GetProcessingImportFilePath()
        {
            string processingImportFilePath = Path.Combine(AppDataDirectory, processing_import_filename);
            return processingImportFilePath;
        }

        /// <summary>
        /// Returns false without changing anything when the source is missing; an existing target
        /// is deleted first, so the move overwrites it. Errors from Delete or Move propagate.
        /// </summary>
        public static bool MoveFile(string source, string target)
        {
            if (!File.Exists(source))
            {
                return false;
            }

            if (File.Exists(target))
            {
                File.Delete(target);
            }

            File.Move(source, target);

            return true;
        }

        public static void EnsureDirectoryExists(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
