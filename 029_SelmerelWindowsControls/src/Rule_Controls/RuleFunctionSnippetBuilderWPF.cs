/*
 * Turns a function description into an editor code snippet that inserts a call such as
 * "Order.Name($a$, $b$)". Each parameter that is not a context parameter becomes a $name$
 * placeholder with a literal declaration whose default text is the name and whose tooltip is the
 * description. The result can be passed to the SQL editor's ActivateSnippet.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Linq;
using System.Text;

namespace Selmerel.WindowsControls.Rule_Controls
{
    public class RuleFunctionSnippetBuilderWPF
    {
        public QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet BuildFunctionSnippet(IMetaFunction function, string objectPath = null)
        {
            var snippet = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet
            {
                Title = function.Name,
                CodeLanguage = Localizable.Strings.Rules,
                CodeText = string.Empty
            };
            var builder = new StringBuilder();
            if (objectPath != null)
            {
                builder.Append(objectPath);
                builder.Append('.');
            }
            builder.Append(function.Name);
            builder.Append('(');
            // The flag adds ", " before every parameter except the first one written. For example,
            // parameters (context, a, b) with context skipped produce "Name($a$, $b$)".
            var isParameterAddedBefore = false;
            if (function.Parameters != null)
            {
                for (var i = 0; i < function.Parameters.Count; i++)
                {
                    var parameter = function.Parameters[i];
                    // Context parameters appear neither in the call text nor in the declarations.
                    if (parameter.IsContext)
                    {
                        continue;
                    }
                    if (isParameterAddedBefore)
                    {
                        builder.Append(", ");
                    }
                    AddParameter(snippet, builder, parameter);
                    isParameterAddedBefore = true;
                    // A null description is replaced on the parameter object itself, so the change
                    // persists beyond this call.
                    if (string.IsNullOrEmpty(parameter.Description))
                    {
                        parameter.Description = string.Empty;
                    }
                    var snippetParameter = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippetLiteralDeclaration()
                    {
                        Id = parameter.Name,
                        DefaultText = parameter.Name,
                        ToolTip = parameter.Description
                    };
                    snippet.Declarations.Add(snippetParameter);
                }
            }
            // A null or empty parameter list produces "Name()".
            builder.Append(')');
            snippet.CodeText = builder.ToString();
            return snippet;
        }

        private void AddParameter(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet, StringBuilder builder, Parameter parameter)
        {
            // The $ delimiters mark a literal field whose text matches the declaration Id added
            // for the same parameter.
            builder.Append($"${parameter.Name}$");
        }
    }
}
