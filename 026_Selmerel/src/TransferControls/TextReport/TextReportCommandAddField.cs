/*
 * Command that asks the current layout viewer to add a field, without any enablement rule of its
 * own.
 */
using Selmerel.Localization;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddField : ReportMiningCommandBase
	{
		public TextReportCommandAddField()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddField;
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddField();
		}
	}
}
