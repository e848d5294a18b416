/*
 * Parses the body of an ATL normalize command into an AtlNormalize node. After the key keywords it
 * reads a key source column, then COLUMNS with a parenthesized destination column list, then one
 * or more comma-separated VALUES(...) groups, and finally an optional destination dataset. Each
 * VALUES group holds comma-separated expressions, and the parser records the source range each
 * group spans.
 */
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

public class AtlNormalizeCommandParser : AtlCommandParser
{
    public AtlNormalizeCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlNormalizeCommandParser(string expr) : base(expr)
    {
    }

    public AtlNormalizeCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        var normalize = new AtlNormalize();

        Accept(IntellisenseTypes.CompoundKeywords(LexerTokenKind.On, LexerTokenKind.Key));
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Key));
        normalize.Key = ParseSourceColumn();
        normalize.Columns = ParseAllColumns();
        normalize.Values = ParseAllValues();
        // GroupMappings is the number of VALUES groups, so two groups give 2.
        normalize.GroupMappings = normalize.Values.Nodes.Count();
        normalize.DestinationDataset = ParseOptionalDestinationDataset();

        return normalize;
    }

    private AtlSelectedDestinationColumns ParseAllColumns()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Columns));
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.OpenParen));
        var columns = ParseSelectedDestinationColumns();
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.CloseParen));

        return columns;
    }

    private AtlSelectedValues ParseAllValues()
    {
        var values = new AtlSelectedValues
        {
            Nodes = ParseTokenSeparatedFunctions(ParseValue, LexerTokenKind.Comma, minCount: 1)
        };

        return values;
    }

    private AtlValue ParseValue()
    {
        var startRange = Lexer.Token.TextRange;
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Values));
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.OpenParen));
        var value = new AtlValue
        {
            Nodes = ParseTokenSeparatedFunctions(ParseSelectedExpressions, LexerTokenKind.Comma, minCount: 1)
        };

        // The range runs from the VALUES keyword to the token at the closing parenthesis, captured
        // before that parenthesis is accepted.
        var endRange = Lexer.Token.TextRange;
        value.ValueRange = EditorTextRange.CreateRange(startRange, endRange);
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.CloseParen));

        return value;
    }

    private AtlSelectedExpressions ParseSelectedExpressions()
    {
        var expressions = new AtlSelectedExpressions
        {
            Nodes = ParseTokenSeparatedFunctions(ParseAtlExpression, LexerTokenKind.Comma, minCount: 1)
        };

        return expressions;
    }
}
