/*
 * Shifts all markers one step right through LayoutViewer.MoveMarkers(1). The command is enabled
 * only while the pattern control reports that a pattern is shown.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandMoveAllRight : ReportMiningCommandFixedLength
    {
        public TextReportCommandMoveAllRight()
        {
            Descriptor = Localizable.Commands.TextReportCommandMoveAllRight;

            ToolbarImage = IconManager.GetImage(Localizable.Images.RegionRight);
        }

        public override bool Enabled => UdLayoutViewer.PatternControl.ShowingPattern;

        protected override void Perform()
        {
            LayoutViewer.MoveMarkers(1);
        }
    }
}
