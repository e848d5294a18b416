/*
 * Builds and prepares the node shapes drawn on a data model diagram. CreateShape picks an
 * annotation node for annotation templates and a data model node otherwise, then ConfigureNode
 * sets the node's tree and expand flags from the view's current level. Init gives entity table
 * items the flow document's relationships before the base initialization runs.
 */
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// A factory that generates <see cref="BaseNodeData"/> instances for Data Model tasks.
    /// </summary>
    internal class DataModel2ShapeFactory : FlowNodeShapeFactory
    {
        public DataModel2ShapeFactory(DiagramViewFlowBaseWpf view) : base(view)
        {
        }

        protected override void Init(BaseNodeData shape, IFlowActionTemplate taskTemplate, string name, bool isSharedItem = false)
        {
            // Only entity table item data is given the document's relationships; other item data
            // passes to base.Init unchanged.
            if (shape.Item.ItemData is DataModelItemDataEntityTable entityTable)
                entityTable.Relationships = View.FlowDocument.Relationships;

            base.Init(shape, taskTemplate, name, isSharedItem);
        }

        protected void ConfigureNode(BaseNodeData shape)
        {
            // Entity level hides the tree and locks nodes collapsed, Keys level shows only key
            // rows expanded, and any other level shows the full tree expanded.
            switch ((View as DiagramViewDataModelBaseWpf).ViewLevel)
            {
                case DataModelViewMode.Entity:

                    shape.ShowTree = false;
                    shape.ShowCollapseButton = false;
                    shape.IsNodeExpanded = false;
                    shape.AllowExpand = false;
                    break;
                case DataModelViewMode.Keys:

                    shape.ShowTree = true;
                    shape.ShowKeysOnly = true;
                    shape.ShowCollapseButton = false;
                    shape.IsNodeExpanded = true;
                    break;
                default:

                    shape.ShowTree = true;
                    shape.ShowCollapseButton = false;
                    shape.IsNodeExpanded = true;
                    break;
            }
        }

        protected override BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name)
        {
            BaseNodeData diagram;

            // Template type alone chooses the node class; both kinds then get the same view-level
            // settings.
            if (taskTemplate.TemplateType == FlowActionTemplateType.Annotation)
            {
                diagram = new AnnotationNodeData(taskTemplate, name, View);
            }
            else
            {
                diagram = new DataModelNodeData(taskTemplate, name, View);
            }

            ConfigureNode(diagram);

            return diagram;
        }

        /// <summary>
        /// Rebuilds a data model node from an existing document action; this overload does not call
        /// ConfigureNode.
        /// </summary>
        protected override BaseNodeData CreateShape(FlowDocumentItemAction task)
        {
            return new DataModelNodeData(task, View);
        }
    }
}
