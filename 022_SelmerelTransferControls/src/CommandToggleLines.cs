/*
 * Checkable command for a LineMapEditorControl view that switches its ShowLineMode between showing
 * only the current line and showing all lines.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class CommandToggleLines : MapEditorCommandBase
	{
		public CommandToggleLines()
		{
			Descriptor = Localizable.Commands.CommandToggleLines;
			IsCheckable = true;
			ToolbarImage = MenuImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.ShowLines16);
		}
		
		public override bool Checked
		{
			get
			{
				// The type test runs before the cast, so other view kinds read as unchecked
				// instead of throwing.
				return (MapViewManager.CurrentMapEditorView is LineMapEditorControl) && ((LineMapEditorControl)MapViewManager.CurrentMapEditorView).ShowLineMode == ShowLineMode.ShowAllLines;
			}
		}

		public override bool Enabled
		{
			get
			{
				return MapViewManager.CurrentMapEditorView is LineMapEditorControl;
			}
		}

		protected override void Perform()
		{
			var map = (LineMapEditorControl)MapViewManager.CurrentMapEditorView;
			// Any mode other than ShowCurrentLine, including ShowAllLines, is set to
			// ShowCurrentLine.
			if (map.ShowLineMode == ShowLineMode.ShowCurrentLine)
				map.ShowLineMode = ShowLineMode.ShowAllLines;
			else
				map.ShowLineMode = ShowLineMode.ShowCurrentLine;
		}
	}
}
