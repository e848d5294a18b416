/*
 * Adds an Excel source to a dataflow document. AddAction makes a new DataflowItemDataSourceExcel
 * and sets its name from the localized Excel-source prefix. Its role becomes transformation and
 * its file path comes from the endpoint info held by the base class. The layout is then built with
 * the document's designer context, and the source is appended as an ExcelSource action.
 */
namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation
{
    public class CrudSourceExcelAction : CrudActionFileBase
    {
        private readonly Transfer.Dataflow.DataflowItemDataSourceExcel _DataflowItemDataSourceExcel;

        public CrudSourceExcelAction(Core.FileEndpointCrudInfo fileEndpointInfo,
            Transfer.Dataflow.DataflowItemDataSourceExcel dataflowItemDataSourceExcel) :
            base(fileEndpointInfo)
        {
            _DataflowItemDataSourceExcel = dataflowItemDataSourceExcel;
        }

        public override void AddAction(Transfer.Dataflow.RDataflowDocument document)
        {
            var source = new Transfer.Dataflow.DataflowItemDataSourceExcel();
            SetLayoutInfo(source);
            // The layout is built only after SetLayoutInfo has filled in the name, role and path.
            source.BuildLayout(document.GetDesignerContext());

            Transfer.FlowDocumentItemAction sourceAction =
                new("ExcelSource", Localization.Localizable.FlowTemplates.ExcelSource.Prefix)
                    { ItemData = source };
            document.Actions.Add(sourceAction);
        }

        private void SetLayoutInfo(Transfer.Dataflow.DataflowItemDataSourceExcel source)
        {
            source.Name = Localization.Localizable.FlowTemplates.ExcelSource.Prefix;
            source.ActionRole = Transfer.FlowActionRole.Transformation;
            source.FilePath = _FileEndpointCrudInfo.FilePath.Path;
        }
    }
}
