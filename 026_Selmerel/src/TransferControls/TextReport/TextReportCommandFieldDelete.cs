/*
 * Field command that asks the layout viewer to delete a field. The inherited Enabled limits it to
 * times when ShowingField is true.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandFieldDelete : TextReportCommandFieldBase
	{
		public TextReportCommandFieldDelete()
		{
			Descriptor = Localizable.Commands.TextReportCommandFieldDelete;
			ImageSource image = IconManager.GetImage(Localizable.Images.Remove);
			ToolbarImage = image;
			MenuImage = image;
		}

		protected override void Perform()
		{
			UdLayoutViewer.DeleteField();
		}
	}
}
