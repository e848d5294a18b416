/*
 * Read-command parser used for a join's source. It keeps all read parsing and only adds On to the
 * terminating tokens, so the source ends where the join keys begin.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

public class AtlJoinSourceCommandParser : AtlReadCommandParser
{
    public AtlJoinSourceCommandParser(TextReader reader) :base(reader)
    {
    }

    public AtlJoinSourceCommandParser(string expr):base(expr)
    {
    }

    public AtlJoinSourceCommandParser(LexerBase lexer) :base(lexer)
    {
    }
    public AtlJoinSourceCommandParser(LexerBase lexer, IEnumerable<AtlSourceType> sourceTypes) : base(lexer, sourceTypes)
    {
    }
    protected override LexerTokenKind[] GetTerminatingToken()
    {
        // With On appended, "Join Inner <source> On ..." stops the read at On and leaves it for
        // the join parser.
        return TerminatingTokens.Concat(new[] { LexerTokenKind.On}).ToArray();
    }
}
