/*
 * Holds the shared machinery for ATL code snippets. A derived constructor sets a command and a
 * display name, and while building the command it calls the Add helpers; each helper records a
 * literal declaration and returns the placeholder text that goes into the command.
 * IntializeSnippet later turns that state into a CodeSnippet: it generates the command's code,
 * lets the subclass add further declarations, then copies every recorded declaration. Declarations
 * live in one per-instance list, so a helper must run before IntializeSnippet for its declaration
 * to appear. The file also holds the add-field snippet.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public abstract class AtlCodeSnippetBase
    {
        /// <summary>
        /// Grows with every Add helper call and every AddCodeSnippetDeclarationsExplicit call;
        /// nothing in the class removes entries.
        /// </summary>
        private readonly List<ICodeSnippetDeclaration> _SnippetDeclarations = new();
        private readonly ImageSource _SnippetImage = IconManager.GetImage(Localizable.Images.Comment16_Image);
        public AtlCommand SnippetCommand { get; set; }
        public LocalizableCommand SnippetName { get; set; }

        /// <summary>
        /// Without an init value the unscaled Comment16 image is used; a value supplied in an
        /// object initializer is first scaled to 20 by 20.
        /// </summary>
        public ImageSource SnippetImage
        {
            get => _SnippetImage;
            init => _SnippetImage = IconManager.ResizeImage(value, 20, 20);
        }

        public virtual void AddCodeSnippetDeclarationsExplicit() { }

        /// <summary>
        /// Returns null only when no command is set. If any step throws, the exception is caught
        /// and the snippet is returned as far as it got, for example with empty code text when
        /// GenerateCode failed.
        /// </summary>
        public CodeSnippet IntializeSnippet()
        {
            if (SnippetCommand == null) return null;

            CodeSnippet snippet = new CodeSnippet { CodeText = string.Empty };
            try
            {
                snippet.Title = SnippetName?.MenuItemText;
                snippet.Tag = SnippetName?.MenuItemText;
                snippet.SnippetTypes = CodeSnippetTypes.Expansion;
                snippet.CodeText = SnippetCommand.GenerateCode();
                // The hook runs on every call, so calling IntializeSnippet twice on one instance
                // appends its declarations to the list again.
                AddCodeSnippetDeclarationsExplicit();
                _SnippetDeclarations.ForEach(delegate (ICodeSnippetDeclaration declarationToken)
                {
                    snippet.Declarations.Add(declarationToken);
                });
            }
            catch(Exception e)
            {
            }
            
            return snippet;
        }

        /// <summary>
        /// A null or empty name falls back to ColumnName; for example, AddColumn() gives a column
        /// whose identifier is $&lt;ColumnName&gt;$ and records a declaration with id
        /// &lt;ColumnName&gt;.
        /// </summary>
        protected AtlColumn AddColumn(string columnName = "")
        {
            var defaultColumnName = string.IsNullOrEmpty(columnName)
                                       ? "ColumnName"
                                       : columnName;
            return new AtlColumn(identifier: AddIdentifier(defaultColumnName));
        }

        /// <summary>
        /// Wraps a single placeholder expression, built from the given name, in a selection list.
        /// </summary>
        protected AtlSelectedExpressions AddSelectedExpressions(string columnName)
        {
            return new AtlSelectedExpressions(
                expressions: new[]
                {
                    AddExpression(
                        columnName: columnName
                    )
                });
        }

        protected AtlExpression AddExpression(string columnName)
        {
            return new AtlExpression(
                expression: AddIdentifier(
                    columnName: columnName
                )
            );
        }

        protected AeIdentifier AddIdentifier(string columnName)
        {
            return new AeIdentifier(
                token: AddSnippetDeclarationToken(
                    tokenValue: columnName
                ));
        }

        /// <summary>
        /// The constant is always typed as a string, whatever its placeholder text is.
        /// </summary>
        protected AeConstant AddConstant(string constantName)
        {
            return new AeConstant(
                value: AddSnippetDeclarationToken(tokenValue: constantName),
                type: DataType.String
            );
        }

        public virtual void UpdateSnippetCommand(AtlCommand command = null)
        {

        }

        /// <summary>
        /// For a value such as Name, the declaration gets id and default text &lt;Name&gt;, and the
        /// method returns $&lt;Name&gt;$, the dollar-wrapped form that refers to that literal
        /// inside snippet code text. Calling it twice with the same value records two declarations
        /// with the same id.
        /// </summary>
        protected string AddSnippetDeclarationToken(string tokenValue)
        {
            var tokenName = $"<{tokenValue}>";
            _SnippetDeclarations.Add(new CodeSnippetLiteralDeclaration
            {
                Id = tokenName,
                DefaultText = tokenName
            });
            return $"${tokenName}$";
        }
    }

    /// <summary>
    /// Add-field snippet: its command adds one column named by the default ColumnName placeholder.
    /// </summary>
    public class AtlAddFieldSnippet : AtlTransformationSnippet
    {
        public AtlAddFieldSnippet()
        {
            SnippetName = Localizable.Commands.AtlAddField;
            SnippetCommand = new AtlAddColumn(
                column: AddColumn());
        }
    }
}
