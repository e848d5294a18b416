/*
 * Shifts all markers one step left through LayoutViewer.MoveMarkers(-1). The command is enabled
 * only while the pattern control reports that a pattern is shown.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandMoveAllLeft : ReportMiningCommandFixedLength
    {
        public TextReportCommandMoveAllLeft()
        {
            Descriptor = Localizable.Commands.TextReportCommandMoveAllLeft;

            ToolbarImage = IconManager.GetImage(Localizable.Images.Regionleft);
        }

        public override bool Enabled => UdLayoutViewer.PatternControl.ShowingPattern;

        protected override void Perform()
        {
            LayoutViewer.MoveMarkers(-1);
        }
    }
}
