/*
 * Builds diagram node data for data model shapes as DataModelVirtualNodeData, through overrides of
 * DataModel2ShapeFactory's two CreateShape paths.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;
using ItemAction = Selmerel.Transfer.FlowDocumentItemAction;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class DataModel2ShapeFactoryVirtual : DataModel2ShapeFactory
    {
        private readonly DataModelDocumentVirtual _Document;

        /// <summary>
        /// This constructor leaves _Document null, so template-based shapes it creates get a null
        /// document.
        /// </summary>
        public DataModel2ShapeFactoryVirtual(DiagramViewFlowBaseWpf view) : base(view)
        {

        }

        public DataModel2ShapeFactoryVirtual(DiagramViewFlowBaseWpf view, DataModelDocumentVirtual document) : base(view)
        {
            _Document = document;
        }
        /// <summary>
        /// Nodes made from a template get the stored document and go through ConfigureNode.
        /// </summary>
        protected override BaseNodeData CreateShape(IFlowActionTemplate taskTemplate, string name)
        {
            var UIShapeData = new DataModelVirtualNodeData(_Document, taskTemplate, name, View);
            ConfigureNode(UIShapeData);
            return UIShapeData;
        }

        /// <summary>
        /// Nodes rebuilt from an existing action get neither the stored document nor ConfigureNode.
        /// </summary>
        protected override BaseNodeData CreateShape(ItemAction task)
        {
            return new DataModelVirtualNodeData(task, View, false);
        }
    }
}
