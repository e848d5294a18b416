/*
 * Splits a string into items using separator characters, and joins selectable items back into one
 * string.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasItemSeparators
    {
        char[] ItemSeparators { get; }
        IEnumerable<string> GetItems(string value);
        string GetItemString(IEnumerable<ISelectableItem> items);
    }
}
