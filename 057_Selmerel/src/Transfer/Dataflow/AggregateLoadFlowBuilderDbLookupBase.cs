/*
 * Shared base for aggregate lookup builders: it holds the target dataflow document and the model
 * info and creates database lookup actions for dimensions.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
    public class AggregateLoadFlowBuilderDbLookupBase
    {

        protected const string DbLookup = "DbLookup";
        protected readonly DataflowDocument _AggregateDocument;
        protected readonly DataModelInfo _DataModelInfo;
        protected IDbDataModel DataModel => _DataModelInfo.DataModel;

        protected AggregateLoadFlowBuilderDbLookupBase(DataModelInfo dataModelInfo,
            DataflowDocument aggregateDocument)
        {
            _DataModelInfo = dataModelInfo;
            _AggregateDocument = aggregateDocument;
        }

        /// <summary>
        /// Names the action DbLookup_ plus the dimension layout name, e.g. DbLookup_Customer. The
        /// item data is cast to DataflowItemDataDbLookupMap, so the DBLookup action type must
        /// produce that type. The table comes from the model's source for the dimension entity, the
        /// cache is static and the layout is flagged for rebuilding. The action is added to the
        /// document before it is returned.
        /// </summary>
        protected FlowDocumentItemAction CreateDbLookupAction(LoadLookupInfo dimInfo)
        {

            var layout = dimInfo.DimLayout;
            var sourceTable = _DataModelInfo.GetSource(dimInfo.EntityName);
            var lookupAction = new FlowDocumentItemAction("DBLookup", $"{DbLookup}_{layout.Name}");
            var lookupItemData = (DataflowItemDataDbLookupMap)lookupAction.ItemData;
            lookupItemData.NeedsRebuildingLayout = true;
            lookupItemData.DbInfo = DataModel.DbInfo;
            lookupItemData.TableInfo = new TableInfo(sourceTable.TableName, sourceTable.TableSchema);
            lookupItemData.DbInfo.TableName = sourceTable.TableName;
            lookupItemData.DbInfo.TableSchema = sourceTable.TableSchema;
            lookupItemData.CacheType = LookupCacheType.Static;
            _AggregateDocument.AddAction(lookupAction);


            return lookupAction;
        }
    }
}
