/*
 * Parses the remove command. It reads a comma-separated list of things to strip, then an optional
 * for clause that names source columns. The options are letters, digits, punctuations, characters
 * followed by a string literal, and four multi-word whitespace and tab/line-break phrases. Each
 * option sets one flag on an AtlRemoveCharacters node, and that node is returned as the command.
 * The list of expected tokens shrinks after every pick, so an option already used is no longer
 * offered.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlRemoveCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlRemoveCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlRemoveCommandParser(string expr) : base(expr)
    {
    }

    public AtlRemoveCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        bool isNextTokenAComma;

        var removeNodeCommand = new AtlRemoveCharacters();
        // Single-word options. The four compound phrases added below are offered alongside them as
        // completions.
        var removeCommandTokens = new[]
        {
            LexerTokenKind.Letters, LexerTokenKind.Digits, LexerTokenKind.Punctuations, LexerTokenKind.Characters
        };

        var expected = new List<IExpectedToken>(IntellisenseTypes.Reserved(removeCommandTokens))
        {
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.Tabs, LexerTokenKind.And, LexerTokenKind.Line, LexerTokenKind.Breaks),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.Duplicate, LexerTokenKind.Whitespaces),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.All, LexerTokenKind.Whitespaces),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.Leading, LexerTokenKind.And, LexerTokenKind.Trailing, LexerTokenKind.Whitespaces)
        }.ToArray();
        do
        {
            Expect(expected);
            var tokenKind = Lexer.TokenKind;
            // Drops the entry whose Kind matches the token just read. For example, after 'letters'
            // only digits, punctuations, characters and the compound phrases remain expected.
            expected = expected.Where(item => !(item.Kind == tokenKind)).ToArray();
            // The parser advances before the switch so that ConsumeKeyword and the string literal
            // parse start on the word after the option's first word.
            ReadNextToken();
            switch (tokenKind)
            {
                case LexerTokenKind.All:
                    removeNodeCommand.RemoveAllWhitespaces = true;
                    ConsumeKeyword(LexerTokenKind.Whitespaces);
                    break;
                case LexerTokenKind.Leading:
                    removeNodeCommand.RemoveLeadingAndTrailingWhitespaces = true;
                    // Leading must be followed by 'and trailing whitespaces', and each of those
                    // words goes through Accept in that order.
                    ConsumeKeyword(LexerTokenKind.And, LexerTokenKind.Trailing, LexerTokenKind.Whitespaces);
                    break;
                case LexerTokenKind.Tabs:
                    removeNodeCommand.RemoveTabsAndLineBreaks = true;
                    ConsumeKeyword(LexerTokenKind.And, LexerTokenKind.Line, LexerTokenKind.Breaks);
                    break;
                case LexerTokenKind.Duplicate:
                    removeNodeCommand.RemoveDuplicateWhitespaces = true;
                    ConsumeKeyword(LexerTokenKind.Whitespaces);
                    break;
                case LexerTokenKind.Letters:
                    removeNodeCommand.RemoveLetters = true;
                    break;
                case LexerTokenKind.Digits:
                    removeNodeCommand.RemoveDigits = true;
                    break;
                case LexerTokenKind.Punctuations:
                    removeNodeCommand.RemovePunctuationCharacters = true;
                    break;
                case LexerTokenKind.Characters:
                    // Characters takes a string literal holding the set to remove. For example,
                    // characters '#@' stores that literal and sets RemoveSpecifiedCharacters.
                    Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.CharactersToRemove));
                    removeNodeCommand.CharactersToRemove = ParseStringLiteral();
                    removeNodeCommand.RemoveSpecifiedCharacters = true;
                    break;
                default:
                    throw ParserException(LangErrorType.UnexpectedToken);
            }

            // Captured before the optional comma is consumed, because a following comma is what
            // repeats the loop.
            isNextTokenAComma = Lexer.TokenKind == LexerTokenKind.Comma;
            // Once every option has been used, the expected list is empty and no comma is offered.
            if (expected.Any())
                ExpectOptional(IntellisenseTypes.Reserved(LexerTokenKind.Comma));
        }
        while (isNextTokenAComma);

        // Without a for clause, Columns stays empty.
        var sourceColumns = ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.For), ParseExpectedSourceColumns);
        if (sourceColumns != null)
            removeNodeCommand.Columns.Nodes.AddRange(sourceColumns.Nodes);

        return removeNodeCommand;
    }

    private AtlSelectedColumns ParseExpectedSourceColumns() => ParseSelectedSourceColumns(1);

    private void ConsumeKeyword(params LexerTokenKind[] tokens) => tokens.ForEach(token => Accept(IntellisenseTypes.Reserved(token)));
}
