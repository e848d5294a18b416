/*
 * Command under the shared Save descriptor that asks the layout viewer to save its edited file. It
 * is enabled whenever a report-mining document is selected.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandSaveEditedFile : ReportMiningCommandBase
	{
		public TextReportCommandSaveEditedFile()
		{
			Descriptor = Localizable.Commands.Save;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Save16_Image);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			(UdLayoutViewer as ReportLayoutViewerWPF).SaveEditedFile();
		}
	}
}
