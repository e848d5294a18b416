/*
 * Always-enabled command that hands editing of the shared action to the data source browser
 * control, showing the edit-parameter icon on menu and toolbar.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class DataSourceCommandEditSharedAction : DbBrowserCommandBase
    {
        public DataSourceCommandEditSharedAction()
        {
            Descriptor = Localizable.Commands.AtlEditSource;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.DataprepEditParameter);
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            DataSourceBrowserControl.EditSharedAction();
        }
    }
}
