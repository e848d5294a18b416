/*
 * Adds a delimited-file source to a dataflow document. AddAction creates a new
 * DataflowItemDataSourceDelimited and names it with the localized delimited-source prefix. It
 * gives the source the transformation role and the endpoint's file path, then builds its layout
 * with the document's designer context. Finally it appends the source to the document's actions,
 * wrapped in a FlowDocumentItemAction.
 */
namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    internal class CrudSourceDelimitedAction : CrudActionFileBase
    {
        private readonly Transfer.Dataflow.DataflowItemDataSourceDelimited _DataflowItemDataSourceDelimited;

        public CrudSourceDelimitedAction(Core.FileEndpointCrudInfo fileEndpointInfo,
            Transfer.Dataflow.DataflowItemDataSourceDelimited dataflowItemDataSourceDelimited) :
            base(fileEndpointInfo)
        {
            _DataflowItemDataSourceDelimited = dataflowItemDataSourceDelimited;
        }

        public override void AddAction(Transfer.Dataflow.RDataflowDocument document)
        {
            var source = new Transfer.Dataflow.DataflowItemDataSourceDelimited();
            SetLayoutInfo(source);
            source.BuildLayout(document.GetDesignerContext());

            Transfer.FlowDocumentItemAction sourceAction =
                new("DelimitedSource", Localization.Localizable.FlowTemplates.DelimitedSource.Prefix)
                { ItemData = source };
            // Each call appends another action, so calling AddAction twice gives two sources.
            document.Actions.Add(sourceAction);
        }

        private void SetLayoutInfo(Transfer.Dataflow.DataflowItemDataSourceDelimited source)
        {
            source.Name = Localization.Localizable.FlowTemplates.DelimitedSource.Prefix;
            source.ActionRole = Transfer.FlowActionRole.Transformation;
            source.FilePath = _FileEndpointCrudInfo.FilePath.Path;
        }
    }
}
