using System.Collections;

namespace Selmerel.Core;

public interface IRelationshipList : IList
{
    int IndexOf(string name);
    IEnumerable<IRelationship> GetAllForParentAction(string actionName);
    IEnumerable<IRelationship> GetAllForChildAction(string actionName);
}
