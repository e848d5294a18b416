/*
 * A named, selectable dropdown entry with its own Guid, such as the union entity names offered by
 * DataModelOperationsContext, displayed as its Name.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal record SimpleSelectableItem : ISelectableItem
{
    public SimpleSelectableItem(string name)
    {
        Name = name;
        UniqueId = Guid.NewGuid();
    }

    public string Name { get; set; }
    public bool Selected { get; set; }
    public Guid UniqueId { get; set; } = Guid.NewGuid();

    string ISelectableItem.ToString() => Name;
}
