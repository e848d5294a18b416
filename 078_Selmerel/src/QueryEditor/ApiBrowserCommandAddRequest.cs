/*
 * Adds a request, meaning a REST operation with a URL path, to the API set selected in the
 * browser. It first resolves the set's shared connection and shows a validation message when none
 * is found. Otherwise it shows the add-request dialog and copies URL parameters, parsed from the
 * connection's base URL and the new path, onto the operation. It then refreshes the tree, selects
 * the new node and saves the set. Any exception is reported in an error box instead of
 * propagating.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.QueryEditor
{
    internal class ApiBrowserCommandAddRequest : ApiBrowserCommandBase
    {
        public override bool PopupEnabled => ((ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser")).IsRemoveTreeCommandApplicable;
        public ApiBrowserCommandAddRequest()
        {
            Name = "AddRequest";
            Descriptor = Localizable.Commands.ApiBrowserCommandAddRequest;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Add);
        }



        protected override void Perform()
        {
            try
            {
                var apiBrowserControl = (ApiBrowsersControl)IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser");
                var apiSet = apiBrowserControl.GetSelectedPaneApiSet();
                var urlPathForm = new FormApiBrowserAddRequest();
                // With no selected set the null-conditional passes null, and the controller's
                // answer alone decides whether the dialog is shown.
                var apiSharedConnection = JaldaLinContext.ProjectController.GetApiSharedConnection(apiSet?.ApiSharedConnection);

                if (apiSharedConnection != null)
                {
                    urlPathForm.ApiSet = apiSet;
                    urlPathForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

                    if (urlPathForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var operation = urlPathForm.RestOperation;
                        var restPath = urlPathForm.RestPath.UrlTemplate;

                        // Parameters come from the connection's base URL together with the new
                        // path template; each is appended, so entries already on the operation are
                        // kept.
                        var list = RestApiHelper.GetUrlParametersFromApiUrl(apiSharedConnection.BaseUrl, restPath);
                        foreach (var item in list)
                        {
                            operation.RestParameterPropertiesList.Add(item);
                        }

                        // The view is refreshed first so the new operation's node exists when it
                        // is selected below.
                        apiBrowserControl.SelectedControlTree?.RefreshView();
                        // An empty path or missing operation only skips the selection; the set is
                        // still saved afterwards.
                        if (!string.IsNullOrEmpty(restPath) && operation != null)
                        {
                            apiBrowserControl.SelectedControlTree.SelectRestOperationNode(restPath, operation);
                        }
                        JaldaLinContext.ProjectController.AddUpdateRestApi(apiSet);
                    }
                }
                else
                {
                    InfoBox.ShowValidation(Localizable.Messages.NullOrEmptyBaseUrl.Text);
                }
            }
            catch (Exception exception)
            {
                InfoBox.ShowError(exception);
            }
        }
    }
}
