/*
 * Builds the full sync dataflow for one entity, extending the source logic it inherits. BuildFlow
 * creates a document if none was given, builds the source part, and then adds the destination
 * chosen by the entity's DestinationType. When a source data model is configured, the source is
 * generated from the entity's query by AqlDataflowBuilder and then given incremental reading.
 * Otherwise a data-model source feeds an Output expression action with one field per field map,
 * named Entity_Field. Destinations map from those Entity_Field columns. For trigger-table sync,
 * key columns pass through Coalesce functions that read CdcKeyKeysMappedTo, which is filled only
 * when a change-capture join was built.
 */
using Selmerel.Core;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    public class DataModelSyncDataflowBuilder : DataModelFlowBuilderSource
    {
        public DataModelSyncDataflowBuilder(DataModelInfo model, DataModelSyncGeneratorContext context, string entityName, DataflowDocument document = null) :
                    base(model, context, entityName, document)
        {
        }

        /// <summary>
        /// Replaces the base DataModel with a DataModelDocument view; the as cast yields null for
        /// any other type, and AddDiffProcessor would then fail on it.
        /// </summary>
        private DataModelDocument DataModel => base.DataModel as DataModelDocument;

        public FlowDocumentItemAction Destination { get; private set; }

        protected override DataflowDocument BuildFlow()
        {
            // A document passed to the constructor is reused and extended; only a missing one is
            // created, and only that one gets auto layout.
            Document ??= new DataflowDocument()
            {
                AutoLayoutOnNextLoad = true
            };
            
            var source = AddSourceWithMap();
            // Destination is null for the Diff, Insert, Upsert, fact and dimension branches,
            // because AddDestination returns an action only for the data-driven and
            // truncate-and-load branches.
            Destination = AddDestination(source);

            return Document;
        }

        private FlowDocumentItemAction AddSourceWithMap()
        {
            var entity = Settings.Entities[EntityName];
            if (Settings.SourceDataModel!= null)
            {
                var sDataModel = new DataModelInfo(ModelInfo.Host, Settings.SourceDataModel);
                var fromNode =  new AqlCodeGenerator(sDataModel).Generate(entity.GetOql());

                var query = new AqlDataflowBuilder(sDataModel, fromNode , Settings,  Settings.Entities[EntityName], null, null);
                query.BuildFlow(Document);

                // Incremental reading is applied to the generated base source. The action it
                // returns is not used, because the Output action is looked up by name next.
                AddIncrementalRead(query.BaseSource);
            }
            else
            {
                AddMultiTableSourceWithMap(entity);
            }

            // Both branches must leave an action named STR_OutputName; the multi-table branch
            // creates it itself, and the indexer's behaviour on a missing name depends on the
            // actions collection.
            var output = Document.Actions[STR_OutputName];
            // Clears the DoNotPushdown flag, which the multi-table branch sets to true when it
            // creates the action.
            output.DoNotPushdown = false;
            return output;
        }

        public void AddMultiTableSourceWithMap(DataModelEntitySync action)
        {
            // This branch calls no incremental-read setup, so CdcKeyKeysMappedTo stays empty.
            var source = new FlowDocumentItemAction("DataModelSource", action.SourceEntity);
            
            var sourceItemData = (DataflowItemDataSourceDataModel)source.ItemData;
            sourceItemData.DbInfo = XmlConverter.CloneWithXmlSerialization(Settings.SourceDataModel.DbInfo);
            sourceItemData.SharingConnection = false;
            sourceItemData.QueryLayout.DataModelSource = DataModelSource.UseConnectionBasedModel;
            sourceItemData.QueryLayout.BaseObjectName = action.SourceEntity;

            Document.AddAction(source);

            var intermediateParentIt = new FlowDocumentItemAction("Expression", STR_OutputName)
            {
                DoNotPushdown = true
            };
            
            Document.AddAction(intermediateParentIt, false);

            foreach (DataModelFieldMap fieldMap in action.Maps)
            {
                // The source tree and the interpreter are rebuilt for every field map, inside the
                // loop.
                var sourceTree = Context.Setting.SourceDataModel.GetMetaObjectTree(action.SourceEntity);
                
                var interpreter = new NetInterpreter(false);

                interpreter.Declare(sourceTree.Name, sourceTree);
                // A map source that is a plain object path becomes a direct map; a calculation
                // instead has each of its dependencies mapped.
                var isCalculation = DataModelFieldMap.IsMapCalculation(fieldMap.Source, interpreter);

                DataType type;
                ObjectPath path =null;
                if (!isCalculation)
                {
                    path = new ObjectPath(fieldMap.Source);
                    path.Validate(sourceItemData.QueryLayout.SourceMeta);
                    type = path.DataType;
                }
                else
                {
                    type = interpreter.GetReturnDataType(fieldMap.Source);
                }

                // For example, map Orders.Id becomes output field Orders_Id, the Entity_Field form
                // that the destination methods look for.
                var expectedFieldName = fieldMap.Name.Replace('.', '_');

                // An output field is added once per name; when names repeat, the first map's data
                // type is kept.
                if (!((IHasLayout)intermediateParentIt.ItemData).Layout.Fields.Contains(expectedFieldName))
                {
                    ((IHasLayout)intermediateParentIt.ItemData).Layout.Fields.Add(new RecordField
                    {
                        Name = expectedFieldName,
                        DataType = type
                    });
                }
                
                if (!isCalculation)
                {
                    var newMap = new FlowDocumentItemMap(path.ToString(), $"$Output.{expectedFieldName}", MapType.Data);
                    Document.AddMap(newMap).Wait();
                }
                else
                {
                    // For a calculation, the output field added above gets only a name and a type,
                    // and its inputs are mapped by dependency.
                    AddCalculationDependencies(sourceItemData, intermediateParentIt, fieldMap, interpreter);
                }
            }
        }

        private void AddCalculationDependencies(DataflowItemDataSourceDataModel sourceItemData, FlowDocumentItemAction outputAction, DataModelFieldMap fieldMap, NetInterpreter interpreter)
        {
            var dependencies = interpreter.GetDependencies(fieldMap.Source);

            foreach (var dependency in dependencies)
            {
                dependency.Validate(sourceItemData.QueryLayout.SourceMeta);

                var depFullName =  dependency.ToString();
                var dependencyName = depFullName.Replace('.', '_');
                // Rewrites every dependency path to its underscore form. For example, A.x + A.y
                // becomes A_x + A_y, and each new dependency field is given this whole rewritten
                // expression.
                var expression = dependencies.Aggregate(fieldMap.Source, (text, dep) => text.Replace(dep.ToString(), dep.ToString().Replace('.', '_')));
                
                if (!((IHasLayout)outputAction.ItemData).Layout.Fields.Contains(dependencyName))
                {
                    ((IHasLayout)outputAction.ItemData).Layout.Fields.Add(new RecordField
                    {
                        Name = dependencyName,
                        DataType = dependency.DataType,
                        Expression = expression
                    });
                }
                
                // A map from the dependency's full path is added even when the output field
                // already existed.
                var newMap = new FlowDocumentItemMap(depFullName, $"$Output.{dependencyName}", MapType.Data);
                Document.AddMap(newMap).Wait();
            }
        }

        private FlowDocumentItemAction AddDestination(FlowDocumentItemAction previous)
        {
            // Entity comes from the base constructor; if it is null, this line throws
            // NullReferenceException.
            DataModelEntitySyncDestType destinationType = Entity.DestinationType;

            switch (destinationType)
            {
                
                // The data-driven step is inserted after the previous action, and the destination
                // then maps from it through a single input port.
                case DataModelEntitySyncDestType.DataDrivenStrategy:
                    previous = AddDataDrivenStrategy(previous);
                    return AddDbDestination(previous, WritePortType.Single, WritePorts.None);

                // The diff action does its own writing and has no output port, so no destination
                // action is returned.
                case DataModelEntitySyncDestType.DiffProcessor:
                    AddDiffProcessor(previous);
                    break;

                case  DataModelEntitySyncDestType.TruncateAndLoad:
                    var dest = AddDbDestination(previous, WritePortType.OneForEachAction, WritePorts.Insert);
                    var itemData = (DataflowItemDataDestinationDatabase) dest.ItemData;
                    // The table is truncated first, and all rows then go through the insert port.
                    itemData.DbWriterOptions.TruncateTable = true;

                    return dest;

                case  DataModelEntitySyncDestType.Insert:
                    AddDbDestination(previous, WritePortType.OneForEachAction, WritePorts.Insert);
                    break;

                case DataModelEntitySyncDestType.Upsert:
                    AddDbDestination(previous, WritePortType.OneForEachAction, WritePorts.Upsert);
                    break;
                
                // Fact and dimension loads are delegated to separate builders that work on the
                // same Document.
                case DataModelEntitySyncDestType.FactTableLoad:
                    AddFactTableLookupsAndDest();
                    break;
                
                case DataModelEntitySyncDestType.DimensionLoad:
                    AddScdTransformation();
                    break;

                default:
                    // Any other destination type throws ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
            return null;
        }

        private void AddScdTransformation()
        {
            var scdBuilder = new DataModelDimensionLoadBuilder(Context, ModelInfo, EntityName);
            scdBuilder.BuildFlow(Document);
        }

        private void AddFactTableLookupsAndDest()
        {
            var fBuilder = new DataModelFactLoadBuilder(Context, ModelInfo, EntityName);
            fBuilder.BuildFlow(Document);
        }

        private void AddDiffProcessor(FlowDocumentItemAction previous)
        {
            var cdcDiff = new FlowDocumentItemAction("Diff", "DestinationDiff");

            var diffItemData = (DataflowItemDataSync) cdcDiff.ItemData;
            // NoOutput: the diff action writes to the table itself and offers no ports downstream.
            diffItemData.OutputPortType = WritePortType.NoOutput;

            diffItemData.KeyFields.AddRange(Entity.KeyFields);

            // DataModel is the DataModelDocument view, so it is null when the model has another
            // type.
            diffItemData.Layout = DataModel.GetDbLayout(Entity.Name).CloneWithXmlSerialization();

            diffItemData.DbInfo = new DatabaseInfo(Settings.DestinationDataModel.DbInfo);
            diffItemData.TableInfo = TableInfo;
            diffItemData.DbLayout.WriterOptions.TableInfo = TableInfo;
            diffItemData.DbLayout.DbInfo.TableName = TableInfo.Name;
            diffItemData.DbLayout.DbInfo.TableSchema = TableInfo.Schema;
            cdcDiff.NodeBounds = new NodeBoundsInfo(previous.NodeBounds) { NormalBounds = { IsExpanded = true } };

            Document.Actions.Add(cdcDiff);

            var entityName = Entity.Name;

            foreach (DbLayoutField element in diffItemData.Layout.Fields)
            {
                // Fields that cannot be written, and fields with no entity map of the form
                // Entity.Field, get no incoming map.
                if (!element.CanWrite) continue;

                var end = $"{diffItemData.Name}.{element.Name}";
                var field = Context.Setting.Entities[entityName].Maps.Contains($"{entityName}.{element.Name}")
                    ? Context.Setting.Entities[entityName].Maps[$"{entityName}.{element.Name}"]
                    : null;

                if (field is null) continue;

                // The start is the Output action's Entity_Field column, for example
                // Output.Orders_Id for element Id.
                var start = $"{STR_OutputName}.{entityName}_{element.Name}";
                Document.Maps.Add(start, end, MapType.Data);
            }
        }

        private FlowDocumentItemAction AddDataDrivenStrategy(FlowDocumentItemAction previous)
        {
            var dd = new FlowDocumentItemAction("DataDriven", "TriggerDrivenWriteStrategy");
            Document.InsertAction(dd, previous.Name, DropAction.InsertAfter).Wait();
            var itemData = (DataflowItemDataWriteStrategyDataDriven)dd.ItemData;

            // Each Insert, Update or Delete in TriggerActions adds a condition on the CpCdcAction
            // column. Any other value leaves trigger null and is skipped.
            foreach (ChangeTypes element in Entity.TriggerActions.GetAllValues())
            {
                string trigger = null;
                WriteStrategyAction newType = WriteStrategyAction.Unknown;
                string actionName = null;
                switch (element)
                {
                    case  ChangeTypes.Insert:
                        trigger = "I";
                        newType = WriteStrategyAction.Insert;
                        actionName = "TriggerActionInsert";
                        break;
                    case  ChangeTypes.Update:
                        newType = WriteStrategyAction.Update;
                        trigger = "U";
                        actionName = "TriggerActionUpdate";
                        break;
                    case  ChangeTypes.Delete:
                        newType = WriteStrategyAction.Delete;
                        trigger = "D";
                        actionName = "TriggerActionDelete";
                        break;
                }

                if (trigger != null)
                {
                    var expression = $"CpCdcAction = \"{trigger}\"";

                    AddDdAction(itemData, actionName, newType, expression);
                }
            }
            
            // Rows with no CpCdcAction value are inserted under the FullLoad condition, which is
            // added after all the trigger conditions.
            var defaultExpress = $"IsNull(CpCdcAction)";
            AddDdAction(itemData, "FullLoad", WriteStrategyAction.Insert, defaultExpress);

            dd.NodeBounds = new NodeBoundsInfo(previous.NodeBounds)
            {
                NormalBounds =
                {
                    IsExpanded = true
                }
            };

            return dd;
        }

        private static void AddDdAction(DataflowItemDataWriteStrategyDataDriven itemData, string conditionName, WriteStrategyAction wsAction, string expression)
        {
            var action = new DataDrivenAction()
            {
                ExpressionText = expression,
                Description = conditionName,
                ActionType = wsAction,
                IsActive = true,
            };

            itemData.Actions.Add(action);
        }

        private FlowDocumentItemAction AddDbDestination(FlowDocumentItemAction previous, WritePortType portType = WritePortType.Single, WritePorts ports = WritePorts.None)
        {
            // The destination name gets a DEST_ prefix, mirroring the SRC_ prefix on sources.
            var destination = BuildTableDestination(EntityName, portType, ports, "DatabaseDest");
            destination.Name = "DEST_" + destination.Name;
            var itemData = (DataflowItemDataDestinationDatabase) destination.ItemData;
            // The writer options and the layout are given the same new DatabaseInfo instance, and
            // below they also share one TableInfo instance.
            itemData.DbLayout.DbInfo = itemData.DbWriterOptions.DbInfo = new DatabaseInfo(Settings.DestinationDataModel.DbInfo);

            itemData.DbWriterOptions.TableInfo = itemData.DbLayout.DbInfo.TableInfo =
                new TableInfo(TableInfo);

            itemData.DbWriterOptions.UseTransactions = true;
            itemData.DbLayout.DbInfo.CreateNewTable = false;
            // Writes run in transactions, which commit at the end only if no record errors
            // occurred.
            itemData.DbWriterOptions.TransactionCommitAction = TransactionCommitAction.CommitAtEndIfNoRecordErrors;

            // For example, OneForEachAction with Insert gives ends like
            // DEST_Orders.Input_Insert.Id, while Single gives DEST_Orders.Id.
            var subNode = GetSubNode(portType, ports);
            subNode = subNode == null ? string.Empty : '.' + subNode;

            foreach (DbLayoutField element in itemData.Layout.Fields.Cast<DbLayoutField>())
            {
                var end = destination.Name + subNode + "." + element.Name;

                var start = $"{previous.Name}.{EntityName}_{element.Name}";

                // Destination fields that have no Entity_Field column on the previous action are
                // left unmapped.
                if (!((DataflowItemDataWithLayout) previous.ItemData).Layout.Fields.Contains(EntityName + "_" + element.Name))
                {
                    continue;
                }

                // For trigger-table sync, key columns are fed through a Coalesce of the
                // change-capture key and the source key instead of a direct map.
                if (Entity.KeyFields.Contains(element.Name) && Entity.SyncType == DataModelEntitySyncSourceType.TriggerTable)
                {
                    
                    AddKeyMapsWithCoalesce(previous, element, end, start);
                }
                else
                {
                    var header = new FlowDocumentItemMap
                    {
                        Start = start,
                        End = end
                    };

                    Document.Maps.Add(header);
                }
            }
            
            Document.Actions.Add(destination);

            return destination;
        }

        private string GetSubNode(WritePortType portType, WritePorts ports)
        {
            // A single port has no named sub node, so the caller maps straight to the
            // destination's fields.
            if (portType == WritePortType.Single) return null;

            var subNode = ports switch
            {
                WritePorts.Insert => "Input_Insert",
                WritePorts.Upsert => "Input_Upsert",
                WritePorts.Update => "Input_Update",
                _ => null
            };
            return subNode;
        }

        private void AddKeyMapsWithCoalesce(FlowDocumentItemAction previous, DbLayoutField element, string end,
            string start)
        {
            var actionName = "Coalesce";
            // One Coalesce action is created per key element, named for example Coalesce_Id.
            var action = new FlowDocumentItemAction("Function", actionName + "_" + element.Name);

            var item = (DataflowItemDataFunctionMap) action.ItemData;

            item.Function = JaldaLinContext.Functions.Functions.GetDisplay(actionName,
                new[] { typeof(object), typeof(object) });
            item.FunctionName = actionName;

            action.NodeBounds = new NodeBoundsInfo(previous.NodeBounds)
            {
                NormalBounds =
                {
                    IsExpanded = true
                }
            };

            Document.Actions.Add(action);

            // The entity map source's part after the dot, for example Id from Orders.Id, must be a
            // key recorded by AddJoin; otherwise the dictionary lookup below throws.
            var key = Entity.Maps[Entity.Name + "." + element.Name]?.Source.GetRightOf('.');

            // value1 takes the change-capture key from the join, value2 takes the source's own
            // column, and the function output feeds the destination field.
            var actStart = new FlowDocumentItemMap
            {
                Start = previous.Name + "." + CdcKeyKeysMappedTo[key].GetLastNode('.'),
                End = action.Name + ".Input.value1"
            };

            var actKey = new FlowDocumentItemMap
            {
                Start = start,
                End = action.Name + ".Input.value2"
            };

            var actEnd = new FlowDocumentItemMap
            {
                Start = action.Name + ".Output.Value",
                End = end
            };

            Document.Maps.AddRange(new[] { actStart, actKey, actEnd });
        }
    }
}
