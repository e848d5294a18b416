using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Numeric values are explicit, so existing members should keep their numbers.
    /// </summary>
    public enum SplitterType
    {
        None = 0,

        FixedLength = 1,

        Word = 2,

        Sentence = 3,

        Paragraph = 4,
    }

    /// <summary>
    /// The description strings are the names used for each method; keep them unchanged when
    /// renaming members.
    /// </summary>
    public enum SplitMethod
    {
        [Core.EnumDescriptionAttribute("CHARACTER")]
        CharacterBasedSplitting = 0,

        [Core.EnumDescriptionAttribute("RECURSIVECHARACTER")]
        RecursiveCharacterBasedSplitting = 1,

        [Core.EnumDescriptionAttribute("HTMLHEADER")]
        HtmlHeaderSplitting = 2,

        [Core.EnumDescriptionAttribute("HTMLSECTIONTEXT")]
        HtmlSectionBasedSplitting = 3,

        [Core.EnumDescriptionAttribute("SEMANTIC")]
        SemanticSplitting = 4,

        [Core.EnumDescriptionAttribute("SENTENCE")]
        SentenceBasedSplitting = 5,

        [Core.EnumDescriptionAttribute("PARAGRAPH")]
        ParagraphBasedSplitting = 6,

        [Core.EnumDescriptionAttribute("TOKEN")]
        TokenBasedSplitting = 7,
    }
}
