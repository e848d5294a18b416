/*
 * Visits a parsed expression and re-resolves the paths inside each function call that has a
 * collection anchor, using a separate builder rooted at that anchor; calls without an anchor use
 * the inherited handling.
 */
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine;

//calculates paths in all aggregate functions relative to collection anchor
internal class CollectionFunctionPreprocessor : RelativePathBuilder2
{
    public CollectionFunctionPreprocessor(ObjectPath referencePath, NetInterpreter interpreter) : base(referencePath, interpreter)
    {
    }

    public override AeExpression Function(AeFunction node)
    {
        if (node.CollectionAnchor == null)
        {
            return base.Function(node);
        }

        // The fresh interpreter declares only the anchor's object, so the nested rewrite resolves
        // names against that object alone.
        var interpreter = new NetInterpreter(false);
        interpreter.Declare(node.CollectionAnchor.Meta.Name, node.CollectionAnchor.Meta, true);
        var builder = new RelativePathBuilder2(node.CollectionAnchor, interpreter);
        return builder.Process(node);
    }

    protected override AeExpression RunVisitor(AeExpression expr)
    {
        return expr.Accept(this);
    }
}
