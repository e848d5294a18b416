/*
 * Switches the data model browser to show entities only and rebuilds the tree.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelBrowserShowEntitiesOnly : DataModelBrowserCommandBase
    {
        public DataModelBrowserShowEntitiesOnly()
        {
            Descriptor = Localizable.Commands.DatamodelBrowserRefresh;
            var image = IconManager.GetImage(Localizable.Images.Refresh16);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool PopupEnabled
        {
            get
            {
                if (BrowserBaseControl == null)
                    return false;

                return true;
            }
        }

        protected override void Perform()
        {
            // The flag is set before RefreshTree so the rebuilt tree applies it.
            BrowserBaseControl.ShowEntitiesOnly(true);
            BrowserBaseControl.RefreshTree();
        }
    }
}
