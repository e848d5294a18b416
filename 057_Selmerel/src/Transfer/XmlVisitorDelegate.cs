/*
 * Visitor callback that receives an XmlMetaObject and a member type and returns a bool.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public delegate bool XmlVisitorDelegate(XmlMetaObject meta, MemberType memberType);
}
