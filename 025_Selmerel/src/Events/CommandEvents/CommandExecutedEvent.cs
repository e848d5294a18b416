/*
 * Adds nothing to CommandExecutingEvent but a distinct runtime type, built from a command or by
 * copying an executing event's captured fields.
 */
using Selmerel.IDE;

namespace Selmerel.Events.CommandEvents;
public class CommandExecutedEvent : CommandExecutingEvent
{
    [Obsolete("Only for reflection. Do not use.", error: true)]
    public CommandExecutedEvent() { }

    public CommandExecutedEvent(CommandBase command)
        : base(command)
    { }

    public CommandExecutedEvent(CommandExecutingEvent commandEvent)
        : base(commandEvent)
    { }
}
