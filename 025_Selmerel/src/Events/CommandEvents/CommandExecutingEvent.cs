/*
 * Concrete command event carrying the IEventExecuting marker; its usable constructors pass
 * straight to CommandEvent, capturing a CommandBase or copying another event.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.Events.CommandEvents;

public class CommandExecutingEvent : CommandEvent, IEventExecuting
{
    [Obsolete("Only for reflection. Do not use.", error: true)]
    public CommandExecutingEvent() { }
    
    public CommandExecutingEvent(CommandBase commandName)
        : base(commandName)
    {
        
    }

    public CommandExecutingEvent(CommandExecutingEvent commandEvent)
        : base(commandEvent)
    { }
}
