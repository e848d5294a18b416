/*
 * Presents a loaded project as an archive, so items and file lists come from the project's folder
 * tree. The path constructor reuses the current project when the path matches the controller's
 * current project path and loads it otherwise; either way it then becomes the current project. The
 * ConfigFile getter compares the file's write time on disk with the UpdateDtTm set in
 * PostProcessConfigFile and reloads the config once when the disk copy is newer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;
using Rebex.IO.Compression;

namespace Selmerel.Transfer.Server
{
    public class LorlaviaArchiveProject : LorlaviaArchiveFileSystem
    {
        private const int CACHE_EXPIRY_SECONDS = 60;
        private static readonly ConcurrentDictionary<string, (DateTime timestamp, DateTime cachedAt)> _configFileTimestampCache = new();

        public LorlaviaArchiveProject(string projectFilePath, bool isRunTime = false, bool isReadOnly = false, IFileContext fileContext = null)
            : base(projectFilePath, isRunTime: isRunTime, isReadOnly: isReadOnly)
        {
            // The paths are compared with case ignored under the current culture, so paths that
            // differ only in letter case name the same project.
            if (!string.IsNullOrEmpty(projectFilePath) &&
                JaldaLinContext.ProjectController != null &&
                StringComparer.CurrentCultureIgnoreCase.Compare(JaldaLinContext.ProjectController.CurrentProjectPath, projectFilePath) == 0)
            {
                ArchiveProject = Project.Current;
            }

            // ??= keeps a reused project and loads the file only when none was taken; the result
            // replaces Project.Current in both cases.
            Project.Current = ArchiveProject ??= Project.Load(projectFilePath, new FileType[1], context: fileContext);
        }

        /// <summary>
        /// Wraps a project that is already loaded, using its name as the archive path, and leaves
        /// Project.Current unchanged.
        /// </summary>
        public LorlaviaArchiveProject(Project project)
            : base(project.Name, isRunTime: false, isReadOnly: false)
        {
            ArchiveProject = project;
        }

        public Project ArchiveProject { get; }

        public override IEnumerable<SharedItemInfo> SharedItemInfos
        {
            get
            {
                // Lists the items of this archive's project, or nothing when none is loaded.
                if (ArchiveProject != null)
                    return ArchiveProject.GetFileItems(ArchiveProject.TopFolder, recursive: true).Select(item => SharedItemInfo.Create(item, this)).OfType<SharedItemInfo>();
                return Array.Empty<SharedItemInfo>();
            }
        }

        public override Stream CreateArchiveItemReadStream(string archivePath, IFileContext context = null)
        {
            try
            {
                return CreateReadStreamImp(archivePath, context);
            }
            catch (ZipException x)
            {
                // ZIP read errors are rethrown wrapped in TransferException, and other exceptions
                // pass through unchanged.
                throw new TransferException(x);
            }
        }

        public override IEnumerable<string> GetFileList(params FileType[] fileTypes)
        {
            // Only paths whose name has a type in fileTypes are kept. With no project the result
            // is empty, and with no fileTypes nothing matches.
            return ArchiveProject?.GetFilePaths(ArchiveProject.TopFolder, item =>
                fileTypes.Contains(item.Name.GetFileType())
            ) ?? Array.Empty<string>();
        }

        public override ConfigFile ConfigFile
        {
            get
            {
                var configFile = base.ConfigFile;

                // Check if config file is outdated and needs reloading
                if (ShouldCheckConfigFileTimestamp(configFile) && IsConfigFileNewer(configFile))
                {
                    // Clearing the stored config makes the base getter load it again, so this
                    // second call returns the fresh copy.
                    ClearConfigFile();
                    return base.ConfigFile;
                }

                return configFile;
            }
        }

        private bool ShouldCheckConfigFileTimestamp(ConfigFile configFile)
        {
            // No check is made when the config has no path, no project is loaded, or the file is
            // missing in the tenant's file context.
            return configFile?.ConfigFilePath != null &&
                   ArchiveProject != null &&
                   FilePath.FileExists(configFile.ConfigFilePath, TenantContext.FileContext);
        }

        private bool IsConfigFileNewer(ConfigFile configFile)
        {
            if (configFile == null || configFile.ConfigFilePath == null)
                return false;

            var actualWriteTime = ConfigFile.GetLastWriteTime(configFile.ConfigFilePath);
            var cachedTime = configFile.UpdateDtTm;

            // For example, a file written at 10:05 against an UpdateDtTm of 10:00 counts as newer,
            // while equal times do not.
            return actualWriteTime > cachedTime;
        }

        protected override void PostProcessConfigFile(string path, ConfigFile config)
        {
            if (config != null &&
                string.IsNullOrEmpty(config.ConfigFilePath) &&
                !string.IsNullOrEmpty(path) &&
                FilePath.FileExists(path))
            {
                // Cloud paths get no local write time, so UpdateDtTm keeps its value while
                // ConfigFilePath is still set.
                if (!path.IsCloudPath())
                {
                    var info = new FileInfo(path);
                    config.UpdateDtTm = info.LastWriteTime;
                }
                config.ConfigFilePath = path;
            }
        }
    }
}
