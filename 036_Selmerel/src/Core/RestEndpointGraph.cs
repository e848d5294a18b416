/*
 * Links elements of a response to properties of other actions, grouped by the response element's
 * name. The list's Add keeps one group per last path node and appends an action and property item
 * to it. GetIndirectElementName translates in either direction by asking each group in order and
 * returning the first non-blank answer.
 */
namespace Selmerel.Core;

public class RestExpressionGraphInfo : NamedBase
{
    public RestExpressionGraphInfo()
    {
        Items = [];
    }
    public List<DynamicExpressionInfo> Items { get; }
    public void AddItem(DynamicExpressionInfo itemInfo)
    {
        Items.Add(itemInfo);
    }
    /// <summary>
    /// If an item has this action and property, the group's Name is returned; else if fieldName is
    /// the group's Name, the property of the first item for the action is returned. Example: group
    /// "id" with item (Orders, userId) maps ("Orders","userId") to "id" and ("Orders","id") to
    /// "userId".
    /// </summary>
    public string GetMatched(string actionName, string fieldName)
    {
        var t = Items.FirstOrDefault(x => x.ActionName == actionName && x.PropertyNameInAction == fieldName);
        if (t != null)
            return Name;
        
        t = Items.FirstOrDefault(x => x.ActionName == actionName);
        if (fieldName == Name)
            return t?.PropertyNameInAction ?? string.Empty;
        return string.Empty;
    }
}
public class RestExpressionGraphInfoList : List<RestExpressionGraphInfo>
{
    public void Add(string pathInResponse, string destActionName, string elementNameInRestExp)
    {
        var axs = new ObjectPath(pathInResponse);
        // Only the last node name keys the group, so paths ending in the same name share one
        // group, and repeated calls append duplicate items.
        var elementName = axs.NodeNames.Last();
        RestExpressionGraphInfo element;
        if (TryGet(elementName, out element))
        {
            element.AddItem(new DynamicExpressionInfo()
            {
                ActionName = destActionName,
                PropertyNameInAction = elementNameInRestExp
            });
        }
        else
        {
            var rse = new RestExpressionGraphInfo() { Name = elementName };
            rse
                .AddItem(new DynamicExpressionInfo()
                {
                    ActionName= destActionName,
                    PropertyNameInAction= elementNameInRestExp
                });
            Add(rse);
        }
    }
    private bool TryGet(string elementNameInResponse, out RestExpressionGraphInfo element)
    {
        element = this.FirstOrDefault(x => x.Name == elementNameInResponse);
        return element != null;
    }
    public string GetIndirectElementName(string actionName, string elementName)
    {
        var fieldName = string.Empty;
        foreach (var element in this)
        {
            fieldName = element.GetMatched(actionName, elementName);
            if(!string.IsNullOrWhiteSpace(fieldName))
                return fieldName;
        }

        return fieldName;
    }
}
