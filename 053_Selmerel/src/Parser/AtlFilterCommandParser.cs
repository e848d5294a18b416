/*
 * Parses "Filter On <expression>" into an AtlFilter. On is accepted first, then the filter
 * expression is read with the inherited expression parser.
 */
using System.IO;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlFilterCommandParser : AtlCommandParserWithDestinationDataset
    {
        public AtlFilterCommandParser(TextReader reader) : base(reader) { }
        public AtlFilterCommandParser(string expr) : base(expr) { }
        public AtlFilterCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            var command = new AtlFilter();

            Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));
            command.FilterExpression = ParseAtlExpression();

            return command;
        }
    }
}
