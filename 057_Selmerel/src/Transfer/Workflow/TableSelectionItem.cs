/*
 * A selectable table entry that copies its name and schema from a TableInfo, gets a new Guid, and
 * is displayed as schema and name joined by a dot, such as dbo.Orders.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal record TableSelectionItem : ISelectableItem
{
    public TableSelectionItem(TableInfo tableInfo)
    {
        Name = tableInfo.Name;
        Schema = tableInfo.Schema;
        UniqueId = Guid.NewGuid();
    }

    public bool Selected { get; set; }
    public Guid UniqueId { get; set; }
    public string Name { get; set; }
    public string Schema { get; }

    string ISelectableItem.ToString() => Schema + "." + Name;
}
