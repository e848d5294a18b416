/*
 * Command that asks the current layout viewer to add a two-names field, adding no enablement rule.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddTwoNamesField : ReportMiningCommandBase
	{
		public TextReportCommandAddTwoNamesField()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddTwoNamesField;
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddTwoNamesField();
		}
	}
}
