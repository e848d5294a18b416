/*
 * Project explorer commands for the WPF tree fall into two groups. Action-node commands navigate
 * to an action inside its file or trace its lineage. Folder commands add agent templates, existing
 * folders or files, and new documents of several kinds. Most folder commands set IsAsync in their
 * constructor and override PerformAsync, while the new-folder and shared-action commands override
 * the synchronous Perform. Each command reads the current selection (SelectedFolder, CurrentItem
 * or ProjectTree.SelectedNode) when it runs and hands the work to the project controller,
 * IdeManager or a document template. Validation problems are reported through InfoBoxWPF, and the
 * command then returns early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.WPF;
using Selmerel.UserInterface;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Action commands treat the selected tree node as an ActionNodeWPF. When any other node type
    /// is selected, ActionNode is null and PopupEnabled hides the command.
    /// </summary>
    internal abstract class ProjectExplorerActionCommandBase : ProjectExplorerCommandBase
    {
        protected ActionNodeWPF ActionNode => ProjectTree.SelectedNode as ActionNodeWPF;

        /// <summary>
        /// ActionNode is dereferenced here without a null check, so this is only read once an
        /// action node is known to be selected.
        /// </summary>
        protected string FilePath => ActionNode.FilePath;

        protected string ActionName
        {
            get
            {
                // Returning an empty name keeps callers from failing when the selection is not an
                // action node.
                if (ActionNode == null)
                {
                    return string.Empty;
                }

                return ActionNode.Text;
            }
        }

        public override bool PopupEnabled => (ActionNode != null);
    }

    internal class ProjectExplorerActionCommandGoTo : ProjectExplorerActionCommandBase
    {
        public ProjectExplorerActionCommandGoTo()
        {
            Descriptor = Localizable.Commands.ProjectExplorerActionCommandGoTo;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.GoToAction);
        }

        protected override void Perform()
        {
            // The name is captured before any document is opened, so it reflects the node that was
            // selected when the command ran.
            var actionName = ActionName;
            // An already open document is reused; otherwise the file is opened as a new document.
            var file = IdeManager.Instance.GetDocumentIfAlreadyOpen(FilePath) ??
                       IdeManager.Instance.CreateFileDocumentAndOpen(FilePath);

            // Only documents implementing ISupportsGoToItem can jump to an item. For any other
            // document the command ends silently after opening the file.
            if (file == null || !(file is ISupportsGoToItem))
                return;

            var mappingDoc = (ISupportsGoToItem)file;
            mappingDoc.GoToItem(actionName);
        }
    }


    internal class ProjectExplorerActionCommandShowLineage : ProjectExplorerActionCommandBase
    {
        public ProjectExplorerActionCommandShowLineage()
        {
            Descriptor = Localizable.Commands.ProjectExplorerActionCommandShowLineage;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Lineage16);
        }

        public override bool Enabled => false;

        protected override void Perform()
        {
            try
            {
                // The qualified file path and the action name are joined with "||". For example,
                // "P/F/map" and "A1" become "P/F/map||A1".
                var valuesToBePassed = string.Join("||", new LineageImpactGenerator(null).GetQualifiedPath(ActionNode.FilePath), ActionName);

                DocumentWindowLineageWpf.ShowLineage(valuesToBePassed, false);
                // The same joined string is handed to both lineage views.
                LineageImpactBrowserControlWPF.ShowLineage(valuesToBePassed);
            }
            catch (Exception ex)
            {
                // Any exception, not only CPException, is shown in a WPF error box.
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    internal class ProjectExplorerAddAiFlowAsAgentTemplate : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddAiFlowAsAgentTemplate()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddAiFlowAsAgentTemplate;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Item16);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            // A null result means no templates were returned, and the follow-up step is skipped.
            var invokedMdls = await Controller.CreateTemplatesForAllAiFlowsUnderthisfolder(SelectedFolder);

            if (invokedMdls != null)
            {
                // The returned items are converted to project paths before being handed, with the
                // folder, to HandleCustomOptions.
                Controller.HandleCustomOptions(invokedMdls.Select(item => ProjectController.Instance.Project.GetPath(item)).ToArray(), SelectedFolder);
            }
        }
    }


    internal class ProjectExplorerAddExistingFolder : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddExistingFolder()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddExistingFolder;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.OpenFolder16);
            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            var currentDir = Controller.Project.GetPath(SelectedFolder);
            // The directory picker starts at the folder node's own path.
            var path = GetDirectory(currentDir, FileUsage.None);
            // A null choice or a path that no longer exists ends the command without a message.
            if (path == null || !await FilePath.DirectoryExistsAsync(path))
            {
                return;
            }

            // The chosen directory must be the folder node's own directory or lie beneath it.
            if (!FilePath.IsSelfOrAncestor(currentDir, path))
            {
                InfoBoxWPF.ShowValidation(Localizable.Messages.YouCannotAddAFolderThatIsNotContainedWithinThisFolderNode.Text);
                return;
            }

            // Each existing subfolder's project path is compared with the chosen path using exact
            // string equality.
            var folders = SelectedFolder.GetAllFolders(false);

            foreach (var folder in folders)
            {
                if (Controller.Project.GetPath(folder) == path)
                {
                    InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.ThisFolderIsAlreadyAddedToTheProjectFolderP0.Text, SelectedFolder.Name));
                    return;
                }
            }

            // The new folder node is named after the chosen directory's last path segment and
            // starts with an empty item list.
            await Controller.AddExistingDirectoryAsync(SelectedFolder, FilePath.GetFileNameWithoutExtension(path), path, new List<ProjectItem>(), true);
            return;
        }
    }

    internal class ProjectExplorerAddExistingItem : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddExistingItem()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddExistingItem;

            MenuImage = ToolbarImage = IconManager
                .ResizeImage(IconManager.GetImage(Localizable.Images.AddNewFile), 17, 17);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            // Workspace files are accepted in addition to the controller's supported file types.
            var filters = ProjectController.SupportedFiles.Concat(new[] { Core.FileType.Workspace }).ToArray();
            // Cloud deployments resolve files through a resource catalog context for the current
            // user and server. Otherwise the local project context is used.
            var context = JaldaLinContext.IsCloudDeployment
                ? (IFileContext)new ResourceCatalogContext(UserInfo.CurrentUser.UserName,
                    JaldaLinContext.Client.Servers.Current)
                : ProjectController.Instance.GetProjectContext();

            var folder = SelectedFolder;
            // ConfigureAwait(true) resumes on the captured context, which the later controller and
            // dialog calls rely on.
            var files = await GetFilesToReadAsync(Localizable.Strings.AddExistingItems, filters, "AddFiles").ConfigureAwait(true);

            if (files == null || files.Select(f => f != null).Any() == false)
                return;

            // The folder is captured before the await, so the files are added to the folder that
            // was selected when the dialog opened.
            var items = await Controller.AddExistingAsync(folder, files, true, context, true);
            if (items != null)
            {
                Controller.HandleCustomOptions(items.Select(item => ProjectController.Instance.Project.GetPath(item)).ToArray(), SelectedFolder);
            }
        }
    }

    internal class ProjectExplorerAddNewDataModel : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewDataModel()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewDataModel;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Wpf);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            // The shared base helper creates the document under the data-model project folder
            // kind.
            await AddNewDocumentAsync(DwaFolders.ProjectFolderDataModel);
        }
    }

    internal class ProjectExplorerAddNewFolder : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewFolder()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewFolder;

            MenuImage = ToolbarImage = IconManager
                .ResizeImage(IconManager.GetImage(Localizable.Images.FolderIcon, ImageMode.Wpf), 24, 24);
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            Controller.AddFolder(CurrentItem as ProjectItemFolder, null, true);
        }
    }

    internal class ProjectExplorerAddNewItem : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewItem()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewItem;

            MenuImage = ToolbarImage = IconManager
                .ResizeImage(IconManager.GetImage(Localizable.Images.AddNewFile, ImageMode.Wpf), 17, 17);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        private void AutoLayoutDiagram()
        {
            var aiFlow = IdeManager.Instance.SelectedDocument as DocumentWindowAiFlowWpf;
            
            aiFlow?.DiagramView.AutoLayout();
        }
    }

    internal class ProjectExplorerAddNewLoadSetting : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewLoadSetting()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewLoadSetting;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Wpf);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            // The template is looked up using the folder node's text with its final character
            // removed.
            var node = ProjectTree.SelectedNode as FolderNodeWPF;
            var currentDocumentTemplates = IdeManager.Instance.DocumentTemplates;
            DocumentTemplateBase currentDocumentTemplate = currentDocumentTemplates[node.Text.Substring(0, node.Text.Length - 1)];

            string templateName;
            string templateFullPath;
            // A new name is generated and combined with the folder's path, and this repeats while
            // a file already exists at that path.
            do
            {
                // Get unique name for new template
                templateName = currentDocumentTemplates.GetNewName(currentDocumentTemplate.NewFileNamePrefix, currentDocumentTemplate.FileType);
                templateFullPath = FilePath.Combine(ProjectTree.Project.GetPath(CurrentItem), templateName);
            }
            //name conflict
            while (await FilePath.FileExistsAsync(templateFullPath));

            // Only a path that passes validation is created on disk, added to the project and then
            // opened.
            if(await VerifyFilePathAsync(templateFullPath, currentDocumentTemplate))
            {
                // Create new item project file on disk
                currentDocumentTemplate.CreateAndSaveEmptyDocument(templateFullPath);

                // Add new item to project
                await Controller.AddExistingAsync(SelectedFolder, new[] { FilePath.Combine(ProjectTree.Project.GetPath(CurrentItem), templateName) }, true);

                // Open new item
                if (node != null)
                {
                    // The new file node is found under the folder node by its generated file name,
                    // so the file can be opened once the project has added it.
                    FileNodeWPF templateNode = (FileNodeWPF)node.FindNode(templateName);
                    if (templateNode != null)
                    {
                        await Controller.OpenFileAsync(templateNode.Item as ProjectItemFile);
                    }
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order: empty name, invalid characters, wrong extension, then an
        /// existing file or directory. The first failure shows its message and returns false.
        /// </summary>
        protected override async System.Threading.Tasks.Task<bool> VerifyFilePathAsync(string newItemFullPath, DocumentTemplateBase currentDocumentTemplate)
        {
            // check if a file name has been provided
            string NewItemFileName = FilePath.GetFileName(newItemFullPath);
            var Directory = FilePath.GetDirectoryName(newItemFullPath, true);
            // A name with no dot gets the template's file type appended, so "Setting1" becomes
            // "Setting1." followed by the FileType value.
            if (!NewItemFileName.Contains('.')) NewItemFileName = $"{NewItemFileName}.{currentDocumentTemplate.FileType}";
            if (string.IsNullOrWhiteSpace(NewItemFileName))
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileNameMustBeProvided.Text));
                return false;
            }

            if (!Common.IsFilePathValid(NewItemFileName))
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileNameIsNotValid.Text));
                return false;
            }

            // The extension must map back to the template's own file type.
            if (NewItemFileName.GetFileType() != currentDocumentTemplate.FileType)
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.FileNameExtensionIsNotValidForAP0File.Text, currentDocumentTemplate.Name));
                return false;
            }

            //check for the existence of files or projects with the same name as the new file name
            if (await FilePath.FileExistsAsync(newItemFullPath) || await FilePath.DirectoryExistsAsync(newItemFullPath))
            {
                InfoBoxWPF.ShowValidation(string.Format(Localizable.Messages.AFileOrDirectoryNamedP0AlreadyExistsInDirectoryP1.Text, NewItemFileName, Directory));
                return false;
            }

            return true;
        }
    }

    internal class ProjectExplorerAddNewRestApi : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewRestApi()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewRestApi;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ApiIcon2, ImageMode.Wpf);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            // This command uses the AddNewDocumentTask helper with the REST deployment API folder
            // kind.
            await AddNewDocumentTask(RestApiProjectFolders.RestDeploymentApis);
        }
    }

    internal class ProjectExplorerAddNewSchedule : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddNewSchedule()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewSchedule;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Wpf);

            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            await AddNewDocumentAsync(DwaFolders.ProjectFolderSchedules);
        }
    }

    /// <summary>
    /// This command inherits the shared-connection command but replaces its Perform.
    /// </summary>
    internal class ProjectExplorerAddNewSharedAction : ProjectExplorerAddNewSharedConnection
    {
        public ProjectExplorerAddNewSharedAction()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewSharedAction;

            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Wpf);
        }

        protected override void Perform()
        {
            // AddConnection is set to false in the options passed to AddSharedAction.
            var options = new SharedConnectionOptions() { AddConnection = false };

            JaldaLinContext.Client.ProjectController.AddSharedAction(options);
        }
    }
}
