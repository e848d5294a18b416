/*
 * Builds a profiling catalog flow whose only source is an Excel data source. It adds an
 * ExcelSource action carrying that source's item data, takes the source action name from it, and
 * hands its flat field layout to the profiling base builder, which configures the profile
 * destination.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer
{
    public class DataProfilingCatalogBuilderExcel : DataProfilingCatalogFlowBuilder
    {
        private DataflowItemDataSourceExcel _DataflowItemDataSourceExcel { get; set; }
        protected override string SourceActionName => _DataflowItemDataSourceExcel.Name;
        /// <summary>
        /// Excel sheets are treated as flat, so GetSourceFields applies no flattening.
        /// </summary>
        protected override LayoutType LayoutType => LayoutType.Flat;

        public DataProfilingCatalogBuilderExcel(DataflowItemDataSourceExcel dataflowItemDataSourceExcel,
                                                string profilePath, IServerComponentHost host)
        : base(profilePath, host)
        {
            _DataflowItemDataSourceExcel = dataflowItemDataSourceExcel;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateExcelAction());
        }

        private FlowDocumentItemAction CreateExcelAction()
        {
            // The action is keyed ExcelSource and named after the source, matching
            // SourceActionName.
            FlowDocumentItemAction action = new FlowDocumentItemAction("ExcelSource", _DataflowItemDataSourceExcel.Name)
            {
                ItemData = _DataflowItemDataSourceExcel
            };
            return action;
        }

        protected override LayoutFieldList GetSourceFields()
        {
            var layout = _DataflowItemDataSourceExcel.Layout;
            return layout.Fields;
        }
    }
}
