using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Core;

public interface IMetaElementList : IList
{
    /// <summary>
    /// Hides the IList indexer so elements can be found by name.
    /// </summary>
    new IMetaElement this[string name] { get; }

    /// <summary>
    /// Hides the IList indexer so elements come typed by position.
    /// </summary>
    new IMetaElement this[int index] => (IMetaElement)((IList)this)[index];

    /// <summary>
    /// Hides the IList enumerator so foreach gives typed items.
    /// </summary>
    new IEnumerator<IMetaElement> GetEnumerator()
    {
        foreach (var item in (IEnumerable)this)
            yield return (IMetaElement)item;
    }

    int IndexOf(string elementName);

    bool Contains(string elementName);
}
