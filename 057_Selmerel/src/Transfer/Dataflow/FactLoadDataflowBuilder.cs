/*
 * Turns a fact-load action in a dataflow document into a database destination action that writes
 * the fact table directly. Build first lets FactInboundMetaBuilder collect dimension lookup info,
 * then creates the destination action and a staging table placed before the fact action. It then
 * adds a lookup or a date/time function for each dimension and copies the fact's remaining
 * incoming maps onto the destination, and finally removes the fact action. The private fields
 * filled along the way (DestAction, StagingItemData, TxnDateMap) are read by later steps, so the
 * order inside Build matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Consts = Selmerel.Core.Files.CloudConstants;

namespace Selmerel.Transfer.Dataflow
{
    internal class FactLoadDataflowBuilder
    {
        private const string Input_Insert = "Input_Insert";
        private const string DimLookup = "DimLookup";

        private const string DatePrefix = "Date";
        private const string TimePrefix = "Time";

        /// <summary>
        /// When true, Build renames destination layout fields to their column names as its last
        /// step before removing the fact action.
        /// </summary>
        bool ProcessingForLineage = false;

        #region Fields
        private readonly Server.Job _Job;
        private readonly DataflowDocument Document;
        private readonly string FactActionName;
        private readonly Selmerel.Transfer.DataModelInfo DataModelInfo;

        /// <summary>
        /// Set by BuildTableDestination; every later step that builds a map to
        /// "Dest.Input_Insert.field" depends on it.
        /// </summary>
        FlowDocumentItemAction DestAction;

        /// <summary>
        /// Name of the date parameter that stands in for the transaction date when a lookup needs
        /// "$FactDate" and the fact has no transaction date map.
        /// </summary>
        string CurrentDate = "$CurrentDate";

        /// <summary>
        /// Map ending at the fact's transaction-date field, or null when no field is marked as the
        /// transaction date; read when "$FactDate" inputs are wired.
        /// </summary>
        FlowDocumentItemMap TxnDateMap;
        #endregion

        #region Properties
        /// <summary>
        /// Lookup table information
        /// </summary>
        LoadLookupList DimensionLookups = new LoadLookupList();

        #endregion

        #region Constructor

        /// <summary>
        /// The cast requires the concrete DataModelInfo type; any other IDataModelInfo
        /// implementation throws InvalidCastException here.
        /// </summary>
        public FactLoadDataflowBuilder(DataflowDocument document, string factActionName, IDataModelInfo dataModelInfo, Selmerel.Transfer.Server.Job job)
        {
            Document = document;
            FactActionName = factActionName;
            _Job = job;
            DataModelInfo  = (Selmerel.Transfer.DataModelInfo)dataModelInfo;
        }
        #endregion

        #region Properties

        private IDbDataModel DataModel => DataModelInfo.DataModel;
        /// <summary>
        /// Resolved by name on every access, so this and FactItemData work only until Build removes
        /// the fact action.
        /// </summary>
        private FlowDocumentItemAction FactAction => Document.Actions[FactActionName];
        private DataflowItemDataFactLoad FactItemData => (DataflowItemDataFactLoad)FactAction.ItemData;
        DatabaseInfo DbInfo => DataModel.DbInfo;

        DataflowItemDataDestinationDatabase DestItemData => (DataflowItemDataDestinationDatabase)DestAction.ItemData;
        DbLayout DestLayout => DestItemData.DbLayout;

        /// <summary>
        /// Null until AddStagingTable has run; dimension steps check for this.
        /// </summary>
        DbLayout StagingLayout => StagingItemData?.DbLayout;

        DataflowItemDataStagingTable StagingItemData;

        /// <summary>
        /// True when the fact lists any aggregates to fill; adds the aggregate SQL to the
        /// destination.
        /// </summary>
        private bool SupportsAggregate => FactItemData.AggregatesToFill.Count > 0;

        private string _TodaysDatePath;
        /// <summary>
        /// Evaluated lazily and cached, so the parameter action and "$CurrentDate" parameter are
        /// only created when a lookup needs the fallback date.
        /// </summary>
        private string TodaysDatePath => _TodaysDatePath ?? (_TodaysDatePath = GetTodaysDatePath());

        #endregion

        /// <summary>
        /// The order of steps is required: the staging table is built from DestAction, lookups read
        /// staging maps, and the fact action and its maps must still exist until
        /// MapFactToDestination has copied them.
        /// </summary>
        public void Build(bool isProcessingLineage = false)
        {

            ProcessingForLineage = isProcessingLineage;

            var inboundMetaBuilder = new FactInboundMetaBuilder(Document, FactActionName, DataModelInfo, DataModel);
            inboundMetaBuilder.Build();
            // Replaces the default empty list with the lookups found on the fact's incoming maps.
            DimensionLookups = inboundMetaBuilder.LoadLookups;

            BuildTableDestination();
            AddStagingTable();

            TxnDateMap = GetTxnDateMap();

            // General dimensions get lookup actions; date and time dimensions get conversion
            // functions instead.
            DimensionLookups.GeneralDimensions.ForEach(item => AddGeneralDimensionLookup(item, true));
            DimensionLookups.DateDimensions.ForEach(AddDateDimensionFunction);
            DimensionLookups.TimeDimensions.ForEach(AddTimeDimensionFunction);

            MapFactToDestination();

            var destItemData = (DataflowItemDataDestinationDatabase)DestAction.ItemData;
            // Each destination field is adjusted to the destination provider for the target table.
            destItemData.DbLayout.DbFields.ForEach(item =>
            {
                destItemData.DbInfo.GetProvider().ChangeProvider(item, destItemData.TableInfo);
            });

            if (ProcessingForLineage)
            {
                RenameFieldsToColumnNames(DestAction);
            }

            // Removed last, because all earlier steps look the fact action up by name.
            Document.RemoveAction(FactActionName);

            // Fact to Destination mapping for fields that exist in the destination layout
            void MapFactToDestination()
            {
                // New maps are gathered in a list and added once the loop ends, so the duplicate
                // check inside the loop only sees maps that existed before this step.
                var maps = new List<FlowDocumentItemMap>();

                Document.Maps.GetAllIncomingForAction(FactActionName, true).ForEach(map =>
                {
                    // Moves the target from the fact to the destination insert port, e.g.
                    // "Sales.Amount" becomes "Sales_Dest.Input_Insert.Amount".
                    var end = $"{DestAction.Name}.{Input_Insert}.{map.End.RemoveFirstNode('.')}";

                    // Fact inputs with no matching field in the destination layout are dropped.
                    if (!DestLayout.Fields.Contains(end.GetLastNode('.')))
                    {
                        return;
                    }

                    // Skips targets that are already wired, such as surrogate keys mapped by a
                    // dimension lookup or a date/time function.
                    if (Document.Maps[end] == null)
                    {
                        maps.Add(new FlowDocumentItemMap
                        {
                            Start = map.Start,
                            End = end
                        });
                    }
                });

                Document.Maps.AddRange(maps);
            }

            void RenameFieldsToColumnNames(FlowDocumentItemAction destination)
            {
                // Only maps whose first node is the destination action are candidates for
                // renaming.
                var destinationMaps = Document.Maps.Where(x => x.End.GetFirstNode('.') == destination.Name);

                if (!(destination.ItemData is IHasDbLayout dbLayoutItem))
                {
                    return;
                }

                foreach (DbLayoutField field in dbLayoutItem.Layout.Fields)
                {
                    // The map end is rewritten before the field is renamed so that the match is
                    // still made on the old field name.
                    var fieldMap = destinationMaps.FirstOrDefault(x => x.End.GetLastNode('.') == field.Name);

                    if (fieldMap != null)
                    {
                        fieldMap.End = fieldMap.End.StripLastNode('.') + Consts.Dot + field.ColumnName;
                    }

                    field.Name = field.ColumnName;
                }
            }
        }

        #region Methods
        private IEnumerable<SqlCommandWithDescription> GetAggregateSqlStatements()
        {
            var aggBuilder = new AggregateLoadQueryBuilder(_Job, FactItemData, DataModelInfo, DestAction);
            return aggBuilder.BuildAggregatePushdownInfo();
        }

        private IEnumerable<SqlCommandWithDescription> GetAggregateTruncateStatements()
        {
            var aggBuilder = new AggregateLoadQueryBuilder(_Job, FactItemData, DataModelInfo, DestAction);
            return aggBuilder.BuildAggregateTruncateStatements();
        }

        private string GetTodaysDatePath()
        {
            var parameterAction = Document.Actions
                .Select(item => item.ItemData)
                .OfType<DataflowItemDataParameter>()
                .FirstOrDefault();

            if (parameterAction == null)
            {
                var newParameterAction = new FlowDocumentItemAction("Parameters", Localizable.FlowTemplates.Parameters.Prefix + 1);
                parameterAction = (DataflowItemDataParameter)newParameterAction.ItemData;

                Document.AddAction(newParameterAction, false);
            }

            string parameterName = CurrentDate;
            bool parameterExists = parameterAction.Parameters.Contains(CurrentDate);
            if (parameterExists)
            {
                return parameterAction.Name + Consts.Dot + parameterName;
            }

            // The parameter defaults to the UTC date at build time and is only added if it is not
            // already defined.
            var currentDateParameter = new ParameterInfoSingleValue(parameterName, DataType.Date) { NewValue = DateTime.UtcNow };
            currentDateParameter.SetCurrentValue(currentDateParameter.NewValue);

            parameterAction.AddParameter(currentDateParameter);
            return parameterAction.Name + Consts.Dot + parameterName;
        }


        /// <summary>
        /// The staging table is derived from the destination action, so BuildTableDestination must
        /// run first; it is placed before the fact action in the flow.
        /// </summary>
        private void AddStagingTable()
        {
            var stagingTableAction = LoadStagingBuilder.BuildStagingTable(DestAction);
            StagingItemData = (DataflowItemDataStagingTable)stagingTableAction.ItemData;

            Document.InsertAction(stagingTableAction, FactActionName, DropAction.InsertBefore).Wait();
        }

        private void BuildTableDestination()
        {
            // The destination is named after the fact, e.g. "Sales" becomes "Sales_Dest".
            var newActionName = FactActionName + "_Dest";
            var portType = WritePortType.OneForEachAction;
            var ports = WritePorts.Insert;

            var factAction = Document.Actions[FactActionName];
            var factItemData = (DataflowItemDataFactLoad)factAction.ItemData;

            var destAction = new FlowDocumentItemAction("DatabaseDest", newActionName);
            var itemData = (DataflowItemDataDestinationDatabase)destAction.ItemData;

            var datamodelTable = DataModelInfo.GetEntityItemData(factItemData.TableInfo.Name);
            // The entity layout is cloned through XML serialization so that changes to the
            // destination do not affect the data model entity.
            itemData.Layout = datamodelTable.DbLayout.CloneWithXmlSerialization();

            
            // The destination points at the existing fact table in the model's database and never
            // creates a new table; CreateNewTable is cleared on every copy of the info below.
            var destDbInfo = new DatabaseInfo(DataModel.DbInfo)
            {
                TableInfo = new TableInfo(datamodelTable.TableInfo),
                TableName = factItemData.TableInfo.Name,
                TableSchema = factItemData.TableInfo.Schema,
                CreateNewTable = false
            };

            itemData.DbWriterOptions.DbInfo = itemData.DbLayout.DbInfo = destDbInfo;
            itemData.DbWriterOptions.TableInfo = itemData.DbLayout.DbInfo.TableInfo = new TableInfo(datamodelTable.TableInfo);

            itemData.DbWriterOptions.CreateNewTable = false;
            itemData.DbWriterOptions.DbInfo.CreateNewTable = itemData.DbLayout.DbInfo.CreateNewTable = false;
            itemData.PortType = portType;
            itemData.WritePorts = ports;
            // Rows are keyed on the fact's primary key fields and written inside transactions.
            itemData.DbWriterOptions.KeyFields.AddRange(factItemData.DbLayout.PrimaryKey);
            itemData.DbWriterOptions.UseTransactions = true;

            itemData.DbLayout.DbInfo.CreateNewTable = false;

            destAction.NodeBounds = new NodeBoundsInfo(factAction.NodeBounds);
            destAction.NodeBounds.NormalBounds.IsExpanded = true;

            // Assigned before the aggregate statements are built, because
            // AggregateLoadQueryBuilder receives DestAction.
            DestAction = destAction;

            if (SupportsAggregate)
            {
                // Aggregate fill statements run after the insert, and aggregate truncation runs
                // before it.
                itemData.PushdownExecutionInfo.AfterStatements.AddRange(GetAggregateSqlStatements());
                itemData.PushdownExecutionInfo.BeforeStatements.AddRange(GetAggregateTruncateStatements());
            }

            Document.AddAction(destAction, false);
        }

        #region AddDateDimensionFunction

        /// <summary>
        /// Converts a fact date into the integer key used by the date dimension.
        /// </summary>
        private void AddDateDimensionFunction(LoadLookupInfo dimInfo)
        {
            // Create the Date function
            const string functionName = "DateToIntegerYYYYMMDD";
            AddDateTimeDimensionFunction(dimInfo, functionName, DatePrefix);
        }


        /// <summary>
        /// Converts a fact time into the integer key used by the time dimension.
        /// </summary>
        private void AddTimeDimensionFunction(LoadLookupInfo dimInfo)
        {
            // Create the Time function
            const string functionName = "TimeToIntegerHHMMSS";
            AddDateTimeDimensionFunction(dimInfo, functionName, TimePrefix);
        }


        /// <summary>
        /// Adds a function action named "&lt;prefix&gt;_&lt;surrogate key&gt;", e.g.
        /// "Date_OrderDateKey", between the fact's source value and the destination key field.
        /// </summary>
        private void AddDateTimeDimensionFunction(LoadLookupInfo dimInfo, string functionName, string prefix)
        {
            // The first business key map is used as the source; otherwise the map that already
            // feeds the fact's surrogate key field is used. With neither, nothing is added.
            var factBkMap = dimInfo.BusinessKeyMaps.FirstOrDefault()
                ?? Document.Maps[FactActionName + Consts.Dot + dimInfo.SurrogateKeyInFactTable];

            if (factBkMap == null)
            {
                return;
            }

            string  fieldName    = dimInfo.SurrogateKeyInFactTable;
            string  functionKey  = prefix + "_" + fieldName;

            var action = new FlowDocumentItemAction("Function", functionKey);
            var itemData = (DataflowItemDataFunctionMap)action.ItemData;

            void AddOutbound()
            {
                // The function's second referenced meta is its output; its first element feeds the
                // destination surrogate key field.
                var outboundMetaElement = itemData.DisplayMeta.GetReferencedAt(1).Elements[0];

                var functionOutboundMap = new FlowDocumentItemMap
                {

                    Start = action.Name + Consts.Dot + "Output" + Consts.Dot + outboundMetaElement.Name,
                    End = DestAction.Name + Consts.Dot + Input_Insert + Consts.Dot + fieldName
                };

                // Because this map ends at the destination key field, MapFactToDestination will
                // not copy the fact's own map for that field.
                Document.Maps.Add(functionOutboundMap);
            }


            void AddInboundMap()
            {
                var factBkMap = dimInfo.BusinessKeyMaps.FirstOrDefault()
                    ?? Document.Maps[FactActionName + Consts.Dot + dimInfo.SurrogateKeyInFactTable];

                if (factBkMap == null)
                {
                    return; 
                }

                // The function's first referenced meta is its input; its first element receives
                // the source value.
                var inboundMetaElement = itemData.DisplayMeta.GetReferencedAt(0).Elements[0];

                var functionInboundMap = new FlowDocumentItemMap
                {
                    Start = factBkMap.Start,
                    End = action.Name + Consts.Dot + "Input" + Consts.Dot + inboundMetaElement.Name,
                };

                Document.Maps.Add(functionInboundMap);
            }

            // Get the date function.
            var retrievedFunction = JaldaLinContext.Functions.Functions.GetFunction(functionName, true).First();

            // Set the properties of our date function action.
            itemData.Function = retrievedFunction.Display;

            // Add our date function action.
            Document.AddAction(action, false);

            // Expand the date function action to screen.
            action.NodeBounds.NormalBounds.IsExpanded = true;
            action.NodeBounds.NormalBounds.Width = 200f;
            action.NodeBounds.NormalBounds.Height = 150f;

            // Maps are added after the action is added to the document, and after the function's
            // meta has been set by assigning Function.
            AddInboundMap();
            AddOutbound();
        }

        #endregion

        /// <summary>
        /// A dimension without business key maps gets no lookup at all.
        /// </summary>
        private void AddGeneralDimensionLookup(LoadLookupInfo dimInfo, bool createOutboundMap)
        {
            if (dimInfo.BusinessKeyMaps.Count == 0)
            {
                return;
            }

            // The lookup action is also stored on dimInfo for later use.
            var lookup = dimInfo.LookupAction = CreateLookupAction(dimInfo);
            var lookupItemData = (DataflowItemDataDimLookup)lookup.ItemData;

            if (createOutboundMap)
            {
                AddOutboundMap(lookup, dimInfo);
            }

            void AddTransactionDateMap()
            {
                // Only lookups whose inbound meta has "$FactDate" get a date input; the fact's
                // transaction date source is used when present, otherwise today's date parameter.
                if (!lookupItemData.InboundMeta.Elements.Contains("$FactDate"))
                {
                    return;
                }

                var map2 = new FlowDocumentItemMap
                {
                    Start = TxnDateMap?.Start ?? TodaysDatePath,
                    End = lookup.Name + Consts.Dot + "$FactDate"
                };

                Document.Maps.Add(map2);
            }

            AddInboundMaps(lookup, dimInfo);
            AddTransactionDateMap();
            CreatePlaceholderDimensionsForEarlyFacts(dimInfo);

            // The lookup layout is switched to the data model database's provider after all maps
            // are in place.
            lookupItemData.DbLayout.ChangeProvider(DbInfo.GetProvider(), lookupItemData.TableInfo);
        }

        private void AddInboundMaps(FlowDocumentItemAction lookup, LoadLookupInfo dimInfo)
        {
            FlowDocumentItemMap GetStagingMap(string start)
            {
                // First throws if no map from this source into the staging table exists, so each
                // business key source must already feed the staging table.
                return Document.Maps.First(m => m.Start == start && m.End.StartsWith(StagingItemData.Name));
            }

            dimInfo.BusinessKeyMaps.ForEach(map =>
            {
                if (StagingItemData == null)
                {
                    return;
                }

                var stagingMap = GetStagingMap(map.Start);

                // The lookup reads the staged value instead of the raw source, e.g. end
                // "Sales.CustomerCode" becomes "DimLookup_Customer.CustomerCode".
                var map2 = new FlowDocumentItemMap
                {
                    Start = stagingMap.End,
                    End = map.End.ReplaceNode(0, lookup.Name, Consts.Dot)
                };

                Document.Maps.Add(map2);
            });
        }

        private void AddOutboundMap(FlowDocumentItemAction lookup, LoadLookupInfo dimInfo)
        {
            var lookupItemData = lookup.ItemData as DataflowItemDataDimLookup;

            // The lookup's surrogate key output is mapped to the first relationship field's child
            // element on the destination; without a surrogate key or relationship fields, no
            // outbound map is added.
            var scdaField = lookupItemData.Layout.Fields.Cast<DbLayoutField>()
                .FirstOrDefault(item => item.ScdFieldType == ScdFieldType.SurrogateKey);

            if (scdaField is not null && dimInfo.Relationship.Fields.Count > 0)
            {
                var fromField = Consts.Dot + scdaField.Name;
                var toField = Consts.Dot + dimInfo.Relationship.Fields.Cast<IRelationshipField>().First().ChildElementName;

                var outboundMap = new FlowDocumentItemMap
                {
                    Start = lookup.Name + fromField,
                    End = DestAction.Name + Consts.Dot + Input_Insert + toField
                };

                Document.Maps.Add(outboundMap);
            }
        }

        /// <summary>
        /// For dimensions that allow placeholders, adds a DML statement that inserts placeholder
        /// dimension rows built from the staging table's maps.
        /// </summary>
        private void CreatePlaceholderDimensionsForEarlyFacts(LoadLookupInfo dimInfo)
        {
            if (!dimInfo.HasPlaceholder || StagingLayout == null || StagingItemData == null)
            {
                return;
            }

            IEnumerable<FlowDocumentItemMap> GetStagingMaps()
            {
                return Document.Maps.Where(m => m.End.GetFirstNode('.') == StagingItemData.Name);
            }
            

            var placeholderCreator = new PlaceHolderDimensionCreator(dimInfo, StagingLayout, StagingItemData.TableInfo, GetStagingMaps().ToList());
            var insert = placeholderCreator.BuildPlaceholderInsert();

            DestItemData.PushdownExecutionInfo.DmlStatements.Add(insert);
        }

        private FlowDocumentItemAction CreateLookupAction(LoadLookupInfo dimInfo)
        {
            var dimLayout = dimInfo.DimLayout;
            var dimEntity = DataModelInfo.GetSource(dimInfo.EntityName);

            var layout = dimLayout;

            // Lookup names take the form "DimLookup_<layout name>"; the lookup uses a static cache
            // against the dimension's table in the data model database.
            var lookupAction = new FlowDocumentItemAction("DBLookup2", DimLookup + "_" + layout.Name);
            var lookupItemData = (DataflowItemDataDimLookup)lookupAction.ItemData;
            lookupItemData.Layout = DbLayout.Create(dimLayout);
            lookupItemData.DbInfo = DataModel.DbInfo;
            lookupItemData.TableInfo = new TableInfo(dimEntity.TableName, dimEntity.TableSchema);
            lookupItemData.CacheType = LookupCacheType.Static;

            Document.AddAction(lookupAction, false);

            return lookupAction;
        }

        private FlowDocumentItemMap GetTxnDateMap()
        {
            // Only the first field marked as the transaction date is used; its map is looked up by
            // the fact field path.
            var txnField = FactItemData.DbFields.FirstOrDefault(item => item.FactFieldType == Selmerel.Core.FactFieldType.TransactionDate);

            if (txnField != null)
            {
                return Document.Maps[FactActionName + Consts.Dot + txnField.Name];
            }

            return null;

        }

        #endregion
    }
}
