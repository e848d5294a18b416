/*
 * Base class for command parsers whose commands derive from the destination-dataset type. It
 * passes every constructor through and adds a helper that reads an optional Into clause.
 */
using System.IO;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public abstract class AtlCommandParserWithDestinationDataset : AtlCommandParser, ISupportsDestinationDatasetParsing
    {
        protected AtlCommandParserWithDestinationDataset(TextReader reader) : base(reader)
        {
        }
        protected AtlCommandParserWithDestinationDataset(string expr) : base(expr)
        {
        }
        protected AtlCommandParserWithDestinationDataset(LexerBase lexer) : base(lexer)
        {
        }

        /// <summary>
        /// The destination dataset is parsed only when the next token is Into. Otherwise
        /// ParseIfTokenFound supplies the result, which is null where other parsers here use a ??
        /// fallback.
        /// </summary>
        public AeIdentifier ParseOptionalDestinationDataset()
        {
            return ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.Into), ParseDestinationDataset);
        }
    }
}
