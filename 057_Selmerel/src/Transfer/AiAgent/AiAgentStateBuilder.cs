/*
 * Derives a combined "State" record layout from an AI flow document and creates objects for it. At
 * runtime the object is filled with each flow item's state object; for tests it is filled with
 * placeholder values. BuildStateLayout is the base for both builders. The position of an item's
 * layout in the Referenced list decides where BuildStateObject places that item's state object.
 * The test path walks plain elements first, then recursively fills each referenced sub-object.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.AiAgent;

public class AiAgentStateBuilder
{
    private readonly AiProcessContext Context;
    private readonly AiFlowDocument Document;

    public AiAgentStateBuilder(AiProcessContext context, UserInfo userInfo)
    {
        Context = context;
        Document = Context.Document;
    }

    public AiAgentStateBuilder(AiFlowDocument document)
    {
        Document = document;
    }

    /// <summary>
    /// Read from Context, so it works only on a builder made with the constructor that takes a
    /// context.
    /// </summary>
    private UserInfo UserInfo => Context.UserInfo;

    /// <summary>
    /// Builds an inlineable state layout from flow document
    /// </summary>
    public RecordLayout BuildStateLayout()
    {
        var state = new RecordLayout { Name = "State" };
        // The first state-type item's layout is added before the others, so it sits at index 0 of
        // Referenced.
        var stateItem = Document.Actions.Select(item => item.ItemData).OfType<AiFlowItemDataState>().FirstOrDefault();
        if (stateItem is not null)
            state.Referenced.Add(stateItem.StateLayout);

        // Each item with a non-empty state layout is then appended in action order; items with
        // empty layouts get no slot.
        Document.Actions
            .Select(item => item.ItemData)
            .OfType<IAiFlowItemData>().Where(item => !item.StateLayout.IsEmpty())
            .ForEach(item => state.Referenced.Add(item.StateLayout));


        return state;
    }

    /// <summary>
    /// Builds state object from flow document at runtime
    /// </summary>
    public CDataObject BuildStateObject(AiProcessContext context)
    {
        var state = BuildStateLayout();
        var stateObject = new CDataObject(state);
        foreach (var item in Document.Actions.Select(item => item.ItemData).OfType<IAiFlowItemData>())
        {
            var itemStateObject = item.CreateStateObject(context.MonitoringInfo);
            // An item whose layout has no slot, such as an empty one, yields -1 and is skipped;
            // its state object is still created and then dropped.
            var index = state.Referenced.IndexOf(item.StateLayout);
            if (index < 0)
                continue;

            stateObject.SetReferenced(itemStateObject, index);
        }

        return stateObject;
    }

    public DynamicDataObject BuildTestStateObject()
    {
        var state = BuildStateLayout();
        var stateObject = new DynamicDataObject(state);
        AddDummyDataToObject(stateObject);
        return stateObject;
    }

    public void AddDummyDataToObject(DynamicDataObject dataObject)
    {
        // add data to normal elements
        foreach (var element in dataObject.UnderlyingObject.Meta.Elements.OfType<IMetaElement>())
        {
            var value = dataObject[element.Name];
            // Only null values and blank strings are replaced, so existing data is kept; for
            // example, a String element holding "  " becomes "<Dynamic Value>".
            if (value == null || value is string text && string.IsNullOrWhiteSpace(text))
            {
                dataObject[element.Name] = GetDefaultValue(element);
            }
        }

        // now add values to the referenced objects 
        foreach (var item in dataObject.UnderlyingObject.Meta.Referenced.OfType<IMetaObject>())
        {
            var itemObject = new DynamicDataObject(item);
            AddDummyDataToObject(itemObject);

            dataObject[item.Name] = itemObject;
        }
    }

    /// <summary>
    /// Date gives today's local date, DateTimeWithOffset the current UTC time, and any type not
    /// listed falls back to the placeholder text.
    /// </summary>
    private static object GetDefaultValue(IMetaElement element)
    {
        var value = element.DataType switch
        {
            DataType.Boolean => (object)false,
            DataType.Integer => 0,
            DataType.Real => 0.0,
            DataType.Decimal => 0m,
            DataType.Guid => Guid.Empty,
            DataType.TimeSpan => TimeSpan.Zero,
            DataType.Date => DateTime.Today,
            DataType.DateTimeWithOffset => DateTimeOffset.UtcNow,
            DataType.String => "<Dynamic Value>",
            _ => "<Dynamic Value>",
        };
        return value;
    }
}
