/*
 * Adds the entity selected in the data model browser to the subject area the diagram currently
 * shows, then moves the view to that entity. The command is enabled only when a diagram document
 * is open and it is not the default subject area.
 */
using System.Collections.Generic;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{

    public class DataModelBrowserAddToView : DataModelBrowserCommandBase
    {
        public DataModelBrowserAddToView()
        {
            Descriptor = Localizable.Commands.DatamodelBrowserCommandAddToView;
        }

        public override bool PopupEnabled
        {
            get
            {
                // Calls base.Enabled, which only checks that the browser control and the view
                // exist, so the popup entry does not depend on the subject-area test in this
                // class's Enabled; aggregate wizard items are excluded.
                return base.Enabled &&
                    !(SelectedAction.ItemData is DataModelItemAggregateWizard);
            }
        }

        public override bool Enabled
        {
            get
            {
                if(DataModelView?.DataModelDiagramDocument == null)
                    return false;
                return !DataModelView.DataModelDiagramDocument.IsDefaultSubjectArea();

            }

        }

        protected override void Perform()
        {
            var selectedEntityNode = ((TransferFlowUI.EntityNode)BrowserBaseControl.EntityNode);
            List<FlowDocumentItemAction> actionsToAdd = new();
            actionsToAdd.Add(selectedEntityNode.Action);
            ((DiagramViewDataModelBaseWpf)DiagramView).FlowDocument.AddToView(actionsToAdd, DataModelView.DataModelDiagramDocument.GetSubjectArea().Name);
            DataModelView.GoToItem(BrowserBaseControl.SelectedNodeText);
        }
    }
}
