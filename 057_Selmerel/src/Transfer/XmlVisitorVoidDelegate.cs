/*
 * Visitor callback that receives an XmlMetaObject and a member type and returns nothing.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public delegate void XmlVisitorVoidDelegate(XmlMetaObject meta, MemberType memberType);
}
