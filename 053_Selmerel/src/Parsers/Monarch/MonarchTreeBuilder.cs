using Antlr4.Runtime;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Monarch;

/// <summary>
/// Parses a Monarch expression and builds the rules-engine expression tree for it.
/// </summary>
internal static class MonarchTreeBuilder
{
    public static AeExpression BuildTree(string expression)
    {
        var tokens = new CommonTokenStream(new ListTokenSource(MonarchTokenizer.Tokenize(expression)));
        var parser = new MonarchParser(tokens);
        return parser.prog().expression().Accept(new MonarchTreeBuilderVisitor());
    }
}
