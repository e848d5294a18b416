using System.Collections;

namespace Selmerel.Core;

public interface IMetaElementList : IList
{
    /// <summary>
    /// Hides the IList indexer so elements can be found by name.
    /// </summary>
    new IMetaElement this[string name] { get; }

    int IndexOf(string elementName);

    bool Contains(string elementName);
}
