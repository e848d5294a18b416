/*
 * Base event for clean-up operations at shutdown, in the Operation category. It carries a
 * description set by the constructor and appends it after the base data items. Subclasses only
 * pass their description through.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Events;

namespace MultitenantLandlordService.Services;

public class CleanUpOperationEvent : BaseEvent
{
    public CleanUpOperationEvent(string description)
    {
        Description = description;
    }

    public override EventType EventType => EventType.SelmerelShutDown;
    public override EventCategory EventCategory => EventCategory.Operation;
    public override EventVerbosity Verbosity { get; set; }
    public string Description { get; set; }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(Description)
        ]);
    }
}
