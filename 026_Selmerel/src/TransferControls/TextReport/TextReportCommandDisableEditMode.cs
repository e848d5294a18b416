/*
 * Command that turns off the layout viewer's edit mode. It is enabled whenever a report-mining
 * document is selected. Perform shows a message and stops when the report has no sample file path.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandDisableEditMode : ReportMiningCommandBase
	{
		public TextReportCommandDisableEditMode()
		{
			Descriptor = Localizable.Commands.TextReportCommandDisableEditMode;
			ToolbarImage = IconManager.GetImage(Localizable.Images.EndEditMode);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
			{
				InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
				return;
			}

			(UdLayoutViewer as ReportLayoutViewerWPF).DisableEditMode();
		}
	}
}
