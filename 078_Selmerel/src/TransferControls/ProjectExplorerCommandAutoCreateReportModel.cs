/*
 * File command that creates report models for the selected file using SelmerelNorthStar. It passes
 * the created items' project paths to the controller's custom-options handling for the file's
 * parent folder. It is visible only when the base command is visible and the file type is
 * supported, and a failure appears as a validation message.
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
    internal class ProjectExplorerCommandAutoCreateReportModel : ProjectExplorerFileCommandBase
    {
        public ProjectExplorerCommandAutoCreateReportModel()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCreateAIRecommendedReportModels;
            var image = IconManager.GetImage(Localizable.Images.SelmerelNorthStarCommandIcon);

            MenuImage = image;
            ToolbarImage = image;
            IsAsync = true;
        }

        public override bool PopupEnabled => true;
        public override bool Visible => base.Visible && IsRmdSupportedFileType();

        protected override async Task PerformAsync()
        {
            try
            {
                // A fresh token source is handed to the controller; nothing in this method cancels
                // it.
                var cancellationTokenSource = new CancellationTokenSource();

                var file = File;
                var rmds = await Controller.CreateReportModelsUsingSelmerelNorthStar(File, cancellationTokenSource);

                if (rmds != null)
                {
                    // Each returned item is turned into a path with the project's GetPath; a null
                    // result skips this step.
                    Controller.HandleCustomOptions(rmds.Select(item => ProjectController.Instance.Project.GetPath(item)).ToArray(), file.Parent);
                }
            }
            catch (System.Exception e)
            {
                InfoBoxWPF.ShowValidation(e.Message);
            }
        }

        /// <summary>
        /// Accepts the same ten file types as the data extraction popup, with the type taken from
        /// the file's relative path.
        /// </summary>
        private bool IsRmdSupportedFileType()
        {
            var fileType = GetRelativePath(File).GetFileType();
            return fileType is FileType.Pdf or FileType.Excel or FileType.Flatfile or FileType.Edi or FileType.Json or FileType.EdiFileHeaderContent or FileType.Word or FileType.Rtf or FileType.Image or FileType.TemplatePdf;
        }
    }
}
