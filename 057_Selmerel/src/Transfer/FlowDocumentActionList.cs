/*
 * Named list of flow actions that also exposes them through IMetaObjectList, where a name resolves
 * to the action's outbound metadata and an index resolves to the action's name. It adds removal of
 * several actions by name or by instance, and lookups that succeed only for actions whose ItemData
 * is an entity table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[Serializable]
public class FlowDocumentActionList : NamedObjectList<FlowDocumentItemAction>, IMetaObjectList
{
    /// <summary>
    /// Gets all context items in a dataflow
    /// </summary>
    public IEnumerable<FlowDocumentItemAction> GetContextActions =>
        this.Where(item => item.ItemData is DataflowItemDataContext);

    IMetaObject IMetaObjectList.this[string name] => this[name].ItemData.GetOutboundMeta();

    string IMetaObjectList.GetAlias(int index) => this[index].Name;

    /// <summary>
    /// Walks backward so RemoveAt does not shift entries not yet visited; the returned array lists
    /// removed actions in reverse list order, and names with no matching action are ignored.
    /// </summary>
    public FlowDocumentItemAction[] Remove(string[] names)
    {
        List<FlowDocumentItemAction> actions = new List<FlowDocumentItemAction>();
        for (int i = Count - 1; i >= 0; i--)
            if (Contains(names, this[i].Name))
            {
                actions.Add(this[i]);
                RemoveAt(i);
            }

        return actions.ToArray();
    }

    protected override void OnRemove(int index, object value)
    {
        base.OnRemove(index, value);
    }

    private bool Contains(string[] list, string item)
    {
        return list.Any(t => t == item);
    }

    internal void Remove(IEnumerable<FlowDocumentItemAction> list)
    {
        foreach (var item in list)
        {
            base.Remove(item);
        }
    }

    public bool ContainsEntity(string name)
    {
        // True only when an action with that name exists and its data is an entity table; a
        // non-entity action of that name gives false.
        return TryGet(name, out var action) && action.ItemData is DataModelItemDataEntityTable;
    }

    public bool TryGetEntity(string name, Guid uniqueId, out FlowDocumentItemAction action)
    {
        return TryGet(name, uniqueId, out action) && action.ItemData is DataModelItemDataEntityTable;
    }
}

public static class FlowDocumentActionListExtensionMethods
{
    public static FlowDocumentActionList ToList<T>(this IEnumerable<FlowDocumentItemAction> baseList)
    {
        // Copies the sequence's actions into a new FlowDocumentActionList.
        FlowDocumentActionList list = new FlowDocumentActionList();
        list.AddRange(baseList);
        return list;
    }
}
