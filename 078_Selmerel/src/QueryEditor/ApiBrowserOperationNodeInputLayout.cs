/*
 * Toolbar command that opens the input-layout dialog for the selected operation node in the REST
 * API browser. It passes the browser, the selected pane's API set and the node to the form in an
 * OpenApiSetting. On OK the edited operation goes into the node's Tag and back into the API set,
 * and the set is saved through the project controller. Cancelling changes nothing.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserOperationNodeInputLayout : ApiBrowserOperationNodeCommandBase
    {
        public ApiBrowserOperationNodeInputLayout()
        {
            Descriptor = Localizable.Commands.EditInputLayout;
            ToolbarImage = IconManager.GetImage(Localizable.Images.Edit16);
        }

        protected override void Perform()
        {
            var apiBrowserControl = (ApiBrowserControl)IdeManager.GetDockableWindowInnerControl("RESTApiBrowser");
            var apiSet = apiBrowserControl.GetSelectedPaneApiSet();
            var treeNode = apiBrowserControl.GetSelectedNode();
            var form = new FormEditRestOpenApiInputLayout();

            var openApiSetting = new OpenApiSetting
            {
                ApiBrowserControl = apiBrowserControl,
                RestApiSet = apiSet,
                TreeNode = treeNode
            };
            // The null-conditional access and the as cast give null when no node is selected or
            // when the Tag is not a RestOperation.
            openApiSetting.RestOperation = treeNode?.Tag as RestOperation;

            form.OpenApiSetting = openApiSetting;
            form.StartPosition = FormStartPosition.CenterScreen;
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The setting is read back from the form, and its RestOperation is the value the
                // next two steps store in the node and in the API set.
                openApiSetting = form.OpenApiSetting;
                openApiSetting.TreeNode = UpdateOperationNode(openApiSetting);
                apiBrowserControl.UpdateOperationNode(openApiSetting.TreeNode, apiSet);
                JaldaLinContext.ProjectController.AddUpdateRestApi(apiSet);
            }
        }
    }
}
