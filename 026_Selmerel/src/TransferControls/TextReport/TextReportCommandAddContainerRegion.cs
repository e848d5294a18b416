/*
 * Command that adds a container region through the layout viewer, passing false. It is enabled, in
 * popups too, when a viewer exists and either a layout other than ReportLayout is current or the
 * report has no data layout.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddContainerRegion : ReportMiningCommandBase
	{
		public TextReportCommandAddContainerRegion()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddContainerRegion;
		}

		public override bool Enabled
		{
			get { return UdLayoutViewer != null && (UdLayoutViewer.Report.CurrentLayout != Report.ReportLayout || !Report.HasDataLayout); }
		}

		public override bool PopupEnabled
		{
			get { return Enabled; }
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddContainerRegion(false);
		}
	}
}
