/*
 * Visitor callback that is given an ObjectPath and its MemberType and returns a bool to the
 * caller.
 */
namespace Selmerel.Core;

public delegate bool MetaObjectVisitorDelegate(ObjectPath meta, MemberType memberType);
