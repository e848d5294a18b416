/*
 * Runs one configured file-system action (copy, move, rename, or delete a file; move or delete a
 * directory; or delete a directory's contents) against local or cloud paths. A start call fills
 * SourcePath, DestinationPath and OverwriteDestination, from the flow item data or from an input
 * record, and then calls RunTask. RunTask checks the source, dispatches on Data.FileTaskType, and
 * always reports completion. Each action lists its source items through GetFileItems or
 * GetDirectories and hands them one by one to a per-item delegate. After working on an item, the
 * delegate writes the paths it actually used into the shared FileTaskMonitoringInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{
    internal class FileSystemActionsProcessor : FileActionProcessorBase
    {
        /// <summary>
        /// SourcePath and DestinationPath have not been assigned yet when the monitoring info is
        /// built here. The action methods overwrite both paths in FileMonitoringInfo once they run.
        /// </summary>
        public FileSystemActionsProcessor(WorkflowRuntimeContext context, IFlowItemDataFileSystem data) : base(context, data)
        {
            Data = data;
            TaskMonitoringInfo = new FileTaskMonitoringInfo
            {
                Name = Name,
                SourcePath = SourcePath,
                DestinationPath = DestinationPath
            };
        }

        public IFlowItemDataFileSystem Data { get; set; }

        /// <summary>
        /// This is the same object as TaskMonitoringInfo, created as a FileTaskMonitoringInfo in
        /// the constructor, so the cast only yields null if something else replaces
        /// TaskMonitoringInfo.
        /// </summary>
        private FileTaskMonitoringInfo FileMonitoringInfo => TaskMonitoringInfo as FileTaskMonitoringInfo;

        private string SourcePath { get; set; }

        private string DestinationPath { get; set; }

        private bool OverwriteDestination { get; set; }

        protected override void StartTask()
        {
            // Only the source is resolved through GetPubLocalPath; the destination keeps the UNC
            // form from the flow data.
            SourcePath = Context.GetPubLocalPath(Data.SourcePath.UncPath);
            DestinationPath = Data.DestinationPath.UncPath;
            OverwriteDestination = Data.OverwriteDestination;

            RunTask(validateSource: true);
        }

        private void ValidateCloudPath(string path)
        {
            // Outside a cloud deployment any path is accepted, so this check only restricts cloud
            // deployments to paths that CloudPath recognises.
            if (!JaldaLinContext.IsCloudDeployment) return;

            if (CloudPath.IsCloudPath(path)) return;

            string errorMessage = string.Format(Localizable.Messages.FilePathIsNotAValidCPPath.Text, path);
            throw new CPException(errorMessage);
        }

        private void RunTask(bool validateSource = false)
        {
            // Any exception from validation or from the action is caught here, stored as ErrorInfo
            // on the monitoring info, and raised as an unhandled-exception event rather than
            // rethrown.
            try
            {
                if (validateSource) ValidateCloudPath(SourcePath);
                PerformFileAction();
            }
            catch (Exception ex)
            {
                TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
                RaiseUnhandledException(TaskMonitoringInfo.ErrorInfo);
            }
            finally
            {
                // The task reports completion in every case: after success, after failure, and
                // after an unknown task type that does nothing.
                RaiseCompleted();
            }
        }

        /// <summary>
        /// The record keys are the property names via nameof, so renaming these properties changes
        /// which input fields are read. This entry point runs the same cloud check on the source
        /// path that the other StartTask overload does.
        /// </summary>
        public void StartTask(RecordObject input)
        {
            SourcePath = input.GetString(nameof(SourcePath));
            DestinationPath = input.GetString(nameof(DestinationPath));
            OverwriteDestination = input.GetBoolean(nameof(OverwriteDestination));

            RunTask(validateSource: true);
        }

        private void PerformFileAction()
        {
            // The trace messages below use the UNC paths from Data, not the resolved SourcePath.
            // Callers that started through the record overload therefore still trace the
            // configured paths.
            switch (Data.FileTaskType)
            {
                case FileTaskType.FileCopy:
                    ProcessSourceFileDestinationDirectory(CopyFile);
                    break;

                case FileTaskType.FileMove:
                    // The traced destination is the destination directory joined with the source
                    // file name. For example, with source \\srv\in\a.txt and destination
                    // \\srv\out, the trace shows \\srv\out joined with a.txt.
                    TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePaths(Localizable.Messages.MoveFileP0ToP1.Text, Data.SourcePath.UncPath, CloudPath.Join(Data.DestinationPath.UncPath, FilePath.GetFileName(Data.SourcePath.UncPath)));
                    ProcessSourceFileDestinationDirectory(MoveFile);
                    break;

                case FileTaskType.FileRename:
                    TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePaths(Localizable.Messages.RenameFileP0ToP1.Text, Data.SourcePath.UncPath, Data.DestinationPath.UncPath);
                    RenameFile();
                    break;

                case FileTaskType.FileDelete:
                    TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePathParam(Localizable.Messages.DeleteFileP0.Text, Data.SourcePath.UncPath);
                    ProcessSourceFile(DeleteFile);
                    break;

                case FileTaskType.DirectoryMove:
                    TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePathParam(Localizable.Messages.MoveDirectoryP0.Text, Data.SourcePath.UncPath);
                    ProcessSourceDirectoryDestinationDirectory(DirectoryMove);
                    break;

                case FileTaskType.DirectoryDelete:
                    TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePathParam(Localizable.Messages.DeleteDirectoryP0.Text, Data.SourcePath.UncPath);
                    // Passing includeRoot false removes every item below the source first, with
                    // files before directories. The root itself is then deleted on its own by the
                    // next call.
                    ProcessSourceDirectory(DirectoryDelete, false);

                    DirectoryDelete(SourcePath, null);
                    break;

                case FileTaskType.DirectoryContentDelete:
                    TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePathParam(Localizable.Messages.DeleteDirectoryContentsP0.Text, Data.SourcePath.UncPath);
                    DirectoryContentDelete();
                    break;

                default:
                    return;
            }
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            // Base termination runs first; _Copy is cancelled only if it is currently set.
            _Copy?.Cancel();
        }

        private void RenameFile()
        {
            if (string.IsNullOrEmpty(DestinationPath))
            {
                throw new TransferException(Localizable.Messages.FilePathMustBeProvided.Text, null);
            }

            // The item list is only used to decide whether to fail when nothing matches. The
            // rename itself always targets SourcePath.
            var fileItems = GetFileItems();
            if (fileItems.Count == 0 && Data.ErrorIfNoSourceFilesFound)
            {
                throw new TransferException(string.Format(Localizable.Messages.TheFileP0DoesNotExistToDelete.Text, Data.SourcePath.UncPath), null);
            }

            // A bare new name is placed in the source's own directory. For example, source
            // \\srv\in\a.txt with destination b.txt gives \\srv\in combined with b.txt.
            var directory = FilePath.GetDirectoryName(SourcePath, true);
            DestinationPath = FilePath.Combine(directory, DestinationPath);

            CloudPath.Rename(SourcePath, DestinationPath, Context.DocumentContext);

            FileMonitoringInfo.SourcePath = SourcePath;
            FileMonitoringInfo.DestinationPath = DestinationPath;
        }

        private void DeleteFile(string filePath, FSItem item)
        {
            CloudPath.Delete(filePath, Context.DocumentContext, item);
            FileMonitoringInfo.SourcePath = SourcePath;
        }

        /// <summary>
        /// The destination may be an existing directory or a full target file path. For example,
        /// with destination \\srv\out existing as a directory, \\srv\in\a.txt moves to
        /// \\srv\out\a.txt; if \\srv\out is not a directory, the file moves to the path \\srv\out
        /// itself.
        /// </summary>
        private void MoveFile(string sourceFilePath, string destinationDirectoryPath, FSItem sourceItem)
        {
            string destinationFilePath;
            if (FilePath.DirectoryExists(destinationDirectoryPath, Context.DocumentContext))
                destinationFilePath = FilePath.Combine(destinationDirectoryPath, FilePath.GetFileName(sourceFilePath));
            else destinationFilePath = destinationDirectoryPath;

            // Without OverwriteDestination, an existing target file stops the move before anything
            // changes.
            if (!OverwriteDestination && FilePath.FileExists(destinationFilePath, Context.DocumentContext))
            {
                throw new TransferException(string.Format(Localizable.Messages.CannotOverwriteDestinationFileP0.Text, destinationFilePath), null);
            }

            //cannot move files from one directory to the same directory;
            if (FilePath.GetDirectoryName(sourceFilePath, true).Equals(FilePath.GetDirectoryName(destinationFilePath, true)))
                throw new TransferException(Localizable.Messages.CannotMoveFileToSameDirectory.Text, null);

            CloudPath.Move(sourceFilePath, destinationFilePath, Context.DocumentContext, sourceItem, OverwriteDestination);

            FileMonitoringInfo.SourcePath = sourceFilePath;
            // When the destination is a directory, the reported path is built with
            // DirectorySeparatorChar rather than FilePath.Combine. Otherwise the computed file
            // path is reported as it is.
            if (FilePath.DirectoryExists(destinationDirectoryPath, Context.DocumentContext))
                FileMonitoringInfo.DestinationPath = $"{destinationDirectoryPath}{FilePath.DirectorySeparatorChar}{FilePath.GetFileName(sourceFilePath)}";
            else FileMonitoringInfo.DestinationPath = destinationFilePath;
        }

        /// <summary>
        /// Copying resolves its target exactly as MoveFile does. It has no same-directory
        /// restriction and writes its trace per file, once the target path is known.
        /// </summary>
        private void CopyFile(string sourceFilePath, string destinationDirectoryPath, FSItem sourceItem)
        {
            string destinationFilePath;
            if (FilePath.DirectoryExists(destinationDirectoryPath, Context.DocumentContext))
                destinationFilePath = FilePath.Combine(destinationDirectoryPath, FilePath.GetFileName(sourceFilePath));
            else destinationFilePath = destinationDirectoryPath;
            if (!OverwriteDestination && FilePath.FileExists(destinationFilePath, Context.DocumentContext))
            {
                throw new TransferException(string.Format(Localizable.Messages.CannotOverwriteDestinationFileP0.Text, destinationFilePath), null);
            }

            TaskMonitoringInfo.TraceHelper.WriteTraceWithFilePaths(Localizable.Messages.CopyFileP0ToP1.Text, Data.SourcePath.UncPath, destinationFilePath);

            CloudPath.Copy(sourceFilePath, destinationFilePath, Context.DocumentContext, sourceItem, OverwriteDestination);

            FileMonitoringInfo.SourcePath = sourceFilePath;
            if (FilePath.DirectoryExists(destinationDirectoryPath, Context.DocumentContext))
                FileMonitoringInfo.DestinationPath = $"{destinationDirectoryPath}{FilePath.DirectorySeparatorChar}{FilePath.GetFileName(sourceFilePath)}";
            else FileMonitoringInfo.DestinationPath = destinationFilePath;
        }

        private void DirectoryMove(string sourceDirectory, string destinationDirectory, FSItem sourceItem)
        {
            // Removing the SourcePath prefix leaves the item's path relative to the source root.
            // For example, with SourcePath \\srv\docs, the item \\srv\docs\x\y.txt becomes
            // \x\y.txt, which is joined under the destination. If the prefix is not found, the
            // whole item path is joined as it is.
            var sourceDirIndex = sourceDirectory.IndexOf(SourcePath);
            var trimmedSourceDir = sourceDirIndex < 0 ? sourceDirectory : sourceDirectory.Remove(sourceDirIndex, SourcePath.Length);

            // Directories are moved with MoveDirectory, and files with CloudPath.Move, which
            // honours OverwriteDestination.
            if (sourceItem.IsDirectory)
            {
                FilePath.MoveDirectory(sourceDirectory, CloudPath.Join(destinationDirectory, trimmedSourceDir), Context.DocumentContext);
            }
            else
            {
                CloudPath.Move(sourceDirectory, CloudPath.Join(destinationDirectory, trimmedSourceDir), Context.DocumentContext, sourceItem, OverwriteDestination);
            }

            FileMonitoringInfo.SourcePath = SourcePath;
            // The reported destination is DestinationPath plus the source directory name, with a
            // separator added only when DestinationPath does not already end in one.
            if (DestinationPath.EndsWith(FilePath.DirectorySeparatorChar))
                FileMonitoringInfo.DestinationPath = DestinationPath + new DirectoryInfo(SourcePath).Name;
            else FileMonitoringInfo.DestinationPath = $"{DestinationPath}{FilePath.DirectorySeparatorChar}{new DirectoryInfo(SourcePath).Name}";
        }

        private void DirectoryDelete(string directoryFilePath, FSItem item)
        {
            CloudPath.Delete(directoryFilePath, Context.DocumentContext, item);
            FileMonitoringInfo.SourcePath = SourcePath;
        }

        private void DirectoryContentDelete()
        {
            // A provider connection is opened for SourcePath and disposed at the end of this
            // method. The recursive listing excludes the root, so only the contents are removed.
            var webInfo = CloudPath.GetWebInfo(SourcePath, Context.DocumentContext, true);
            var provider = webInfo.GetProvider();
            using var connection = provider.CreateConnection(webInfo);
            
            var localPath = CloudPath.GetRawPath(SourcePath, Context.DocumentContext);
            var options = new ListOptions(localPath, "*")
            {
                OnlyDirectories = false,
                IncludeDirectories = true,
                Recursive = true,
                IncludeRoot = false
            };

            var files = provider.GetList(connection, options);

            // An empty listing cannot tell an empty directory from a missing one, so both cases
            // fail with the same message.
            if (files.Count() == 0)
            {
                throw new TransferException(string.Format(Localizable.Messages.SpecifiedDirectoryP0IsEmptyOrDoesNotExist.Text, SourcePath), Name);
            }

            // reversing so deeper files/folders are processed first
            foreach (var fsItem in files.Reverse())
            {
                CloudPath.Delete(fsItem.FullName, Context.DocumentContext, fsItem);
            }
        }

        private void ProcessSourceFileDestinationDirectory(ProcessSourceAndDestination fileProcessingDelegate)
        {
            var fileItems = GetFileItems();

            // Finding no matching files when the source is itself a directory means a directory
            // path was given to a file action. That case always fails, whatever
            // ErrorIfNoSourceFilesFound says.
            if (fileItems.Count == 0 && FilePath.DirectoryExists(SourcePath, Context.DocumentContext))
            {
                throw new TransferException(string.Format(Localizable.Messages.DirectoryPathP0WasGivenInP1Action.Text, SourcePath, Data.FileTaskType.GetDescription()), Name);
            }

            // With ErrorIfNoSourceFilesFound off, no matches simply leaves the loop below with
            // nothing to do.
            if (fileItems.Count == 0 && Data.ErrorIfNoSourceFilesFound)
            {
                throw new TransferException(string.Format(Localizable.Messages.ThereWereNoFilesToCopyUsingTheSearchPatternP0InActionP1.Text, FilePath.ToClient(Context.Host, SourcePath), Name), Name);
            }

            // The destination is checked only after the source checks, so a source error is
            // reported first.
            ValidateCloudPath(DestinationPath);

            foreach (var sourceFile in fileItems)
            {
                fileProcessingDelegate(sourceFile.FullName, DestinationPath, sourceFile);
            }
        }

        private void ProcessSourceDirectoryDestinationDirectory(ProcessSourceAndDestination directoryProcessingDelegate)
        {
            // The root is included in the list, so the count is zero only when the source
            // directory cannot be listed.
            var directoryItems = GetDirectories(true);
            var sourceDirectoryName = FilePath.GetFileName(SourcePath);

            if (directoryItems.Count == 0)
            {
                throw new TransferException(string.Format(Localizable.Messages.SpecifiedDirectoryP0DoesNotExistOrIsNotAccessible.Text, SourcePath), Name);
            }

            if (!OverwriteDestination)
            {
                // The overwrite check looks for a directory named after the source inside the
                // destination, which is where the move will place it.
                if (FilePath.DirectoryExists($"{DestinationPath}{FilePath.DirectorySeparatorChar}{new DirectoryInfo(SourcePath).Name}", Context.DocumentContext))
                {
                    throw new TransferException(string.Format(Localizable.Messages.CannotOverwriteDestinationFolderP0.Text, DestinationPath), null);
                }
            }
            
            ValidateCloudPath(DestinationPath);

            foreach (var item in directoryItems)
            {
                // Every item receives the same target root, DestinationPath joined with the source
                // directory name. DirectoryMove then appends the item's relative path to it.
                directoryProcessingDelegate(item.FullName, CloudPath.Join(DestinationPath, sourceDirectoryName), item);
            }

            // when moving a directory delete the root directory; all contents would already be transfered to the new destination
            CloudPath.Delete(SourcePath, Context.DocumentContext, null);
        }

        private void ProcessSourceFile(ProcessSource fileProcessingDelegate)
        {
            var fileItems = GetFileItems();


            // The same no-files rule as the copy and move path applies here, but there is no
            // directory-source check.
            if (fileItems.Count == 0 && Data.ErrorIfNoSourceFilesFound)
            {
                throw new TransferException(string.Format(Localizable.Messages.TheFileP0DoesNotExistToDelete.Text, Data.SourcePath.UncPath), null);
            }

            foreach (var sourceFile in fileItems)
            {
                fileProcessingDelegate(sourceFile.FullName, sourceFile);
            }
        }

        private void ProcessSourceDirectory(ProcessSource directoryProcessingDelegate, bool includeRoot)
        {
            var directoryItems = GetDirectories(includeRoot);

            // The listing is fetched before this existence check, so a listing failure surfaces
            // before this message does.
            if (!CloudPath.DirectoryExists(SourcePath, Context.DocumentContext))
            {
                throw new TransferException(string.Format(Localizable.Messages.SpecifiedDirectoryP0DoesNotExistOrIsNotAccessible.Text, SourcePath), Name);
            }

            // GetDirectories puts directories before files, so reversing the list in place hands
            // files to the delegate before the directories that hold them.
            directoryItems.Reverse();

            foreach (var item in directoryItems)
            {
                directoryProcessingDelegate(item.FullName, item);
            }
        }

        private List<FSItem> GetFileItems()
        {
            var sourceUri = new UriPath(SourcePath);
            var directory = FilePath.GetDirectoryName(SourcePath, true);
            var fileName = FilePath.GetFileName(SourcePath);
            // A source path ending in a separator has an empty file name, and that would become
            // the pattern "*". The check below rejects such a path anyway.
            var options = new ListOptions(directory, fileName == string.Empty ? "*" : fileName)
            {
                IncludeDirectories = false,
                FileName = fileName
            };

            if (string.IsNullOrWhiteSpace(directory) || string.IsNullOrWhiteSpace(fileName))
            {
                throw new FSException(Localizable.Strings.PleaseProvideAValidPath);
            }

            // Paths with any protocol other than em:\\ are listed through the cloud provider. An
            // em:\\ path is fetched as a local copy and returned as a single item.
            if (sourceUri.Protocol != "em:\\")
            {
                return GetCloudFileItems(options);
            }

            var extension = FilePath.GetExtension(fileName);
            var localPath = CloudPath.GetLocalCopy(SourcePath, extension, Context.DocumentContext);
            var localFile = new FileInfo(localPath);
            return new List<FSItem> { new (localFile) };
        }

        private List<FSItem> GetCloudFileItems(ListOptions options)
        {
            var webInfo = CloudPath.GetWebInfo(SourcePath, Context.DocumentContext, true);

            // For FTP providers, separators are first normalised to suit the host platform. After
            // that, forward slashes are replaced with backslashes for every provider.
            return CloudPath.GetList(options, Context.DocumentContext).Select(e =>
            {
                if (webInfo.ProviderType == FSProviderType.Ftp)
                {
                    e.FullName = JaldaLinContext.IsLinux ? e.FullName.Replace('\\', '/') : e.FullName.Replace('/', '\\');
                }
                // em is on a remote machine so coerce localstandardised path to provided source path version
                e.FullName = e.FullName.Replace('/', '\\');
                return e;
            }).ToList();
        }

        /// <summary>
        /// The listing is recursive and includes directories. The root is added only when
        /// includeRoot is true.
        /// </summary>
        private List<FSItem> GetDirectories(bool includeRoot = false)
        {
            var options = new ListOptions(SourcePath, "*")
            {
                OnlyDirectories = false,
                IncludeDirectories = true,
                Recursive = true,
                IncludeRoot = includeRoot
            };

            return CloudPath.GetList(options, Context.DocumentContext)
                .Select(e =>
                {
                    // coerce localstandardised path to provided source path version
                    e.FullName = e.FullName.Replace('/', '\\');
                    return e;
                })
                // Sorts file system items as sorting is not guaranteed from different providers
                .OrderByDescending(e => e.IsDirectory).ToList();
        }
    }

    /// <summary>
    /// Serializable monitoring record for a file task; the processor fills SourcePath and
    /// DestinationPath after each action step.
    /// </summary>
    [Serializable]
    public class FileTaskMonitoringInfo : TaskMonitoringInfo
    {
        public string SourcePath { get; set; }

        public string DestinationPath { get; set; }

        public int FilesProcessedCount { get; set; }
    }
}
