/*
 * A list editor command that calls RemoveItem on its ListEditorControl; Perform dereferences that
 * property, so it must be set first.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListEditorCommandRemove : ListEditorCommandBase
    {
        public ListEditorCommandRemove()
        {
            Descriptor = Localizable.Commands.ListEditorCommandRemove;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove);
        }

        protected override void Perform()
        {
            ListEditorControl.RemoveItem();
        }
    }
}
