/*
 * Removes from the project every catalog document entry whose file no longer exists on disk. The
 * command is enabled only when the base checks pass, the top folder has at least one member, and
 * the selected item is the project file. PerformAsync walks the tree from the top folder and then
 * refreshes the project view. Any exception from the walk or the refresh is shown in a message box
 * instead of propagating.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandDeleteAllCatalogFilesNotExistInFileSystem : ProjectExplorerCommandBase
    {
        public ProjectCommandDeleteAllCatalogFilesNotExistInFileSystem()
        {
            Descriptor = Localizable.Commands.ProjectCommandDeleteAllCatalogFilesNotExistInFileSystem;
            var image = IconManager.GetImage(Localizable.Images.DeleteIcon);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get { return base.Enabled && ProjectContainItems() && SelectedItemIsProject(CurrentItem); }
        }

        private bool SelectedItemIsProject(ProjectItem projectItem)
        {
            return projectItem.IsProjectFile;
        }

        private bool ProjectContainItems()
        {
            return Controller.Project.TopFolder.Members.Count > 0;
        }

        protected override async Task PerformAsync()
        {
            try
            {
                await DeleteCatalogFilesFromProject(Controller.Project.TopFolder);
                await Controller.RefreshProjectAsync(true);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.Show(ex.Message);
            }
        }

        private async Task DeleteCatalogFilesFromProject(ProjectItemFolder project)
        {
            // ToList takes a copy of the members, so RemoveItem can change the folder while the
            // loop still enumerates the copy.
            foreach (ProjectItem item in project.Members.ToList())
            {
                // Subfolders are searched depth-first, but only file entries are removed; folders
                // stay even if they end up empty.
                if (item is ProjectItemFolder projectItemFolder)
                {
                    await DeleteCatalogFilesFromProject(projectItemFolder);
                }
                else
                {
                    var filePath = Controller.Project.GetPath(item);
                    var exists = false;


                    // Files that are not catalog documents are left alone and their existence on
                    // disk is never checked.
                    if (filePath.IsCatalogDocument())
                    {
                        exists = await FilePath.FileExistsAsync(filePath);

                        if (!exists)
                        {
                            Controller.Project.RemoveItem(item);
                        }
                    }
                }
            }
        }
    }
}
