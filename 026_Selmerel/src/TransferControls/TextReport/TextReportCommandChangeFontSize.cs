/*
 * Command bound to the localized change-font-size descriptor, which supplies the text that menus
 * and toolbars show for it.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandChangeFontSize : ReportMiningCommandBase
	{
		public TextReportCommandChangeFontSize()
		{
			Descriptor = Localizable.Commands.TextReportCommandChangeFontSize;
		}

		protected override void Perform()
		{
			NotYetImplemented();
		}
	}
}
