/*
 * Command that adds a page header region through the layout viewer. It is enabled, in menus and
 * popups alike, only while a viewer exists and the report has no header.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddPageHeaderRegion : ReportMiningCommandBase
	{
		public TextReportCommandAddPageHeaderRegion()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddPageHeaderRegion;
		}

		public override bool Enabled
		{
			get { return UdLayoutViewer != null && !UdLayoutViewer.Report.HasHeader; }
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddHeaderRegion();
		}
	}
}
