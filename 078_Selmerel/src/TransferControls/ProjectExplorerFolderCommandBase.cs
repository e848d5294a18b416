/*
 * Shared base for project-explorer commands that act on the selected folder or file. It collects
 * runnable file paths under a project item and runs a per-file action in parallel on a background
 * task. It also creates new documents from templates inside special project folders:
 * AddNewDocumentAsync or AddNewDocumentTask resolve a template name and target folder, then
 * HandleSpecialFoldersAsync picks a free name, validates it with VerifyFilePathAsync, writes an
 * empty document, adds it to the project and opens it. Regression helpers prompt for regression
 * directory settings and apply them from a cloned project.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.IDE;
using Selmerel.ServerManager;

namespace Selmerel.TransferControls
{
    internal abstract class ProjectExplorerFolderCommandBase : ProjectExplorerCommandBase
    {
        /// <summary>
        /// Null when no node is selected or the selected node is not a folder node; SelectedFile
        /// below behaves the same way for file nodes.
        /// </summary>
        protected ProjectItemFolder SelectedFolder => (ProjectTree.SelectedNode as FolderNodeWPF)?.ItemFolder;
        protected ProjectItemFile SelectedFile => (ProjectTree.SelectedNode as FileNodeWPF)?.ItemFile;

        public override bool PopupEnabled => true;
        
        /// <summary>
        /// Delegates to the controller; the paths it yields feed GetRunnableFiles here and type
        /// filters in derived commands such as GetSmdFiles.
        /// </summary>
        protected IEnumerable<string> GetFilePaths(ProjectItem projectItem)
        {
            return Controller.GetFilePaths(projectItem);
        }

        /// <summary>
        /// Lazily yields the UNC form of each path under the item that has a known file type, has a
        /// document template for that type, and that the IDE reports as runnable. A path failing
        /// any of these three checks is skipped without a message.
        /// </summary>
        protected IEnumerable<string> GetRunnableFiles(ProjectItem item)
        {
            foreach (var path in GetFilePaths(item))
            {
                // The type checks below use the raw path, while the UNC form computed here is what
                // gets yielded.
                var filePath = new FilePath();
                filePath.SetPath(path, updateUnc: true);

                var fileType = path.GetFileType();
                if (fileType == FileType.None)
                {
                    continue;
                }

                var document = IdeManager.Instance.DocumentTemplates[fileType];
                if (document == null)
                {
                    continue;
                }

                if (!IdeManager.Instance.CanRun(fileType))
                {
                    continue;
                }

                yield return filePath.UncPath;
            }
        }

        /// <summary>
        /// Matches an open document whose FileName equals the path exactly, using the ordinal,
        /// case-sensitive string comparison of ==; a null or empty path gives (false, null).
        /// </summary>
        protected (bool IsOpen, IDocumentWindowContentControl Document) IsDocumentOpen(string filePath)
        {
            IDocumentWindowContentControl[] documents = IdeManager.Instance.GetDocuments();

            if (string.IsNullOrEmpty(filePath))
            {
                return (false, null);
            }

            foreach (var document in documents)
            {
                if (document.FileName == filePath)
                {
                    return (true, document);
                }
            }

            return (false, null);
        }

        /// <summary>
        /// Returns as soon as the task is queued, so the caller gets no completion signal; counts
        /// and errors are reported only through message boxes from RunAllAsyncImp.
        /// </summary>
        protected void RunAllAsync(IEnumerable<string> filePaths, Action<string, long> funcToCall)
        {
            Task.Factory.StartNew(() => RunAllAsyncImp(filePaths, funcToCall), JaldaLinContext.MasterCancellationToken.Token);
        }

        private int RunAllAsyncImp(IEnumerable<string> filePaths, Action<string, long> funcToCall)
        {
            try
            {
                // Incremented with Interlocked because the loop body runs on several threads at
                // once.
                int count = 0;

                // At most five files are processed at a time, and cancelling the master token
                // stops further items from being scheduled.
                var options = new ParallelOptions
                {
                    MaxDegreeOfParallelism = 5,
                    CancellationToken = JaldaLinContext.MasterCancellationToken.Token
                };

                // The index is the item's position in the enumeration, not the order in which
                // items finish; the Start methods of derived commands use it to decide which jobs
                // are monitored.
                Parallel.ForEach(filePaths, options, (path, _, index) =>
                {
                    Interlocked.Increment(ref count);

                    funcToCall(path, index);
                });

                // A single processed file produces no summary; for example, three files give a
                // completion message with the count 3.
                if (count > 1)
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localizable.Messages.OperationCompleted_P0ItemsProcessed.Text, count));
                }

                return 0;
            }
            catch (Exception exception)
            {
                // Failures in the loop body arrive wrapped in an AggregateException, and only its
                // first inner exception is shown while any others are dropped; other exceptions
                // are shown as they are.
                var actualException = exception is AggregateException aggregateException
                    ? aggregateException.InnerExceptions.First()
                    : exception;

                InfoBoxInvoker.ShowError(Form, actualException);

                return -1;
            }
        }

        /// <summary>
        /// The template name is the folder description minus its last character, so a description
        /// such as "Reports" looks up a template named "Report"; if no such template exists,
        /// nothing is created.
        /// </summary>
        protected async Task AddNewDocumentAsync(DwaFolders folder)
        {
            var documentTemplates = IdeManager.Instance.DocumentTemplates;
            string description = folder.GetDescription();
            string documentName = description.Substring(0, description.Length - 1);

            if (!documentTemplates.Contains(documentName))
            {
                return;
            }

            var currentDocumentTemplate = documentTemplates[documentName];
            
            // Looked up by the full description; a null result is replaced by the selected folder
            // or the project's top folder in HandleSpecialFoldersAsync.
            var container = ProjectTree.Project.FindItem(description) as ProjectItemFolder;

            await HandleSpecialFoldersAsync(container, currentDocumentTemplate, documentTemplates);
        }
        
        /// <summary>
        /// Same flow as AddNewDocumentAsync, but the template name comes from
        /// GetRestApiProjectFolderName instead of from trimming the description.
        /// </summary>
        protected async Task AddNewDocumentTask(RestApiProjectFolders folder)
        {
            var documentTemplates = IdeManager.Instance.DocumentTemplates;

            string description = folder.GetDescription();
            string documentName = GetRestApiProjectFolderName(description);

            if (!documentTemplates.Contains(documentName))
            {
                return;
            }

            var currentDocumentTemplate = documentTemplates[documentName];

            var container = ProjectTree.Project.FindItem(description) as ProjectItemFolder;

            await HandleSpecialFoldersAsync(container, currentDocumentTemplate, documentTemplates);
        }

        /// <summary>
        /// Maps the shared action file name prefix to the error handler prefix.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>
        /// "ErrorHandler" for "SharedAction", otherwise the given name.
        /// </returns>
        public string CheckForErrorHandlerFolder(string fileName)
        {
            if (fileName == "SharedAction")
            {
                fileName = "ErrorHandler";
                return fileName;
            }
            return fileName;
        }

        /// <summary>
        /// When a container was found the new file goes into it; the current selection, and then
        /// the project's top folder, are used only when the container is null.
        /// </summary>
        private async Task HandleSpecialFoldersAsync(ProjectItemFolder container, DocumentTemplateBase currentDocumentTemplate,
            DocumentTemplateList documentTemplateList)
        {

            string name;
            string fullPath;
            var item = SelectedFolder;

            if (container == null)
            {
                container = item ?? ProjectTree.Project.TopFolder;
            }

            // From here on, item refers to the target folder, not to the selection.
            item = container;

            // GetNewName is asked again, with the prefix passed through
            // CheckForErrorHandlerFolder, until the combined path names no existing file; the loop
            // ends only once a returned name is free.
            do
            {
                name = documentTemplateList.GetNewName(CheckForErrorHandlerFolder(currentDocumentTemplate.NewFileNamePrefix) , currentDocumentTemplate.FileType);
                fullPath = FilePath.Combine(ProjectTree.Project.GetPath(item), name);
            } while (await FilePath.FileExistsAsync(fullPath));

            // Each validation failure has already shown its own message, so this only stops
            // without creating anything.
            if (!await VerifyFilePathAsync(fullPath, currentDocumentTemplate))
            {
                return;
            }

            // The empty file is written to disk before it is added to the project and opened in
            // the editor.
            currentDocumentTemplate.CreateAndSaveEmptyDocument(fullPath);
            await Controller
                .AddExistingAsync(item, new[] { FilePath.Combine(ProjectTree.Project.GetPath(item), name) },
                    true);
            Controller.OpenFile(fullPath);

        }
        /// <summary>
        /// Compares case-insensitively after converting the input to spaced Pascal case. The two
        /// deployment folders map to their own template names, and every other folder falls back to
        /// the "Shared Action" template.
        /// </summary>
        private string GetRestApiProjectFolderName(string restApiProjectfoldername)
        {
            if (RestApiProjectFolders.RestDeploymentApis.GetDescription().ToLower() == restApiProjectfoldername.ToLower().PascalCaseWithSpace())
            {
                return "API Flow";
            }
            else if (RestApiProjectFolders.DeploymentConfiigs.GetDescription().ToLower() == restApiProjectfoldername.ToLower().PascalCaseWithSpace())
            {
                return "DeploymentConfig";
            }
            else
            {
                return "Shared Action";
            }
        }

        /// <summary>
        /// Checks run in this order: the template's file type is appended as an extension when the
        /// name has no dot; empty, invalid or wrongly typed names are rejected; then a path already
        /// taken by a file or a directory is rejected. Each rejection shows a validation message
        /// and returns false.
        /// </summary>
        protected virtual async Task<bool> VerifyFilePathAsync(string newItemFullPath, DocumentTemplateBase currentDocumentTemplate)
        {
            string newItemFileName = FilePath.GetFileName(newItemFullPath);
            string directory = FilePath.GetDirectoryName(newItemFullPath, true);

            if (!newItemFileName.Contains('.'))
            {
                newItemFileName += "." + currentDocumentTemplate.FileType;
            }

            if (string.IsNullOrWhiteSpace(newItemFileName))
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileNameMustBeProvided.Text));
                return false;
            }

            if (!Common.IsFilePathValid(newItemFileName))
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileNameIsNotValid.Text));
                return false;
            }

            if (newItemFileName.GetFileType() != currentDocumentTemplate.FileType)
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileNameExtensionIsNotValidForAP0File.Text, currentDocumentTemplate.Name));
                return false;
            }

            // The existence test uses the full path as passed in, not the name with an extension
            // appended above.
            bool isFileOrDirectoryExist = await FilePath.FileExistsAsync(newItemFullPath);
            
            if (!isFileOrDirectoryExist)
            {
                isFileOrDirectoryExist = await FilePath.DirectoryExistsAsync(newItemFullPath);
            }

            if (isFileOrDirectoryExist)
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.AFileOrDirectoryNamedP0AlreadyExistsInDirectoryP1.Text, newItemFileName, directory));
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when any item that GetPathItems returns for the selected folder is a file of model
        /// definition type, or when the selected file's name ends in ".Mdl" in any letter case;
        /// false otherwise, including when nothing is selected.
        /// </summary>
        protected virtual bool isFileOrFolderMdl()
        {
            if (SelectedFolder != null)
            {
                var selectedFiles = Controller.Project.GetPathItems(SelectedFolder, true).Where(pi => pi.Value is ProjectItemFile);
                var KeyValuePairs = selectedFiles as KeyValuePair<string, ProjectItem>[] ?? selectedFiles.ToArray();
                if (KeyValuePairs.Any())
                {
                    if (KeyValuePairs.Any(item => item.Key.GetFileType() == Selmerel.Core.FileType.ModelDefinition))
                    {
                        return true;
                    }
                }
            }

            if (SelectedFile?.Name?.EndsWith(".Mdl", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any answer other than Yes leaves the regression settings unchanged.
        /// </summary>
        protected void ShowRegressionPropertiesNotConfiguredMessage()
        {
            var dialogResult = InfoBoxWPF.ShowYesNo(Localizable.Messages.RegressionDirectoryIsNotConfiguredDoYouWantToConfigureItNow.Text);

            if (dialogResult == System.Windows.MessageBoxResult.Yes)
            {
                ConfigureRegressionProperties();
            }
        }

        private void ConfigureRegressionProperties()
        {
            try
            {
                // The dialog edits an XML-serialized clone, so cancelling leaves the live project
                // untouched; on OK only the regression properties are copied back through the
                // controller.
                var projectPropertiesForm = new FormProjectPropertiesWpf()
                {
                    Project = Controller.Project.CloneWithXmlSerialization(),
                };

                projectPropertiesForm.ShowDialog();

                if (projectPropertiesForm.DialogResult.Value == false)
                    return;

                Controller.EditProperties(projectPropertiesForm.Project.RegressionProperties);
            }
            catch (Exception ex)
            {
                // Errors from the dialog or from applying the properties are reported in an error
                // box and not rethrown.
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
