/*
 * Adds a free-form Context string to a toolbox item event, taken from the caller whether the rest
 * comes from a template or another event, and reports it last.
 */
using Selmerel.Transfer;

namespace Selmerel.Events;
public class ToolboxItemCreatedEvent : ToolboxItemEvent
{
    public string Context { get; set; }

    [Obsolete("Only for reflection. Do not use.", error: true)]
    public ToolboxItemCreatedEvent() { }

    public ToolboxItemCreatedEvent(IFlowActionTemplate itemTemplate, string context)
        : base(itemTemplate)
    {
        Context = context;
    }

    /// <summary>
    /// Any Context the source event may carry is not copied; the argument is used instead.
    /// </summary>
    public ToolboxItemCreatedEvent(ToolboxItemEvent toolboxItemEvent, string context) 
        : base(toolboxItemEvent)
    {
        Context = context;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems()
            .Concat(new[]
            {
                Item(Context, nameof(Context)),
            });
    }
}
