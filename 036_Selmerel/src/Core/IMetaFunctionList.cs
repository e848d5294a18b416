/*
 * Untyped list of functions with lookup by name, index-by-name and a containment check.
 */
using System.Collections;

namespace Selmerel.Core;

public interface IMetaFunctionList : IList
{
    new IMetaFunction this[string name] { get; }

    int IndexOf(string name);

    bool Contains(string name);
}
