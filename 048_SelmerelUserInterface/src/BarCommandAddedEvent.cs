using Selmerel.Core;
using Selmerel.Events;
using Selmerel.UserInterface.Interfaces.Commands;

/// <summary>
/// Event fired when a bar command is added to the system
/// </summary>

// ReSharper disable once CheckNamespace
public partial class BarCommandAddedEvent : InternalModuleLoadEvent, ITimedEvent
{
    /// <summary>
    /// Started on datetime
    /// </summary>
    public DateTime? Started { get; init; }

    /// <summary>
    /// Ended on datetime
    /// </summary>
    public DateTime? Ended { get; init; }

    /// <summary>
    /// Date and Time Span of creatiomn end - start
    /// </summary>
    public TimeSpan? Elapsed => Ended - Started;



    public string Category
    {
        get; init;
    }
    public string Name
    {
        get; init;
    }
    public string Text
    {
        get; init;
    }

    public bool Enabled
    {
        get; init;
    }
    public string FullName
    {
        get; init;
    }
    public bool StaysOpenOnClick
    {
        get; init;
    }
    public string ToolTipText
    {
        get; init;
    }
    public bool ToolTipEnabled
    {
        get; init;
    }
    public bool CanCustomizeCreate
    {
        get; init;
    }

    /// <summary>
    /// Do not use. Only for reflection.
    /// </summary>
    [Obsolete("Only for reflection. Do not use.", true)]
    public BarCommandAddedEvent() : this(null, null) { }

    public BarCommandAddedEvent(ISelmerelBarCommand command, string loadedFrom) : base(command?.FullName, loadedFrom)
    {
        Category = command?.Category;
        Name = command?.Name;
        Text = command?.Text;
        Enabled = command?.Enabled ?? false;
        FullName = command?.FullName;
        StaysOpenOnClick = command?.StaysOpenOnClick ?? false;
        ToolTipText = command?.ToolTipText;
        ToolTipEnabled = command?.ToolTipEnabled ?? false;
        CanCustomizeCreate = command?.CanCustomizeCreate ?? false;
        EventSource = Selmerel.Events.EventSource.Client;
    }

    /// <summary>
    /// Provides the event payload for AddCommand Events
    /// </summary>
    public override IEnumerable<(string, string)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat(new[]
        {
            Item(FullName),
            Item(Name),
            Item(Text),
            Item(Enabled.ToString()),
            Item(Category),
            Item(StaysOpenOnClick.ToString()),
            Item(ToolTipText),
            Item(ToolTipEnabled.ToString()),
            Item(CanCustomizeCreate.ToString())
        });
    }
}
