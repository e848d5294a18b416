/*
 * Queries a relationship list by object name or by alias.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public static class IRelationshipListExtensionMethods
    {
        public static IEnumerable<IRelationship> GetAllForAction(this IRelationshipList list, string actionName)
        {
            return list.Cast<IRelationship>().Where(item => item.ParentObjectName == actionName || item.ChildObjectName == actionName);
        }

        public static bool Contains(this IRelationshipList list, string alias)
        {
            // Only parent aliases are matched, and each item is cast to IDbRelationship, which
            // throws if an item does not implement it.
            return list.Cast<IDbRelationship>().Any(item => item.ParentAlias == alias);
        }
    }
}
