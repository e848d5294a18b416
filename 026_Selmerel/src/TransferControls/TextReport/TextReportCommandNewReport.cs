/*
 * Command, also bound to Ctrl+Shift+R, that creates a new report-mining document. It gets a sample
 * path, creates the window and gives it fresh options. It then builds a delimited tree layout,
 * flags the PDF options as newly loaded, records the report path, and activates the report browser
 * and the window. A TransferException becomes a validation message. The finally block resets the
 * cursor whenever a window was created.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandNewReport : ReportMiningCommandBase
	{
		public TextReportCommandNewReport()
		{
			Name = "NewReportModel";
			Descriptor = Localizable.Commands.TextReportCommandNewReport;
			ImageSource image = IconManager.GetImage(Localizable.Images.ReportMiningDefinition16, ImageMode.Cropped);
			ToolbarImage = image;
			MenuImage = image;
			ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.R);
		}

		public override bool Enabled => true;

		protected override void Perform()
		{
			var options = new ReportOptions();
			IdeManager.Instance.ActivateDockableWindow(SideControlViewType.ReportOptions.ToString(), false);

			options.SampleFilePath = GetFilePath();

			DocumentWindowReportMiningWPF doc = null;

			try
			{
				string filePath = options.SampleFilePath.UncPath; //copy the path and use it later to populate the window
				doc = (DocumentWindowReportMiningWPF)IdeManager.Instance.CreateNewFileDocument("DocumentWindowReportMiningWPF");
				doc.TextReport.Options = options;

				BuildDelimitedTreeLayout(doc.TextReport);
				
				doc.Cursor = Cursors.Wait;
				
				doc.TextReport.Options.PdfOptions.IsNewlyLoaded = true;
				
				doc.ReportFilePath = filePath;
				DockWindows.Activate("ReportBrowser", true);
				doc.CurrentSideControlViewType = SideControlViewType.ReportOptions;
				doc.Activate();
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowValidation(message: ex.Message);
			}
			finally
			{
				if (doc != null)
				{
					doc.Cursor = Cursors.Arrow;
				}
			}
		}

		/// <summary>
		/// Returns unchanged unless the content type is Delimited, the root layout is empty and a
		/// sample path is set. Otherwise it builds a record tree from the sample file and adds that
		/// tree's layouts to the root's Referenced list.
		/// </summary>
		public static void BuildDelimitedTreeLayout(UdDocument document)
		{
			if (document.Options.ContentType != UdContentType.Delimited || !document.ReportLayout.IsEmpty())
				return;
			if (string.IsNullOrEmpty(document.SampleFilePath.UncPath)) return;

			ReportFileRecordInfoBuilder builder = new ReportFileRecordInfoBuilder();
			document.ReportFileTreeInfo = builder.Build(document.SampleFilePath.UncPath, document.CreateDelimitedOptions());
			document.ReportLayout.Referenced.Add(document.ReportFileTreeInfo.BuildLayouts());
		}
	}
}
