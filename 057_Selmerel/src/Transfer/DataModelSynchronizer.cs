/*
 * Synchronizes a data model with database tables. Each table either updates the entity already
 * mapped to its schema-qualified name or becomes a new entity, and foreign keys that touch a new
 * entity become relationships. Tables come from a context, an explicit TableInfo list or a
 * preloaded TableList, and StartTask loads schemas when no loaded tables were given.
 * EntitiesByTableInfo, Tables and NewActions are shared between steps, so table synchronization
 * must finish before relationships are built. Finally, repeated links between the same pair of
 * entities get distinct parent aliases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    public class DataModelSynchronizer : DataModelSynchronizerBase
    {
        /// <summary>
        /// Model entities keyed by SchemaTableName. New entities are added during Synchronize so
        /// later foreign keys can resolve to them.
        /// </summary>
        private Dictionary<string, FlowDocumentItemAction> EntitiesByTableInfo;
        /// <summary>
        /// Loaded tables keyed by SchemaTableName. This stays null until set by the TableList
        /// constructor or loaded in StartTask.
        /// </summary>
        private Dictionary<string, Table> Tables;

        /// <summary>
        /// Position passed to CreateActionForTable for each new entity.
        /// </summary>
        public (double x, double y) Point = (0, 0);

        private readonly DataModelOperationsContext _dmoContext;
        /// <summary>
        /// Entities created in this run. A relationship is built only if its parent or child is in
        /// this set.
        /// </summary>
        private readonly HashSet<string> NewActions = new HashSet<string>();
        private TableInfo[] TableInfos = [];
        private int ErrorCount = 0;
        protected readonly string[] Entities = [];

        public DataModelSynchronizer(DataModelOperationsContext context, FlowDocumentTransaction txn) : base(context.DataModel, txn)
        {
            this._dmoContext = context;
            this.DbInfo = context.DbInfo;
            var dataModel = context.DataModel;

            // Reverse engineering takes the context's table list, or every table in the database when that
            // list is empty. Other modes use only context entities that already exist in the
            // model.
            if (context.Action is DataModelAction.ReverseEngineer)
            {
                SetTableInfos(context);
            }
            else
            {
                this.TableInfos = context.GetEntities()
                .Where(item => dataModel.Actions.Contains(item))
                .Select(item => dataModel.GetTableInfo(item)).ToArray();
            }
        }

        public DataModelSynchronizer(DataModelDocumentBase document, FlowDocumentTransaction txn, IEnumerable<TableInfo> tableInfos) : base(document, txn)
        {
            // Tables stays null here, so StartTask loads schemas for these entries and builds
            // EntitiesByTableInfo.
            this.TableInfos = tableInfos.ToArray();
        }

        public DataModelSynchronizer(DataModelDocumentBase document, FlowDocumentTransaction txn, TableList tables) : base(document, txn)
        {
            // ToDictionary throws if two entities map to the same schema-qualified table name.
            EntitiesByTableInfo = document.Actions.Where(item => GetTableInfo(item.Name) != null).ToDictionary(item => GetTableInfo(item.Name).SchemaTableName, item => item);
            // An empty list leaves Tables null, so StartTask loads from TableInfos, which this
            // constructor leaves empty.
            if (tables.Count > 0)
            {
                Tables = tables.ToDictionary(item => item.SchemaTableName, item => item);
            }
        }

        private void SetTableInfos(DataModelOperationsContext context)
        {
            this.TableInfos = context.Tables;

            if (this.TableInfos.Length == 0)
            {
                this.TableInfos = DbInfo.GetProvider().GetTableObjects(DbInfo, TableObjectTypes.Table).ToArray();
            }
        }

        public override string Description => "Reverse Engineer";

        public override void StartTask()
        {
            if (Tables == null)
                Tables = RetrieveTableInfos();

            // Cancellation is checked before each table, so once it is requested the remaining
            // tables are skipped.
            Tables.Values
                .Where(_ => !CancelRequested)
                .ForEach(Synchronize);

            // Relationships are still synchronized after a cancellation, over whatever Tables
            // holds.
            SynchronizeRelationships();

            RaiseCompletedEvent();
        }

        public Exception LastException { get; set; }

        public Dictionary<string, Table> RetrieveTableInfos()
        {
            // This is rebuilt here because the TableInfo-list constructor doesn't set it.
            EntitiesByTableInfo = Actions.Where(item => GetTableInfo(item.Name) != null).ToDictionary(item => GetTableInfo(item.Name).SchemaTableName, item => item);
            
            RaiseProgressEvent(Localizable.Strings.LoadingTableListFromDatabase1);
            
            try
            {
                return BuildTablesFromDbSource();
            }
            catch (Exception ex)
            {
                // The error is traced and kept in LastException, then rethrown to the caller.
                LastException = ex;
                var exceptionMsg = "Error occurred while reverse engineering tables: " + ex.Message;
                RaiseProgressEvent(exceptionMsg, severity: TraceSeverity.Error);
                throw;
            }
        }
        
        private Dictionary<string, Table> BuildTablesFromDbSource()
        {
            // Tables that fail to load or have no columns yield null and are dropped by OfType.
            // Keys compare case-insensitively, and a duplicate name throws.
            var tables = TableInfos.Where(_ => !CancelRequested).Select(LoadTableSchema).OfType<Table>().ToDictionary(item => item.SchemaTableName, item => item, StringComparer.OrdinalIgnoreCase);

            tables.Where(_ => CancelRequested).Select(item => item.Value).Where(item => item.TableType.Equals(TableObjectTypes.View)).ForEach(item => item.TableType = TableObjectTypes.Table);

            return tables;
        }

        private Table LoadTableSchema(TableInfo tableInfo)
        {
            var table = tableInfo.LoadTableSchema(DbInfo, RaiseProgressEvent);

            // A null table or one with columns is returned as is; a column-less table is reported
            // and replaced by null.
            if (table is null || table.Columns.Count != 0)
                return table;

            RaiseProgressEvent($"Table '{table.FullName}' skipped because it does not have any columns. ", severity: TraceSeverity.Error);
            return null;
        }

        private void SynchronizeRelationships()
        {
            RelationshipsByDetails = Relationships.GetGhostFilteredRelationships().ToDictionary(item => item.ToString(), item => item);
            // Foreign keys are gathered from both sides, so one constraint can appear twice.
            // DistinctBy keeps one copy. Only relationships whose parent or child entity was
            // created in this run are kept.
            var relationships = Tables.Values.SelectMany(item => item.ForeignKeys.Concat(item.ReferencingForeignKeys))
                .Select(CreateRelationship)
                .Where(item => item != null && (NewActions.Contains(item.ParentActionName) || NewActions.Contains(item.ChildActionName)))
                .DistinctBy(item => item.ToString())
                .ToArray();
            
            // Aliases are assigned before the relationships are synchronized. Clashing aliases are
            // renamed afterwards on the same relationship objects.
            EnhanceMultipleRelationshipAliases(relationships);

            SynchronizeRelationships(relationships);

            FixDuplicateParentAliases(relationships);
        }

        private void EnhanceMultipleRelationshipAliases(FlowDocumentItemRelationship[] relationships)
        {
            // Only parent-child pairs linked by more than one foreign key need aliases.
            IEnumerable<IGrouping<(string, string), FlowDocumentItemRelationship>> candidateGroups = relationships
                .GroupBy(r => (r.ParentActionName, r.ChildActionName))
                .Where(g => g.Count() > 1);
                
            foreach (IGrouping<(string parent, string child), FlowDocumentItemRelationship> group in candidateGroups)
            {
                string parentEntityName = group.Key.parent;

                // The main link is the first single-column one whose child column contains the
                // parent name, and it keeps no alias. Example: Orders links to Customer through
                // CustomerId and ShipToId; CustomerId is main, and ShipToId gets ShipToId_Alias.
                FlowDocumentItemRelationship mainRelationship = group.FirstOrDefault(r =>
                    r.Elements.Count == 1 &&
                    r.Elements[0].ChildElement != null &&
                    r.Elements[0].ChildElement.Contains(parentEntityName, StringComparison.OrdinalIgnoreCase));

                foreach (FlowDocumentItemRelationship rel in group)
                {
                    // Multi-column links and links with an unresolved child column are left as
                    // they are. If no main link matched, every other single-column link in the
                    // group gets an alias.
                    if (rel == mainRelationship || rel.Elements.Count != 1 || rel.Elements[0].ChildElement == null)
                        continue;
                        
                    string alias = $"{rel.Elements[0].ChildElement}_Alias";
                    rel.ParentAlias = alias;
                }
            }
        }

        private void FixDuplicateParentAliases(FlowDocumentItemRelationship[] relationships)
        {
            IEnumerable<IGrouping<string, FlowDocumentItemRelationship>> duplicateAliasGroups = relationships
                .Where(r => !string.IsNullOrEmpty(r.ParentAlias))
                .GroupBy(r => r.ParentAlias)
                .Where(g => g.Count() > 1);

            foreach (IGrouping<string, FlowDocumentItemRelationship> group in duplicateAliasGroups)
            {
                string aliasKey = group.Key; 
                // The _Alias suffix is removed case-insensitively, and the child name minus
                // trailing digits is put in front. Example: ShipToId_Alias on children Orders2 and
                // Invoices becomes Orders_ShipToId and Invoices_ShipToId.
                string alias = Regex.Replace(aliasKey, "_Alias$", "", RegexOptions.IgnoreCase);

                foreach (FlowDocumentItemRelationship rel in group)
                {
                    string childActionName = rel.ChildActionName;
                    string strippedProposedName = Regex.Replace(childActionName, @"\d+$", "");
                    rel.ParentAlias = $"{strippedProposedName}_{alias}";
                }
            }
        }

        private TableInfo GetTableInfo(string actionName)
        {
            var actionItemData = this.Actions[actionName].ItemData as DataModelItemDataEntityTable;
            var tableInfo = actionItemData?.TableInfo;
            if (tableInfo == null)
            {
                return null;
            }

            // Database is set from DbInfo, as in CreateRelationship, so both build SchemaTableName
            // keys the same way.
            tableInfo.Database = DbInfo.Database;
            return tableInfo;
        }

        public FlowDocumentItemAction FindForTable(TableInfo tableInfo) =>
            EntitiesByTableInfo.TryGetValue(tableInfo.SchemaTableName, out var action) ? action : null;

        private void Synchronize(Table table)
        {
            if (EntitiesByTableInfo.TryGetValue(table.SchemaTableName, out var dataModelAction))
            {
                Update(dataModelAction);
            }
            else
            {
                FlowDocumentItemAction actionItem = Document.CreateActionForTable(Document.DbInfo, table, Point, true);
                // The name is made unique against the current actions before the entity is added.
                actionItem.Name = actionItem.Name.GetUniqueName(proposed => !Actions.Contains(proposed));
                AddAction(actionItem);
                NewActions.Add(actionItem.Name);

                // Registering the new entity lets foreign keys from later tables resolve to it.
                EntitiesByTableInfo[table.SchemaTableName] = actionItem;
            }
        }

        private FlowDocumentItemRelationship CreateRelationship(ForeignKey fk)
        {
            var referencedTable = new TableInfo(fk.ReferencedTable)
            {
                Database = DbInfo.Database
            };
            // Both ends must already map to model entities; otherwise the foreign key yields no
            // relationship.
            if (!EntitiesByTableInfo.TryGetValue(referencedTable.SchemaTableName, out var primaryDataModelAction))
            {
                return null;
            }

            var table = new TableInfo(fk.Table)
            {
                Database = DbInfo.Database
            };
            if (!EntitiesByTableInfo.TryGetValue(table.SchemaTableName, out var dataModelAction))
            {
                return null;
            }

            var relChildItemData = GetWorkingItemData(dataModelAction.Name);
            var parentItemData = GetWorkingItemData(primaryDataModelAction.Name);

            var relationship = new FlowDocumentItemRelationship
            {
                ParentActionName = primaryDataModelAction.Name,
                ChildActionName = relChildItemData.Name
            };

            // Each column pair is matched to field names by case-insensitive column name. A column
            // with no matching field leaves that side of the element null.
            fk.Columns.ForEach(fkc =>
            {
                var element = new FlowDocumentRelationshipElement
                {
                    ParentElement = parentItemData.DbFields.FirstOrDefault(item => StringComparer.CurrentCultureIgnoreCase.Compare(item.ColumnName, fkc.PrimaryColumn) == 0)?.Name,
                    ChildElement = relChildItemData.DbLayout.DbFields.FirstOrDefault(item => StringComparer.CurrentCultureIgnoreCase.Compare(item.ColumnName, fkc.ForeignColumn) == 0)?.Name
                };

                relationship.Elements.Add(element);
            });


            relationship.ConstraintName = fk.ConstraintName;

            // The relationship is OneToOne when every child field is a child primary key, and
            // ManyToOne otherwise. A key with no elements becomes ManyToOne and not mandatory.
            relationship.RelationshipType = relationship.Elements.Count > 0 &&
                                            relationship.Elements.All(item => item.ChildElement != null && relChildItemData.DbLayout.Fields[item.ChildElement, true].IsPrimaryKey)
                ? RelationshipType.OneToOne
                : RelationshipType.ManyToOne;

            relationship.IsMandatory = relationship.Elements.Count > 0 && relationship.Elements
                .All(item => item.ChildElement != null && !relChildItemData.DbLayout.Fields[item.ChildElement, true].AllowsNull);

            // A self-relationship gets a child alias made unique against action names; other
            // relationships use the child name.
            relationship.ChildAlias = relationship.IsSelfRelationship ? relChildItemData.Name.GetUniqueName(proposed => !Actions.Contains(proposed)) : relChildItemData.Name;

            // The relationship is dropped if any parent column failed to match a field.
            if (relationship.Elements.Any(item => string.IsNullOrWhiteSpace(item.ParentElement)))
                return null;

            return relationship;
        }
    }
}
