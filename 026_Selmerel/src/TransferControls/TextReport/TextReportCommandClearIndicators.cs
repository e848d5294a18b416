/*
 * Toolbar command that clears the indicators in the report layout viewer. Both toolbar and popup
 * are enabled only when the viewer is a ReportLayoutViewerWPF that reports having indicators.
 * Perform casts to that same type.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandClearIndicators : ReportMiningCommandBase
	{
		public TextReportCommandClearIndicators()
		{
			Descriptor = Localizable.Commands.TextReportCommandClearIndicators;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Clear);
		}

		public override bool Enabled => UdLayoutViewer is ReportLayoutViewerWPF &&
		                                (UdLayoutViewer as ReportLayoutViewerWPF).HasIndicators();

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			(UdLayoutViewer as ReportLayoutViewerWPF).ClearIndicators();
		}
	}
}
