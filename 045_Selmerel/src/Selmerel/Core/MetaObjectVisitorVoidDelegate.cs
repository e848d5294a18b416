/*
 * Has the same visitor signature as MetaObjectVisitorDelegate but returns nothing.
 */
namespace Selmerel.Core;

public delegate void MetaObjectVisitorVoidDelegate(ObjectPath meta, MemberType memberType);
