using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Transfer;
using Selmerel.Utilities;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents;

/// <summary>
/// Same data as a load event, but reported for newly created items.
/// </summary>
public class ItemDataCreatedEvent : ItemDataModuleLoadEvent
{
    public override EventType EventType => EventTypes.ModuleLoad;

    /// <summary>
    /// Debug sourced events are Low; any other source gives HighDetail.
    /// </summary>
    public override EventVerbosity Verbosity =>
        EventSource != EventSources.Debug ? EventVerbosities.HighDetail : EventVerbosities.Low;

    public ItemDataCreatedEvent(Transfer.IFlowItemData itemData, string createdFrom)
        : base(itemData, createdFrom) { }
}
