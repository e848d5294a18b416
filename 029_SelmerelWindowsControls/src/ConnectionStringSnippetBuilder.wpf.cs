/*
 * Turns an OdbcSampleConnectionString into an editor code snippet. The snippet text puts each
 * parameter on its own line as key=$value$;, and every value is declared as an editable literal.
 */
using System;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;
using Selmerel.Database;

namespace Selmerel.WindowsControls
{
    class ConnectionStringSnippetBuilderWPF
    {
        public QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet BuildConnectionStringSnippet(OdbcSampleConnectionString sampleConnectionString)
        {
            var codeSnippet = new CodeSnippet
                                  {
                                      Title = sampleConnectionString.ProviderName,
                                      CodeLanguage = "ConnectionString",
                                      CodeText = String.Empty,
                                  };
            var connectionString = new ConnectionString(sampleConnectionString.SampleConnectionString);
            var codeText = new System.Text.StringBuilder();

            // Example: a key Server with value host declares a literal with Id and default text
            // host and tooltip Server. It then appends the line Server=$host$; and a newline.
            foreach (var paramName in connectionString.ConnectionParameters.AllKeys)
            {
                // The literal Id is the parameter value, not its name, so it matches the $value$
                // placeholder written into the text below.
                var literalDeclaration = new CodeSnippetLiteralDeclaration
                                             {
                                                 Id = connectionString.ConnectionParameters[paramName],
                                                 DefaultText = connectionString.ConnectionParameters[paramName],
                                                 ToolTip = paramName
                                             };
                  
                codeSnippet.Declarations.Add(literalDeclaration);

                codeText.Append(paramName);
                codeText.Append("=");
                codeText.Append(String.Format("${0}$",connectionString.ConnectionParameters[paramName]));
                codeText.Append(";");
                codeText.Append("\n");

            }

            // CodeText starts empty in the initializer and is set only here. A sample with no
            // parameters gives an empty snippet text.
            codeSnippet.CodeText = codeText.ToString();
            return codeSnippet;
        }
    }
}
