/*
 * Captures the metadata of a flow action template into a usage event so toolbox activity can be
 * reported with it. Values are copied once, either from the template or from another event of this
 * kind along with its base state, and GetEventDataItems lists them after the base items.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Events;
public abstract class ToolboxItemEvent : UsageEvent
{
    public override EventType EventType => EventType.ToolboxItem;
    public string Name { get; set; }
    public string NamePrefix { get; set; }
    public string Category { get; set; }
    public string Description { get; set; }
    public FlowActionTemplateType TemplateType { get; set; }
    public TagGroup GroupCategory { get; set; }
    public string ItemDataType { get; set; }
    /// <summary>
    /// These get-only values are assigned only in the constructors and cannot be reassigned
    /// afterwards.
    /// </summary>
    public bool HasMappingGroups { get; }
    public bool IsSingletonAllowed { get; }
    public bool IsDefaultExpanded { get; }
    public bool IgnoreInputOutputNodes { get; }
    public NodeSizeInfo NodeSizeInfo { get; }
    public bool ShowInToolbox { get; }
    public bool IsDeprecated { get; set; }

    /// <summary>
    /// With error set, direct calls fail to compile; derived parameterless constructors that chain
    /// here must be marked Obsolete too, because the compiler allows the call only from inside
    /// obsolete members.
    /// </summary>
    [Obsolete("Only for reflection. Do not use.", error: true)]
    public ToolboxItemEvent() { }

    public ToolboxItemEvent(IFlowActionTemplate itemTemplate)
    {
        Name = itemTemplate.Name;
        NamePrefix = itemTemplate.NamePrefix;
        Category = itemTemplate.Category;
        Description = itemTemplate.Description;
        TemplateType = itemTemplate.TemplateType;
        GroupCategory = itemTemplate.GroupCategory;
        // Only the Name of the template's ItemDataType is kept; a null ItemDataType throws here,
        // as does a null itemTemplate at the first read above.
        ItemDataType = itemTemplate.ItemDataType.Name;
        HasMappingGroups = itemTemplate.HasMappingGroups;
        IsSingletonAllowed = itemTemplate.IsSingletonAllowed;
        IsDefaultExpanded = itemTemplate.IsDefaultExpanded;
        IgnoreInputOutputNodes = itemTemplate.IgnoreInputOutputNodes;
        NodeSizeInfo = itemTemplate.NodeSizeInfo;
        ShowInToolbox = itemTemplate.ShowInToolbox;
        IsDeprecated = itemTemplate.IsDeprecated;
    }

    /// <summary>
    /// Copies each property declared here one by one, including the get-only ones, and passes the
    /// event to the base copy constructor for the shared state.
    /// </summary>
    public ToolboxItemEvent(ToolboxItemEvent toolboxItemEvent)
        : base(toolboxItemEvent)
    {
        Name = toolboxItemEvent.Name;
        NamePrefix = toolboxItemEvent.NamePrefix;
        Category = toolboxItemEvent.Category;
        Description = toolboxItemEvent.Description;
        TemplateType = toolboxItemEvent.TemplateType;
        GroupCategory = toolboxItemEvent.GroupCategory;
        ItemDataType = toolboxItemEvent.ItemDataType;
        HasMappingGroups = toolboxItemEvent.HasMappingGroups;
        IsSingletonAllowed = toolboxItemEvent.IsSingletonAllowed;
        IsDefaultExpanded = toolboxItemEvent.IsDefaultExpanded;
        IgnoreInputOutputNodes = toolboxItemEvent.IgnoreInputOutputNodes;
        NodeSizeInfo = toolboxItemEvent.NodeSizeInfo;
        ShowInToolbox = toolboxItemEvent.ShowInToolbox;
        IsDeprecated = toolboxItemEvent.IsDeprecated;
    }

    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        // Base items first, then thirteen entries in this fixed order.
        return base.GetEventDataItems().Concat(new[]
        {
            Item(Name, nameof(Name)),
            Item(NamePrefix, nameof(NamePrefix)),
            Item(Category, nameof(Category)),
            Item(Description, nameof(Description)),
            Item(TemplateType, nameof(TemplateType)),
            Item(GroupCategory, nameof(GroupCategory)),
            Item(ItemDataType, nameof(ItemDataType)),
            Item(HasMappingGroups, nameof(HasMappingGroups)),
            Item(IsSingletonAllowed, nameof(IsSingletonAllowed)),
            Item(IsDefaultExpanded, nameof(IsDefaultExpanded)),
            Item(IgnoreInputOutputNodes, nameof(IgnoreInputOutputNodes)),
            Item(NodeSizeInfo, nameof(NodeSizeInfo)),
            Item(ShowInToolbox, nameof(ShowInToolbox)),
        });
    }
}
