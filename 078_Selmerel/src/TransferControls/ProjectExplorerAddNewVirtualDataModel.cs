/*
 * Asynchronous folder command that creates a new empty Virtual Data Model document in the selected
 * folder and opens it. It looks up the template registered under the folder name constant and asks
 * for new names until one is free on disk. It then verifies the path, writes the empty document,
 * adds it to the project and opens its tree node.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerAddNewVirtualDataModel : ProjectExplorerFolderCommandBase
    {
        /// <summary>
        /// Key used to find the template in the IDE's document templates; if no template has this
        /// key, the command does nothing.
        /// </summary>
        const string folderName = "Virtual Data Model";

        public ProjectExplorerAddNewVirtualDataModel()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddNewVirtualDataModel;

            var image = IconManager.GetImage(Localizable.Images.Item16, ImageMode.Dynamic);

            this.ToolbarImage = image;
            this.MenuImage = image;
            this.IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async Task PerformAsync()
        {
            var treeNode = ProjectTree.SelectedNode;

            // Only folder nodes are handled; any other selection ends the command without effect.
            if (treeNode is FolderNodeWPF folderNode)
            {
                var templates = IdeManager.Instance.DocumentTemplates;

                if (templates.Contains(folderName))
                {
                    var template = templates[folderName];
                    // Loops until GetNewName yields a path that is free. Each pass either tries
                    // again, returns after a failed verification, or returns after creating the
                    // file.
                    while (true)
                    {
                        string fileName = templates.GetNewName(template.NewFileNamePrefix, template.FileType);
                        var filePath = FilePath.Combine(ProjectTree.Project.GetPath(CurrentItem), fileName);

                        if (await FilePath.FileExistsAsync(filePath))
                            continue;

                        if (!await VerifyFilePathAsync(filePath, template))
                            return;

                        template.CreateAndSaveEmptyDocument(filePath);
                        await Controller.AddExistingAsync(SelectedFolder, new[] { (FilePath.Combine(ProjectTree.Project.GetPath(CurrentItem),fileName)) });

                        // The node is looked up in the folder by file name after adding; if none
                        // is found, the file is created but not opened.
                        if (folderNode.FindNode(fileName) is FileNodeWPF node)
                        {
                            await Controller.OpenFileAsync(node.Item as Versioning.ProjectItemFile);
                        }
                        return;
                    }
                }
            }
        }
    }
}
