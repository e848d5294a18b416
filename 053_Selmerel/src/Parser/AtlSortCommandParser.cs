/*
 * Parses the sort command: optional distinct and case sensitive flags, the on keyword, then a
 * comma-separated list of sort keys. Each key is a source column with an optional ascending or
 * descending order. The flags and keys are returned together in an AtlSort node.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlSortCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlSortCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlSortCommandParser(string expr) : base(expr)
    {
    }

    public AtlSortCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        // Lists every keyword prefix as a completion before anything is consumed.
        Expect(
            IntellisenseTypes.SingleReserved(LexerTokenKind.On),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.Distinct, LexerTokenKind.On),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.CaseSensitive, LexerTokenKind.On),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.Distinct, LexerTokenKind.CaseSensitive, LexerTokenKind.On),
            IntellisenseTypes.CompoundKeywords(LexerTokenKind.CaseSensitive, LexerTokenKind.Distinct, LexerTokenKind.On));
        
        // Distinct is checked before case sensitive. Each local function consumes its keyword only
        // when that keyword is the current token.
        bool isDistinct = IsSortDistinct();
        bool caseSensitive = IsSortCaseSensitive();
        
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));
        
        return new AtlSort(ParseSelectedSortKeys().Nodes, isDistinct, caseSensitive);

        bool IsSortDistinct()
        {
            var isDistinct = Lexer.TokenKind == LexerTokenKind.Distinct;
            if (isDistinct)
            {
                ReadNextToken();
            }

            return isDistinct;
        }

        bool IsSortCaseSensitive()
        {
            var isCaseSensitive = Lexer.TokenKind == LexerTokenKind.CaseSensitive;
            if (isCaseSensitive)
            {
                ReadNextToken();
            }

            return isCaseSensitive;
        }
    }

    private AtlSelectedSortKeys ParseSelectedSortKeys()
    {
        var sortKeys = new AtlSelectedSortKeys();
        // At least one key is required. For example, 'on name, amount descending' gives two keys.
        sortKeys.Nodes.AddRange(ParseTokenSeparatedFunctions(ParseSortKey, LexerTokenKind.Comma, minCount: 1));
        return sortKeys;
    }

    private AtlSortKey ParseSortKey()
    {
        var sourceColumn = ParseSourceColumn();
        var sortOrder = ParseSortOrder();

        return new AtlSortKey(sourceColumn, sortOrder);

        // Reads the token kind before ExpectOptional so the order is known after the keyword is
        // consumed. For example, 'amount descending' gives Descending, while 'amount' followed by
        // a comma or the end gives Ascending.
        SortOrder ParseSortOrder()
        {
            var sortTypeToken = Lexer.TokenKind;
            ExpectOptional(IntellisenseTypes.Reserved(LexerTokenKind.Ascending, LexerTokenKind.Descending));
            return sortTypeToken == LexerTokenKind.Descending ? SortOrder.Descending : SortOrder.Ascending;
        }
    }
}
