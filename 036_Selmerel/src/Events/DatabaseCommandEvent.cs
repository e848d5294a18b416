using Selmerel.Core;

namespace Selmerel.Events;

/// <summary>
/// Base type for events created from database commands.
/// </summary>
public abstract class DatabaseCommandEvent : DatabaseEvent
{
    /// <summary>
    /// The number of rows affected by the command.
    /// </summary>
    public int RecordsAffected { get; init; }

    /// <summary>
    /// The text of the executed command.
    /// </summary>
    public string? CommandText { get; init; }

    /// <summary>
    /// Marked obsolete as an error so code can't call it, while reflection and mapping still can.
    /// </summary>
    [Obsolete("Only for reflection. Do not use.", true)]
    public DatabaseCommandEvent()
    {
    }

    /// <summary>
    /// Command events built from command text are always tagged as server-sourced.
    /// </summary>
    protected DatabaseCommandEvent(string commandText)
    {
        CommandText = commandText;
        EventSource = Selmerel.Events.EventSource.Server;
    }
    
    /// <summary>
    /// Copies timing and command data on top of what the base copy constructor carries.
    /// </summary>
    protected DatabaseCommandEvent(DatabaseCommandEvent databaseCommandEvent) : base(databaseCommandEvent)
    {
        Started = databaseCommandEvent.Started;
        Ended = databaseCommandEvent.Ended;
        RecordsAffected = databaseCommandEvent.RecordsAffected;
        CommandText = databaseCommandEvent.CommandText;
    }
   
    /// <summary>
    /// The item order here sets the order of the data used for display and hashing.
    /// </summary>
    public override IEnumerable<(string Name, string? Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(RecordsAffected),
            Item(CommandText)
        ]);
    }
}
