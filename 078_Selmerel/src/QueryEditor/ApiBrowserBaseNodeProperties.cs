/*
 * Opens a properties dialog for the REST API set selected in the API browser, so the user can edit
 * its shared connection and name. It refuses to run without an open project. On OK it writes the
 * edited values back onto the selected set and saves the set through the project controller. It
 * rebuilds that set's tree in the browser only when the title actually changed.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserBaseNodeProperties : ApiBrowserCommandBase
    {
        /// <summary>
        /// Re-reads the browser control on each query, so the menu entry follows whatever the
        /// browser currently reports for tree removal.
        /// </summary>
        public override bool PopupEnabled => ((ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser")).IsRemoveTreeCommandApplicable;

        public ApiBrowserBaseNodeProperties()
        {
            Descriptor = Localizable.Commands.ApiBrowserCommandProperties;
            ToolbarImage = IconManager.GetImage(Localizable.Images.Edit16);
        }

        protected override void Perform()
        {
            // The null-conditional makes both a missing project controller and an unset project
            // path stop the command before any dialog opens.
            if (IdeManager.Instance.ProjectController?.CurrentProjectPath == null)
            {
                InfoBox.ShowValidation(Localizable.Messages.AProjectMustBeOpenToExecuteThisCommand.Text);
                return;
            }
            var apiBrowserControl = (ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");
            var apiSet = apiBrowserControl.GetSelectedPaneApiSet();

            var apiPropertiesForm = new FormRestApiProperties();

            apiPropertiesForm.ApiConnection = apiSet.ApiSharedConnection;
            apiPropertiesForm.ApiName = apiSet.Title;
            apiPropertiesForm.StartPosition = FormStartPosition.CenterParent;

            if (apiPropertiesForm.ShowDialog() == DialogResult.OK)
            {
                // The connection is always taken from the form and saved whether or not the name
                // changed.
                apiSet.ApiSharedConnection = apiPropertiesForm.ApiConnection;
                // Compared before assigning, so the flag reflects the user's edit; renaming
                // "Orders" to "Orders v2" gives true, leaving it unchanged gives false.
                bool renamed = apiSet.Title != apiPropertiesForm.ApiName;
                if (renamed)
                    apiSet.Title = apiPropertiesForm.ApiName;
                JaldaLinContext.ProjectController.AddUpdateRestApi(apiSet, false);
                // After a rename the tree is rebuilt so the new title shows.
                if (renamed)
                    UpdateApiInBrowser(apiSet);
            }
        }

        private void UpdateApiInBrowser(RestApiSet restApiSet)
        {
            // Returns quietly when the browser window is not registered; the rename is already
            // saved, only the on-screen tree is left as is.
            if (!IdeManager.Instance.DockableWindows.ContainsKey("RESTApiBrowser"))
                return;
            var apiBrowserControl = (ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");
            // Removal goes by Fullpath, which the rename does not touch, so the old tree is found
            // and the same set object is added back with its new title.
            apiBrowserControl.RemoveApiTree(restApiSet.Fullpath);
            apiBrowserControl.AddRestApiSet(restApiSet);
            IdeManager.Instance.ActivateDockableWindow("RESTApiBrowser", false);
        }
    }
}
