/*
 * Command that asks the current layout viewer to add a name field. It keeps whatever enablement
 * the base command class gives.
 */
using Selmerel.Localization;
using WpfImage = System.Windows.Media.ImageSource;
namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAddNameField : ReportMiningCommandBase
	{
		public TextReportCommandAddNameField()
		{
			Descriptor = Localizable.Commands.TextReportCommandAddNameField;
		}

		protected override void Perform()
		{
			UdLayoutViewer.AddNameField();
		}
	}
}
