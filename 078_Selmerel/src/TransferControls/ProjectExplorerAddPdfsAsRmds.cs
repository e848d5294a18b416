/*
 * Folder command that asks the project controller to create report model files for the PDFs under
 * the selected folder. It resolves each created item's path through the project and passes the
 * paths, with the folder, to the controller's custom-options handling.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    class ProjectExplorerAddPdfsAsRmds : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerAddPdfsAsRmds()
        {
            Descriptor = Localizable.Commands.ProjectExplorerAddPdfsAsRmds;
            var image = IconManager.GetImage(Localizable.Images.Item16);

            this.MenuImage = image;
            this.ToolbarImage = image;
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            var paths = Controller.CreateRmdsForallPdfsunderthisfolder(SelectedFolder);


            // A null result means nothing was created, so the handling step is skipped.
            if (paths != null)
            {
                Controller.HandleCustomOptions(paths.Select(item => ProjectController.Instance.Project.GetPath(item)).ToArray(),SelectedFolder);
            }
        }
    }
}
