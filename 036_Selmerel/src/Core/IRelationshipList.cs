using System.Collections;

namespace Selmerel.Core;

public interface IRelationshipList : IList
{
    int IndexOf(string name);
    IEnumerable<IRelationship> GetAllForParentAction(string actionName);
    IEnumerable<IRelationship> GetAllForChildAction(string actionName);

    /// <summary>
    /// Hides the IList enumerator so foreach gives typed relationships.
    /// </summary>
    new IEnumerator<IRelationship> GetEnumerator()
    {
        foreach (var item in (IEnumerable)this)
            yield return (IRelationship)item;
    }
}
