/*
 * Pairs an expression's text with the object that holds it, so that path rewriting can check the
 * holder's layout fields.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ExpressionContext
{
    public ExpressionContext(IHasExpression expressionContainer, string expressionText)
    {
        ExpressionContainer = expressionContainer;
        ExpressionText = expressionText;
    }

    public string ExpressionText { get; }
    public IHasExpression ExpressionContainer { get; }
}

internal static class ExpressionContextExtensions
{
    /// <summary>
    /// Returns false when the container has no layout support or its layout is null; otherwise
    /// returns true only if the layout's fields contain the name.
    /// </summary>
    public static bool ContainsField(this IHasExpression container, string fieldName)
    {
        if (container is not IHasLayout hasLayout)
            return false;
        return hasLayout.Layout?.Fields.Contains(fieldName) ?? false;
    }
}
