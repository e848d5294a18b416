/*
 * Abstract contract for deciding whether a name is a member of a context entry or of a typed
 * container expression.
 */
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    internal abstract class ObjectTypeChecker
    {
        public abstract bool IsMember(NetContextEntry entry, AeIdentifier member, NetInterpreter interpreter);
        public abstract bool IsMember(AeExpression container, AeExpression member, NetInterpreter interpreter);
    }
}
