/*
 * Base for region commands, enabled when a layout is selected whose name is not "Record".
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public abstract class TextReportCommandRegionBase : ReportMiningCommandBase
	{
		protected ReportLayout CurrentLayout => UdLayoutViewer.Report.CurrentLayout;

		public override bool Enabled => SelectedLayout != null && SelectedLayout.Name != "Record";

		/// <summary>
		/// When the viewer is missing or its FilePath is blank, this tells the user that the named
		/// command needs a loaded document and returns false.
		/// </summary>
		protected bool ValidateFilePath()
		{
			if (string.IsNullOrWhiteSpace(UdLayoutViewer?.FilePath))
			{
				InfoBoxWPF.ShowMessage(string.Format(Localizable.Strings.PleaseMakeSureTheDocumentIsLoadedP0, Descriptor.MenuItemText));
				return false;
			}
			return true;
		}

		protected TextReportCommandRegionBase()
		{
		}
	}
}
