/*
 * Copies the grid's clipboard content to the system clipboard. The command is enabled only when
 * the grid has columns and items, and failures are shown in an error box.
 */
using Selmerel.Core;
using static Selmerel.WindowsControls.IconManager;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
	public class SelmerelDataGridWpfCommandCopyAll : SelmerelDataGridWpfCommandsBase
	{
		public SelmerelDataGridWpfCommandCopyAll()
		{
			Name = "SelmerelDataGridWpfCommandCopyAll";
			Descriptor = Commands.SelmerelDataGridViewCommandCopyAll;
			MenuImage = ToolbarImage = GetImage(Images.Copy16_Image);
		}

		public override bool Enabled
		{
			get
			{
				return Grid != null && Grid.Columns.Count > 0 && Grid.Items.Count > 0;
			}
		}

		protected override void Perform()
		{
			try
			{
				// When the grid returns null, the clipboard is left unchanged.
				object clipboardContent = Grid.GetClipboardContent();
				if (clipboardContent != null)
				{
					System.Windows.Clipboard.SetDataObject(clipboardContent);
				}
			}
			catch (System.Exception exc)
			{
				InfoBoxInvoker.ShowError(Form, exc);
			}
		}
	}
}
