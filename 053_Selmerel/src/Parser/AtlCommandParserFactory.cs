/*
 * Chooses the parser for one command from the keyword the lexer is currently on. The keyword's
 * kind is recorded, the lexer moves past it, and the kind is mapped to a parser built on that same
 * lexer. The returned parser therefore starts reading at the token after the keyword. Any kind not
 * in the switch gets AtlInvalidCommandParser, whose Parse throws an UnexpectedToken error.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

internal static class AtlCommandParserFactory
{
    public static AtlCommandParser CreateCommandParser(AtlLexer lexer)
    {
        // The kind must be captured before Read, because after Read TokenKind describes the
        // following token.
        var currentTokenKind = lexer.TokenKind;

        // Each parser expects the lexer to be past its keyword already. For "Filter On x > 1",
        // AtlFilterCommandParser first sees On.
        lexer.Read();

        // Several keywords open only the start of a phrase, and the chosen parser accepts the
        // rest. Compute leads to AtlComputeAllCommandParser, which accepts "All As". Find leads to
        // the find-and-replace parser, which later accepts "Replace With".
        return currentTokenKind switch
        {
            LexerTokenKind.Add => new AtlAddColumnParser(lexer),
            LexerTokenKind.Read => new AtlReadCommandParser(lexer),
            LexerTokenKind.Select => new AtlSelectCommandParser(lexer),
            LexerTokenKind.Move => new AtlMoveCommandParser(lexer),
            LexerTokenKind.Modify => new AtlModifyCommandParser(lexer),
            LexerTokenKind.Compute => new AtlComputeAllCommandParser(lexer),
            LexerTokenKind.Split => new AtlSplitCommandParser(lexer),
            LexerTokenKind.Concatenate => new AtlConcatenateCommandParser(lexer),
            LexerTokenKind.Sort => new AtlSortCommandParser(lexer),
            LexerTokenKind.Distinct => new AtlDistinctCommandParser(lexer),
            LexerTokenKind.Filter => new AtlFilterCommandParser(lexer),
            LexerTokenKind.Write => new AtlWriteCommandParser(lexer),
            LexerTokenKind.Replace => new AtlReplaceCommandParser(lexer),
            LexerTokenKind.Rename => new AtlRenameCommandParser(lexer),
            LexerTokenKind.Remove => new AtlRemoveCommandParser(lexer),
            LexerTokenKind.Find => new AtlFindAndReplaceCommandParser(lexer),
            LexerTokenKind.Union => new AtlUnionCommandParser(lexer),
            LexerTokenKind.Change => new AtlChangeCaseCommandParser(lexer),
            LexerTokenKind.Aggregate => new AtlAggregateCommandParser(lexer),
            LexerTokenKind.LookUp => new AtlLookupCommandParser(lexer),
            LexerTokenKind.Route => new AtlRouteCommandParser(lexer),
            LexerTokenKind.Use => new AtlChangeDatasetCommandParser(lexer),
            LexerTokenKind.Stack => new AtlStackCommandParser(lexer),
            LexerTokenKind.Unstack => new AtlUnstackCommandParser(lexer),
            LexerTokenKind.Validate => new AtlDataQualityRuleCommandParser(lexer),
            LexerTokenKind.Join => new AtlJoinCommandParser(lexer),
            LexerTokenKind.Declare => new AtlDeclareVariableCommandParser(lexer),
            _ => new AtlInvalidCommandParser(lexer)
        };
    }
}
