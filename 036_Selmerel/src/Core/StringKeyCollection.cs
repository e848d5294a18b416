/*
 * Strings keyed by themselves, so adding a duplicate string throws.
 */
using System.Collections.ObjectModel;

namespace Selmerel.Core;

public class StringKeyCollection : KeyedCollection<string, string>
{
    protected override string GetKeyForItem(string item)
    {
        return item;
    }
}
