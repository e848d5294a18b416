/*
 * Sets up the sync-files command with one icon for toolbar and menu. Perform resolves the selected
 * file's project path and calls the IDE manager's GetDocuments, then returns whether or not the
 * path is empty.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;
using Selmerel.IDE;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandGenerateLoadFiles : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandGenerateLoadFiles()
        {
            Descriptor = Commands.DatamodelCommandGenerateSyncFiles;
            var image = IconManager.GetImage(Images.SyncSettings);
            ToolbarImage = image;
            MenuImage = image;
        }

        protected override void Perform()
        {
            var filePath = ProjectController.Instance.Project.GetPath(CurrentItem as ProjectItemFile);
            IdeManager.Instance.GetDocuments();
            if (string.IsNullOrEmpty(filePath)) return;
        }
    }
}
