/*
 * Brings a data model's relationships and action layouts in line with incoming definitions.
 * SynchronizeRelationships matches incoming relationships to RelationshipsByDetails by their
 * ToString text. It updates those whose mandatory flag or type changed, adds unknown ones and
 * removes those IsValid rejects. SynchronizeAction rebuilds an action's fields and indexes from a
 * reference action, then hands the action to UpdateAction. IsValid resolves both ends through
 * GetEntity, which ignores entities queued in ToBeRemoved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DataModelSynchronizerBase : DataModelModifier
{
    /// <summary>
    /// Keys are ToString texts compared case-insensitively, so two texts that differ only in letter
    /// case collide.
    /// </summary>
    protected Dictionary<string, FlowDocumentItemRelationship> RelationshipsByDetails =
        new(StringComparer.OrdinalIgnoreCase);

    protected DataModelSynchronizerBase(DataModelDocumentBase document, FlowDocumentTransaction txn) : base(document,
        txn)
    {
    }

    protected void SynchronizeRelationships(FlowDocumentItemRelationship[] incoming)
    {
        EnsureUniqueAliases(incoming);

        // Deferred: this query runs only at the ForEach below, after broken relationships are
        // removed, hence the second lookup there. DistinctBy keeps the first relationship per key.
        var discrepancyCandidates = incoming.Where(item => RelationshipsByDetails.ContainsKey(item.ToString()))
            .DistinctBy(item => item.ToString());

        var availableToAdd = incoming.Where(item => !RelationshipsByDetails.ContainsKey(item.ToString()))
            .DistinctBy(item => item.ToString())
            .ToArray();

        //Removing the ones that are not valid anymore
        var toRemove = RelationshipsByDetails.Values.Where(item => !IsValid(item)).ToArray();

        //Removing the broken relationships
        RelationshipsByDetails.Select(item => item.Value)
            .Where(item => !IsValid(item))
            .ForEach(item => Remove(item, false));

        discrepancyCandidates.ForEach(relationship =>
        {
            if (!RelationshipsByDetails.TryGetValue(relationship.ToString(), out var existingRelationship))
                return;

            if (relationship.IsMandatory == existingRelationship.IsMandatory &&
                relationship.RelationshipType == existingRelationship.RelationshipType)
                return;

            // Edits go onto the working copy with the existing UniqueId, and ModifyRelationship
            // receives both that copy and the original.
            var modified = GetWorkingRelationship(existingRelationship.UniqueId);
            modified.RelationshipType = relationship.RelationshipType;
            modified.IsMandatory = relationship.IsMandatory;

            ModifyRelationship(modified, existingRelationship);
        });
        availableToAdd.ForEach(AddRelationship);
        toRemove.ForEach(item => Remove(item, false));
    }

    protected void SynchronizeAction(FlowDocumentItemAction current, Table table)
    {
        // Builds an action from the live table purely as the reference layout; its
        // position is irrelevant.
        var newAction = Document.CreateActionForTable(DbInfo, table, (0, 0));
        SynchronizeAction(current, newAction);
    }

    protected void SynchronizeAction(FlowDocumentItemAction current, FlowDocumentItemAction newAction)
    {
        var newItemData = GetItemData(newAction);
        var itemData = GetItemData(current);
        // ToDictionary throws if two fields share a column name, compared case-sensitively.
        var inCurrent = itemData.DbFields.ToDictionary(item => item.ColumnName, item => item);
        var inNew = newItemData.DbFields.ToDictionary(item => item.ColumnName, item => item);

        // Only DbLayoutField entries whose column is absent from the reference are dropped; other
        // kinds of layout entries stay.
        itemData.DbLayout.Fields.RemoveAll(item => item is DbLayoutField field && !inNew.ContainsKey(field.ColumnName));

        inNew.Where(kv => !inCurrent.ContainsKey(kv.Key))
            .Select(item => item.Value)
            .ForEach(field => itemData.DbLayout.Fields.Add(new DbLayoutField(field)));
        itemData.DbLayout.DbFields.Where(field => inNew.ContainsKey(field.ColumnName))
            .ForEach(field => field.SyncWithColumn(inNew[field.ColumnName]));

        foreach (Selmerel.Core.Index index in newItemData.Indexes)
        {
            // Indexes are matched by name: a same-named index is replaced by the reference one,
            // while indexes found only on the current action stay.
            if (itemData.Indexes.TryGet(index.Name, out var existing))
            {
                itemData.Indexes.Remove(existing);
            }

            itemData.Indexes.Add(index);
        }

        UpdateAction(current, Document.Actions[current.Name]);
    }

    private bool IsValid(FlowDocumentItemRelationship relationship)
    {
        var parent = GetEntity(relationship.ParentActionName, relationship.ParentId);
        var child = GetEntity(relationship.ChildActionName, relationship.ChildId);

        if (parent == null || child == null)
        {
            return false;
        }
        // Every parent key column must be mapped, so a parent with a two-field primary key and a
        // one-element relationship fails here, as does a relationship with no elements.
        if (
            relationship.Elements.Count == 0
                || relationship.Elements.Count != parent.DbLayout.PrimaryKeyFields.Count()
           )
        {
            return false;
        }

        return relationship.Elements.All(item => parent.DbLayout.Fields.TryGet(item.ParentElement, item.ParentElementId,
                out var parentElement)
            && parentElement.IsPrimaryKey
            && child.DbLayout.Fields.TryGet(item.ChildElement, item.ChildElementId, out _));
    }

    private DataModelItemDataEntityTable GetEntity(string name, Guid guid)
    {
        // An entity queued for removal counts as missing, so relationships pointing at it fail
        // IsValid.
        if (ToBeRemoved.ContainsKey(guid))
            return null;
        if (!Document.Actions.TryGet(name, guid, out var action))
        {
            return null;
        }

        return GetItemWorkingItemData(action.Name, action.UniqueId);
    }
}
