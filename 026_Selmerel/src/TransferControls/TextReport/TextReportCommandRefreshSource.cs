/*
 * Command that reloads the sample file into the selected document's layout viewer. After
 * confirming that a sample path is set, it clears the report's saved ranges and deletes its PDF
 * temp file. It then reassigns the viewer's FilePath, and leaves field verification mode when the
 * report is in it.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandRefreshSource : ReportMiningCommandBase
	{
		public TextReportCommandRefreshSource()
		{
			Descriptor = Localizable.Commands.TextReportCommandRefreshSource;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
			{
				InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
				return;
			}

			var doc = (DocumentWindowReportMiningWPF)IdeManager.Instance.SelectedDocument;
			Report.SavedRanges.Clear();
			Report.DeletePDFTempFile();
			doc.udLayoutViewer.FilePath = Report.Options.SampleFilePath.UncPath;
			if (Report.IsVerificationMode)
				(UdLayoutViewer as ReportLayoutViewerWPF)?.DisableFieldVerificationMode();
		}
	}
}
