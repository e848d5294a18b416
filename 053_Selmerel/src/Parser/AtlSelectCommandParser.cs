/*
 * Parses the select command into either AtlSelectColumns or AtlSelectColumnsExcept, chosen by
 * whether except follows the column keyword. It then fills that node's Columns with the parsed
 * source column list.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

/// <summary>
/// This parser parses a select command node in the atl language.
/// </summary>
public class AtlSelectCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlSelectCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlSelectCommandParser(string expr) : base(expr)
    {
    }

    public AtlSelectCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        var selectCmd = GetSelectCmdType();
        var sourceColumns = ParseSelectedSourceColumns(1);
        selectCmd.Columns.Nodes.AddRange(sourceColumns.Nodes);

        return selectCmd;
    }

    private AtlSelectColumnsBase GetSelectCmdType()
    {
        // Both the plain keyword and the 'column except' phrase are offered as completions. Either
        // way, the column keyword is consumed here.
        Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.Column), IntellisenseTypes.CompoundKeywords(LexerTokenKind.Column, LexerTokenKind.Except));
        Expect(IntellisenseTypes.SingleReserved(LexerTokenKind.Except), IntellisenseTypes.Column());

        // Except is consumed before returning. An identifier is left in place as the first column
        // for ParseSelectedSourceColumns.
        switch (Lexer.TokenKind)
        {
            case LexerTokenKind.Except:
                ReadNextToken();
                return new AtlSelectColumnsExcept();
            case LexerTokenKind.Identifier:
                return new AtlSelectColumns();
            default:
                throw ParserException(LangErrorType.UnexpectedToken);
        }
    }
}
