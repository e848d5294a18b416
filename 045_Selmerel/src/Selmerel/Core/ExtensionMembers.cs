/*
 * Lists a metatype's members by recursing up the BaseType chain, yielding base members before the
 * type's own. For C deriving from B, which derives from A, the order is A's members, then B's,
 * then C's. Items are produced lazily as they are enumerated.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    public static class ExtensionMembers
    {
        public static IEnumerable<IMetaMember> GetAllMembers(this IMetaType metaType)
        {
            if (metaType.BaseType != null)
            {
                foreach (IMetaMember baseMember in metaType.BaseType.GetAllMembers())
                {
                    yield return baseMember;
                }
            }

            foreach (IMetaMember member in metaType.Members)
            {
                yield return member;
            }
        }
    }
}
