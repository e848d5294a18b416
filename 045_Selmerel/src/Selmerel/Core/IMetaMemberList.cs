/*
 * A non-generic IList of meta members that adds lookup by member name, returning either the member
 * or its index.
 */
using System.Collections;

namespace Selmerel.Core;

public interface IMetaMemberList : IList
{
    IMetaMember this[string name]
    {
        get;
    }

    int IndexOf(string name);
}
