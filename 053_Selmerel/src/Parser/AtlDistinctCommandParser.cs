/*
 * Parses "Distinct On <columns>" into an AtlDistinct over the selected source columns, passing 1
 * as the column-count requirement.
 */
using Selmerel.Parsers.Atl;
using System.IO;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlDistinctCommandParser : AtlCommandParserWithDestinationDataset
    {
        public AtlDistinctCommandParser(TextReader reader) : base(reader) { }

        public AtlDistinctCommandParser(string expr) : base(expr) { }

        public AtlDistinctCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));
            return new AtlDistinct(ParseSelectedSourceColumns(1).Nodes);
        }
    }
}
