/*
 * Parses the obsolete trim command. The whitespaces keyword sets TrimWhitespaces, and an optional
 * for clause adds source columns to the AtlTrim node.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

[Obsolete("Trim command as been removed from ATL")]
public class AtlTrimCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlTrimCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlTrimCommandParser(string expr) : base(expr)
    {
    }

    public AtlTrimCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        var trimCommand = new AtlTrim();
        
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Whitespaces));
        trimCommand.TrimWhitespaces = true;

        // Without a for clause, Columns stays empty.
        var trimSourceColumns = ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.For), () => ParseSelectedSourceColumns(1));
        if (trimSourceColumns != null)
            trimCommand.Columns.Nodes.AddRange(trimSourceColumns.Nodes);

        return trimCommand;
    }
}
