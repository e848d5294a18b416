/*
 * Builds a profiling catalog flow over a fixed-length file source. One FixedLengthSource action
 * holding the source's item data is added to the flow document, and the source action name comes
 * from that source. Its flat layout fields are returned for the profiling base builder to use when
 * it configures the profile destination.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer
{
    public class DataProfilingCatalogBuilderFixed : DataProfilingCatalogFlowBuilder
    {
        private DataflowItemDataSourceFixed _DataflowItemDataSourceFixedLength { get; set; }
        protected override string SourceActionName => _DataflowItemDataSourceFixedLength.Name;
        /// <summary>
        /// Fixed-length records have one level of fields, so the layout is reported as flat and
        /// returned without flattening.
        /// </summary>
        protected override LayoutType LayoutType => LayoutType.Flat;

        public DataProfilingCatalogBuilderFixed(DataflowItemDataSourceFixed dataflowItemDataSourceFxed,
                                                string profilePath, IServerComponentHost host)
        : base(profilePath, host)
        {
            _DataflowItemDataSourceFixedLength = dataflowItemDataSourceFxed;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateFixedLengthAction());
        }

        private FlowDocumentItemAction CreateFixedLengthAction()
        {
            FlowDocumentItemAction action = new FlowDocumentItemAction("FixedLengthSource", _DataflowItemDataSourceFixedLength.Name)
            {
                ItemData = _DataflowItemDataSourceFixedLength
            };
            return action;
        }

        protected override LayoutFieldList GetSourceFields()
        {
            var layout = _DataflowItemDataSourceFixedLength.Layout;
            return layout.Fields;
        }
    }
}
