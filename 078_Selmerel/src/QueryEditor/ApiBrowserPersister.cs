/*
 * Static helpers that change a RestApiSet in memory for the API browser: removing the selected
 * operation, building a navigation panel for a set, and adding an operation through a request
 * dialog. Operations are identified by resource path and method throughout, not by object
 * reference.
 */
using Selmerel.BaseControls;

using Selmerel.Core;


using static Selmerel.Localization.Localizable;

using Selmerel.QueryEditor.Api_Browser;
using Selmerel.WindowsControls;

using System.Linq;
using System.Windows;


namespace Selmerel.QueryEditor
{
    public class ApiBrowserPersister
    {
        /// <summary>
        /// Returns true when the selected node's path entry was found and its operations were
        /// pruned, false when the path is not in the set.
        /// </summary>
        internal static bool RemoveOperationNode(RestApiSet selectedPaneApiSet, TreeViewNode selectedNode)
        {
            var path = ApiBrowserApiSetHandler.FindPathInApiSet(selectedPaneApiSet, selectedNode);

            var index = selectedPaneApiSet.Paths.IndexOf(path);
            if (index > -1)
            {
                Remove(selectedPaneApiSet, selectedNode, index);

                return true;
            }
            return false;
        }

        private static void Remove(RestApiSet selectedPaneApiSet, TreeViewNode selectedNode, int index)
        {
            // Removes every operation equal to the selected one in path and method, then drops the
            // whole path entry once it has no operations left.
            selectedPaneApiSet.Paths[index].Operations.RemoveAll(x => IsSelectedOperation(x, selectedNode));

            if (!selectedPaneApiSet.Paths[index].Operations.Any())
            {
                selectedPaneApiSet.Paths.RemoveAt(index);
            }
        }

        internal static bool IsSelectedOperation(RestOperation obj, TreeViewNode selectedNode)
        {
            var selectedOperation = selectedNode.Tag as RestOperation;
            // The null-conditional reads keep a node whose tag is not a RestOperation from
            // throwing here.
            return obj.ResourcePath == selectedOperation?.ResourcePath && obj.Method == selectedOperation?.Method;
        }

        internal static ApiBrowserNavigationPanel GetNewPanel(string restApiSetName, RestApiSet restApiSet)
        {
            var panel = new ApiBrowserNavigationPanel(restApiSet.Fullpath, restApiSetName);
            panel.ImageSourceLarge = IconManager.GetImage(Images.ApiSet);
            panel.ImageSourceSmall = IconManager.GetImage(Images.ApiSet);

            // AddApiSource must run after construction, since it creates the tree the panel shows.
            panel.AddApiSource(restApiSetName, restApiSet);

            return panel;
        }

        internal static bool AddNewOperation(RestApiSet apiSet, ApiBrowserRequestType type)
        {
            var form = ApiBrowserAddRequestFormFactory.GetApiBrowserAddRequestForm(type);
            form.ApiSet = apiSet;
            form.ShowFormDialog();
            // Only an explicit false counts as cancelled; a null dialog result carries on as if
            // accepted.
            if (form.DialogResult != null && !(bool)form.DialogResult)
            {
                return false;
            }

            try
            {
                AddOperation(form, apiSet);
            }
            catch (System.Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            // Returns true even when adding failed, because the error has already been shown to
            // the user.
            return true;
        }

        private static void AddOperation(IFormApiBrowserBase form, RestApiSet apiSet)
        {
            var connectionInfo = ApiBrowserCommandsHandler.GetConnectionInfo(apiSet);

            var restOperation = form.RestOperation;
            var urlTemplate = form.RestPath.UrlTemplate;

            // Without a base URL in the set's connection info, no URL parameters are added to the
            // operation.
            if (string.IsNullOrWhiteSpace(connectionInfo?.BaseUrl)) return;

            // Parameters are derived from the entered URL template together with the connection's
            // base URL and appended to the operation's existing list.
            var parameters = RestApiHelper.GetUrlParametersFromApiUrl(connectionInfo.BaseUrl, urlTemplate, true);

            foreach (var parameter in parameters)
            {
                restOperation.RestParameterPropertiesList.Add(parameter);
            }
        }
    }
}
