/*
 * Asynchronous folder command that creates report models for the selected folder using
 * SelmerelNorthStar. It then passes each created item's project path, with the folder, to the
 * controller's custom-options handling. PopupEnabled is always true, and a null result skips the
 * handling step.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandAutoCreateReportModels : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandAutoCreateReportModels()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCreateAIRecommendedReportModels;
            var image = IconManager.GetImage(Localizable.Images.SelmerelNorthStarProjectCommandIcon);

            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled => true;

        protected override async Task PerformAsync()
        {
            try
            {
                // A fresh token source is handed to the controller; nothing in this method cancels
                // it.
                var cancellationTokenSource = new CancellationTokenSource();

                var rmds = await Controller.CreateReportModelsUsingSelmerelNorthStar(SelectedFolder, cancellationTokenSource);

                if (rmds != null)
                {
                    // Items are mapped to paths through the project before handling, in the same
                    // way as the single-file command.
                    Controller.HandleCustomOptions(rmds.Select(item => ProjectController.Instance.Project.GetPath(item)).ToArray(), SelectedFolder);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
