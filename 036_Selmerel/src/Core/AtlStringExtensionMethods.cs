using System.CodeDom;
using System.CodeDom.Compiler;

namespace Selmerel.Core;

public static class AtlStringExtensionMethods
{
    public static string ToLiteralWithoutQuotes(this string input)
    {

        using (var writer = new StringWriter())
        {
            using (var provider = CodeDomProvider.CreateProvider("CSharp"))
            {
                provider.GenerateCodeFromExpression(new CodePrimitiveExpression(input), writer, null);
                var literal = writer.ToString();
                return literal[1..^1];
            }
        }
    }
}
