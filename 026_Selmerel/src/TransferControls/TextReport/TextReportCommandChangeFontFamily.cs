/*
 * Command bound to the localized change-font-family descriptor, which supplies the text that menus
 * and toolbars show for it.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandChangeFontFamily : ReportMiningCommandBase
	{
		public TextReportCommandChangeFontFamily()
		{
			Descriptor = Localizable.Commands.TextReportCommandChangeFontFamily;
		}

		protected override void Perform()
		{
			NotYetImplemented();
		}
	}
}
