/*
 * Packs a project's files into one archive at ArchivePath and reports how the build went. Each
 * build deletes any existing archive, creates a new writable one and writes a project info entry.
 * It then adds files under generated ids and writes two lookup tables built along the way before
 * closing. FileMap, DisplayNameMap and LastId build up on the instance across every AddFile call,
 * and FileMap also decides which shared resources still need adding. Per-file problems are
 * collected in a SharedResourceEnumerator, written to a .log beside the archive and summed up as a
 * ProjectErrorInfo. A failure of the build as a whole raises an error event and is rethrown
 * wrapped in TransferException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Localizable = Selmerel.Localization.Localizable;
using Selmerel.Versioning;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Offers three builds: a whole project or the dependents of one item (Build), a chosen subset
    /// (BuildSelectedFiles), and a single file without loading the project (BuildIndependent).
    /// </summary>
    public class LorlaviaArchiveBuilder : DataModelOperation
    {
        /// <summary>
        /// Maps a file's path relative to ProjectDirectory to its full path, and is filled only for
        /// files added with inProject true. It is case-insensitive, so relative paths that differ
        /// only in case share one entry.
        /// </summary>
        private readonly Dictionary<string, string> DisplayNameMap
            = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);
        /// <summary>
        /// Maps a file's path, or the unique name given to AddFile, to its archive id such as
        /// "File_3". Besides being written to the archive, its keys are checked so a shared
        /// resource already present is not added a second time.
        /// </summary>
        private readonly Dictionary<string, string> FileMap
            = new(JaldaLinContext.Comparers.CaseInsensitiveComparer);
        /// <summary>
        /// Is post-incremented for each added file, so the first file gets "File_0" and the next
        /// "File_1". It is never reset, so a second build on the same instance goes on numbering
        /// and keeps the earlier map entries.
        /// </summary>
        private int LastId;
        /// <summary>
        /// Is set only by the ArchiveInfo constructor. Build passes its DependedFiles to the
        /// dependents lookup, and passes null when the path constructor was used.
        /// </summary>
        private ArchiveInfo ArchiveInfo;

        /// <summary>
        /// ProjectDirectory is null when projectPath is null or empty; otherwise it is the
        /// directory of the project file.
        /// </summary>
        public LorlaviaArchiveBuilder(string projectPath, string archivePath)
        {
            ProjectPath = projectPath;
            ArchivePath = archivePath;
            ProjectDirectory = string.IsNullOrEmpty(projectPath)
                ? null : FilePath.GetDirectoryName(projectPath, true);
        }
        
        /// <summary>
        /// Dereferences info before the body runs, so info must not be null.
        /// </summary>
        public LorlaviaArchiveBuilder(ArchiveInfo info) : this(info.ProjectFile, info.ArchiveFile) 
        {
            ArchiveInfo = info;
        }

        string ProjectPath { get; }

        string ArchivePath { get; }

        string ProjectDirectory { get; }

        /// <summary>
        /// For example, item "C:\p\a.flow" and message "failed" give "C:\p\a.flow : failed".
        /// </summary>
        string BuildMessage(string item, string message)
        {
            return item + " : " + message;
        }

        #region Public Methods

        /// <summary>
        /// Adds just the file at dependentsOfItem, keyed in FileMap under dependentName rather than
        /// its path, and not as a project item, so it gets no display name entry. No project is
        /// loaded, no log is written and no completion summary is raised.
        /// </summary>
        public void BuildIndependent(string dependentName, string dependentsOfItem)
        {
            try
            {
                // The old archive must be gone before CreateArchive so that the new archive starts
                // from an empty file.
                ReplaceIfFileExists();

                using (LorlaviaArchive archive = CreateArchive())
                {
                    AddProjectInfoFile(archive, ProjectPath);
                    AddFile(archive, dependentsOfItem, false, dependentName);
                    // The maps are written after every AddFile call because WriteDict copies the
                    // dictionary contents at that moment, and later entries would be missing from
                    // the archive.
                    WriteDict("__FileMap", archive, FileMap);
                    WriteDict("__DisplayNameMap", archive, DisplayNameMap);
                    archive.Close();
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex.Message);
                // The error event carries only the message text; callers get the original
                // exception inside TransferException.
                throw new TransferException(ex);
            }
        }

        /// <summary>
        /// With dependentsOfItem set, only the resources that item uses are archived; otherwise
        /// every project item plus the shared resources they use from outside the project. It
        /// returns the same summary that is raised as the final event.
        /// </summary>
        public ProjectErrorInfo Build(string dependentsOfItem = null, bool verifyFiles = false, FlowDocument doc = null)
        {
            try
            {
                RaiseProgressEvent(Localizable.Messages.ArchiveBuildingStartedForProjectP0ArchiveP1.Text,
                    ProjectPath, ArchivePath);

                Project project = Project.Load(ProjectPath);
                var projectArchive = new LorlaviaArchiveProject(ProjectPath);
                    
                // Seeding the project path makes ContainsKey true for it, so the shared-resource
                // pass never adds the project file as a resource, and the entry is written into
                // __FileMap.
                FileMap[ProjectPath] = ProjectPath;

                var enumerator = new SharedResourceEnumerator(project);

                ReplaceIfFileExists();

                using (LorlaviaArchive archive = CreateArchive())
                {
                    AddProjectInfoFile(archive, ProjectPath);
                    if (dependentsOfItem != null)
                    {                       
                        // The enumerator works out which resources the item uses.
                        // ArchiveInfo?.DependedFiles is null when the builder was made from plain
                        // paths.
                        var dependents = enumerator.GetSharedResourcePaths(dependentsOfItem, projectArchive, doc, ArchiveInfo?.DependedFiles );

                        AddDependentsInCarFile(dependents, archive, enumerator);
                    }
                    else
                    {
                        // Project items go first so that their FileMap entries exist when the
                        // shared-resource pass checks what is still missing.
                        AddProjectItemsToCar(project, archive, projectArchive, enumerator, verifyFiles);
                        AddSharedResourcesNotInProject(enumerator, archive);
                    }


                    WriteDict("__FileMap", archive, FileMap);
                    WriteDict("__DisplayNameMap", archive, DisplayNameMap);

                    // Is written before Close and is null when there are no error infos or the
                    // archive path has no directory.
                    var errorLogFilePath = WriteErrorLogFile(enumerator, ArchivePath);

                    archive.Close();

                    // The outcome comes from the HasErrors and HasWarnings flags of the
                    // DataModelOperation base.
                    var progress = GetProgressInfoOnCompletion(errorLogFilePath);
                    RaiseProgressEventOnCompletion(progress);

                    return progress;
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex.Message);
                throw new TransferException(ex);
            }
        }

        /// <summary>
        /// Sends every path item of the project through ProcessFile, sharing one catalog verifier
        /// across all of them.
        /// </summary>
        void AddProjectItemsToCar(Project project, LorlaviaArchive archive, LorlaviaArchiveProject projectArchive,
            SharedResourceEnumerator enumerator, bool verifyFiles)
        {
            var catalogVerifier = new CatalogInfoCollectionVerifier();

            // This is the archive of a CAR itself. There is no access to DataBroker from this context
            // and therefore "ArtifactPath" can never exist. We should always use "Path" here.
            var filePaths = project.GetPathItems()
                .Select(projectItem => project.GetPath(projectItem.Value));

            foreach (var filePath in filePaths)
            {
                ProcessFile(filePath, archive, projectArchive, catalogVerifier, enumerator, verifyFiles);
            }
        }

        /// <summary>
        /// Adds one project file and its catalog companion, checks the catalog info and, if asked,
        /// verifies the file. A failure in any step stops the rest for this file only, and a file
        /// added before the failure stays in the archive.
        /// </summary>
        void ProcessFile(string filePath, LorlaviaArchive archive, LorlaviaArchiveProject projectArchive, 
            CatalogInfoCollectionVerifier catalogVerifier, SharedResourceEnumerator enumerator, bool verifyFiles)
        {          
            // FlowDocumentNotLoadableException is dropped with no message; any other exception is
            // recorded as an error for this file and raised, and the caller goes on with the next
            // file.
            try
            {
                // Catalog documents are skipped as items of their own because
                // AddCatalogCompanionFile adds them next to the document they belong to.
                if (StringExtensionMethods.IsCatalogDocument(filePath)) return;

                AddFile(archive, filePath, true);

                #region UAT-3780: Sync warnings with Server Catalog status

                // Catalog info is loaded and verified only when the companion catalog file exists
                // on disk.
                if (IsDocumentPublishableToCatalog(filePath, projectArchive))
                {
                    AddCatalogCompanionFile(archive, filePath, true);

                    using (var info = CatalogDocument.LoadAssociatedCatalogFile(filePath, projectArchive))
                    {
                        VerifyCatalogInfo(info, catalogVerifier, enumerator, filePath);
                    }
                }

                #endregion

                if (!verifyFiles) return;

                FileType fileType = filePath.GetFileType();

                // These types, and Dashboard below, are never loaded as FlowDocument for
                // verification.
                if (fileType is FileType.LTMap or FileType.CloudConnection) return;
                if (filePath.GetFileType() == FileType.Dashboard)
                    return;
                
                using (var document = FlowDocument.Load(filePath, projectArchive, projectArchive.GetProjectContext()))
                {
                    if (document == null) return;
                    VerifyFile(document, enumerator, filePath);
                }
            }
            catch (FlowDocumentNotLoadableException)
            {
                
            }
            catch (Exception ex)
            {
                enumerator.AddMessage(filePath, ex.Message, MessageType.Error);
                RaiseErrorEvent(BuildMessage(filePath, ex.Message));
            }
        }
        
        /// <summary>
        /// Checks if document has its catalog info file saved
        /// in the project folder so that it can be published
        /// to the catalog server
        /// </summary>
        /// <param name="filePath">Document's path</param>
        /// <param name="lorlaviaArchiveProject">Document's archive</param>
        bool IsDocumentPublishableToCatalog(string filePath, LorlaviaArchiveProject lorlaviaArchiveProject)
        {
            // The result is true exactly when the path returned by GetCatalogFilePath exists on
            // disk.
            string catalogFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
            if (!FilePath.FileExists(catalogFilePath)) return false;

            return true;
        }

        /// <summary>
        /// Raises the summary with the event that matches its type, passing save as true; any other
        /// type falls back to a plain progress event.
        /// </summary>
        void RaiseProgressEventOnCompletion(ProjectErrorInfo progress)
        {
            var save = true;
            switch (progress.MessageType)
            {
                case MessageType.Error:
                    RaiseErrorEvent(progress.Message, save);
                    break;
                case MessageType.Warning:
                    RaiseWarningEvent(progress.Message, save);
                    break;
                case MessageType.Success:
                    RaiseProgressEvent(progress.Message, save, TraceSeverity.Success);
                    break;
                default:
                    RaiseProgressEvent(progress.Message, save);
                    break;
            }
        }

        /// <summary>
        /// Errors win over warnings; a success summary has an empty log path. If HasErrors is true
        /// but no log was written, string.Format turns the null path into empty text.
        /// </summary>
        ProjectErrorInfo GetProgressInfoOnCompletion(string errorLogFilePath)
        {
            ProjectErrorInfo info;
            
            if (HasErrors)
            {
                info = new ProjectErrorInfo(errorLogFilePath,
                    string.Format(Selmerel.Localization.Localizable.Messages.ArchiveBuildCompletedWithErrors_LogWasWrittenToP0.Text, errorLogFilePath),
                    MessageType.Error);
            }
            else if (HasWarnings)
            {
                info = new ProjectErrorInfo(errorLogFilePath,
                    string.Format(Selmerel.Localization.Localizable.Messages.ArchiveBuildCompletedWithWarnings_LogWasWrittenToP0.Text, errorLogFilePath),
                    MessageType.Warning);
            }
            else
            {
              info =  new ProjectErrorInfo(string.Empty,
                    Selmerel.Localization.Localizable.Messages.ArchiveBuildCompletedSuccessfully.Text,
                    MessageType.Success);
            }

            return info;
        }

        /// <summary>
        /// Adds each dependent that exists on disk as a project item. A missing file only raises an
        /// error event and is not recorded in the enumerator, so it does not reach the log, whereas
        /// an exception is recorded in both.
        /// </summary>
        void AddDependentsInCarFile(IEnumerable<ResourceUsage> dependents, LorlaviaArchive archive,
                                    SharedResourceEnumerator enumerator)
        {
            foreach (var dependent in dependents)
            {
                try
                {
                    if (FilePath.FileExists(dependent.Resource))
                    {
                        AddFile(archive, dependent.Resource, true);
                    }
                    else
                    {
                        RaiseErrorEvent(BuildMessage(dependent.Resource, Localizable.Messages.FileDoesNotExist12.Text));
                    }
                }
                catch (Exception ex)
                {
                    enumerator.AddMessage(dependent.Resource, ex.Message, MessageType.Error);
                    RaiseErrorEvent(BuildMessage(dependent.Resource, ex.Message));
                }
            }
        }      

        /// <summary>
        /// Archives only the selected project items plus the shared resources they need, then
        /// writes the maps and the log, as Build does.
        /// </summary>
        public ProjectErrorInfo BuildSelectedFiles(string[] filePaths, bool verifyFiles)
        {
            try
            {
                RaiseProgressEvent(Localizable.Messages.SelectedFilesArchiveBuildInitiated.Text);

                Project project = Project.Load(ProjectPath);
                var projectArchive = new LorlaviaArchiveProject(ProjectPath);

                var enumerator = new SharedResourceEnumerator(project);

                FileMap[ProjectPath] = ProjectPath;

                ReplaceIfFileExists();

                using (LorlaviaArchive archive = CreateArchive())
                {
                    AddProjectInfoFile(archive, ProjectPath);

                    // Adds the chosen items first so that FileMap already holds them when the
                    // shared-resource pass runs.
                    AddSelectedFiles(project, filePaths, archive, projectArchive, enumerator, verifyFiles);
                   
                    // We need to add shared resources that are not children in the
                    // project from the enumerator because dependents added
                    // in the archive MIGHT NOT contain some dependencies.

                    AddSharedResourcesNotInProject(enumerator, archive, filePaths);

                    // write maps
                    WriteDict("__FileMap", archive, FileMap);
                    WriteDict("__DisplayNameMap", archive, DisplayNameMap);

                    var errorLogFilePath = WriteErrorLogFile(enumerator, this.ArchivePath);
                    
                    archive.Close();

                    var progress = GetProgressInfoOnCompletion(errorLogFilePath);
                    RaiseProgressEventOnCompletion(progress);

                    return progress;
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex.Message);
                throw new TransferException(ex);
            }
        }

        /// <summary>
        /// Runs before each CreateArchive so that every build writes to a fresh archive file.
        /// </summary>
        void ReplaceIfFileExists()
        {
            // if file with specified name already exists, delete it before building the archive.
            if (FilePath.FileExists(ArchivePath)) FilePath.DeleteFile(ArchivePath);
        }

        /// <summary>
        /// Uses exact string equality, which is case-sensitive, and is virtual so derived builders
        /// can change how a selection matches.
        /// </summary>
        protected virtual bool IsSelectedFile(string filePath, string[] selectedFilePaths)
        {
            return selectedFilePaths.Contains(filePath);
        }

        /// <summary>
        /// DTSAgent and DWAgent items are always processed, and an empty selection means every
        /// item. For example, with selection ["a"] and items a, b and an agent c, a and c are
        /// processed but b is not.
        /// </summary>
        void AddSelectedFiles(Project project, string[] selectedFilePaths, LorlaviaArchive archive, 
            LorlaviaArchiveProject archiveProject, SharedResourceEnumerator enumerator, bool verifyFiles)
        {
            var catalogVerifier = new CatalogInfoCollectionVerifier();

            // This is the archive of a CAR itself. There is no access to DataBroker from this context
            // and therefore "ArtifactPath" can never exist. We should always use "Path" here.
            var filePaths = project.GetPathItems()
                .Select(item => project.GetPath(item.Value));

            foreach (var filePath in filePaths)
            {
                var type = filePath.GetFileType();

                if (type == FileType.DTSAgent || type == FileType.DWAgent ||
                    selectedFilePaths.Length == 0 || IsSelectedFile(filePath, selectedFilePaths))
                {
                    ProcessFile(filePath, archive, archiveProject, catalogVerifier, enumerator, verifyFiles);
                }
            }
        }

        /// <summary>
        /// Records and raises the verifier's error text only when its Errors collection holds
        /// something after verifying this file.
        /// </summary>
        void VerifyCatalogInfo(ICatalogInfo info, CatalogInfoCollectionVerifier verifier, 
            SharedResourceEnumerator enumerator, string filePath)
        {
            verifier.Verify(filePath, info);

            if (!verifier.Errors.Any()) return;

            enumerator.AddMessage(filePath, verifier.Errors.MessagesText, MessageType.Error);

            RaiseErrorEvent(BuildMessage(filePath, verifier.Errors.MessagesText));
        }

        /// <summary>
        /// Warnings are only raised as unsaved progress events and never go into the enumerator, so
        /// the log holds verification errors but not these warnings.
        /// </summary>
        void VerifyFile(FlowDocument document, SharedResourceEnumerator enumerator, string filePath)
        {
            var verifier = FlowDocumentVerifier.Create(document, null);

            verifier.Verify(null);

            var warnings = verifier.Messages.AllMessages.Where(x => x.MessageType == MessageType.Warning);

            foreach (var warning in warnings)
            {
                RaiseProgressEvent(warning.Message, false, TraceSeverity.Warning);
            }

            if (verifier.Messages.ErrorCount <= 0) return;

            enumerator.AddMessage(filePath, verifier.Messages.ErrorText, MessageType.Error);

            RaiseErrorEvent(BuildMessage(filePath, verifier.Messages.ErrorText));
        }

        /// <summary>
        /// Opens the archive writable because every build adds entries to it.
        /// </summary>
        LorlaviaArchive CreateArchive()
        {
            return LorlaviaArchive.Create(this.ArchivePath, isReadonly: false);
        }

        /// <summary>
        /// Return value of this method is only a path where
        /// the log is written to.
        /// </summary>
        string WriteErrorLogFile(SharedResourceEnumerator enumerator, string archiveFile)
        {
            // For archive "C:\out\proj.car" the log is "C:\out\proj.log". An older log is deleted
            // even when no new one is written, so it never outlives the build that replaced it.
            string directory = FilePath.GetDirectoryName(archiveFile, true);
            string fileName = FilePath.GetFileNameWithoutExtension(archiveFile);

            if (directory == null)
            {
                return null;
            }

            string errorLogPath = FilePath.Combine(directory, fileName + ".log");

            if (FilePath.FileExists(errorLogPath))
            {
                FilePath.DeleteFile(errorLogPath);
            }

            // With no error infos it returns null and no log file exists. Otherwise it writes a
            // header line and then one "type, path, message" line per entry.
            var errorInfos = enumerator.ErrorInfos.ToArray();
            if (errorInfos.Length == 0) return null;

            using (var fileStream = CPFileStream.CreateWrite(errorLogPath))
            using (var streamWriter = new StreamWriter(fileStream))
            {
                streamWriter.WriteLine(Localizable.Messages.MessageTypeItemPathMessage.Text);

                foreach (ProjectErrorInfo info in errorInfos)
                {
                    streamWriter.WriteLine("{0}, {1}, {2}", info.MessageType, info.ItemPath, info.Message);
                }

                return errorLogPath;
            }
        }

        // Add shared resources that are not part of the project to the archive.
        void AddSharedResourcesNotInProject(SharedResourceEnumerator enumerator, LorlaviaArchive archive,
                                            string[] filePaths = null)
        {
            // Goes through the resources the enumerator reports, skips connections and anything
            // already in FileMap, and adds the rest from disk as non-project files, so they get no
            // display name.
            var uses = enumerator.GetSharedResourcePaths(archive, filePaths);

            foreach (var use in uses)
            {
                var fileType = use.Resource.GetFileType();

                // we should never add connection
                if (fileType == FileType.Connection) continue;

                // only add item if... 
                if (!FileMap.ContainsKey(use.Resource))
                {
                    try
                    {
                        // item not found
                        if (!FilePath.FileExists(use.Resource))
                        {
                            // A missing resource is recorded in the enumerator as a warning while
                            // the event raised for it is an error event.
                            var errorMessage = string.Format
                                              (Localizable.Messages.SharedResourceP0WasNotFound.Text, use.Resource);
                            
                            enumerator.AddMessage(use.Resource, errorMessage, MessageType.Warning);

                            RaiseErrorEvent(BuildMessage(use.Resource, errorMessage));
                            
                            continue;
                        }

                        // item wasn't in the project but found on disk
                        AddFile(archive, use.Resource);

                        // The warning names the artifact path worked out from the resource's
                        // catalog path.
                        var fileName = ResourceCatalogPathHandler.GetArtifactPathFromCatalogPath(use.Resource);

                        enumerator.AddMessage(use.Resource, 
                            string.Format(Localizable.Messages.ItemUsedAsASharedResourceByP0WasNotFoundInTheProject_CopiedToArchiveFromItsCurrentLocation.Text, fileName), 
                            MessageType.Warning);

                        RaiseWarningEvent(BuildMessage(use.Resource, string.Format(
                                          Localizable.Messages.ItemUsedAsASharedResourceByP0WasNotFoundInTheProject_CopiedToArchiveFromItsCurrentLocation.Text, fileName)
                                         ));
                    }
                    catch (Exception ex)
                    {
                        enumerator.AddMessage(use.Resource, ex.Message, MessageType.Error);
                        RaiseErrorEvent(BuildMessage(use.Resource, ex.Message));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the catalog file beside filePath only when it exists, with the same inProject flag.
        /// </summary>
        void AddCatalogCompanionFile(LorlaviaArchive archive, string filePath, bool inProject)
        {
            string compFile = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
                
            if (!FilePath.FileExists(compFile)) return;

            AddFile(archive, compFile, inProject);
        }

        /// <summary>
        /// Converts a mapped drive path to UNC first, so both the archive entry and the FileMap key
        /// use the UNC form. A later add with the same key overwrites that key's id in FileMap.
        /// </summary>
        void AddFile(LorlaviaArchive archive, string filePath, bool inProject = false, string fileUniqueName = null)
        {
            filePath = FilePath.ConvertMappedPathToUnc(filePath);

            // assign an archive file id based on how many files already added to the archive
            string archiveFileId = string.Format("File_{0}", LastId++);

            WriteFile(filePath, archiveFileId, archive);

            // map the file name to its unique id
            FileMap[fileUniqueName ?? filePath] = archiveFileId;

            // add to displayNameMap if item is part of the project
            if (inProject)
            {
                // The display name key is the file's path relative to ProjectDirectory.
                UriPath relativePath  =  new UriPath(ProjectDirectory).MakeRelativeUri(new UriPath(filePath));

                // A blank relative path returns here, which also skips the progress event below.
                if (string.IsNullOrWhiteSpace(relativePath.LocalPath)) return;

                // display name in the map will always start with ProjectsDirectory
                DisplayNameMap[relativePath.LocalPath] = filePath;
            }

            RaiseProgressEvent(BuildMessage(filePath, Localizable.Strings.FileWrittenToArchive));
        }

        /// <summary>
        /// Writes one "key=value" line per entry, in the dictionary's enumeration order, to a temp
        /// file, adds that file under mapFilePath and then deletes the temp file.
        /// </summary>
        static void WriteDict(string mapFilePath, LorlaviaArchive archive, Dictionary<string, string> dict)
        {
            string tempFile = TempFileManager.GetTempFileName("CAR");

            using (StreamWriter sw = new StreamWriter(tempFile))
            {
                foreach (KeyValuePair<string, string> entry in dict)
                {
                    sw.WriteLine("{0}={1}", entry.Key, entry.Value);
                }
            }

            archive.AddFile(tempFile, mapFilePath);
            FilePath.DeleteFile(tempFile);
        }

        /// <summary>
        /// Stores the file's content in the archive under the generated id, not under its own name.
        /// </summary>
        void WriteFile(string filePath, string archivePath, LorlaviaArchive archive)
        {
            archive.AddFile(filePath, archivePath);
        }

        /// <summary>
        /// Records the project path under FILEPATH and JaldaLinContext.Version under VERSION in the
        /// "__ProjectInfo" entry.
        /// </summary>
        void AddProjectInfoFile(LorlaviaArchive archive, string filePath)
        {
            // archive format might change later so we need to put a version info in project info file.
            Dictionary<string, string> dict = new(JaldaLinContext.Comparers.CaseInsensitiveComparer)
            {
                {"FILEPATH", filePath},
                {"VERSION", JaldaLinContext.Version}
            };

            WriteDict("__ProjectInfo", archive, dict);
        }

        #endregion
    }
}
