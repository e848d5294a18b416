/*
 * Builds the source side of a single entity's sync dataflow. It adds a database source for the
 * entity's table and then configures incremental reading based on the entity's sync type. For the
 * audit-field type it sets reader options on that source. For the trigger-table type it adds a
 * second source over a generated change-capture table and joins it to the first. While building
 * that join, AddJoin fills CdcKeyKeysMappedTo, which the derived builder later reads when wiring
 * key columns, so the join has to exist before destinations are mapped. All actions and maps go
 * into the shared Document.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selmerel.Transfer
{
    public abstract class DataModelFlowBuilderSource : DataModelFlowBuilderBase
    {
        /// <summary>
        /// Name of the join action that AddJoin inserts directly after the entity source.
        /// </summary>
        private const string JoinActionName = "JOIN_SourceAndCdc";

        protected readonly DataModelEntitySync Entity;

        protected readonly string EntityName;

        /// <summary>
        /// Filled only by AddJoin, and only for key-mapped fields. The key is the source field name
        /// and the value is the End path of the first map leaving the change-capture field of the
        /// same name. Dictionary.Add throws on a repeated field name, so each field can be recorded
        /// once per builder.
        /// </summary>
        protected readonly Dictionary<string, string> CdcKeyKeysMappedTo = new Dictionary<string, string>();

        protected DataModelFlowBuilderSource(DataModelInfo model,DataModelSyncGeneratorContext context, 
            string entityName, DataflowDocument document = null) :base(context, model, document)
        {
            EntityName = entityName;
            // When Settings is null, Entity stays null and AddSourceWithIncrementalRead returns
            // the plain source without incremental reading.
            Entity = Settings?.Entities[entityName];
        }
        protected DataModelSyncSetting Settings => Context.Setting;

        public FlowDocumentItemAction Source { get; protected set; }

        /// <summary>
        /// Direct cast: it throws InvalidCastException if the entity's item data is not an entity
        /// table.
        /// </summary>
        protected TableInfo TableInfo => ((DataModelItemDataEntityTable)DataModel.Actions[EntityName].ItemData).TableInfo;

        public FlowDocumentItemAction TriggerSourceJoin { get; private set; }

        public FlowDocumentItemAction CdcTriggerTable { get; private set; }

        public FlowDocumentItemAction AddSourceWithIncrementalRead()
        {
            var source = BuildTableSource(EntityName);
            // Prefixes the generated name. For example, a source named Orders becomes SRC_Orders.
            source.Name = "SRC_" + source.Name;
            Source = source;
            FlowDocumentItemAction lastAction = source;

            Document.Actions.Add(source);

            // With no sync settings for the entity, the bare source is both the first and the last
            // action.
            if (Entity is null) return lastAction;

            lastAction = AddIncrementalRead(source);

            return lastAction;
        }

        protected FlowDocumentItemAction AddIncrementalRead(FlowDocumentItemAction source)
        {
            var lastAction = source;

            // Sync types other than these two leave the source unchanged and return it as the last
            // action.
            if (Entity.SyncType == DataModelEntitySyncSourceType.TriggerTable)
            {
                var trigger = AddCdcTriggerSource(source.NodeBounds);
                CdcTriggerTable = trigger;
                // The join, not the source, is returned, so that later steps connect downstream of
                // the merged source and change-capture rows.
                lastAction = TriggerSourceJoin = AddJoin(source, trigger);
                
            }
            else if (Entity.SyncType == DataModelEntitySyncSourceType.CdcAuditField)
            {
                SetIncrementalReadOptions(source);
            }

            return lastAction;
        }

        private void SetIncrementalReadOptions(FlowDocumentItemAction source)
        {
            var itemData = (DataflowItemDataSourceDatabase)source.ItemData;
            itemData.DbLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.AuditFields;
            itemData.DbLayout.ReaderOptions.IncrementalTransferFieldName = Entity.CdcAuditFieldName;
            
            // The file name is the entity name, then the integer that GetyyyymmddInt gives for the
            // current local time, then .cdc.
            string fileName = $"{EntityName}{DateTime.Now.GetyyyymmddInt()}.cdc";
            var cdcInfoPath = FilePath.Combine(Settings.SourceOptions.CdcInfoDirectory.UncPath, fileName);
            itemData.SharingConnection = true;
            itemData.DbLayout.ReaderOptions.IncrementalTransferFilePath.SetPath(cdcInfoPath, true);
        }

        private FlowDocumentItemAction AddCdcTriggerSource(NodeBoundsInfo nodeBounds)
        {
            // eTable is null when no source table has the entity's source name, and it is passed
            // to the generator in that state.
            var eTable = Settings.SourceDataModel.TableInfos.FirstOrDefault(item => item.Name == Entity.SourceEntity);
            var cdcLayout = new CdcTableGenerator(Context?.Setting?.SourceDataModel?.DbInfo, eTable, Entity.KeyFields.ToArray()).BuildCdcTableLayout();
            var cdcSource = new FlowDocumentItemAction("DatabaseSource", "SRC_" + cdcLayout.ReaderOptions.DbInfo.TableInfo.Name);
            var itemData = (DataflowItemDataSourceDatabase)cdcSource.ItemData;
            // The connection comes from the source data model, while TableInfo is a copy of this
            // builder's TableInfo property.
            itemData.DbInfo = new DatabaseInfo(Context?.Setting?.SourceDataModel?.DbInfo)
            {
                TableInfo =  new TableInfo(TableInfo)
            };

            itemData.Layout = cdcLayout;
            cdcLayout.ReaderOptions.IncrementalReadStrategy = IncrementalReadStrategy.AuditFields;
            // The generated table is read incrementally on its CpCdcCreatedDt column.
            cdcLayout.ReaderOptions.IncrementalTransferFieldName = "CpCdcCreatedDt";



            // The tracking file is set only when a non-blank CDC directory is configured;
            // otherwise CDCAuditFieldFile keeps its default.
            if (!string.IsNullOrWhiteSpace(Settings?.SourceOptions?.CdcInfoDirectory?.UncPath))
            {
                
                var cdcInfoPath = Path.Combine(Settings?.SourceOptions?.CdcInfoDirectory?.UncPath, cdcLayout?.ReaderOptions?.DbInfo?.TableInfo?.Name);
                // The path is the directory, then the generated table name, then the extension of
                // FileType.Cdc.
                cdcInfoPath += FileType.Cdc.GetExtention();


                itemData.CDCAuditFieldFile = new FilePath(cdcInfoPath, true);
            }

            Document.Actions.Add(cdcSource);
            cdcSource.NodeBounds = new NodeBoundsInfo(nodeBounds) {NormalBounds = {IsExpanded = true}};

            return cdcSource;
        }

        private FlowDocumentItemAction AddJoin(FlowDocumentItemAction source, FlowDocumentItemAction cdc)
        {
            var join = new FlowDocumentItemAction("Join", JoinActionName);

            // Wait blocks until the join has been placed after the source, so that its item data
            // exists before elements are added.
            Document.InsertAction(join, source.Name, DropAction.InsertAfter).Wait();

            var joinItemData = (DataflowItemDataRelationalJoin)join.ItemData;
            var cdcItemData = (DataflowItemDataSourceDatabase) cdc.ItemData;

            // Select is lazy: AddElement runs only when the foreach below enumerates the sequence,
            // once per change-capture field, creating a join element and a map to it.
            var mapsToCreate = cdcItemData.DbLayout.DbFields.Select(field =>
            {
                var element = joinItemData.AddElement(join.Name, field);

                FlowDocumentItemMap map = new FlowDocumentItemMap
                {
                    Start = $"{cdcItemData.Name}.{field.Name}",
                    End = $"{join.Name}.{element.Name}"
                };

                return map;
            });

            foreach (var newMap in mapsToCreate)
            {
                Document.Maps.Add(newMap);
            }

            joinItemData.JoinType = RelationalJoinType.RightOuter;

            var sourceItemData = (DataflowItemDataWithLayout) source.ItemData;
            // Taken after the change-capture maps are added, so that the lookup by start path can
            // find maps leaving the change-capture fields.
            var maps = Document.Maps.GetMapsBySource();

            foreach (var field in sourceItemData.Layout.Fields.Cast<BaseField>().ToList())
            {
                // For example, an entity map named Orders.Id whose source is
                // SourceEntity.CustomerId yields Id for source field CustomerId.
                var srcFieldMaps = Entity.Maps.GetMapsforSource($"{Entity.SourceEntity}.{field.Name}").Select(o => o.Name.GetRightOf('.'));

                // Only source fields that feed one of the entity's key fields become join keys.
                if (!srcFieldMaps.Any(x => Entity.KeyFields.Contains(x))) continue;
                
                var start = $"{sourceItemData.Name}.{field.Name}";
                var end = $"{cdcItemData.Name}.{field.Name}";

                // A field is skipped unless both the source field and the change-capture field of
                // the same name already have outgoing maps.
                if (!maps.ContainsKey(start) || !maps.ContainsKey(end)) continue;

                var sMap = maps[start].First();
                var cMap = maps[end].First();

                CdcKeyKeysMappedTo.Add(field.Name, cMap.End);

                // Both sides use the last path segment of the first outgoing map's End, which is
                // the element name on the join.
                var actKey = new JoinMergeKey
                {
                    LeftKey = sMap.End.GetLastNode('.'),
                    RightKey = cMap.End.GetLastNode('.')
                };

                joinItemData.JoinKeys.Add(actKey);
            }
            
            join.NodeBounds = new NodeBoundsInfo(source.NodeBounds) { NormalBounds = { IsExpanded = true } };
            return join;
        }
    }
}
