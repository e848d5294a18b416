/*
 * Builds CodeDom expressions for generated code. GetContextMember yields
 * ((T)interpreter.Context[i].Value), where i is the entry's index in the context and T is its
 * NetType, and GenerateMember adds a property read named by the identifier's token.
 */
using System.CodeDom;
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    public class NetObjectGenerator : ObjectGenerator
    {
        public override CodeExpression GetContextMember(string name, NetInterpreter interpreter)
        {
            NetContextEntry entry = interpreter.Context[name];
            if (entry == null)
            {
                // A name with no context entry is rejected before any code is built.
                throw new LangException(string.Format("Invalid object <{0}>.", name));
            }

            // The generated code refers to a variable named interpreter, so one with that name
            // must exist where this code is compiled.
            var context = new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("interpreter"), "Context");
            var index = new CodePrimitiveExpression(interpreter.Context.IndexOf(entry));
            var value = new CodePropertyReferenceExpression(new CodeIndexerExpression(context, index), "Value");
            var cast = new CodeCastExpression(entry.NetType, value);

            return cast;
        }

        public override CodeExpression GenerateMember(CodeExpression container, AeExpression identifier, NetInterpreter interpreter)
        {
            var reference = new CodePropertyReferenceExpression(container, identifier.Token);
            return reference;
        }
    }
}
