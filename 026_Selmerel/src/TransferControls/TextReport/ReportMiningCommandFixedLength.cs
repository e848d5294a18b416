/*
 * Base for commands that act on the current field in the WPF layout viewer. They are enabled only
 * when a field is selected and the pattern control exists but has no parent element.
 */
using System.Windows.Controls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.TransferControls.TextReport
{
    public abstract class ReportMiningCommandFixedLength : ReportMiningCommandBase
    {
        protected ReportLayoutViewerWPF LayoutViewer => UdLayoutViewer as ReportLayoutViewerWPF;

        public override bool Enabled => CurrentField != null && UdLayoutViewer.PatternControl != null && ((Control)UdLayoutViewer.PatternControl).Parent == null;
    }
}
