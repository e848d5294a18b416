/*
 * Command that adds a page footer region through the layout viewer. It is enabled, in menus and
 * popups alike, only while a viewer exists and the report has no footer.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddPageFooterRegion : ReportMiningCommandBase
	{
		public TextReportCommandAddPageFooterRegion()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddPageFooterRegion;
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}

		public override bool Enabled
		{
			get { return UdLayoutViewer != null && !UdLayoutViewer.Report.HasFooter; }
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddFooterRegion();
		}
	}
}
