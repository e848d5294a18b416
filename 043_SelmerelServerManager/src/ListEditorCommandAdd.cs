/*
 * A list editor command that calls AddItem on its ListEditorControl; that property must be
 * assigned before Perform runs.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ListEditorCommandAdd : ListEditorCommandBase
    {
        public ListEditorCommandAdd()
        {
            Descriptor = Localizable.Commands.ListEditorCommandAdd;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Add);
        }

        protected override void Perform()
        {
            ListEditorControl.AddItem();
        }
    }
}
