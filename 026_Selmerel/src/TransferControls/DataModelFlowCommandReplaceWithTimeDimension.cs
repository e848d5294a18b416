/*
 * Data-model tree command that links the selected entity's elements to a built-in time dimension.
 * It is offered only when the shared replace-with-dimension checks pass and the document says such
 * a relationship can be created.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    internal class DataModelFlowCommandReplaceWithTimeDimension: DataModelFlowCommandsReplaceWithBuiltinDimension 
    {
        public DataModelFlowCommandReplaceWithTimeDimension(IFlowTreeNode flowTreeNode)
            : base(flowTreeNode)
        {
            Descriptor = Localizable.Commands.DataModelElementReplaceWithTimeDimRelationship;
            this.FlowTreeNode = flowTreeNode;
        }
        public override bool PopupEnabled => base.PopupEnabled && ((DataModelDocument)Document).CanCreateTimeDimRelationship(Tree.ItemData.Name, ElementNames); 

        protected override void Perform()
        {
            var document = (Document as DataModelDocument);
            if (document != null)
            {
                // The relationship is named after the tree item, the element names and the current
                // diagram view, with a localized description.
                document.CreateTimeDimRelationship(Tree.ItemData.Name, ElementNames, DiagramView.Name, Localizable.Strings.ConnectToTimeDimension);
            }
            // The diagram is refreshed even when Document is not a DataModelDocument and nothing
            // was created.
            DiagramView.DiagramDocument.RefreshDiagram();
        }
    }
}
