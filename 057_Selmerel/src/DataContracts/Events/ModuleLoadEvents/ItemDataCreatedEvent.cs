/*
 * Item-data module-load event for newly created flow items. Its base fixes verbosity at Critical,
 * but this class reports Critical only for a Debug event source and Debug otherwise.
 */
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Transfer;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents;

public class ItemDataCreatedEvent : ItemDataModuleLoadEvent
{
    public override EventType EventType => EventType.ModuleLoad;

    public override EventVerbosity Verbosity =>
        EventSource != Selmerel.Events.EventSource.Debug ? EventVerbosity.Debug : EventVerbosity.Critical;

    public ItemDataCreatedEvent(Transfer.IFlowItemData itemData, string createdFrom)
        : base(itemData, createdFrom) { }
}
