/*
 * Declares two enumerations of text-splitting options. SplitterType gives each member an explicit
 * integer, starting from None. SplitMethod pairs each member with an upper-case label held in an
 * EnumDescriptionAttribute.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum SplitterType
    {
        /// <summary>
        /// None is 0, the default value of any uninitialised SplitterType field, so an unset field
        /// reads as None.
        /// </summary>
        None = 0,

        FixedLength = 1,

        Word = 2,

        Sentence = 3,

        Paragraph = 4,
        CharacterText = 5,
        HtmlHeader = 6,
        MarkdownHeader = 7,
        NltkText = 8,
        RecursiveCharacter = 9
    }

    public enum SplitMethod
    {
        /// <summary>
        /// Each label is distinct, so a label maps back to exactly one SplitMethod member.
        /// </summary>
        [Selmerel.Core.EnumDescriptionAttribute("CHARACTER")]
        CharacterBasedSplitting = 0,

        [Selmerel.Core.EnumDescriptionAttribute("RECURSIVECHARACTER")]
        RecursiveCharacterBasedSplitting = 1,

        [Selmerel.Core.EnumDescriptionAttribute("HTMLHEADER")]
        HtmlHeaderSplitting = 2,

        [Selmerel.Core.EnumDescriptionAttribute("HTMLSECTIONTEXT")]
        HtmlSectionBasedSplitting = 3,

        [Selmerel.Core.EnumDescriptionAttribute("SEMANTIC")]
        SemanticSplitting = 4,

        [Selmerel.Core.EnumDescriptionAttribute("SENTENCE")]
        SentenceBasedSplitting = 5,

        [Selmerel.Core.EnumDescriptionAttribute("PARAGRAPH")]
        ParagraphBasedSplitting = 6,

        [Selmerel.Core.EnumDescriptionAttribute("TOKEN")]
        TokenBasedSplitting = 7,
    }
}
