/*
 * Groups the character-removal snippets under a base that sets the shared remove menu text. Each
 * subclass builds an AtlRemoveCharacters command with one removal flag set to true. Only the
 * specified-characters variant also carries a placeholder, a string constant for the characters to
 * remove. The other variants record no declarations, so their snippets consist of generated code
 * alone.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlRemoveCharactersBaseSnippet : AtlTransformationSnippet
    {
        /// <summary>
        /// No command is set, so the provider uses this type only as the folder that holds its
        /// seven subclasses.
        /// </summary>
        public AtlRemoveCharactersBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemove;
        }
    }

    public class AtlRemoveCharactersSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveCharactersSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveCharacters;
            // The one variant with a placeholder: the flag enables removal of specified characters
            // and the constant supplies which characters.
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveSpecifiedCharacters = true,
                CharactersToRemove = AddConstant(Localizable.Strings.StringLiteral)
            };
        }
    }

    public class AtlRemoveWhiteSpacesSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveWhiteSpacesSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveWhiteSpaces;
            // Only the all-whitespace flag is set; the other flags keep whatever defaults the
            // command type gives them.
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveAllWhitespaces = true
            };
        }
    }

    public class AtlRemoveLeadingAndTrailingWhitespacesSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveLeadingAndTrailingWhitespacesSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveLeadingAndTrailingWhiteSpaces;
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveLeadingAndTrailingWhitespaces = true
            };
        }
    }

    public class AtlRemoveTabsAndLineBreaksSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveTabsAndLineBreaksSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveTabsAndLineBreaks;
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveTabsAndLineBreaks = true
            };
        }
    }

    public class AtlRemoveDuplicateWhiteSpacesSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveDuplicateWhiteSpacesSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveDuplicateWhiteSpaces;
            // Like the other flag-only variants, this records no declaration, so IntializeSnippet
            // copies an empty list.
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveDuplicateWhitespaces = true
            };
        }
    }

    public class AtlRemoveLettersSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveLettersSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveLetters;
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveLetters = true
            };
        }
    }

    public class AtlRemoveDigitsSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemoveDigitsSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemoveDigits;
            SnippetCommand = new AtlRemoveCharacters
            {
                RemoveDigits = true
            };
        }
    }

    public class AtlRemovePunctuationsSnippet : AtlRemoveCharactersBaseSnippet
    {
        public AtlRemovePunctuationsSnippet()
        {
            SnippetName = Localizable.Commands.AtlRemovePunctuations;
            SnippetCommand = new AtlRemoveCharacters
            {
                RemovePunctuationCharacters = true
            };
        }
    }
}
