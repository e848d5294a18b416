/*
 * Resource event that reports when the oldest queued message was created and appends that time to
 * the base data items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Events;

namespace MultitenantLandlordService.Services;

public class QueueOldestMessageAgeEvent(DateTime oldestMessageCreatedAt) : IntegrationEvent()
{
    public DateTime OldestMessageCreatedAt { get; set; } = oldestMessageCreatedAt;

    public override EventType EventType => EventType.Resource;

    /// <summary>
    /// With error set to true, direct calls fail to compile, but reflection can still use the
    /// constructor.
    /// </summary>
    [Obsolete("Only for reflection. Do not use.", true)]

    public QueueOldestMessageAgeEvent() : this(DateTime.Now) { }
    
    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
             Item(OldestMessageCreatedAt)
        ]);
    }
}
