/*
 * Turns a fact load's list of aggregates to fill into SQL. For each matching aggregate action in
 * the model document it builds a small dataflow document: a source reading the fact destination's
 * table, an Aggregate action with its lookups and granularity maps, and a database destination
 * inserting into the aggregate table. BuildAggregatePushdownInfo runs a pushdown processor over
 * each generated document and gathers the DML statements left on its pushdownable destinations.
 * BuildAggregateTruncateStatements yields one truncate script per aggregate table. Every build
 * step reads and writes the shared _AggregateDocument field, which BuildAggregateFlow replaces for
 * each aggregate, so the steps must run in its order.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Wizards;
using Selmerel.DataTransfer;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    internal class AggregateLoadQueryBuilder
    {
        /// <summary>
        /// Port segment placed between the destination and the field name in the end paths of
        /// destination maps.
        /// </summary>
        private const string Input_Insert = "Input_Insert";
        private readonly DataflowItemDataFactLoad _FactItemData;
        private readonly DataModelInfo _DataModelInfo;
        private readonly FlowDocumentItemAction _DestAction;
        private readonly Job Job;

        /// <summary>
        /// The cast throws unless the destination action given to the constructor carries database
        /// destination item data; only the source-building step reads it.
        /// </summary>
        private DataflowItemDataDestinationDatabase DestItemData => (DataflowItemDataDestinationDatabase)_DestAction.ItemData;
        private IDbDataModel DataModel => _DataModelInfo.DataModel;

        /// <summary>
        /// Working document for the aggregate currently being built; each helper adds its actions
        /// and maps here.
        /// </summary>
        private DataflowDocument _AggregateDocument = new DataflowDocument();

        public AggregateLoadQueryBuilder(Job job, DataflowItemDataFactLoad factItemData, DataModelInfo dataModelInfo, FlowDocumentItemAction destAction)
        {
            Job = job;
            _FactItemData = factItemData;
            _DataModelInfo = dataModelInfo;
            _DestAction = destAction;
        }

        /// <summary>
        /// Lazy: an aggregate's trace line is written, and its flow built, only when the caller
        /// reaches it in the enumeration.
        /// </summary>
        private IEnumerable<DataflowDocument> BuildDataflows()
        {
            var aggregatesToFill = GetAggregatesToFill();
            foreach (var aggregateToFill in aggregatesToFill)
            {
                WriteAggregateFlowBuildingTrace(aggregateToFill);
                yield return BuildAggregateFlow(aggregateToFill);
            }
        }

        private DataflowDocument BuildAggregateFlow(FlowDocumentItemAction aggregateToFill)
        {
            // A fresh document per aggregate keeps actions and maps from the previous aggregate
            // out of this flow.
            _AggregateDocument = new DataflowDocument();

            // Source and destination must be in the document before ProcessAggregate, because Link
            // looks up the source's outbound meta by name in _AggregateDocument.Actions.
            var source = BuildAggregateTableSource();
            var destination = BuildAggregateTableDestination(aggregateToFill);
            ProcessAggregate(source, destination, aggregateToFill);

            return _AggregateDocument.CloneObject();
        }

        private void WriteAggregateFlowBuildingTrace(FlowDocumentItemAction aggregateToFill)
        {
            var traceMessage = new TraceItem
            {
                Message = string.Format(Localizable.Messages.BuildingAggregateFlowForP1.Text, aggregateToFill.Name),
                Severity = TraceSeverity.Info,
                ActionName = aggregateToFill.Name,
                TraceEvent = TraceEvent.All
            };

            Job.TraceWriter.Write(traceMessage);
        }

        /// <summary>
        /// Order follows the model document, not AggregatesToFill; listed names with no matching
        /// action are ignored, and a name listed twice still yields its action once.
        /// </summary>
        private IEnumerable<FlowDocumentItemAction> GetAggregatesToFill()
        {
            return _DataModelInfo.ModelDocument.Actions
                .Where(a => _FactItemData.AggregatesToFill.Contains(a.Name));
        }

        private void ProcessAggregate(FlowDocumentItemAction source, FlowDocumentItemAction dest, FlowDocumentItemAction aggregateToFill)
        {
            // Each aggregate to fill must carry DataModelItemAggregateWizard item data, or this
            // cast throws.
            var aggregateEntityItemData = (DataModelItemAggregateWizard)aggregateToFill.ItemData;

            // Named after the aggregate entity, so Link later finds its inbound meta under
            // aggregateEntityItemData.Name.
            var aggregateAction = new FlowDocumentItemAction("Aggregate", aggregateEntityItemData.Name);
            var aggregateData = (DataflowItemDataAggregate)aggregateAction.ItemData;
            var converter = new LayoutConverter();
            aggregateData.Layout = converter.CreateLayout(aggregateEntityItemData.Layout, RecordType.AggregateMapper);
            aggregateData.Layout.Fields.TryRemove(Localizable.Strings.AggregateId);

            _AggregateDocument.AddAction(aggregateAction);

            // The inbound builder writes into the same working document; each general dimension it
            // reports then gets a database lookup added from the source action.
            var inbound = new AggregateInboundMetaBuilder(source.Name, aggregateEntityItemData, DataModel, _DataModelInfo, aggregateData.Name, _AggregateDocument);
            inbound.Build();
            inbound.LoadLookups.GeneralDimensions.ForEach(
                loadLookupInfo => {
                var builder = new AggregateLoadFlowBuilderDbLookup(_DataModelInfo, _AggregateDocument);
                builder.AddDbLookup(loadLookupInfo, aggregateEntityItemData, source.Name, true);
            });

            Link(source, dest, aggregateEntityItemData);
        }

        /// <summary>
        /// Maps come from three stages: granularity maps first, then source fields matched by name
        /// to aggregate fields, then one map from each incoming aggregate field to the
        /// destination's insert port.
        /// </summary>
        private void Link(FlowDocumentItemAction sourceAction, FlowDocumentItemAction destination, DataModelItemAggregateWizard aggregateEntityItemData)
        {
            var granularityFlowBuilder = new AggregateLoadFlowBuilderGranularity(_DataModelInfo, _AggregateDocument);
            var maps = granularityFlowBuilder.AddGranularityMaps(aggregateEntityItemData, sourceAction);

            var sourceLayoutFields = _AggregateDocument.Actions[sourceAction.Name].OutboundMeta.Elements;
            var aggregateLayoutFields = _AggregateDocument.Actions[aggregateEntityItemData.Name].InboundMeta.Elements;

            var selectedFact = aggregateEntityItemData.GetSelectedFact(_DataModelInfo.ModelDocument);

            foreach (DbLayoutField sourceField in sourceLayoutFields)
            {
                foreach (AggregateMapperField aggregateField in aggregateLayoutFields)
                {
                    // Example: with fact "Sales" and source field "Amount", the aggregate field
                    // "Amount" or "Sales_Amount" matches; any other name is skipped.
                    var extendedName = selectedFact.Name + "_" + sourceField.Name;

                    if (sourceField.Name != aggregateField.Name && extendedName != aggregateField.Name) 
                        continue;

                    var destMapPath = aggregateEntityItemData.Name + "." + aggregateField.Name;

                    // A map ending on this aggregate field is added only if neither the document
                    // nor the pending list (which starts with the granularity maps) already has
                    // one, so each aggregate field gets a single source and granularity maps take
                    // precedence.
                    if (_AggregateDocument.Maps[destMapPath] == null && !maps.Any(m => m.End == destMapPath))
                    {
                        maps.Add(new FlowDocumentItemMap
                        {
                            Start = sourceAction.Name + "." + sourceField.Name,
                            End = aggregateEntityItemData.Name + "." + aggregateField.Name,
                        });
                    }
                }
            }

            // Pending maps enter the document only here, which is why the loop above checks both
            // the document and the list.
            _AggregateDocument.Maps.AddRange(maps);

            var destMaps = new List<FlowDocumentItemMap>();

            _AggregateDocument.Maps
                .GetAllIncomingForAction(aggregateEntityItemData.Name, true)
                .ForEach(map =>
                {
                    // Example: an incoming map ending "SalesAgg.Amount" loses its first node,
                    // giving the path "<destination>.Input_Insert.Amount".
                    var destMapPath = $"{destination}.{Input_Insert}.{map.End.RemoveFirstNode('.')}";
                    var itemData = destination.ItemData as DataflowItemDataDestinationDatabase;
                    // For a database destination, a field whose last path node is not in its
                    // layout gets no map, so aggregate fields without a matching column are
                    // dropped; other destinations skip this check.
                    if (itemData != null && !itemData.DbLayout.Fields.Contains(destMapPath.GetLastNode('.')))
                    {
                        return;
                    }

                    // An existing map to the same destination path is not duplicated.
                    if (_AggregateDocument.Maps[destMapPath] == null)
                    {
                        destMaps.Add(
                            new FlowDocumentItemMap
                            {
                                Start = map.End,
                                End = destMapPath,
                            });
                    }
                });

            _AggregateDocument.Maps.AddRange(destMaps);
        }

        /// <summary>
        /// The destination is named "&lt;aggregate&gt;_Dest" and writes to the existing aggregate
        /// table: no table creation, the table truncated first, transactions on, insert port only,
        /// and the aggregate's primary key as key fields.
        /// </summary>
        private FlowDocumentItemAction BuildAggregateTableDestination(FlowDocumentItemAction aggregateAction)
        {
            var destAction = aggregateAction.Name + "_Dest";
            var portType = WritePortType.OneForEachAction;
            var writePorts = WritePorts.Insert;
            var aggregate = (DataModelItemAggregateWizard)aggregateAction.ItemData;

            var actionDest = new FlowDocumentItemAction("DatabaseDest", destAction);
            var dItem = (DataflowItemDataDestinationDatabase)actionDest.ItemData;

            var aggregated = _DataModelInfo.GetEntityItemData(aggregate.Name);
            // The layout is taken from the aggregate's entity item data in the data model, not
            // from the aggregate action itself.
            dItem.Layout = aggregated.DbLayout.CloneWithXmlSerialization(false);

            // One DatabaseInfo, copied from the data model's, is assigned to both the writer
            // options and the layout, and carries the aggregate's own table name and schema.
            dItem.DbWriterOptions.DbInfo = dItem.DbLayout.DbInfo = new DatabaseInfo(DataModel.DbInfo)
            {
                TableInfo = new TableInfo(aggregated.TableInfo),
                TableName = aggregate.TableInfo.Name,
                TableSchema = aggregate.TableInfo.Schema,
                CreateNewTable = false
            };

            // This replaces the TableInfo set just above on the DatabaseInfo the layout and writer
            // options hold, and gives the writer options that same instance.
            dItem.DbWriterOptions.TableInfo = dItem.DbLayout.DbInfo.TableInfo = new TableInfo(aggregated.TableInfo);
            dItem.DbWriterOptions.CreateNewTable = false;
            dItem.DbWriterOptions.TruncateTable = true;
            dItem.DbWriterOptions.DbInfo.CreateNewTable = dItem.DbLayout.DbInfo.CreateNewTable = false;

            dItem.PortType = portType;
            dItem.WritePorts = writePorts;
            dItem.DbWriterOptions.KeyFields.AddRange(aggregate.DbLayout.PrimaryKey);
            dItem.DbWriterOptions.UseTransactions = true;
            dItem.DbLayout.DbInfo.CreateNewTable = false;

            // Placed at the aggregate action's bounds and shown expanded.
            actionDest.NodeBounds = new NodeBoundsInfo(aggregateAction.NodeBounds)
            {
                NormalBounds =
                {
                    IsExpanded = true
                }
            };

            _AggregateDocument.AddAction(actionDest);

            return actionDest;
        }

        /// <summary>
        /// The name comes from the destination table with spaces made underscores: "Fact Sales"
        /// becomes "Fact_Sales_Source"; a null table name gives "_Source".
        /// </summary>
        private FlowDocumentItemAction BuildAggregateTableSource()
        {
            var name = DestItemData.TableInfo.Name?.Replace(" ", "_") + "_Source";
            var actionSource = new FlowDocumentItemAction("DatabaseSource", name);
            var dItem = (DataflowItemDataSourceDatabase)actionSource.ItemData;

            // The layout is cloned, while the database and table info come straight from the
            // destination item data.
            dItem.Layout = DestItemData.DbLayout.CloneWithXmlSerialization(false);
            dItem.DbLayout.DbInfo = DestItemData.DbInfo;
            dItem.DbLayout.DbInfo.TableInfo = DestItemData.DbLayout.DbInfo.TableInfo;

            // Reuses the destination action's node bounds object.
            actionSource.NodeBounds = _DestAction.NodeBounds;

            if (!_AggregateDocument.Actions.Contains(actionSource.Name))
            {
                _AggregateDocument.AddAction(actionSource);
            }

            return actionSource;
        }

        /// <summary>
        /// Eager: every aggregate document is built, traced and processed before the list returns,
        /// and statements keep aggregate order.
        /// </summary>
        public IEnumerable<SqlCommandWithDescription> BuildAggregatePushdownInfo()
        {
            var pushdownsByAggregates = new List<SqlCommandWithDescription>();
            foreach (var document in BuildDataflows())
            {
                var processor = new PushdownProcessorImp(document, Job);
                processor.Process();

                var pushdownCommands = ExtractSqlCommands(document);
                pushdownsByAggregates.AddRange(pushdownCommands);
            }
            return pushdownsByAggregates;
        }

        public IEnumerable<SqlCommandWithDescription> BuildAggregateTruncateStatements()
        {
            return GetTruncateStatements();
        }

        /// <summary>
        /// Lazy, one truncate per aggregate; the script comes from the provider of the aggregate
        /// action's database info, described for example as "Truncating table dbo.SalesAgg".
        /// </summary>
        private IEnumerable<SqlCommandWithDescription> GetTruncateStatements()
        {
            var aggregatesToFill = GetAggregatesToFill();
            foreach (var aggregateToFill in aggregatesToFill)
            {
                var aggregateModel = (DataModelItemAggregateWizard)aggregateToFill.ItemData;
                var table = aggregateModel.TableInfo;
                var truncateTableScript = aggregateToFill.GetDbInfo().GetProvider().GetTruncateTableScript(table);
                yield return new SqlCommandWithDescription(new SqlSnippet(truncateTableScript), $"Truncating table {table.FullName}");
            }
        }

        /// <summary>
        /// Only actions whose item data implements IPushdownableDestination count; their
        /// DmlStatements are flattened in document order and read when the caller enumerates the
        /// result.
        /// </summary>
        private IEnumerable<SqlCommandWithDescription> ExtractSqlCommands(DataflowDocument document)
        {
            var pushdownActions = document.Actions.Select(a => a.ItemData)
                .Where(i => i is IPushdownableDestination)
                .Cast<IPushdownableDestination>();

            var sqlCommands = pushdownActions.Select(i => i.PushdownExecutionInfo)
                .SelectMany(p => p.DmlStatements);

            return sqlCommands;
        }
    }
}
