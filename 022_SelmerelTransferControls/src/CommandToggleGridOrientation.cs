/*
 * Checkable command that swaps the current editor view's splitter between vertical and horizontal,
 * available only when that view is a GridMapEditorControl.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CommandToggleGridOrientation : MapEditorCommandBase
	{
		public CommandToggleGridOrientation()
		{
			Descriptor = Localizable.Commands.CommandToggleGridOrientation;
			IsCheckable = true;
			ToolbarImage = MenuImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.AppVerticall16);
		}

		public override bool Checked
		{
			get
			{
				var map = this.MapViewManager.CurrentMapEditorView as GridMapEditorControl;
				// The as-cast yields null for other view kinds, so they read as unchecked, and
				// checked means the splitter is vertical.
				return map != null && map.SplitterOrientation == SplitterOrientation.Vertical;
			}
		}

		public override bool Enabled
		{
			get
			{
				return this.MapViewManager.CurrentMapEditorView is GridMapEditorControl;
			}
		}

		protected override void Perform()
		{
			var map = this.MapViewManager.CurrentMapEditorView as GridMapEditorControl;
			// Any orientation other than Vertical becomes Vertical.
			map.SplitterOrientation = map.SplitterOrientation == SplitterOrientation.Vertical ? SplitterOrientation.Horizontal : SplitterOrientation.Vertical;
		}
	}
}
