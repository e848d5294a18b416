/*
 * Parses the union command. It first reads the right dataset through an embedded read parser, then
 * an optional 'returning all|matching|remaining' clause that sets ReturnType on the AtlUnion node.
 * The embedded parser shares this parser's lexer, so both advance through one token stream.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlUnionCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlUnionCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlUnionCommandParser(string expr) : base(expr)
    {
    }

    public AtlUnionCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        var read = GetRightDataset();
        var union = new AtlUnion(read);
        // The kind is saved before ExpectOptional may consume returning, so the check below still
        // sees it.
        var nextToken = this.Lexer.TokenKind;

        ExpectOptional(IntellisenseTypes.Reserved(LexerTokenKind.Returning));

        if (nextToken == LexerTokenKind.Returning)
        {
            Expect(IntellisenseTypes.Reserved(LexerTokenKind.All, LexerTokenKind.Matching, LexerTokenKind.Remaining));

            switch (Lexer.TokenKind)
            {
                case LexerTokenKind.All:
                    Accept(IntellisenseTypes.Reserved(LexerTokenKind.All));
                    union.ReturnType = UnionReturnType.All;
                    break;
                case LexerTokenKind.Matching:
                    Accept(IntellisenseTypes.Reserved(LexerTokenKind.Matching));
                    union.ReturnType = UnionReturnType.Matching;
                    break;
                case LexerTokenKind.Remaining:
                    Accept(IntellisenseTypes.Reserved(LexerTokenKind.Remaining));
                    union.ReturnType = UnionReturnType.Remaining;
                    break;
            }
        }
        
        return union;

        AtlRead GetRightDataset()
        {
            // This parser stops its read at returning, which leaves that keyword for the union
            // parser to handle.
            var parser = new AtlUnionSourceCommandParser(Lexer)
            {
                IsEmbedded = true
            };
            
            try
            {
                return (AtlRead)parser.ParseCommand();
            }
            finally
            {
                // Runs even when the embedded parse throws, so the intellisense tokens gathered up
                // to that point are kept.
                CaptureIntellisenseTokensForEmbeddedCommand(parser);
            }
        }
    }
}
