/*
 * Resolves member names on .NET-typed context objects through reflection during type checking.
 * Each IsMember overload looks up a property by the member's token. When it finds one, it writes
 * the property type onto the member node and returns true; otherwise it returns false. The
 * container overload also classifies the member as Element, Collection or Object.
 */
using System;
using System.Collections;

namespace Selmerel.RulesEngine
{
    internal class NetObjectTypeChecker : ObjectTypeChecker
    {
        public override bool IsMember(Core.NetContextEntry entry, AeIdentifier member, NetInterpreter interpreter)
        {
            var pi = entry.NetType.GetProperty(member.Token);
            if (pi != null)
            {
                member.NetType = pi.PropertyType;
                return true;
            }

            return false;
        }

        public override bool IsMember(AeExpression container, AeExpression member, NetInterpreter interpreter)
        {
            Type type = container.NetType;

            // If we're trying to treat a .NET collection as an Selmerel collection, we'll
            // allow traversal and function calls

            if (container.ObjectType == RuleObjectType.Collection && interpreter.IsObjectFunction(member.Token))
            {
                member.ObjectType = RuleObjectType.ObjectFunction;
                member.Meta = container.Meta;
                member.NetType = container.NetType;
                return true;
            }

            var pi = type.GetProperty(member.Token);
            if (pi == null)
            {
                return false;
            }

            member.NetType = pi.PropertyType;

            // Valid element types are stored in normalized form; other types are tested for being
            // a collection before falling back to Object.
            if (Common.IsValidElementType(member.NetType))
            {
                member.NetType = Common.GetNormalizedType(member.NetType);
                member.ObjectType = RuleObjectType.Element;
            }
            else if (IsCollection(member.NetType))
            {
                member.ObjectType = RuleObjectType.Collection;
            }
            else
            {
                member.ObjectType = RuleObjectType.Object;
            }

            return true;
        }

        private bool TypeImplementsInterface(Type type, Type iface)
        {
            // Only exact interface matches count, checked against every interface the type
            // implements.
            Type[] ifaces = type.GetInterfaces();
            foreach (Type ifaceFound in ifaces)
            {
                if (ifaceFound == iface)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsCollection(Type type)
        {
            // A type counts as a collection only if it implements both the non-generic IList and
            // ICollection, so List<T> and arrays qualify but HashSet<T> does not.
            if (TypeImplementsInterface(type, typeof(IList)) && TypeImplementsInterface(type, typeof(ICollection)))
            {
                return true;
            }

            return false;
        }
    }
}
