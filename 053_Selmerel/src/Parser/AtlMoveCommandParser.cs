/*
 * Parses the body of a 'move' command: the keyword column, a source column, then either
 * before/after a second column or to followed by start, end, index N, or left/right by N. Each
 * branch builds its own move-key node, which Parse wraps in an AtlMoveColumn.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

/// <summary>
/// A command parser for the 'move' operation.
/// </summary>
public class AtlMoveCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlMoveCommandParser(TextReader reader)
    : base(reader)
    {
    }

    public AtlMoveCommandParser(string expr)
        : base(expr)
    {
    }

    public AtlMoveCommandParser(LexerBase lexer)
        : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Column));
        return new AtlMoveColumn(ParseMoveKey());
    }

    /// <summary>
    /// Parses the move key: either to start/end, and/or the position relative to other column name
    /// </summary>
    private AtlMoveKeyBase ParseMoveKey()
    {
        var column = ParseSourceColumn();
        Expect(IntellisenseTypes.Reserved(LexerTokenKind.To, LexerTokenKind.Before, LexerTokenKind.After));
        // The keyword is read without advancing, so if it is neither After nor Before it stays
        // current for the To check below.
        var andOperator = Lexer.TokenKind;
        if(andOperator is LexerTokenKind.After or LexerTokenKind.Before)
        {
            ReadNextToken();
            var targetColumn = ParseSourceColumn();
            // For example, "column A before B" yields AtlMoveBeforeColumn(A, B), and "after"
            // yields the After variant.
            return andOperator == LexerTokenKind.Before
                ? new AtlMoveBeforeColumn(column, targetColumn)
                : new AtlMoveAfterColumn(column, targetColumn);
        }

        // Reached only when the keyword was not Before or After, so To is the one remaining
        // keyword this path accepts.
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.To));

        return ParseOtherMoveKeys();

        // -- LOCAL FUNCTIONS -- //

        AtlMoveKeyBase ParseOtherMoveKeys()
        {
            // Offers start, end and index as single keywords, and left/right as compound forms
            // that must be followed by "by".
            Expect(IntellisenseTypes.Move([.. IntellisenseTypes.Reserved(LexerTokenKind.Start, LexerTokenKind.End, LexerTokenKind.Index),
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Left, LexerTokenKind.By),
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Right, LexerTokenKind.By)]).OfType<IExpectedToken>().ToArray());

            var moveKind = Lexer.TokenKind;
            switch (moveKind)
            {
                case LexerTokenKind.Start:
                case LexerTokenKind.End:
                    ReadNextToken();
                    return moveKind == LexerTokenKind.Start
                        ? new AtlMoveToStart(column)
                        : new AtlMoveToEnd(column);

                case LexerTokenKind.Left:
                case LexerTokenKind.Right:
                    // The left/right token is consumed first, then "by" is required before the
                    // integer displacement.
                    ReadNextToken();
                    Accept(IntellisenseTypes.Reserved(LexerTokenKind.By));
                    Expect(IntellisenseTypes.IntegerConstant(AtlTokenDescription.Displacement));
                    var integer = ParseInteger();
                    // For example, "to right by 2" yields AtlMoveToRight(column, 2).
                    return moveKind == LexerTokenKind.Right
                        ? new AtlMoveToRight(column, integer)
                        : new AtlMoveToLeft(column, integer);

                case LexerTokenKind.Index:
                    ReadNextToken();
                    Expect(IntellisenseTypes.IntegerConstant(AtlTokenDescription.Index));
                    var index = ParseInteger();
                    return new AtlMoveToSpecifiedIndex(column, index);

                default:
                    // Any other keyword after to raises an unexpected-token parser error.
                    throw ParserException(LangErrorType.UnexpectedToken);
            }
        }
    }
}
