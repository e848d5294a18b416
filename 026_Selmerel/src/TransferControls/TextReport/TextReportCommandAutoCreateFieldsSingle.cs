/*
 * Command that creates a single field from the text selected in the report viewer. It is enabled
 * only when the region base allows it, there is a current layout, and no field already sits at the
 * selection. It raises the layout's auto-create flag while it works, and warns instead of creating
 * when nothing is selected.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class TextReportCommandAutoCreateFieldsSingle : TextReportCommandRegionBase
	{
		public TextReportCommandAutoCreateFieldsSingle()
		{
			Descriptor = Localizable.Commands.TextReportCommandAutoCreateFieldsSingle;
			ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.AutoCreateFieldsSingle);
		}

		public override bool Enabled
		{
			// Folding PopupEnabled into Enabled makes menu and popup availability follow the same
			// conditions.
			get { return base.Enabled && PopupEnabled; }
		}

		public override bool PopupEnabled
		{
			get { return base.PopupEnabled && CurrentLayout != null && (UdLayoutViewer as ReportLayoutViewerWPF).ReportViewer.FieldAtSelection == null; }
		}

		protected override void Perform()
		{
			CurrentLayout.autoLayoutFields.IsAutoCreateField = true;

			if (((UdLayoutViewer as ReportLayoutViewerWPF).ReportViewer.SelectedText.Equals(string.Empty)))
			{
				InfoBoxWPF.ShowMessage(Localizable.Strings.AutoCreateFieldSingleInstanceWarningMessage);
				return;
			}
			else
			{
				// Passes the viewer's lines to AddAGLField while the auto-create flag is set. The
				// flag is reset after this branch.
				UdLayoutViewer.AddAGLField(((ReportLayoutViewerWPF)UdLayoutViewer).Lines);
			}
				CurrentLayout.autoLayoutFields.IsAutoCreateField = false;
		}
	}
}
