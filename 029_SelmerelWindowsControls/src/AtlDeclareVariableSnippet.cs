/*
 * Defines the snippet that declares a variable; its identifier is a single placeholder taken from
 * the variable-name string and recorded as a declaration.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;

namespace Selmerel.WindowsControls
{
    public class AtlDeclareVariableSnippet : AtlTransformationSnippet
    {
        public AtlDeclareVariableSnippet()
        {
            SnippetName = Localizable.Commands.AtlVariable;
            SnippetCommand = new AtlVariable(identifier:AddIdentifier(columnName: Localizable.Strings.VariableName));
        }
    }
}
