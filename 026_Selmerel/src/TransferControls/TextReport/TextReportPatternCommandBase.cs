/*
 * Common base for pattern commands. It sets their category, exposes the viewer's pattern control
 * (null when there is no viewer), and is enabled only when a WPF viewer reports its pattern as
 * visible.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public abstract class TextReportPatternCommandBase : ReportMiningCommandBase
    {
        public TextReportPatternCommandBase()
        {
            Category = "TextReportPattern";
        }

        public IPatternControl PatternControl => UdLayoutViewer?.PatternControl;

        public override bool Enabled => ((UdLayoutViewer as ReportLayoutViewerWPF)?.IsPatternVisible).GetValueOrDefault();
    }
}
