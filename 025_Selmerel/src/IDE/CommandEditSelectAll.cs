/*
 * Select-all command that takes its Edit category and its enabling rule from its base and calls
 * SelectAll on the selected document.
 */
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public class CommandEditSelectAll : CommandEditCutPasteBase
	{
		public CommandEditSelectAll()
		{
			Name = "SelectAll";
			Descriptor = Localizable.Commands.CommandEditSelectAll;
			MenuImage = ToolbarImage = GetImage(Localizable.Images.SelectAll);
		}

		protected override void Perform()
		{
			Document.SelectAll();
		}
	}
}
