/*
 * Builds a syntax-editor code snippet that calls a function, optionally prefixed by an object
 * path. Each non-context parameter becomes a $name$ placeholder with a matching literal
 * declaration, so the editor can step through the arguments.
 */
using System;
using System.Text;
using Selmerel.Core;
using QuaneniaSoftware.SyntaxEditor;

namespace Selmerel.WindowsControls
{
    public class RuleFunctionSnippetBuilder
    {
        
        /// <summary>
        /// For example, path "row" and parameters (context c, int a, int b) give "row.Add($a$,
        /// $b$)".
        /// </summary>
        public CodeSnippet BuildFunctionSnippet(IMetaFunction function, string objectPath = null)
        {
            CodeSnippet snippet = new CodeSnippet(function.Name, "Rules", string.Empty);
            StringBuilder builder = new StringBuilder();
            if (objectPath != null)
            {
                builder.Append(objectPath);
                builder.Append(".");
            }
            builder.Append(function.Name);
            builder.Append("(");
            bool paramsAdded = false;

            if (function.Parameters != null)
            {
                for (int i = 0; i < function.Parameters.Count; i++)
                {
                    Parameter param = function.Parameters[i];
                    // Context parameters are left out of both the call text and the declarations.
                    if (param.IsContext)
                        continue;
                    if (paramsAdded)
                        builder.Append(", ");
                    AddParameter(snippet, builder, param);
                    paramsAdded = true;

                    // A null description on the parameter object itself is replaced with an empty
                    // string before the literal uses it.
                    if (String.IsNullOrEmpty(param.Description))
                        param.Description = String.Empty;

                    CodeSnippetLiteral literal = new CodeSnippetLiteral(param.Name, param.Name, param.Description);
                    snippet.Declarations.Add(literal);
                }
            }

            builder.Append(")");
            snippet.CodeText = builder.ToString();

            return snippet;
        }

        

        private void AddParameter(CodeSnippet snippet, StringBuilder builder, Parameter parameter)
        {
            builder.Append(String.Format("${0}$", parameter.Name));
        }
    }
}
