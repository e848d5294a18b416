/*
 * Downloads the project item selected in the explorer from cloud storage into a local folder the
 * user chooses. The project's path items are scanned, and those matching the selected file or
 * folder by reference become download entries, flagged as directories for folders. After the
 * download, whether it succeeded or failed, the data source browser is activated and pointed at
 * the local folder. Cancelling the folder choice or having no project open ends the command early.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core.Files;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    using Core;
    using WindowsControls;
    using Selmerel.Localization;

    internal class ProjectExplorerCommandDownload : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandDownload()
        {
            Descriptor = Localizable.Commands.FilePathBrowserControlDownload;

            var icon = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.DownloadFromCloud), 16, 16);
            MenuImage = icon;
            ToolbarImage = icon;

            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            var localDownloadDirectory = GetLocalDirectory(Descriptor.MenuItemText);
            if (localDownloadDirectory == null)
            {
                return;
            }

            var projectController = ProjectController.Instance;

            if (projectController.Project is null)
            {
                return;
            }

            // Disposed when PerformAsync returns, after the finally block below has run.
            using var cloud = new CloudFileManagerWithProgress(projectController.GetProjectContext(), Descriptor.MenuItemText);

            var cloudItems = new List<FSItem>();
            IEnumerable<KeyValuePair<string, ProjectItem>> projectItems = projectController.Project.
                GetPathItems((ProjectItem)null, false);

            foreach (KeyValuePair<string, ProjectItem> projectItem in projectItems)
            {
                // Compared by reference, so only the exact selected item objects are added; the
                // path key becomes the cloud full name.
                if (projectItem.Value == SelectedFile || projectItem.Value == SelectedFolder)
                {
                    cloudItems.Add(new FSItem { FullName = projectItem.Key, IsDirectory = projectItem.Value is ProjectItemFolder });
                }
            }

            try
            {
                await cloud.DownloadAsync(localDownloadDirectory, cloudItems);
                ToastNotification.ShowSuccess("Download completed.");
            }
            catch (Exception ex)
            {
                // Download errors appear as a toast; errors raised before this try, such as from
                // the folder prompt or project lookup, are not caught here.
                ToastNotification.ShowError(ex);
            }
            finally
            {
                SelectDefaultDirectory(localDownloadDirectory);
            }
        }

        private static void SelectDefaultDirectory(string dir)
        {
            IdeManager.Instance.ActivateDockableWindow("DataSourceBrowser", false);

            var browserControl = IdeManager.Instance.GetDockableWindowInnerControl("DataSourceBrowser") as ISupportsDataBrowsing;
            browserControl?.BrowseCloudFile(dir);
        }
    }
}
