/*
 * Command that opens the report options side window and then sets the report's root layout as
 * current and broadcasts it.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandEditOptions : ReportMiningCommandBase
	{
		public TextReportCommandEditOptions()
		{
			Descriptor = Localizable.Commands.TextReportCommandEditOptions;
			ToolbarImage = IconManager.GetImage(Localizable.Images.ReportOptions16);
		}

		public override bool Enabled => IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF;

		protected override void Perform()
		{
			IdeManager.Instance.ActivateDockableWindow(SideControlViewType.ReportOptions.ToString(), true);

			if (IdeManager.Instance.SelectedDocument is DocumentWindowReportMiningWPF doc)
			{
				// The null-conditional skips the broadcast when the document holds no report.
				doc.TextReport?.SetCurrentLayoutAndBroadcast(doc.TextReport.ReportLayout);
			}
		}
	}
}
