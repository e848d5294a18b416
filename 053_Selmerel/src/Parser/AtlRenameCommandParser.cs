/*
 * Parses 'column <source> to <new name>' into an AtlRenameColumn, reading the source column first
 * and then the new name as an identifier.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlRenameCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlRenameCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlRenameCommandParser(string expr) : base(expr)
    {
    }

    public AtlRenameCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Column));
        var renameNodeCommand = new AtlRenameColumn(ParseSourceColumn());

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.To));
        Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.NewColumnName));

        // The new name is read as a plain name, not resolved as a source column.
        renameNodeCommand.newColumnName = ParseName();
        return renameNodeCommand;
    }
}
