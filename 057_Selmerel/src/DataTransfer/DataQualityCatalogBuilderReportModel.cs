/*
 * Supplies a report model item as the source of a data quality catalog flow. It adds a
 * ReportMining action holding that item and names the source action after it. Because the layout
 * is hierarchical, it hands the quality base builder a flattened field list for rule matching and
 * mapping.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer 
{
    public class DataQualityCatalogBuilderReportModel : DataQualityCatalogFlowBuilder
    {
        private DataflowItemDataUd _DataflowItemDataReportModel { get; set; }
        protected override string SourceActionName => _DataflowItemDataReportModel.Name;
        protected override LayoutType LayoutType => LayoutType.Hierarchical;

        public DataQualityCatalogBuilderReportModel(DataflowItemDataUd dataflowItemDataSourceReportModel, ResourceCatalogArtifact artifact,
                                                    string qualityOutputPath, IServerComponentHost host)
            : base(artifact, qualityOutputPath, host)
        {
            _DataflowItemDataReportModel = dataflowItemDataSourceReportModel;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateReportModelAction());
        }

        private FlowDocumentItemAction CreateReportModelAction()
        {
            return new FlowDocumentItemAction("ReportMining", _DataflowItemDataReportModel.Name)
            {
                ItemData = _DataflowItemDataReportModel
            };
        }

        protected override LayoutFieldList GetSourceFields()
        {
            // Flattens the hierarchical layout and passes it through the base
            // RemoveActionNameFromFlattenedFields before the fields are returned. Each of the base
            // builder's calls repeats this work on a fresh flattening.
            var layout = _DataflowItemDataReportModel.Layout.GetFlattenedLayout();
            RemoveActionNameFromFlattenedFields(layout);
            return layout.Fields;
        }
    }
}
