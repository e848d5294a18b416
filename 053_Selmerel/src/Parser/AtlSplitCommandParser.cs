/*
 * Parses 'column <source> on <delimiter string> names <new columns>' in that fixed order. The
 * result is an AtlSplitColumn holding the source column, the destination columns and the delimiter
 * literal.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

/// <summary>
/// This parser parses a split command node in the atl language.
/// </summary>
public class AtlSplitCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlSplitCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlSplitCommandParser(string expr) : base(expr)
    {
    }

    public AtlSplitCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Column));
        var sourceColumn = ParseSourceColumn(); //there should be one source column specified

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));
        Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.SplitString));
        var delimiter = ParseStringLiteral();

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Names));
        // Each destination entry is parsed as a new column with a name.
        var destinationColumns = ParseSelectedDestinationColumns(ParseNewColumnWithName);

        var splitCmd = new AtlSplitColumn(sourceColumn , destinationColumns, delimiter);
        return splitCmd;
    }
}
