using System.Collections;

namespace Selmerel.Core;

public interface IMetaObjectList : IList
{
    /// <summary>
    /// Hides the IList indexer for lookup by object name.
    /// </summary>
    new IMetaObject this[string objectName] { get; }

    /// <summary>
    /// Aliases are addressed by position, parallel to the list order.
    /// </summary>
    string GetAlias(int index);

    int IndexOf(string name);
}
