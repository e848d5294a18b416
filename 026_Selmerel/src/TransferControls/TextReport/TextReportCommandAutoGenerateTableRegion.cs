/*
 * Command that asks the active report-mining document window to add an automatically generated
 * table region. Enabled requires a layout viewer whose report viewer does not hold exactly one
 * line. Perform stops with a message when the sample file path is empty. It also stops silently
 * when the existence check below fails.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandAutoGenerateTableRegion : ReportMiningCommandBase
	{
		public TextReportCommandAutoGenerateTableRegion()
		{
			Descriptor = Localizable.Commands.TextReportCommandAutoGenerateTableRegion;
			ImageSource image = IconManager.GetImage(Localizable.Images.AutoCreateTable);
			MenuImage = image;
			ToolbarImage = image;
		}

		public override bool Enabled => UdLayoutViewer != null &&
										!(UdLayoutViewer as ReportLayoutViewerWPF).ReportViewer.Lines.Length.Equals(1);

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			if (string.IsNullOrEmpty(Report.SampleFilePath.UncPath))
			{
				InfoBoxWPF.Show(Localizable.Messages.SampleFilePathIsNotProvided.Text);
				return;
			}

			if (!FileExists())
			{
				return;
			}

			(IdeManager.Instance.SelectedDocument as DocumentWindowReportMiningWPF)?.AddAutoGenerateTableRegion();
		}

		bool FileExists()
		{
			try
			{
				// The existence check runs FilePath.FileExists with a new dataflow document
				// context. Any exception it throws is shown in an error box and counted as a
				// missing file.
				return FilePath.FileExists(Report.SampleFilePath.UncPath, new FlowDocumentContext(new DataflowDocument(),
					Localizable.Strings.FlowDocument591, null, null));
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
				return false;
			}
		}
	}
}
