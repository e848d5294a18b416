/*
 * Field command that passes the report's current field to the layout viewer's EditField. The
 * inherited Enabled limits it to times when ShowingField is true.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandFieldProperties : TextReportCommandFieldBase
	{
		public TextReportCommandFieldProperties()
		{
			Descriptor = Localizable.Commands.TextReportCommandFieldProperties;
			ImageSource image = IconManager.GetImage(Localizable.Images.Properties16);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			UdLayoutViewer.EditField(Report.CurrentField);
		}
	}
}
