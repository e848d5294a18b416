/*
 * Toolbar command that asks the user to confirm, then removes the selected path node from the REST
 * API browser and saves the changed API set through the project controller.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserCommandRemovePathNode : ApiBrowserCommandBase
    {
        public ApiBrowserCommandRemovePathNode()
        {
            Name = "RemoveApiPathNode";
            Descriptor = Localizable.Commands.ApiBrowserCommandRemovePath;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Remove16);
        }

        protected override void Perform()
        {
            if (InfoBox.ShowYesNo("Are you sure you want to remove this Path?") == DialogResult.Yes)
            {
                var apiBrowserControl = (ApiBrowserControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");
                // The set is fetched before RemovePathNode runs. That call removes the RestPath
                // from this same object, so the saved set no longer holds the path.
                var apiSet = apiBrowserControl.GetSelectedPaneApiSet();
                apiBrowserControl.RemovePathNode();
                JaldaLinContext.ProjectController.AddUpdateRestApi(apiSet);
            }
        }
    }
}
