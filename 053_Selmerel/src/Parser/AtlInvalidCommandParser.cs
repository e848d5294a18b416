/*
 * Fallback for keywords with no parser. Its Parse throws an UnexpectedToken parser error.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser
{
    public class AtlInvalidCommandParser : AtlCommandParser
    {
        public AtlInvalidCommandParser(AtlLexer lexer) : base(lexer)
        { }

        protected override AtlCommand Parse()
        {
            throw ParserException(LangErrorType.UnexpectedToken);
        }
    }
}
