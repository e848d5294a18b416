/*
 * Module-load event that snapshots an IFlowItemData: its names, template type, blocking and shared
 * flags, error info, and inbound and outbound prefixes. The item's assembly and the loadedFrom
 * text go to the InternalModuleLoadEvent base. The values are copied once in the constructor and
 * listed after the base items by GetEventDataItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Transfer;

namespace Selmerel.DataContracts.Events.ModuleLoadEvents;

public class ItemDataModuleLoadEvent : InternalModuleLoadEvent
{
    public string Name { get; set; }
    public string EntityName { get; set; }
    public string DisplayName { get; set; }
    /// <summary>
    /// TemplateType, IsBlocking and both prefixes are get-only, so only the constructor sets them;
    /// the other properties stay writable afterwards.
    /// </summary>
    public FlowActionTemplateType TemplateType { get; }
    public bool IsBlocking { get;}
    public bool IsShared { get; set; }
    public ErrorInfo ErrorInfo { get; set; }
    public string InboundPrefix { get; }
    public string OutboundPrefix { get; }
    public override EventVerbosity Verbosity => EventVerbosity.Critical;

    [Obsolete("Only for reflection. Do not use.", true)]
    public ItemDataModuleLoadEvent() {}

    /// <summary>
    /// itemData must not be null, since its type's assembly is read for the base call before any
    /// field is copied.
    /// </summary>
    public ItemDataModuleLoadEvent(IFlowItemData itemData, string loadedFrom)
        : base(itemData.GetType().Assembly, loadedFrom)
    {
        Name = itemData.Name;
        EntityName = itemData.EntityName;
        DisplayName = itemData.DisplayName;
        TemplateType = itemData.TemplateType;
        IsBlocking = itemData.IsBlocking;
        IsShared = itemData.IsShared;
        ErrorInfo = itemData.ErrorInfo;
        InboundPrefix = itemData.InboundPrefix;
        OutboundPrefix = itemData.OutboundPrefix;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat([
            Item(Name, nameof(Name)),
            Item(EntityName, nameof(EntityName)),
            Item(DisplayName, nameof(DisplayName)),
            Item(TemplateType, nameof(TemplateType)),
            Item(IsBlocking, nameof(IsBlocking)),
            Item(IsShared, nameof(IsShared)),
            Item(ErrorInfo, nameof(ErrorInfo)),
            Item(InboundPrefix, nameof(InboundPrefix)),
            Item(OutboundPrefix, nameof(OutboundPrefix))
        ]);
    }
}
