using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Core;

public interface IMetaObjectList : IList
{
    /// <summary>
    /// Hides the IList indexer for lookup by object name.
    /// </summary>
    new IMetaObject this[string objectName] { get; }

    /// <summary>
    /// Hides the IList indexer so objects come typed by position.
    /// </summary>
    new IMetaObject this[int index] => (IMetaObject)((IList)this)[index];

    /// <summary>
    /// Hides the IList enumerator so foreach gives typed items.
    /// </summary>
    new IEnumerator<IMetaObject> GetEnumerator()
    {
        foreach (var item in (IEnumerable)this)
            yield return (IMetaObject)item;
    }

    /// <summary>
    /// Aliases are addressed by position, parallel to the list order.
    /// </summary>
    string GetAlias(int index);

    int IndexOf(string name);
}
