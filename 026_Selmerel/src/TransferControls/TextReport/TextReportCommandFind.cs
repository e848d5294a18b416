/*
 * Runs the layout viewer's find function. The command is enabled as soon as the viewer has a
 * non-blank file path, whatever field or pattern is selected.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandFind : ReportMiningCommandFixedLength
    {
        public TextReportCommandFind()
        {
            Descriptor = Localizable.Commands.TextReportCommandFind;
            ToolbarImage = IconManager.GetImage(Localizable.Images.RmFind16_Image);
        }

        public override bool Enabled => !string.IsNullOrWhiteSpace(UdLayoutViewer.FilePath);

        protected override void Perform()
        {
            LayoutViewer.Find();
        }
    }
}
