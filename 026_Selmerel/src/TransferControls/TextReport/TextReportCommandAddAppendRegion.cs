/*
 * Command that adds an append region through the layout viewer. It is enabled, and shown in
 * popups, only while a viewer exists and its current layout is the report's ReportLayout.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddAppendRegion : ReportMiningCommandBase
	{
		public TextReportCommandAddAppendRegion()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddAppendRegion;
		}

		public override bool Enabled
		{
			get { return UdLayoutViewer != null && UdLayoutViewer.Report.CurrentLayout == Report.ReportLayout; }
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddAppendRegion();
		}
	}
}
