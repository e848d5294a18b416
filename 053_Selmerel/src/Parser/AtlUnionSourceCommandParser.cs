/*
 * A read command parser that also treats returning as a terminator, so an embedded read inside a
 * union stops before the returning clause.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlUnionSourceCommandParser : AtlReadCommandParser
{
    public AtlUnionSourceCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlUnionSourceCommandParser(string expr) : base(expr)
    {
    }

    public AtlUnionSourceCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    public AtlUnionSourceCommandParser(LexerBase lexer, IEnumerable<AtlSourceType> sourceTypes)
        : base(lexer, sourceTypes)
    {
    }

    protected override LexerTokenKind[] GetTerminatingToken()
    {
        // Keeps the inherited terminators and appends returning.
        return TerminatingTokens.Concat([LexerTokenKind.Returning]).ToArray();
    }
}
