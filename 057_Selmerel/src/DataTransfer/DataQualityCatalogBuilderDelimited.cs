/*
 * Supplies a delimited file source for a data quality catalog flow. It adds one DelimitedSource
 * action carrying the source's item data and names the source action after that source. It exposes
 * the flat layout fields that the quality base builder matches rules against and maps into every
 * rule box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer 
{
    public class DataQualityCatalogBuilderDelimited : DataQualityCatalogFlowBuilder
    {
        private DataflowItemDataSourceDelimited DataflowItemDataSourceDelimited { get; set; }
        protected override string SourceActionName => DataflowItemDataSourceDelimited.Name;
        protected override LayoutType LayoutType => LayoutType.Flat;

        public DataQualityCatalogBuilderDelimited(DataflowItemDataSourceDelimited dataflowItemDataSourceDelimited, ResourceCatalogArtifact artifact,
                                                  string qualityOutputPath, IServerComponentHost host)
            : base(artifact, qualityOutputPath, host)
        {
            DataflowItemDataSourceDelimited = dataflowItemDataSourceDelimited;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateDelimitedAction());
        }

        private FlowDocumentItemAction CreateDelimitedAction()
        {
            return new FlowDocumentItemAction("DelimitedSource", DataflowItemDataSourceDelimited.Name)
            {
                ItemData = DataflowItemDataSourceDelimited
            };
        }

        /// <summary>
        /// Delimited files are flat, so the layout's own field list is returned with no flattening.
        /// The base builder calls this more than once per flow.
        /// </summary>
        protected override LayoutFieldList GetSourceFields()
        {
            var layout = DataflowItemDataSourceDelimited.Layout;
            return layout.Fields;
        }
    }
}
