/*
 * Command that puts the layout viewer into edit mode. It is enabled only when all of these hold: a
 * report-mining document is selected, the root layout is selected, no PDF OCR conversion is
 * running, and the editor has text. Perform still refuses with a message when no sample file path
 * is set.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandEnableEditMode : ReportMiningCommandBase
	{
		public TextReportCommandEnableEditMode()
		{
			Descriptor = Localizable.Commands.TextReportCommandEnableEditMode;
			ToolbarImage = IconManager.GetImage(Localizable.Images.StartEditMode);
		}

		/// <summary>
		/// Comparing with true makes a missing viewer or report viewer count as disabled instead of
		/// throwing.
		/// </summary>
		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF &&
		                                SelectedLayout == Report.ReportLayout &&
		                                !Report.Options.PdfOptions.ConvertingOCR &&
		                                (UdLayoutViewer as ReportLayoutViewerWPF)?.ReportViewer?.EditorHasText == true;

		public override bool Visible => base.Visible;

		protected override void Perform()
		{
			if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
			{
				InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
				return;
			}

			(UdLayoutViewer as ReportLayoutViewerWPF).EnableEditMode();
		}
	}
}
