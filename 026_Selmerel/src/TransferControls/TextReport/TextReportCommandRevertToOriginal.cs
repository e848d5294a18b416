/*
 * Command that calls the layout viewer's RevertToOriginal. It is enabled whenever a report-mining
 * document is selected. Perform shows a message and stops first when the report has no sample file
 * path.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandRevertToOriginal : ReportMiningCommandBase
	{
		public TextReportCommandRevertToOriginal()
		{
			Descriptor = Localizable.Commands.TextReportCommandRevertToOriginalEditMode;
			ToolbarImage = IconManager.GetImage(Localizable.Images.RevertToOriginalText);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
			{
				InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
				return;
			}

			(UdLayoutViewer as ReportLayoutViewerWPF).RevertToOriginal();
		}
	}
}
