/*
 * Escapes a string as C# literal text without the surrounding quotes. It has the C# CodeDOM
 * provider emit each character as a one-character string literal, then keeps the text between that
 * literal's quotes.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Text;

namespace Selmerel.Core;

public static class AtlStringExtensionMethods
{
    public static string ToLiteralWithoutQuotes(this string input)
    {

        using (var writer = new StringWriter())
        {
            using (var provider = CodeDomProvider.CreateProvider("CSharp"))
            {
                var builder = new StringBuilder();
                foreach (var c in input)
                {
                    provider.GenerateCodeFromExpression(new CodePrimitiveExpression(c.ToString()), writer, null);
                    var literal = writer.ToString();
                    builder.Append(literal[1..^1]);
                    // Clearing the writer keeps each slice to a single character's literal.
                    writer.GetStringBuilder().Clear();
                }
                return builder.ToString();
            }
        }
    }
}
