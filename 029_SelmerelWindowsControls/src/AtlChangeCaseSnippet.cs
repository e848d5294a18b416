/*
 * Defines the change-case snippet, whose command starts with AlphaCase.None and whose only
 * placeholder is a declaration for the case.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlChangeCaseSnippet : AtlTransformationSnippet
    {
        public AtlChangeCaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlChangeCase;
            SnippetCommand = new AtlChangeCase { AlphaCase = AlphaCase.None };
            // Records the Case declaration now; IntializeSnippet calls the override again before
            // it copies the declarations into the snippet.
            AddCodeSnippetDeclarationsExplicit();
        }

        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.Case);
        }
    }
}
