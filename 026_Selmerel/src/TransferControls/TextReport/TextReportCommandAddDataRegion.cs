/*
 * Command that adds a data region through the layout viewer, passing false twice. It is enabled,
 * in popups too, when a viewer exists and either a non-ReportLayout layout is current or no data
 * layout exists.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddDataRegion : ReportMiningCommandBase
	{
		public TextReportCommandAddDataRegion()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddDataRegion;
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
			UdLayoutViewer.AddDataRegion(false, false);
		}
	}
}
