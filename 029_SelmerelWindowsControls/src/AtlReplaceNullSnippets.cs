/*
 * Groups the replace-nulls snippets under a base that sets the shared menu text, so the snippet
 * provider shows the base as a folder. One subclass sets the flag for replacing null strings with
 * blanks, and the other sets the flag for replacing null numerics with zeros. Neither records any
 * declaration.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlReplaceNullsBaseSnippet : AtlTransformationSnippet
    {
        public AtlReplaceNullsBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlReplaceNulls;
        }
    }

    public class AtlReplaceStringWithBlanksSnippet : AtlReplaceNullsBaseSnippet
    {
        public AtlReplaceStringWithBlanksSnippet()
        {
            SnippetName = Localizable.Commands.AtlReplaceString;
            SnippetCommand = new AtlReplaceNulls
            {
                ReplaceNullStringsWithBlanks = true
            };
        }
    }

    public class AtlReplaceNumericsWithZeros : AtlReplaceNullsBaseSnippet
    {
        public AtlReplaceNumericsWithZeros()
        {
            SnippetName = Localizable.Commands.AtlReplaceNumerics;
            SnippetCommand = new AtlReplaceNulls
            {
                ReplaceNullNumericsWithZeros = true
            };
        }
    }
}
