using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.RulesEngine;

/// <summary>
/// Provides extension methods for <see cref="AeConstant"/>.
/// </summary>
public static class AeConstantExtensionMethods
{
    #region Verbatim string

    private const string DoubleQuoteVerbatimStringStart = "@\"";
    private const string SingleQuoteVerbatimStringStart = "@'";

    /// <summary>
    /// Checks if the specified <paramref name="constant"/> is a double-quoted verbatim string implemented for Antlr reserved quote '"'. Ex: @"string".
    /// </summary>
    private static bool IsDoubleQuoteVerbatimString(this AeConstant constant)
    {
        // Expression prefers Path text over ExpressionText, so the verbatim check runs on
        // whichever of these is shown.
        var verbatimString = constant.Expression;
        
        var isVerbatimString = verbatimString.StartsWith(DoubleQuoteVerbatimStringStart);
        var isDoubleQuoteString = verbatimString.EndsWith('"');
        
        return isVerbatimString && isDoubleQuoteString;    
    }
    
    /// <summary>
    /// Checks if the specified <paramref name="constant"/> is a single-quoted verbatim string
    /// prefixed with "@". Ex: @'string'.
    /// </summary>
    private static bool IsSingleQuoteVerbatimString(this AeConstant constant)
    {
        var verbatimString = constant.Expression;
        
        var isVerbatimString = verbatimString.StartsWith(SingleQuoteVerbatimStringStart);
        var isDoubleQuoteString = verbatimString.EndsWith('\'');
        
        return isVerbatimString && isDoubleQuoteString;    
    }
    
    private static bool IsVerbatimString(this AeConstant constant)
    {
        return constant.IsDoubleQuoteVerbatimString() || constant.IsSingleQuoteVerbatimString();    
    }
    
    #endregion

    /// <summary>
    /// Gets the literal string of the constant.
    /// </summary>
    private static string GetLiteralString(this AeConstant constant)
    {
        // When the shown expression and the value have the same length, the expression has no
        // enclosing quotes. Otherwise it is treated as quote-enclosed, and existing escapes are
        // kept as they are.
        var expression = constant.Expression;
        var value = constant.Value?.ToString();
        
        var escape = new AtlStringLiteralProcessor(expression, false);
        
        // In some cases where contract is not as expected and expression length is greater than constant.Value.
        // In such cases processing constant must not escape characters that are already escaped.
        if (!expression.Length.Equals(value?.Length))
            return escape.ToLiteralForQuotesEnclosedString();

        return escape.ToLiteralForUnEnclosedString();
    }
    
    /// <summary>
    /// Gets the literal string (<see cref="GetLiteralString"/>) and ensures the returned value remains enclosed in double/single quotes.
    /// </summary>
    public static string GetLiteralStringWithQuotes(this AeConstant constant)
    {
        // Value.ToString() is called without a null check, so a constant with a null Value throws
        // here.
        var expression = constant.Expression;
        var value = constant.Value.ToString();
        
        if (constant.IsVerbatimString())
            return expression; // as it contains "" or '' quotes with proper escape characters
        
        var literalString = constant.GetLiteralString(); 
        // An unquoted expression is wrapped in double quotes. A quoted expression reuses its own
        // first character as the quote.
        var quote = expression.Length.Equals(value?.Length) 
            ? '"' 
            : expression.FirstOrDefault(); // extract quote from expression
        
        return $"{quote}{literalString}{quote}";
    }
    
    /// <summary>
    /// Gets the literal string (<see cref="GetLiteralString"/>) and ensures the returned value
    /// does not remain enclosed in double/single quotes.
    /// </summary>
    public static string GetLiteralStringWithoutQuotes(this AeConstant constant)
    {
        // A verbatim string is returned as written, prefix and quotes included.
        return constant.IsVerbatimString()
            ? constant.Expression // as its already attached with necessary escape characters
            : GetLiteralString(constant); // string type constant without quotes
    }
    
    public static string GetLiteralStringForValue(this AeConstant constant)
    {
        // This escapes the value text itself and is used when the constant has no Token. A null
        // Value throws here.
        var escape = new AtlStringLiteralProcessor(constant.Value.ToString(), treatBraceAsEscape: true);
        return escape.ToLiteralForConstantString();
    }
}
