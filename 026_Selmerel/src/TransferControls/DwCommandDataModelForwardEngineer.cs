/*
 * Keeps the create-script behaviour of its base command and only replaces the menu and toolbar
 * icons with the new forward engineering image.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class DwCommandDataModelForwardEngineer : DwCommandDataModelGenerateCreateScript
    {
        public DwCommandDataModelForwardEngineer()
        {
            var img = IconManager.GetImage(Localizable.Images.ForwardEngineerNew);
            object toolbarImage = img;


            // Menu and toolbar share one icon instance.
            MenuImage = img;
            ToolbarImage = toolbarImage;
        }
    }
}
