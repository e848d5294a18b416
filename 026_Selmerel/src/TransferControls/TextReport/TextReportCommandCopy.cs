/*
 * Command that asks the layout viewer to copy. It requires the viewer to implement ISupportsCopy
 * with CanCopy true. Any exception from Copy is shown in an error box over the form.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Windows.Media;

namespace Selmerel.TransferControls.TextReport
{
	public class TextReportCommandCopy : ReportMiningCommandBase
	{
		public TextReportCommandCopy()
		{
			Descriptor = Localizable.Commands.TextReportCommandCopy;
			ImageSource image = IconManager.GetImage(Localizable.Images.Copy16);
			ToolbarImage = image;
			MenuImage = image;
		}

		/// <summary>
		/// This reads base.PopupEnabled because this class's own PopupEnabled returns Enabled and
		/// would recurse.
		/// </summary>
		public override bool Enabled => base.PopupEnabled && UdLayoutViewer is ISupportsCopy &&
		                                (UdLayoutViewer as ISupportsCopy).CanCopy;

		public override bool PopupEnabled => Enabled;

		protected override void Perform()
		{
			try
			{
				(UdLayoutViewer as ISupportsCopy).Copy();
			}
			catch (Exception ex)
			{
				InfoBoxInvoker.ShowError(Form, ex);
			}
		}
	}
}
