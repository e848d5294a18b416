/*
 * Opens the REST request editor for the endpoint selected in the API browser. The selected node is
 * captured when the manager is constructed. RaiseEditProperties creates a diagram view in a new
 * document window and fills an EditRestClient action's item data from the node's operation and the
 * selected API set. The action is then handed to the edit diagram helper.
 */
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.BaseControls;
using System.Windows;

namespace Selmerel.QueryEditor
{
    public class EditEndpointManager
    {
        #region Fields (2) 

        private readonly ApiBrowsersControlWPF _View;
        private readonly TreeViewNode CurrentNode;

        public EditEndpointManager(ApiBrowsersControlWPF control)
        {
            _View = control;
            // The node is captured once, here, so later selection changes in the view do not
            // change which endpoint gets edited.
            CurrentNode = _View.SelectedNode;
        }

        #endregion Fields 

        #region Methods (2) 

        internal void RaiseEditProperties()
        {
            var diagramView = new DocumentWindowDataflowWpf(new DocumentWindowHolder(new QuaneniaSoftware.Windows.Controls.Docking.DockSite())).DiagramView;

            // Returns without doing anything when the new document window provides no diagram
            // view.
            if (diagramView == null)
                return;

            var commandAction = new FlowDocumentItemAction("EditRestClient", Localizable.FlowTemplates.EditRestRequest.Prefix);
            // The item data must be filled before MakeDiagram receives the action.
            CreateItemDataForAction(commandAction);
            new EditRestOpenApiCommandDiagramHelperWpf(_View.SelectedPaneApiSet, _View.SelectedControlTree).MakeDiagram(commandAction, diagramView);
        }

        private void CreateItemDataForAction(FlowDocumentItemAction commandAction)
        {
            //Create FlowRestRequest using Endpoint Properties
            var apiSet = _View.SelectedPaneApiSet;
            var operation = CurrentNode.Tag as RestOperation;
            EditOpenApiHelper.AddBasics(commandAction.ItemData as CommandEditRestOpenApi, operation, apiSet);
            // Pagination fields are copied only when the operation has pagination info whose
            // pattern is something other than None.
            if (operation?.PaginationInfo != null
                && operation?.PaginationInfo?.RestPaginationPattern != Core.RestPaginationPattern.None)
            {
                EditOpenApiHelper.SetUpPaginationInItemData(commandAction.ItemData as CommandEditRestOpenApi, operation);
            }

        }

        #endregion Methods 
    }
}
