/*
 * Merges a second data model into the first. When the data providers differ, the second model's
 * fields are first converted to the first model's provider. Same-named entity layouts are then
 * merged, and the first model is cloned by XML serialization to form the result. The second
 * model's extra actions and relationships are added, and relationships are re-pointed to the
 * merged actions' ids.
 */
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DataModelUnionProcessor : DataModelModifier
{
    private readonly DataModelDocument _first;
    private readonly DataModelDocument _second;

    public DataModelUnionProcessor(DataModelDocument first,
        DataModelDocument second, FlowDocumentTransaction txn) : base(first, txn)
    {
        _first = first;
        _second = second;
    }

    public DataModelDocumentBase Union()
    {
        var firstConnectionType = _first.DbInfo.DataProvider;
        var secondConnectionType = _second.DbInfo.DataProvider;
        if (firstConnectionType != secondConnectionType)
        {
            foreach (var action in _second.Entities)
            {
                var itemData = (DataModelItemDataEntityTable)action.ItemData;
                var layout = _second.GetDbLayout(action.Name);
                foreach (DbLayoutField field in layout.Fields)
                {
                    _first.DbInfo.GetProvider()
                        .ChangeProvider(field, itemData.TableInfo);
                }
            }
        }

        _first.Entities.ForEach(UnionEntity);
        var result = XmlConverter.CloneWithXmlSerialization(_first);

        result.Entities.ForEach(UnionEntity);
        _second.Actions.Where(item => !result.Actions.Contains(item))
            .ForEach(item => result.Actions.Add(item));

        var existingRelationshipItems =
            _first.Relationships.Select(item => (item.ParentActionName, item.ChildActionName)).ToHashSet();

        // A second-model relationship is skipped when the first already links the same parent and
        // child action names, even if its elements differ.
        var availableToAdd = _second.Relationships
            .Where(item => !existingRelationshipItems.Contains((item.ParentActionName, item.ChildActionName)))
            .ToList();
        
        // The modifier's own action list is replaced with the merged set so that GetWorkingAction
        // below resolves names against it.
        Actions.Clear();

        result.Actions.ForEach(Actions.Add);
        availableToAdd.ForEach(result.Relationships.Add);

        result.Relationships.ForEach(relationship =>
        {
            var parent = GetWorkingAction(relationship.ParentActionName);
            var child = GetWorkingAction(relationship.ChildActionName);

            // Ids carried over from the second model are rewritten to those of the working actions
            // with the same names.
            if (relationship.ParentId != parent.UniqueId)
            {
                relationship.ParentId = parent.UniqueId;
            }

            if (relationship.ChildId != child.UniqueId)
            {
                relationship.ChildId = child.UniqueId;
            }
        });

        return result;
    }

    /// <summary>
    /// Only the entity's name is used: layouts are looked up in _first and _second by that name,
    /// and nothing happens if the second model has no such action.
    /// </summary>
    private void UnionEntity(FlowDocumentItemAction firstEntity)
    {
        if (_second.Actions.TryGet(firstEntity.Name, out var secondAction))
        {
            var firstLayout = _first.GetDbLayout(firstEntity.Name);
            var secondLayout = _second.GetDbLayout(secondAction.Name);
            firstLayout.Union(secondLayout);
        }
    }
}
