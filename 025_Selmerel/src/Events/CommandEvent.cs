/*
 * Snapshots a command's display and identity fields into a usage event so they can be reported
 * alongside the base event data. One constructor reads them from a command, another copies them,
 * along with the base state, from an existing event; GetEventDataItems then appends them after the
 * base items.
 */
using Selmerel.Core;

namespace Selmerel.Events;
public abstract class CommandEvent : UsageEvent
{
    public override EventType EventType => EventType.Command;
    public string MenuItemText { get; }
    public string Name { get; init; }
    public string TooltipText { get; }
    public string Category { get; init; }
    public string Description { get; }
    public string FullName { get; }
    public bool IsAsync { get; }

    protected CommandEvent() { }
    protected CommandEvent(ICommand command)
    {
        MenuItemText = command?.MenuItemText;
        Name = command?.Name;
        TooltipText = command?.TooltipText;
        Category = command?.Category;
        Description = command?.Description;
        FullName = command?.FullName;
        // IsAsync is compared with true so that a null command gives false rather than a nullable
        // result; the string fields simply stay null.
        IsAsync = command?.IsAsync == true;
    }
    protected CommandEvent(CommandEvent commandEvent)
        : base(commandEvent)
    {
        MenuItemText = commandEvent.MenuItemText;
        Name = commandEvent.Name;
        TooltipText = commandEvent.TooltipText;
        Category = commandEvent.Category;
        Description = commandEvent.Description;
        FullName = commandEvent.FullName;
        IsAsync = commandEvent.IsAsync;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        // Base items come first, then these seven in this order.
        return base.GetEventDataItems().Concat(new[]
        {
            Item(MenuItemText, nameof(MenuItemText)),
            Item(Name, nameof(Name)),
            Item(TooltipText, nameof(TooltipText)),
            Item(Category, nameof(Category)),
            Item(Description, nameof(Description)),
            Item(FullName, nameof(FullName)),
            Item(IsAsync, nameof(IsAsync))
        });
    }
}
