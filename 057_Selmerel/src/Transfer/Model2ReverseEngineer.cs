/*
 * Rebuilds a data model document's actions and relationships from database table schemas,
 * recording removals, additions and updates in one transaction that is passed to the model's
 * observers when a run finishes. Table infos come from the caller, from the model's own actions,
 * or from the provider's full table list, and each is turned into a Table schema. SynchronizeModel
 * then replaces the actions that match those tables, recreates them at a given position, renames
 * clashing names, and builds relationships from foreign keys in both directions. CancelRequested
 * is checked inside the loops, so a run can stop part way with the work done so far still in the
 * transaction.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This class is used to create a data model from a database
    /// </summary>
    [Obsolete]
    public class Model2ReverseEngineer : DataModelOperation
    {
        /// <summary>
        /// The document being rebuilt; it receives the same DbInfo in the constructor.
        /// </summary>
        private readonly DataModelDocumentBase Model;
        /// <summary>
        /// Optional list used only by StartTask; when it is null or empty, StartTask leaves the
        /// model untouched and notifies no one.
        /// </summary>
        private readonly TableInfoList TableInfos;
        /// <summary>
        /// Collects every change made to the model during a run, and is handed to NotifyObservers
        /// once the run ends.
        /// </summary>
        private readonly FlowDocumentTransaction Txn;
        #region Construction

        /// <summary>
        /// A null model throws here when DbInfo is copied onto it; tableInfos may be null.
        /// </summary>
        public Model2ReverseEngineer(DatabaseInfo dbInfo, DataModelDocumentBase model, TableInfoList tableInfos = null)
        {
            DbInfo = dbInfo;
            Model = model;
            Model.DbInfo = DbInfo;
            TableInfos = tableInfos;


            Txn = new FlowDocumentTransaction()
            {
                Description = Strings.ReverseEngineer
            };
        }

        private DatabaseInfo DbInfo { get; }

        #endregion

        /// <summary>
        /// Reverse engineers the tables given to the constructor, placing new actions at the
        /// origin.
        /// </summary>
        public override void StartTask()
        {
            ReverseEngineer(TableInfos, 0, 0);
        }

        /// <summary>
        /// Lists every table the provider reports. A DbProviderException is rethrown as a
        /// ReverseEngineerException with a localized message and the provider exception as inner
        /// exception; other exceptions pass through unchanged.
        /// </summary>
        public TableInfoList GetTableNames()
        {
            try
            {
                RaiseProgressEvent(Strings.LoadingTableListFromDatabase1);

                return DbInfo.GetProvider()
                             .GetTables(DbInfo);
            }
            catch (DbProviderException ex)
            {
                throw new ReverseEngineerException(
                                                string.Format(Messages.ErrorObtainingTableList_P0.Text, ex.Message),
                                                ex
                                               );
            }
        }
        /// <summary>
        /// A null list falls back to every table the provider reports. Schemas are loaded one by
        /// one in list order, so the result keeps the order of the infos.
        /// </summary>
        private List<Table> LoadTables(TableInfoList tableList)
        {
            var tables = new List<Table>();

            var provider = DbInfo.GetProvider();
            var tableInfos = tableList ?? LoadTables(provider);


            LoadSchemaForTables(tables, tableInfos);
            return tables;
        }
        private void LoadSchemaForTables(List<Table> tables, TableInfoList tableInfos)
        {
            tableInfos.ForEach(tableInfo =>
            {
                tables.Add(tableInfo.LoadTableSchema(DbInfo));
            });
        }

        /// <summary>
        /// Wraps provider failures the same way GetTableNames does, but raises no progress event
        /// and uses its own message.
        /// </summary>
        private TableInfoList LoadTables(IDbProvider provider)
        {
            try
            {
                return provider.GetTables(DbInfo);
            }
            catch (DbProviderException ex)
            {
                throw new ReverseEngineerException(
                                                string.Format(Messages.ErrorObtainingTableListFromDatabase_P0.Text, ex.Message),
                                                ex
                                               );
            }
        }

        /// <summary>
        /// Order matters: relationships are cleared first because the actions they join are about
        /// to be replaced, and foreign keys are turned into relationships only after the new
        /// actions exist, since CreateRelationShipForFK looks up fields by action name.
        /// </summary>
        private void SynchronizeModel(List<Table> tables, double x, double y)
        {

            // Every current relationship is recorded as removed before the collection is emptied,
            // so the transaction holds the full old set.
            Txn.Items.AddRange(Model.Relationships, TransactionActionType.Remove);
            Model.Relationships.Clear();

            RaiseProgressEvent(Strings.BuildingDataModelEntities1);
            SynchronizeObjects(tables, x, y);

            RaiseProgressEvent(Strings.BuildingRelationships1);
            CreateRelationshipsFromForeignKeys(tables);
            // TakeWhile ends this pass as soon as cancellation is requested.
            foreach (var relationship in Model.Relationships.TakeWhile(a => !CancelRequested))
            {
                Table parentTable =
                    tables.FirstOrDefault(o => o.Name == relationship.ParentActionName);

                if (Model.DoParentAndChildObjectsExist(relationship)
                    || RelationshipExists(relationship)
                    || parentTable is null)
                {
                    Model.Relationships.Add(relationship);
                    Txn.Items.Add(relationship, TransactionActionType.Add);
                }
                else
                    Console.WriteLine(
                        Messages.SkippingRelationshipP0BetweenP1AndP2.Text,
                        relationship.ParentAlias, relationship.ParentActionName,
                        relationship.ChildActionName);
            }
        }

        /// <summary>
        /// Only tables and views are used. Each one adds relationships for its own foreign keys,
        /// then for keys in other tables that point to it; self-references are left out of the
        /// second loop because the first loop already covers them.
        /// </summary>
        private void CreateRelationshipsFromForeignKeys(List<Table> tables)
        {
            foreach (var table in tables.Where(t => t.TableType == TableObjectTypes.Table ||
                                                    t.TableType == TableObjectTypes.View))
            {
                foreach (ForeignKey fk in table.ForeignKeys)
                {
                    AddRelationship(table, fk);
                }

                //if this table is a primary table for another table only then we add a relation incase the referencing table
                //does not exist in our tables
                foreach (var rfk in table.ReferencingForeignKeys
                                   .Where(o => o.ReferencedTable.FullName != o.Table.FullName))
                {
                    // An incoming key is skipped when a loaded table with the referencing table's
                    // name has any foreign keys, because that table's own pass adds it. For
                    // example, loading only Customers while Orders references it adds the
                    // relationship from the Customers side.
                    if (tables.Any(o => o.Name == rfk.Table.Name) &&
                        tables.First(o => o.Name == rfk.Table.Name).ForeignKeys.Any())
                        continue;

                    AddRelationshipForReferencedTable(rfk.Table, rfk);
                }
            }
        }

        /// <summary>
        /// Gives up without changes when no relationship could be built, when the parent or child
        /// action is missing, or when an equal relationship already exists. Otherwise it flags the
        /// key columns on the schema and on the model's fields before recording and adding the
        /// relationship.
        /// </summary>
        private void AddRelationship(Table table, ForeignKey fk)
        {
            FlowDocumentItemRelationship relationship = CreateRelationShipForFK(fk);

            if (relationship == null)
            {
                return;
            }

            if (!Model.DoParentAndChildObjectsExist(relationship))
            {
                return;
            }

            if (RelationshipExists(relationship))
            {
                return;
            }

            foreach (var col in fk.Columns)
            {
                //if a column is the same as existing pk, mark it as FK
                var fkColumn = table.Columns.FirstOrDefault(o => o.Name == col.ForeignColumn);

                if (fkColumn != null)
                    fkColumn.IsForeignKey = true;

                //mark element in source as FK since it becomes the target element of relationship
                var sourceFks = Model.GetFields(table.Name.MakeValidName(), new Func<DbLayoutField, bool>(o => o.ColumnName == col.ForeignColumn));

                sourceFks?.ForEach(s => s.IsForeignKey = true);
            }

            Txn.Items.Add(relationship, TransactionActionType.Add);
            Model.Relationships.Add(relationship);
        }

        /// <summary>
        /// Adds a relationship seen from the referenced table's side, where the referencing table
        /// may not be among the loaded tables. The child action must already be in the model, and
        /// that action is recorded as an update.
        /// </summary>
        private void AddRelationshipForReferencedTable(TableInfo table, ForeignKey fk)
        {
            FlowDocumentItemRelationship relationship = CreateRelationShipForFK(fk);

            if (relationship == null)
            {
                return;
            }

            if (!Model.Actions.Contains(relationship.ChildActionName))
            {
                return;
            }

            // The copy is taken before any field is flagged and is passed as the old value with
            // the Update entry.
            FlowDocumentItemAction oldItem =
                Model.Actions[relationship.ChildActionName].CloneWithXmlSerialization();

            if (Model.DoParentAndChildObjectsExist(relationship))
            {
                return;
            }

            if (RelationshipExists(relationship))
            {
                return;
            }

            foreach (var col in fk.Columns)
            {
                var sourceFks = Model.GetFields(
                    table.Name.MakeValidName(),
                    new Func<DbLayoutField, bool>(o => o.ColumnName == col.ForeignColumn)
                );

                sourceFks?.ForEach(s => s.IsForeignKey = true);
            }

            Txn.Items.Add(relationship, TransactionActionType.Add);
            Txn.Items.Add(Model.Actions[relationship.ChildActionName], TransactionActionType.Update, oldItem);
            Model.Relationships.Add(relationship);
        }

        /// <summary>
        /// Two relationships count as equal only when parent action, child action and constraint
        /// name all match, so two constraints between the same pair of actions stay separate.
        /// </summary>
        private bool RelationshipExists(FlowDocumentItemRelationship newRelationship)
        {
            return Model.Relationships.Any(
                item => item.ParentActionName == newRelationship.ParentActionName
                        && item.ChildActionName == newRelationship.ChildActionName
                        && item.ConstraintName == newRelationship.ConstraintName);
        }

        /// <summary>
        /// Runs two passes. The first removes the action matched to each table, after copying the
        /// model's primary keys onto tables that have none and storing the action's name as the
        /// table's ObjectName. The second creates fresh actions for valid tables. On cancellation,
        /// the first pass breaks only when it reaches a matched action, and the second returns
        /// after creating an action but before adding it.
        /// </summary>
        private void SynchronizeObjects(List<Table> tables, double x, double y)
        {
            //remove existing objects
            foreach (var table in tables)
            {
                var action = Model.GetActionForTable(table);

                if (action != null)
                {
                    if (CancelRequested)
                        break;

                    CopyMetaPrimaryKeyToTable(table, action);
                    table.ObjectName = action.Name;

                    //transaction
                    Txn.Items.Add(action, TransactionActionType.Remove);
                    Model.Actions.Remove(action.Name);
                }
            }

            //create new objects based on meta information from tables
            foreach (var table in tables)
            {
                if (!table.IsValid)
                    continue;

                // Every action in this run gets the same (x, y) position.
                var action = Model.CreateActionForTable(DbInfo, table, (x, y));

                if (CancelRequested)
                {
                    return;
                }

                // A clash here means another action with the same name is still in the model, for
                // example one built from a same-named table in another schema.
                if (Model.Actions.Contains(action.Name))
                {
                    ResolveDuplicateName(tables, table, action);
                }

                // Foreign key flags are cleared on all layout fields; relationship building sets
                // them again for keys it finds.
                if (action.ItemData is IHasDbLayout layout)
                    layout.Layout.Fields.Cast<DbLayoutField>()
                         .Where(o => o.IsForeignKey)
                         .ForEach(o => o.IsForeignKey = false);

                Txn.Items.Add(action, TransactionActionType.Add);
                Model.Actions.Add(action);
            }
        }

        /// <summary>
        /// Renames the action, then rewrites names in the foreign key graph so that later
        /// relationship building finds it. This covers self-referencing keys, keys in other loaded
        /// tables that point here, and incoming keys. The table's own name is changed last because
        /// the matching in the second loop compares against its old name.
        /// </summary>
        private void ResolveDuplicateName(List<Table> tables, Table table, FlowDocumentItemAction action)
        {
            action.Name = ResolveDuplicateName(action);

            foreach (var fk in table.ForeignKeys.Where(fk =>
                fk.ReferencedTable.Name == fk.Table.Name &&
                fk.ReferencedTable.Schema == fk.Table.Schema))
            {
                if (fk.ReferencedTable.Name == fk.Table.Name)
                {
                    fk.Table.ActionName = action.Name;
                }

                fk.ReferencedTable.Name = action.Name;
                fk.Table.Name = action.Name;
            }

            foreach (ForeignKey rfk in table.ReferencingForeignKeys)
            {
                var foreignKeyTables =
                            tables.Where(t => t.Name == rfk.Table.Name && t.Schema == rfk.Table.Schema);

                foreach (var fkt in foreignKeyTables)
                {
                    foreach (var refTable in fkt.ForeignKeys.Where(fk =>
                        fk.ReferencedTable.Name == table.Name &&
                        fk.ReferencedTable.Schema == table.Schema))
                    {
                        refTable.ReferencedTable.Name = action.Name;
                    }
                }

                rfk.ReferencedTable.Name = action.Name;
            }

            table.Name = action.Name;
        }

        /// <summary>
        /// Returns null when the action's layout has no TableInfo. An ItemData that is not
        /// IHasDbLayout makes the cast throw.
        /// </summary>
        private string ResolveDuplicateName(FlowDocumentItemAction action)
        {
            TableInfo tableInfo = ((IHasDbLayout)action.ItemData)?.TableInfo;

            if (tableInfo == null)
            {
                return null;
            }

            // For schema "dbo" and table "Order", the proposal is "dbo_Order", if MakeValidName
            // leaves both unchanged. GetUniqueName then keeps it only while no action has that
            // name.
            var proposedName = $"{tableInfo.Schema.MakeValidName()}_{tableInfo.Name.MakeValidName()}";

            return proposedName.GetUniqueName(proposed => !Model.Actions.Contains(proposed));
        }

        /// <summary>
        /// Does something only when the database table has no primary key and the model's action
        /// has primary key fields. Model key fields are copied onto columns of the same name, and
        /// key fields with no such column are ignored.
        /// </summary>
        private void CopyMetaPrimaryKeyToTable(Table table, FlowDocumentItemAction action)
        {
            if (table.ContainsPrimaryKey)
            {
                return;
            }

            var primaryKeyCount = Model.GetPrimaryKeyCount(action.Name);
            if (primaryKeyCount <= 0)
            {
                return;
            }

            var metaPkFields = Model.GetFields(action.Name, o => o.IsPrimaryKey)
                .Where(element => table.Columns.IndexOf(element.ColumnName) >= 0)
                .ToList();

            foreach (var item in metaPkFields)
            {
                table.Columns[item.ColumnName].IsPrimaryKey = true;
            }
        }

        /// <summary>
        /// The referenced table becomes the parent and the referencing table the child, always
        /// one-to-many. Returns null when either action has no fields. Only column pairs whose
        /// parent and child names both exist as fields are added, so a relationship may end up with
        /// no elements.
        /// </summary>
        internal FlowDocumentItemRelationship CreateRelationShipForFK(ForeignKey fk)
        {
            var relship = new FlowDocumentItemRelationship()
            {
                ParentActionName = fk.ReferencedTable.ActionName.MakeValidName(),
                ChildActionName = fk.Table?.ActionName.MakeValidName(),
                Cardinality = RelationshipCardinality.OneToMany,
                ParentAlias = fk.ParentAlias,
                ConstraintName = fk.ConstraintName
            };

            // A child alias given on the key wins; otherwise one is derived from the two action
            // names.
            relship.ChildAlias = !string.IsNullOrEmpty(fk.ChildAlias) ? fk.ChildAlias : DataModelHelper.GetChildAlias(relship.ParentActionName, relship.ChildActionName);

            var parentFields = Model.GetFieldsForAction(fk.ReferencedTable.ActionName.MakeValidName(), fk.ReferencedTable.Schema.MakeValidName()).ToArray();
            var childFields = Model.GetFieldsForAction(fk.Table?.ActionName.MakeValidName(), fk.Table?.Schema.MakeValidName()).ToArray();

            if (parentFields.Length == 0 || childFields.Length == 0)
                return null;

            foreach (var item in fk.Columns)
            {
                var field = new FlowDocumentRelationshipElement()
                {
                    ParentElement = item.PrimaryColumn.MakeValidName(),
                    ChildElement = item.ForeignColumn.MakeValidName()
                };

                if (parentFields.Any(o => o.Name == field.ParentElement)
                    && childFields.Any(o => o.Name == field.ChildElement))
                {
                    relship.Elements.Add(field);
                }
            }

            relship.ParentAlias = DataModelHelper.GetParentAlias(Model.ExtractDataModel(), relship.ParentActionName, GetRelationshipFields(relship.Elements));

            relship.RelationshipType = GetRelationshipType(Model, relship);

            // Mandatory when no child field allows null; for example, a non-nullable CustomerId
            // makes an order's customer required. With no elements, All returns true, so the
            // relationship counts as mandatory.
            relship.IsMandatory = relship.Elements.All(item => !Model.GetField(relship.ChildActionName, 
                                                            item.ChildElement, 
                                                            item.ChildElementId.ToGuid())
                                                            .AllowsNull);

            return relship;
        }

        private List<IDbRelationshipField> GetRelationshipFields(FlowdocumentRelationshipElementList elements)
        {
            var fields = new List<IDbRelationshipField>();

            elements.ForEach(o =>
            {
                fields.Add(new CPRelationshipField()
                {
                    ParentElementName = o.ParentElement,
                    ChildElementName = o.ChildElement
                });
            });

            return fields;
        }

        /// <summary>
        /// Self-references are always Normal. Otherwise the result is SubClass when every child
        /// element is a primary key field of the child, as with Manager.EmployeeId as both key and
        /// reference to Employee. With no elements, All returns true, which also gives SubClass.
        /// </summary>
        private static RelationshipType GetRelationshipType(DataModelDocumentBase Model, FlowDocumentItemRelationship relship)
        {
            if (relship.ParentActionName == relship.ChildActionName)
                return RelationshipType.Normal;

            //in case each child field is a parent field, it could be a subclass
            var isChildTable = relship.Elements.All(item => Model.GetField(relship.ChildActionName,
                                                          item.ChildElement, item.ChildElementId.ToGuid())
                                                          .IsPrimaryKey);

            return (isChildTable) ? RelationshipType.SubClass : RelationshipType.Normal;
        }

        /// <summary>
        /// Refreshes the model from its own actions at the origin. Unlike the list overloads, it
        /// raises no final progress messages.
        /// </summary>
        public void ReverseEngineer()
        {
            var tableInfoList = FillTableInfoList();
            // With no actions the list is empty, not null, so LoadTables does not fall back to the
            // provider's table list.
            var tableList = LoadTables(tableInfoList);
            SynchronizeModel(tableList, 0, 0);
            Model.NotifyObservers(Txn);
        }

        private TableInfoList FillTableInfoList()
        {
            var tableInfoList = new TableInfoList();

            foreach (FlowDocumentItemAction action in Model.Actions)
            {
                if (CancelRequested)
                    break;

                // A copy of each layout's TableInfo is used; an ItemData that is not IHasDbLayout
                // makes this cast throw.
                var layout = (IHasDbLayout)action.ItemData;
                var tableInfo = new TableInfo(layout.TableInfo);
                tableInfoList.Add(tableInfo);
            }
            return tableInfoList;
        }

        public void ReverseEngineer(IEnumerable<TableInfo> tableInfos, double x, double y)
        {
            var tableInfoList = new TableInfoList();
            tableInfoList.AddRange(tableInfos);

            ReverseEngineer(tableInfoList, x, y);
        }

        /// <summary>
        /// Null or empty input returns at once, so observers get no transaction and no completion
        /// message is raised.
        /// </summary>
        private void ReverseEngineer(TableInfoList tableNames, double x, double y)
        {
            if (tableNames is null || tableNames.Count == 0)
            {
                return;
            }

            var tables = LoadTables(tableNames);
            ReverseEngineer(tables, x, y);
        }

        /// <summary>
        /// Observers receive the transaction before the completion message is raised.
        /// </summary>
        public void ReverseEngineer(List<Table> tables, double x = 0, double y = 0)
        {
            SynchronizeModel(tables, x, y);
            RaiseProgressEvent(Strings.UpdatingLayout);
            Model.NotifyObservers(Txn);
            RaiseProgressEvent(Strings.DatabaseReverseEngineeringCompletedSuccessfully, true);
        }
    }
}
