/*
 * Builds a profiling catalog flow over a report model item. It adds a ReportMining action carrying
 * that item and takes the action name from it. Because the layout is hierarchical, it supplies a
 * flattened field list to the profiling base builder.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer
{
    public class DataProfilingCatalogBuilderReportModel : DataProfilingCatalogFlowBuilder
    {
        private DataflowItemDataUd _DataflowItemDataReportModel { get; set; }
        protected override string SourceActionName => _DataflowItemDataReportModel.Name;
        protected override LayoutType LayoutType => LayoutType.Hierarchical;

        public DataProfilingCatalogBuilderReportModel(DataflowItemDataUd dataflowItemDataSourceReportModel,
                                                      string profilePath, IServerComponentHost host)
        : base(profilePath, host)
        {
            _DataflowItemDataReportModel = dataflowItemDataSourceReportModel;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateDataSourceAction());
        }

        private FlowDocumentItemAction CreateDataSourceAction()
        {
            FlowDocumentItemAction action = new FlowDocumentItemAction("ReportMining", _DataflowItemDataReportModel.Name)
            {
                ItemData = _DataflowItemDataReportModel
            };
            return action;
        }

        protected override LayoutFieldList GetSourceFields()
        {
            // Flattens the hierarchical layout into one field list and lets the base
            // RemoveActionNameFromFlattenedFields adjust it before the fields are returned. The
            // flattening runs again on every call.
            var layout = _DataflowItemDataReportModel.Layout.GetFlattenedLayout();
            RemoveActionNameFromFlattenedFields(layout);
            return layout.Fields;
        }
    }
}
