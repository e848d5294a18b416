/*
 * Command carrying the edit-toolbar descriptor and toolbar-options icon, with no behaviour
 * overridden from ReportMiningCommandBase.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandCustomizeToolbar : ReportMiningCommandBase
	{
		public TextReportCommandCustomizeToolbar()
		{
			Descriptor = Localizable.Commands.TextReportCommandEditToolbar;
			ToolbarImage = IconManager.GetImage(Localizable.Images.ToolbarOptions);
		}
	}
}
