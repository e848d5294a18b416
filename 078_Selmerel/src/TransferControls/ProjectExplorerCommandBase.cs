/*
 * Base for project explorer commands. It gives access to the project tree and its selected item,
 * tests for catalog and project nodes, and makes commands enabled whenever their popup is enabled.
 * It also offers a helper that watches for a deployment to appear. The selected item is read from
 * the tree on each access, so every helper works on the current selection.
 */
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Core.Repository;
using Selmerel.IDE;
using Selmerel.QueryEditor;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    abstract class ProjectExplorerCommandBase : ProjectCommandActiveProjectBase
    {
        protected ImageSource ResizeToStandardPopupIcon(ImageSource selmerelDynamicImage)
        {
            return IconManager.ResizeImage(selmerelDynamicImage, 16, 16);
        }

        /// <summary>
        /// Taken from the IDE's docked ProjectExplorer window; null when no inner control is found,
        /// and another control type makes the cast throw.
        /// </summary>
        protected ProjectTreeWPF ProjectTree => ((ProjectControlWPF)IdeManager.Instance.GetDockableWindowInnerControl("ProjectExplorer"))?.ProjectTree;

        public override bool Enabled => PopupEnabled;

        /// <summary>
        /// Needs a tree with a selected node; if there is none, reading this throws.
        /// </summary>
        public ProjectItem CurrentItem => ((ProjectBaseNodeWPF)ProjectTree.SelectedNode).Item;

        /// <summary>
        /// Both checks compare the file type derived from the selected item's name; the ?. makes
        /// them false when CurrentItem is null.
        /// </summary>
        protected bool IsCatalogNode() => CurrentItem?.Name.GetFileType() == FileType.TarFolder;

        protected bool IsProjectNode() => CurrentItem?.Name.GetFileType() == FileType.AProject;

        /// <summary>
        ///  whenever a catalog file is deployed, we need to refresh the server browser to show the deployed catalog file
        /// </summary>
        protected async void RefreshServerAndDataSourceBrowsers(Selmerel.Core.Deployment deployment)
        {
            // A selected file that is an allowed catalog document gets a catalog artifact monitor;
            // anything else, folders included, gets a deployment monitor.
            RepositoryMonitorBase monitor = !IsCatalogFileSupportedForArtifact()
                ? new DeploymentMonitor()
                : new CatalogArtifactMonitor();

            try
            {
                if (monitor is DeploymentMonitor deploymentMonitor)
                {
                    await deploymentMonitor.MonitorDeploymentInsertion(deployment);
                }
                else if (monitor is CatalogArtifactMonitor catalogMonitor)
                {
                    await catalogMonitor.MonitorCatalogArtifactInsertion(deployment, MonitorableItemTypes.CatalogArtifact);
                }
            }
            catch (System.Exception e)
            {
                // Errors become a toast, because an async void method has no caller that could
                // observe an exception.
                ToastNotification.ShowError(e);
            }
            finally
            {
                // The monitor is stopped whether waiting succeeded or failed.
                monitor.StopMonitoring();
            }
        }

        /// <summary>
        /// True only for a selected file whose name passes IsAllowedCatalogDocument; folders and
        /// other items give false.
        /// </summary>
        private bool IsCatalogFileSupportedForArtifact()
        {
            var filename = "";

            if (CurrentItem is ProjectItemFile file)
            {
                filename = file.Name;
            }
            else
            {
                return false;
            }

            return filename.IsAllowedCatalogDocument();
        }
    }
}
