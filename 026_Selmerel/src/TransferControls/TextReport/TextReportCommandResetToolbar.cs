/*
 * Command with no image that asks the layout viewer to reset its active toolbar. It does nothing
 * when the viewer is not a ReportLayoutViewerWPF.
 */
using Selmerel.Localization;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandResetToolbar : ReportMiningCommandBase
	{
		public TextReportCommandResetToolbar()
		{
			Descriptor = Localizable.Commands.ResetToolbar;
			ImageSource image = null;
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			(UdLayoutViewer as ReportLayoutViewerWPF)?.ResetActiveToolbar();
		}
	}
}
