/*
 * Parses "Concatenate Columns <columns> [Delimiter '<text>'] <destination column>" into an
 * AtlConcatenateColumns. When no Delimiter clause appears, AtlConcatenateColumns.DefaultDelimiter
 * is used.
 */
using Selmerel.Parsers.Atl;
using System.IO;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlConcatenateCommandParser : AtlCommandParserWithDestinationDataset
    {
        public AtlConcatenateCommandParser(TextReader reader) : base(reader) { }
        public AtlConcatenateCommandParser(string expr) : base(expr) { }
        public AtlConcatenateCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.Columns));
            // The argument 2 is the column-count requirement handed to the helper. Distinct and
            // the find parser's For clause pass 1.
            var sourceColumnList = ParseSelectedSourceColumns(2).Nodes;

            var delimiter = ParseOptionalDelimiter();
            var destinationColumn = ParseDestinationColumnWithName();

            return new AtlConcatenateColumns(sourceColumnList, delimiter, destinationColumn);

            // When the Delimiter keyword is present, a string literal must follow it. When it is
            // absent, the null result is replaced by the default delimiter.
            AeConstant ParseOptionalDelimiter()
            {
                return ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.Delimiter), () =>
                {
                    Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.ConcatenateDelimiter));
                    return ParseStringLiteral();
                }) ?? AtlConcatenateColumns.DefaultDelimiter;
            }
        }
    }
}
