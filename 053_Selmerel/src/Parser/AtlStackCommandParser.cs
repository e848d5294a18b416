/*
 * Parses the stack command: 'on columns (<new columns>)' followed by one or more comma-separated
 * 'values (<expressions>)' groups. The columns and value groups go into an AtlStack node, whose
 * GroupMappings is set to the number of value groups. Each group also records the text range it
 * covers.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;
/// <summary>
/// This parser parses a stack command node in the atl language.
/// </summary>
public class AtlStackCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlStackCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlStackCommandParser(string expr) : base(expr)
    {
    }

    public AtlStackCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));
        var columns = ParseAllColumns();
        var values = ParseAllValues();

        var stackCmd = new AtlStack(columns.Nodes, values.Nodes);
        // Counts the groups just parsed. For example, 'values (a, b), values (c, d)' gives 2.
        stackCmd.GroupMappings = stackCmd.ValueGroups.Nodes.Count();
        return stackCmd;
    }

    private AtlSelectedColumns ParseAllColumns()
    {
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Columns));
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.OpenParen));
        // Destination columns here may carry an optional datatype.
        var sourceColumns = ParseSelectedDestinationColumns(ParseNewColumnWithOptionalDatatype);
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.CloseParen));

        return sourceColumns;
    }

    private AtlSelectedValueGroups ParseAllValues()
    {
        var groups = ParseTokenSeparatedFunctions(ParseValue, LexerTokenKind.Comma, minCount: 1);
        return new AtlSelectedValueGroups(groups);
    }

    private AtlValueGroup ParseValue()
    {
        // The group's range starts at the values keyword.
        var startPosition = Lexer.Token.TextRange;

        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Values));
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.OpenParen));

        var expressions = new List<AtlSelectedExpressions>
        {
            ParseSelectedExpressions()
        };

        //value group contains one or more atlselectedexpressions that are the values for
        //the column created at that index
        var endPosition = EditorTextRange.CreateRange(startPosition, Lexer.Token.TextRange);

        // The range was taken while the close paren was still the current token, so it spans from
        // values through the closing paren.
        Accept(IntellisenseTypes.Reserved(LexerTokenKind.CloseParen));

        return new AtlValueGroup(endPosition, expressions);
    }

    private AtlSelectedExpressions ParseSelectedExpressions()
    {
        // Every group needs at least one expression.
        var expressions =
            ParseTokenSeparatedFunctions(() => ParseAtlExpression(), LexerTokenKind.Comma, minCount: 1);
        return new AtlSelectedExpressions(expressions);
    }
}
