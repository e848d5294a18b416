/*
 * Command that recomputes field data types and sizes for the report's root layout from the
 * document's lines, then broadcasts that layout as current. It is enabled only when a
 * report-mining document with a root layout is selected, the viewer holds a line that is not a
 * page break, and the current layout is the root.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandFixTypesAndSizes : ReportMiningCommandBase
	{
		public TextReportCommandFixTypesAndSizes()
		{
			Descriptor = Localizable.Commands.TextReportCommandSetFieldTypesAndSizes;
			ToolbarImage = IconManager.GetImage(Localizable.Images.SetFieldTypeAndSize);
		}

		public bool EditorHasText
		{
			get
			{
				if (UdLayoutViewer is ReportLayoutViewerWPF lv && lv.Lines != null)
				{
					// A viewer with no lines, or with only page breaks, counts as having no text.
					return lv.Lines.Any(line => !line.IsPageBreak);
				}
				return false;
			}
		}

		public override bool Enabled
		{
			get
			{
				if (!(IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF doc))
				{
					return false;
				}

				var report = doc.TextReport;
				if (report?.ReportLayout == null || !EditorHasText)
				{
					return false;
				}

				return report.CurrentLayout == report.ReportLayout;
			}
		}

		protected override void Perform()
		{
			if (IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF doc)
			{
				doc.TextReport?.SetFieldDataTypesAndSizes(doc.TextReport.ReportLayout, doc.Lines, true);
				doc.TextReport?.SetCurrentLayoutAndBroadcast(doc.TextReport.ReportLayout);
			}
		}
	}
}
