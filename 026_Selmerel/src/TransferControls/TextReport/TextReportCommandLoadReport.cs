/*
 * Command that lets the user pick a report file and makes it the report's sample file. The file
 * dialog starts at the document's current report file path, and an empty result cancels. The new
 * path is set on an XML-serialized clone of the viewer's report options. The clone is applied
 * through Report.EditOptions, so the live options are not edited directly here.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandLoadReport : ReportMiningCommandBase
	{
		public TextReportCommandLoadReport()
		{
			Descriptor = Localizable.Commands.TextReportCommandLoadReport;
			ToolbarImage = IconManager.GetImage(Localizable.Images.Open16_Image);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			var doc = (DocumentWindowReportMiningWPF)IdeManager.Instance.SelectedDocument;
			var path = GetFilePathUIWPF.GetFilePath(null, ReportFileTypes, FileUsage.Read, doc.ReportFilePath, false);
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			var options = UdLayoutViewer.Report.Options.CloneWithXmlSerialization();
			options.SampleFilePath.SetPath(path, true);
			Report.EditOptions(options, false);
		}
	}
}
