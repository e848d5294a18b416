/*
 * Supplies toolbar and menu commands for an editor that supports CRUD. The base class sets the
 * category, a name taken from the runtime type and a default image, and the add command replaces
 * the text and image and forwards to the editor.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
	public abstract class CustomCrudCommandBase : CommandBaseWPF
	{
		public ISupportsCrudEditor RuleEditor;

		public CustomCrudCommandBase()
		{
            Category = "Crud";
            Name = GetType().Name;
            ToolbarImage = MenuImage = GetImage(Localizable.Images.TransferNew16);
		}
	}

	public class AddItemCommand : CustomCrudCommandBase
	{
		public AddItemCommand(string itemName, string imageName)
		{
			var loc = Localizable.Commands.AddItemCommand;
			Descriptor = new LocalizableCommand
			{
				MenuItemText = loc.MenuItemText + itemName,
				TooltipText = loc.TooltipText + itemName,
			};

			// The named icon is scaled to 22 by 22 and overrides the default image that the base
			// constructor set first.
			ImageSource img =  IconManager.ResizeImage(IconManager.GetImage(imageName, ImageMode.Resize), 22, 22);
			ToolbarImage = MenuImage = img;
		}

		protected override void Perform()
		{
			// RuleEditor is a public field with no default, so it must be assigned before Perform
			// runs.
			RuleEditor.AddItem();
		}
	}
}
