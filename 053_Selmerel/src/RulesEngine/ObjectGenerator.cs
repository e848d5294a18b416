/*
 * Abstract contract for emitting CodeDom expressions that read a named context object or a member
 * of a container.
 */
using System.CodeDom;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    public abstract class ObjectGenerator
    {
        public abstract CodeExpression GetContextMember(string name, NetInterpreter interpreter);
        public abstract CodeExpression GenerateMember(CodeExpression container, AeExpression identifier, NetInterpreter interpreter);
    }
}
