/*
 * Reshapes a data model held in a flow document: it folds one entity into another, resyncs an
 * entity with a database table, reconnects a dimension to facts, and gives an entity a generated
 * key. The two merges copy the absorbed entity's fields into the target's layout under names that
 * do not clash. They then rebuild the absorbed entity's incoming and outgoing relationships on the
 * target, using a rename map so incoming join elements point at the copied fields. Edits are made
 * on the working action and committed with UpdateAction, which also gets a clone taken before the
 * edits. Removed items are queued in ToBeRemoved by UniqueId rather than deleted at once. Fields
 * must be copied before incoming relationships are rebuilt, since that copying fills the rename
 * map.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Persistence;

namespace Selmerel.Transfer;

public class DataModelEntityMerger : DataModelModifier
{
    public DataModelEntityMerger(DataModelDocumentBase document, FlowDocumentTransaction txn) : base(document, txn) { }

    public override string Description => "Entity Merger";

    /// <summary>
    /// Folds toMerge into targetActionName, which must be the child of a relationship whose parent
    /// is toMerge; if there is none, First throws InvalidOperationException. Every field of toMerge
    /// is copied. A clashing name gets that relationship's parent alias and an underscore as a
    /// prefix, and the optional map records each copied field's final name against toMerge and the
    /// field's old name.
    /// </summary>
    public void Merge(string toMerge, string targetActionName, OltpToDimensionMap oltpToDimensionMap = null)
    {
        // The merge relationship itself is excluded here, and self-relationships are excluded from
        // the incoming set below, so neither is rebuilt on the target.
        var outgoingRelationships = Relationships.Where(item => item.ParentActionName == toMerge && item.ChildActionName != targetActionName).ToArray();
        var incomingRelships = Relationships.Where(rel => rel.ChildActionName == toMerge && rel.ParentActionName != toMerge).ToArray();
        var mergeRelationship = Relationships.First(rel => rel.ParentActionName == toMerge && rel.ChildActionName == targetActionName);
        // Example: a parent alias "Cust" gives the prefix "Cust_".
        var prefixToUse = mergeRelationship != null ? mergeRelationship.ParentAlias + "_" : toMerge + "_";

        var toMergeAction = GetWorkingAction(toMerge);
        // Only queued here; the layout of toMerge is still read below through GetWorkingItemData.
        ToBeRemoved[toMergeAction.UniqueId] = toMergeAction;

        var targetAction  = GetWorkingAction(targetActionName);
        // Snapshot of the target before any field is added, handed to UpdateAction together with
        // the edited target at the end.
        var targetActionClone = XmlConverter.CloneWithXmlSerialization<FlowDocumentItemAction>(targetAction);

        var targetLayout     = GetItemData(targetAction).Layout;
        var toMergeLayout    = GetWorkingItemData(toMerge).Layout;
        var fieldNameMappings = new Dictionary<string, string>(); // mapping source field name --> target field name

        // Each source field is cloned, so renaming and flag changes below leave the source
        // layout's objects untouched.
        foreach (var @field in toMergeLayout.Fields.Cast<DbLayoutField>().Select(field => field.CloneWithXmlSerialization(true)))
        {
            // Only primary-key fields get a partner, namely the child element joined to them in
            // the merge relationship. Example: source key "Id" joined to target "CustomerId" gives
            // the partner "CustomerId".
            var partnerName = @field.IsPrimaryKey ? mergeRelationship.Elements.FirstOrDefault(item => item.ParentElement == @field.Name)?.ChildElement : null;

            // avoid adding duplicate key fields
            if (!string.IsNullOrWhiteSpace(partnerName) && targetLayout.Fields.TryGet(partnerName, out var @otherField))
            {
                // The partner already exists in the target, so the source key is not copied. The
                // target column that held the join stops being a foreign key and loses its
                // relationship and key-field references, because the merge relationship is queued
                // for removal at the end.
                var dbLayoutField = (DbLayoutField)@otherField;
                dbLayoutField.IsForeignKey = false;
                dbLayoutField.RelationshipId = dbLayoutField.PrimaryKeyFieldId = (IdRef)System.Guid.Empty;
                continue;
            }

            var oldFieldName = @field.Name;

            // avoid adding duplicate fields
            field.Name = partnerName ?? field.Name;

            // A key whose partner is missing from the target has just taken the partner's name,
            // and fixFields now resolves any clash of name or column.
            fixFields(field);

            // avoid adding copied foreign keys
            field.IsForeignKey = false;

            // clear relationship id
            field.RelationshipId.Id   = System.Guid.Empty;
            field.PrimaryKeyFieldId.Id = System.Guid.Empty;

            targetLayout.Fields.Add(field);

            // Recorded with the final name, after fixFields and the partner rename.
            oltpToDimensionMap?.AddElementMap(field.Name, toMerge, oldFieldName);

            // In case an entity has multiple join keys, the Alias name will be different for each
            // Therefore in updating relationships, we need to AddOrUpdate mapping when a second key exists
            // since the mapping will only exist for the last key otherwise
            var shouldUpdateMapping = oldFieldName != field.Name;

            if (!shouldUpdateMapping) continue;

            // Only renamed fields get an entry; lookups below fall back to the original name when
            // there is none.
            fieldNameMappings[oldFieldName] = field.Name;
        }

        // Each incoming relationship is rebuilt with the target as its child. ChildAlias is not
        // copied, and aliases are made unique before any rebuilt relationship is added.
        var newIncomingRelationships = incomingRelships.Select(savedRelationship =>
        {
            var rel = new FlowDocumentItemRelationship
            {
                ParentActionName = savedRelationship.ParentActionName,
                ChildActionName  = targetAction.Name,
                IsMandatory      = savedRelationship.IsMandatory,
                RelationshipType = savedRelationship.RelationshipType,
                ParentAlias      = savedRelationship.ParentAlias
            };

            savedRelationship.Elements.ForEach(element =>
            {
                // Example: if "Id" was copied as "Cust_Id", the rebuilt element's child becomes
                // "Cust_Id".
                var childElement = fieldNameMappings.TryGetValue(element.ChildElement, out var mappedName) ? mappedName : element.ChildElement;
                var element1 = new FlowDocumentRelationshipElement {ParentElement = element.ParentElement, ChildElement = childElement};
                rel.Elements.Add(element1);
            });

            return rel;
        }).ToArray();

        // Aliases are checked across the whole batch before the first AddRelationship call.
        EnsureUniqueAliases(newIncomingRelationships);
        newIncomingRelationships.ForEach(AddRelationship);

        outgoingRelationships.ForEach(savedRelationship =>
        {
            var rel = new FlowDocumentItemRelationship
            {
                ParentActionName = targetAction.Name,
                ChildActionName  = savedRelationship.ChildActionName
            };

            AddRelationship(rel);

            // by adding elements after adding the relationship, we ensure proper rewriting of expressions and collection bindings
            savedRelationship.Elements.ForEach(element =>
            {
                // Parent element names are copied as they stand, without consulting
                // fieldNameMappings.
                var element1 = new FlowDocumentRelationshipElement {ParentElement = element.ParentElement, ChildElement = element.ChildElement};
                rel.Elements.Add(element1);
            });
        });

        // Commits the target's field changes against the snapshot taken before the loop.
        UpdateAction(targetAction, targetActionClone);
        // The old relationships are queued only after their replacements have been added.
        ToBeRemoved[mergeRelationship.UniqueId] = mergeRelationship;
        incomingRelships.ForEach(item => ToBeRemoved[item.UniqueId] = item);
        outgoingRelationships.ForEach(item => ToBeRemoved[item.UniqueId] = item);

        return;

        // Example: the target already has "Name" and the prefix is "Cust_", so the clone is
        // renamed through GetUniqueName("Cust_Name"). Column names are tested separately against
        // the target's database columns. Both values then pass through GetUniqueName again,
        // whether or not they were prefixed.
        void fixFields(DbLayoutField clone)
        {
            if (targetLayout.Fields.Contains(clone.Name))
                clone.Name = targetLayout.GetUniqueName(prefixToUse + clone.Name);

            if (targetLayout.Fields.ContainsInDbColumn(clone.ColumnName))
                clone.ColumnName = targetLayout.GetUniqueName(prefixToUse + clone.ColumnName);

            clone.Name = targetLayout.GetUniqueName(clone.Name);
            clone.ColumnName = targetLayout.GetUniqueName(clone.ColumnName);
        }
    }

    /// <summary>
    /// Same flow as the other overload, except that newPrefix is used exactly as given, only fields
    /// named in selectedFields are copied, and a self-join merge turns the rebuilt incoming
    /// relationships into self-joins. Key handling runs before the selection test, so a target
    /// column paired with a source key is unflagged even when that key is not selected.
    /// </summary>
    public void Merge(string toMerge, string targetActionName, string newPrefix, IEnumerable<string> selectedFields, OltpToDimensionMap oltpToDimensionMap = null)
    {
        var outgoingRelationships = Relationships.Where(item => item.ParentActionName == toMerge && item.ChildActionName != targetActionName).ToArray();
        var incomingRelships = Relationships.Where(rel => rel.ChildActionName == toMerge && rel.ParentActionName != toMerge).ToArray();
        var mergeRelationship = Relationships.First(rel => rel.ParentActionName == toMerge && rel.ChildActionName == targetActionName);

        var action = GetWorkingAction(toMerge);
        ToBeRemoved[action.UniqueId] = action;

        var targetAction = GetWorkingAction(targetActionName);

        var targetActionClone = XmlConverter.CloneWithXmlSerialization<FlowDocumentItemAction>(targetAction);

        var targetLayout     = GetItemData(targetAction).Layout;
        var toMergeLayout    = GetWorkingItemData(toMerge).Layout;
        var fieldNameMappings = new Dictionary<string, string>(); // mapping source field name --> target field name
        // Materialised once, so the caller's sequence is enumerated a single time.
        var selectedFieldsArray = selectedFields.ToArray ();

        foreach (var @field in toMergeLayout.Fields.Cast<DbLayoutField>().Select(field => field.CloneWithXmlSerialization(true)))
        {
            var partnerName = @field.IsPrimaryKey ? mergeRelationship.Elements.FirstOrDefault(item => item.ParentElement == @field.Name)?.ChildElement : null;

            // avoid adding duplicate key fields
            if (!string.IsNullOrWhiteSpace(partnerName) && targetLayout.Fields.TryGet(partnerName, out var @otherField))
            {
                var dbLayoutField = (DbLayoutField)@otherField;
                dbLayoutField.IsForeignKey = false;
                dbLayoutField.RelationshipId = dbLayoutField.PrimaryKeyFieldId = (IdRef)System.Guid.Empty;
                continue;
            }

            // Exact, case-sensitive match on the source field's name before any rename.
            if (!selectedFieldsArray.Contains(@field.Name))
                continue;

            var oldFieldName = @field.Name;

            // avoid adding duplicate fields
            field.Name = partnerName ?? field.Name;

            fixFields(field);

            // avoid adding copied foreign keys
            field.IsForeignKey = false;

            // clear relationship id
            field.RelationshipId.Id      = System.Guid.Empty;
            field.PrimaryKeyFieldId.Id   = System.Guid.Empty;

            targetLayout.Fields.Add(field);

            oltpToDimensionMap?.AddElementMap(field.Name, toMerge, oldFieldName);

            // In case an entity has multiple join keys, the Alias name will be different for each
            // Therefore in updating relationships, we need to AddOrUpdate mapping when a second key exists
            // since the mapping will only exist for the last key otherwise
            var shouldUpdateMapping = oldFieldName != field.Name;

            if (!shouldUpdateMapping) continue;

            fieldNameMappings[oldFieldName] = field.Name;
        }

        var newIncomingRelationships = incomingRelships.Select(savedRelationship =>
        {
            var newRelationshipType = savedRelationship.RelationshipType;

            // When the merge relationship is a self-join, every rebuilt incoming relationship
            // becomes one; otherwise each keeps its own type.
            if (mergeRelationship.RelationshipType == RelationshipType.SelfJoin)
                newRelationshipType = RelationshipType.SelfJoin;

            var rel = new FlowDocumentItemRelationship
            {
                ParentActionName = savedRelationship.ParentActionName,
                ChildActionName  = targetAction.Name,
                IsMandatory      = savedRelationship.IsMandatory,
                RelationshipType = newRelationshipType,
                ParentAlias      = savedRelationship.ParentAlias
            };

            savedRelationship.Elements.ForEach(element =>
            {
                var childElement = fieldNameMappings.TryGetValue(element.ChildElement, out var mappedName) ? mappedName : element.ChildElement;
                var element1 = new FlowDocumentRelationshipElement {ParentElement = element.ParentElement, ChildElement = childElement};
                rel.Elements.Add(element1);
            });

            return rel;
        }).ToArray();

        EnsureUniqueAliases(newIncomingRelationships);
        newIncomingRelationships.ForEach(AddRelationship);

        outgoingRelationships.ForEach(savedRelationship =>
        {
            var rel = new FlowDocumentItemRelationship
            {
                ParentActionName = targetAction.Name,
                ChildActionName  = savedRelationship.ChildActionName
            };

            AddRelationship(rel);

            // by adding elements after adding the relationship, we ensure proper rewriting of expressions and collection bindings
            savedRelationship.Elements.ForEach(element =>
            {
                var element1 = new FlowDocumentRelationshipElement {ParentElement = element.ParentElement, ChildElement = element.ChildElement};
                rel.Elements.Add(element1);
            });
        });

        UpdateAction(targetAction, targetActionClone);
        ToBeRemoved[mergeRelationship.UniqueId] = mergeRelationship;
        incomingRelships.ForEach(item => ToBeRemoved[item.UniqueId] = item);
        outgoingRelationships.ForEach(item => ToBeRemoved[item.UniqueId] = item);

        return;

        // No separator is added, so the prefix "Ship" on a clashing "City" gives
        // GetUniqueName("ShipCity").
        void fixFields(DbLayoutField clone)
        {
            if (targetLayout.Fields.Contains(clone.Name))
                clone.Name = targetLayout.GetUniqueName(newPrefix + clone.Name);

            if (targetLayout.Fields.ContainsInDbColumn(clone.ColumnName))
                clone.ColumnName = targetLayout.GetUniqueName(newPrefix + clone.ColumnName);

            clone.Name = targetLayout.GetUniqueName(clone.Name);
            clone.ColumnName = targetLayout.GetUniqueName(clone.ColumnName);
        }
    }

    /// <summary>
    /// Builds a fresh action for the table at position (0,0) and uses it only as the source of
    /// columns and indexes.
    /// </summary>
    protected void SynchronizeAction(FlowDocumentItemAction current, Table table)
    {
        var constructionInfo = Document.CreateActionForTable(DbInfo, table, (0,0));
        SynchronizeAction(current, constructionInfo);
    }

    /// <summary>
    /// Makes current's fields and indexes match newAction's. Fields are matched by column name, so
    /// a field renamed in the model but sharing a column is kept and synced rather than replaced.
    /// </summary>
    protected void SynchronizeAction(FlowDocumentItemAction current, FlowDocumentItemAction newAction)
    {
        var newItemData  = GetItemData(newAction);
        var itemData     = GetItemData(current);
        // ToDictionary throws ArgumentException if either action has two fields with the same
        // column name.
        var inCurrent    = itemData.DbFields.ToDictionary(item => item.ColumnName, item => item);
        var inNew        = newItemData.DbFields.ToDictionary(item => item.ColumnName, item => item);

        // 1. Remove all columns that are not in the selected table or view
        itemData.DbLayout.Fields.RemoveAll(item => item is DbLayoutField field && !inNew.ContainsKey(field.ColumnName));

        // 2. Add all columns that are in selected table/view but not in the current action
        inNew.Where(kv => !inCurrent.ContainsKey(kv.Key))
             .Select(item => item.Value).ForEach(field => itemData.DbLayout.Fields.Add(new DbLayoutField(field)));

        // 3. For all columns that are also in the current action, update so in sync with underlying db
        itemData.DbLayout.DbFields.Where(field => inNew.ContainsKey(field.ColumnName))
                .ForEach(field => field.SyncWithColumn(inNew[field.ColumnName]));

        // 4. Add all indexes of the selected table/view, replacing those with the same name
        foreach (var idx in newItemData.Indexes)
        {
            // An index with the same name is replaced; indexes found only on current are kept.
            if (itemData.Indexes.TryGet(idx.Name, out var i))
                itemData.Indexes.Remove(i);

            itemData.Indexes.Add(idx);
        }

        // The action stored in the document under current's name takes the place that Merge gives
        // to its pre-edit clone.
        UpdateAction(current, Document.Actions[current.Name]);
    }

    /// <summary>
    /// Finds, for each relationship whose child is dimName, the paths that GetNextPossibleFactPaths
    /// returns. Each path's last relationship is then moved so it attaches to the child action of
    /// the path's first relationship.
    /// </summary>
    public void ConnectToNextPossibleFact(string dimName)
    {
        var paths = new List<List<FlowDocumentItemRelationship>>();
        // A dimension that is no relationship's child has no paths, so nothing changes.
        if (RelationshipsByChild.TryGetValue(dimName, out var relationships))
        {
            foreach (var relationship in relationships)
            {
                // Each search gets its own copy of the by-child map, built with
                // XmlConverter.CloneObject.
                var relationshipsCopy = RelationshipsByChild.ToDictionary(x => x.Key, x => XmlConverter.CloneObject(x.Value));
                paths.AddRange(GetNextPossibleFactPaths(relationship.Relationship, relationshipsCopy));
                // Visited is set on the live entry after its search, so it is already set when the
                // copies for later relationships are built.
                relationship.Visited = true;
            }
        }

        foreach (var item in paths)
        {
            // Removal comes before re-adding, so the relationship is not held twice while being
            // reattached.
            Remove(item.Last(), false);
            AddRelationship(item.Last(), item.First().ChildActionName);
        }
    }

    /// <summary>
    /// Replaces the action's key with a single generated key field. Relationships in which the
    /// action is the parent are dropped and then proposed again.
    /// </summary>
    public void AddSystemGeneratedKey(string actionName, string suffix = "Key")
    {
        var action = GetWorkingAction(actionName);

        var clone = XmlConverter.CloneWithXmlSerialization(action);

        var afterItemData = GetItemData(action);

        var afterLayout = afterItemData.DbLayout;

        // Taken from the document before removal, because these entries drive the rebuild at the
        // end.
        var constrainingRelationships = Document.Relationships.GetAllForParentAction(actionName).ToArray();

        foreach (var item in constrainingRelationships)
            Remove(item, true);

        // Get rid of any current PKs because that isn't allowed in a fact table
        afterLayout.DbFields.Where(item => item.IsSystemGenerated).ForEach(item => item.IsSystemGenerated = false);
        afterLayout.DbFields.Where(item => item.IsPrimaryKey).ForEach(item => item.IsPrimaryKey = false);

        var tableName = afterItemData.TableInfo.Name;
        // The suffix follows the table name's last letter. "ORDERS" gives "KEY", while "Orders"
        // keeps "Key". An empty table name makes the index -1 and throws IndexOutOfRangeException.
        suffix = char.IsUpper(tableName[tableName.Length - 1]) ? suffix.ToUpper() : suffix;

        // Example: table "Order Line" with suffix "Key" gives "Order_LineKey". The database type
        // name is the Int32 name from the document's provider, or from a new DatabaseInfo when the
        // document has none.
        var pk = new DbLayoutField
        {
            Name                = afterItemData.TableInfo.Name.Replace(" ", "_") + suffix,
            DataType            = DataType.Real,
            DbDataTypeName      = Document.DbInfo == null ? new DatabaseInfo().GetProvider().DbTypeProcessor[CoreDbType.Int32].Name : Document.DbInfo?.GetProvider().DbTypeProcessor[CoreDbType.Int32].Name,
            IsPrimaryKey        = true,
            IsSystemGenerated   = true
        };

        // Made unique before it is added, in case the layout already has a field of that name.
        pk.Name = afterLayout.GetUniqueName(pk.Name);
        afterLayout.Fields.Add(pk);
        // Called after the field is in the layout so its dependencies can be worked out there.
        afterLayout.UpdateFieldDependencies(pk);

        UpdateAction(action, clone);

        // b. Rebuild the constraining relationships, recalculate aliases and regenerate expressions
        constrainingRelationships.ForEach(existing =>
        {
            // Self-relationships are removed above but never proposed again.
            if (existing.IsSelfRelationship)
                return;

            // Only names, type and aliases carry over; the old element list is not copied, and
            // cardinality is always one-to-many.
            var dbRelationship = new DbRelationship
            {
                Cardinality = RelationshipCardinality.OneToMany,
                ParentObjectName = existing.ParentActionName,
                ChildObjectName = existing.ChildActionName,
                RelationshipType = existing.RelationshipType,
                ChildAlias = existing.ChildAlias,
                ParentAlias = existing.ParentAlias
            };

            BuildProposedRelationship(new FlowDocumentItemRelationship(dbRelationship));
        });
    }
}
