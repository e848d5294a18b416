/*
 * Supplies an Excel source for a data quality catalog flow. One ExcelSource action holding the
 * source's item data is added to the flow document, and the source action name comes from that
 * source. Its flat field list is what the quality base builder uses to match rule fields and to
 * build the maps into each rule box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer 
{
    public class DataQualityCatalogBuilderExcel : DataQualityCatalogFlowBuilder
    {
        private DataflowItemDataSourceExcel _DataflowItemDataSourceExcel { get; set; }
        protected override string SourceActionName => _DataflowItemDataSourceExcel.Name;
        protected override LayoutType LayoutType => LayoutType.Flat;

        public DataQualityCatalogBuilderExcel(DataflowItemDataSourceExcel dataflowItemDataSourceExcel, ResourceCatalogArtifact artifact,
                                              string qualityOutputPath, IServerComponentHost host)
            : base(artifact, qualityOutputPath, host)
        {
            _DataflowItemDataSourceExcel = dataflowItemDataSourceExcel;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateExcelAction());
        }

        private FlowDocumentItemAction CreateExcelAction()
        {
            FlowDocumentItemAction action = new FlowDocumentItemAction("ExcelSource", _DataflowItemDataSourceExcel.Name)
            {
                ItemData = _DataflowItemDataSourceExcel
            };
            return action;
        }

        /// <summary>
        /// The flat layout's field list is returned as is. It is read again on each call the base
        /// builder makes.
        /// </summary>
        protected override LayoutFieldList GetSourceFields()
        {
            var layout = _DataflowItemDataSourceExcel.Layout;
            return layout.Fields;
        }
    }
}
