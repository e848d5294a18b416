using System;

namespace Selmerel.UserInterface.Interfaces.Commands;

/// <summary>
/// Event data of a combo box command's ItemAdded: the item just added.
/// </summary>
public class ItemAdded : EventArgs
{
    public ItemAdded(object item)
    {
        Item = item;
    }

    public object Item { get; }
}
