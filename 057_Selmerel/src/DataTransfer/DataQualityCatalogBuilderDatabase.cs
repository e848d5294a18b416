/*
 * Supplies the database source for a data quality catalog flow. A DatabaseSource action holding
 * the source's item data is added to the flow document, and its name becomes the source action
 * name. Its flat layout fields feed the quality base builder, which maps them into each validation
 * rule box.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer 
{
    public class DataQualityCatalogBuilderDatabase : DataQualityCatalogFlowBuilder
    {
        private DataflowItemDataSourceDatabase DataflowItemDataSourceDatabase { get; set; }
        protected override string SourceActionName => DataflowItemDataSourceDatabase.Name;
        protected override LayoutType LayoutType => LayoutType.Flat;

        public DataQualityCatalogBuilderDatabase(DataflowItemDataSourceDatabase dataflowItemDataSourceDatabase, ResourceCatalogArtifact artifact,
                                                 string qualityOutputPath, IServerComponentHost host)
            : base(artifact, qualityOutputPath, host)
        {
            DataflowItemDataSourceDatabase = dataflowItemDataSourceDatabase;
        }

        protected override void AddSourceActions()
        {
            _DataflowDocument.Actions.Add(CreateDatabaseAction());
        }

        private FlowDocumentItemAction CreateDatabaseAction()
        {
            return new FlowDocumentItemAction("DatabaseSource", DataflowItemDataSourceDatabase.Name)
            {
                ItemData = DataflowItemDataSourceDatabase
            };
        }

        /// <summary>
        /// The layout's field list is returned directly. The quality base builder calls this
        /// several times, while naming rule fields and while building maps.
        /// </summary>
        protected override LayoutFieldList GetSourceFields()
        {
            var layout = DataflowItemDataSourceDatabase.Layout;
            return layout.Fields;
        }
    }
}
