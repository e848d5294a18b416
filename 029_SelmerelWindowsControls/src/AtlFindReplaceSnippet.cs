/*
 * Defines the find-and-replace snippet with string-constant placeholders for the find and replace
 * values. Both are built from an empty string, so each becomes <> and the two declarations share
 * that id.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlFindReplaceSnippet : AtlTransformationSnippet
    {
        public AtlFindReplaceSnippet()
        {
            SnippetName = Localizable.Commands.AtlFindReplace;
            SnippetCommand = new AtlFindReplace
            {
                FindString = AddConstant(string.Empty),
                ReplaceString = AddConstant(string.Empty)
            };
        }
    }
}
