/*
 * A list editor command that calls SaveItem on its ListEditorControl; Perform dereferences that
 * property, so it must be set first.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListEditorCommandSave : ListEditorCommandBase
    {
        public ListEditorCommandSave()
        {
            Descriptor = Localizable.Commands.ListEditorCommandSave;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Save16_Image);
        }

        protected override void Perform()
        {
            ListEditorControl.SaveItem();
        }
    }
}
