/*
 * Command that asks the current layout viewer to add an address field, with no enablement rule of
 * its own.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddAddressField : ReportMiningCommandBase
	{
		public TextReportCommandAddAddressField()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddAddressField;
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddAddressField();
		}
	}
}
