/*
 * Supplies a fixed-length file source for a data quality catalog flow. It adds one
 * FixedLengthSource action carrying the source's item data and reports that source's name as the
 * source action name. It returns the flat field list that the quality base builder uses to match
 * rules and to map fields into each rule box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer 
{
    public class DataQualityCatalogBuilderFixedLength : DataQualityCatalogFlowBuilder
    {
        private DataflowItemDataSourceFixed DataflowItemDataSourceFixedLength { get; set; }
        protected override string SourceActionName => DataflowItemDataSourceFixedLength.Name;
        protected override LayoutType LayoutType => LayoutType.Flat;

        public DataQualityCatalogBuilderFixedLength(DataflowItemDataSourceFixed dataflowItemDataSourceFixedLength, ResourceCatalogArtifact artifact,
                                                    string qualityOutputPath, IServerComponentHost host)
            : base(artifact, qualityOutputPath, host)
        {
            DataflowItemDataSourceFixedLength = dataflowItemDataSourceFixedLength;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateFixedLengthAction());
        }

        private FlowDocumentItemAction CreateFixedLengthAction()
        {
            return new FlowDocumentItemAction("FixedLengthSource", DataflowItemDataSourceFixedLength.Name)
            {
                ItemData = DataflowItemDataSourceFixedLength
            };
        }

        /// <summary>
        /// Fixed-length layouts are flat, so their field list is returned unchanged. The base
        /// builder reads it for rule matching and again for each set of maps.
        /// </summary>
        protected override LayoutFieldList GetSourceFields()
        {
            var layout = DataflowItemDataSourceFixedLength.Layout;
            return layout.Fields;
        }
    }
}
