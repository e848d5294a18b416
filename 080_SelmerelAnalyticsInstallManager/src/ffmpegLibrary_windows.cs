/*
 * Installs the ffmpeg library on Windows by unpacking the downloaded archive into the installation
 * directory. Configure then adds its bin folder to the machine PATH. Uninstall deletes the ffmpeg
 * directory instead of running an uninstaller, and the installed check stays the base class's test
 * of InstalledPath.
 */
using SharpCompress.Readers;

namespace Selmerel.AnalyticsInstallManager
{
    internal class ffmpegLibrary_windows : PrerequisiteInstallerBase_windows, IRequiresConfiguration
    {
        protected override string Arguments { get; } = string.Format(InstallArguments.PythonArguments, StaticFilePaths.InstallationDirectory);

        public ffmpegLibrary_windows(CancellationToken cancelToken) : base(cancelToken)
        {
        }

        protected override string Url => InstallerUrls.FfmpegLibrary;

        protected override string FileName => FileStrings.Ffmpeg;

        protected override string UninstallArguments => null;

        public override string InstalledPath => InstalledPaths.Ffmpeg;

        public override string UninstalledPath => null;

        /// <summary>
        /// Each access returns a new one-element list holding the bin folder under FfmpegDirectory.
        /// </summary>
        public List<string> EnvironmentPaths => new List<string>()
        {
             Path.Combine(StaticFilePaths.FfmpegDirectory, "bin")
        };

        public bool LibrariesRequired { get; set; }

        protected override void StartInstall()
        {
            if (CancelToken.IsCancellationRequested)
            {
                return;
            }

            if (!Directory.Exists(StaticFilePaths.InstallationDirectory))
            {
                Directory.CreateDirectory(StaticFilePaths.InstallationDirectory);
            }

            // Opens the same temp file the base download saved, since FileStrings.Ffmpeg is also
            // FileName. Extraction stops between entries on cancellation.
            using (Stream stream = File.OpenRead(TempDirectory + @"\" + FileStrings.Ffmpeg))
            {
                var reader = SharpCompress.Readers.ReaderFactory.Open(stream);
                while (reader.MoveToNextEntry())
                {
                    if (CancelToken.IsCancellationRequested)
                    {
                        return;
                    }

                    if (!reader.Entry.IsDirectory)
                    {
                        var options = new SharpCompress.Common.ExtractionOptions()
                        {
                            ExtractFullPath = true,  // Extract the full directory structure
                            Overwrite = true         // Overwrite existing files
                        };
                        reader.WriteEntryToDirectory(StaticFilePaths.InstallationDirectory, options);
                    }
                }
            }
        }

        public override string Name()
        {
            return "ffmpeg library";
        }

        protected override void StartUninstall()
        {
            // Recursive delete; throws if the directory is missing.
            Directory.Delete(StaticFilePaths.FfmpegDirectory, true);
        }

        public void Configure()
        {
            // Reads the machine-level PATH, not the process one, and treats a missing value as
            // empty.
            var path = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Machine) ?? string.Empty;

            foreach (var item in EnvironmentPaths)
            {
                // Contains is a substring test, so an entry already inside a longer path counts as
                // present. For example, PATH A;B plus C\bin gives A;B;C\bin, and an empty PATH
                // gives just C\bin.
                if (!path.Contains(item))
                {
                    path += (!string.IsNullOrEmpty(path) ? Path.PathSeparator.ToString() : "") + item;
                }
            }

            // PATH is written back at machine scope even when nothing was added; the current
            // process's PATH does not change.
            Environment.SetEnvironmentVariable("PATH", path, EnvironmentVariableTarget.Machine);
        }
    }
}
