/*
 * Popup entry for AI powered data extraction that is shown only for a suitable selected project
 * item. Folders always qualify and files qualify by type; being enabled also needs the base
 * command's enabled state.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandAiPoweredDataExtractionPopup : ProjectExplorerCommandBase
    {
        public ProjectExplorerCommandAiPoweredDataExtractionPopup()
        {
            Descriptor = Localizable.Commands.ProjectMenuAIPoweredDataExtraction;
            var image = ResizeToStandardPopupIcon(IconManager.GetImage(Localizable.Images.ReportMinerFile, ImageMode.Dynamic));

            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Visible => IsRmdSupportedFileType();
        public override bool Enabled => base.Enabled && Visible;


        /// <summary>
        /// Folders return true and non-file items return false. Files return true only for the ten
        /// listed types, such as Pdf, Excel or Image, with the type taken from the file name.
        /// </summary>
        private bool IsRmdSupportedFileType()
        {
            if(CurrentItem is ProjectItemFolder)
                return true;

            if (CurrentItem is not ProjectItemFile file)
                return false;

            var fileType = file.Name.GetFileType();
            return fileType is FileType.Pdf or FileType.Excel or FileType.Flatfile or FileType.Edi or FileType.Json or FileType.EdiFileHeaderContent or FileType.Word or FileType.Rtf or FileType.Image or FileType.TemplatePdf;
        }
    }
}
