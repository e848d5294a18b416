/*
 * Adds a fixed-length file source to a dataflow document. AddAction builds a fresh
 * DataflowItemDataSourceFixed and fills in its name, transformation role and endpoint file path.
 * It builds the layout against the document's designer context, then appends the source to the
 * actions as a FixedLengthSource item whose display prefix comes from localization.
 */
namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    internal class CrudSourceFixedAction : CrudActionFileBase
    {
        private readonly Transfer.Dataflow.DataflowItemDataSourceFixed _DataflowItemDataSourceFixed;

        public CrudSourceFixedAction(Core.FileEndpointCrudInfo fileEndpointInfo,
            Transfer.Dataflow.DataflowItemDataSourceFixed dataflowItemDataSourceFixed) :
            base(fileEndpointInfo)
        {
            _DataflowItemDataSourceFixed = dataflowItemDataSourceFixed;
        }

        public override void AddAction(Transfer.Dataflow.RDataflowDocument document)
        {
            var source = new Transfer.Dataflow.DataflowItemDataSourceFixed();
            SetLayoutInfo(source);
            source.BuildLayout(document.GetDesignerContext());
            Transfer.FlowDocumentItemAction sourceAction =
                new("FixedLengthSource", Localization.Localizable.FlowTemplates.FixedLengthSource.Prefix)
                    { ItemData = source };
            document.Actions.Add(sourceAction);
        }

        private void SetLayoutInfo(Transfer.Dataflow.DataflowItemDataSourceFixed source)
        {
            source.Name = Localization.Localizable.FlowTemplates.FixedLengthSource.Prefix;
            source.ActionRole = Transfer.FlowActionRole.Transformation;
            // The path comes from the endpoint info passed to the base constructor.
            source.FilePath = _FileEndpointCrudInfo.FilePath.Path;
        }
    }
}
