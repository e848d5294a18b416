/*
 * Command that asks the selected report-mining document to profile its data. It is enabled
 * whenever such a document is selected. Perform shows a message and stops first when the report
 * has no sample file path.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandProfile : ReportMiningCommandBase
	{
		public TextReportCommandProfile()
		{
			Descriptor = Localizable.Commands.TextReportCommandProfile;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Statistics);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
			{
				InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
				return;
			}

			(IdeManager.Instance.SelectedDocument as DocumentWindowReportMiningWPF).ProfileData();
		}
	}
}
