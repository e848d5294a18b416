/*
 * Parses "LookUp <source> On <keys> Select <columns>" into an AtlLookup. An embedded lookup read
 * parser reads the source, limited to file, table and shared-source types. Key and selected-column
 * hints are both drawn from that source. The On and Select keywords are required here, unlike the
 * optional On of Join.
 */
using System;
using System.IO;
using System.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlLookupCommandParser : AtlCommandParserWithDestinationDataset
    {

        public AtlLookupCommandParser(TextReader reader) : base(reader) { }
        public AtlLookupCommandParser(string expr) : base(expr) { }
        public AtlLookupCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            var  source = ParseSource();                    

            Accept(IntellisenseTypes.Reserved(LexerTokenKind.On));
            var keysToJoin = ParseSelectedKeys(() =>
            {
                Expect(IntellisenseTypes.Column((AtlRead)source));
                return new AtlColumn(ParseName());
            });

            Accept(IntellisenseTypes.Reserved(LexerTokenKind.Select));
            var selectedLookupColumns = ParseRightSelectedColumns(() =>
            {
                Expect(IntellisenseTypes.Column((AtlRead)source));
                return new AtlColumn(ParseName());
            }, 1);

            return new AtlLookup((AtlRead)source, selectedLookupColumns, keysToJoin);
        }

        AtlCommand ParseSource()
        {
            // These are the only source types this lookup's embedded read parser is given.
            AtlSourceType[] sourceTypes = { AtlSourceType.File, AtlSourceType.Table, AtlSourceType.SharedSource};
            var lkpEmbdReadPrsr = new AtlLookupEmbeddedReadParser(Lexer, sourceTypes) {IsEmbedded = true};

            try
            {
                return lkpEmbdReadPrsr.ParseCommand();
            }
            catch(Exception)
            {
                // The embedded parser's hints are captured before rethrowing, so completion
                // remains available inside a failed source.
                CaptureIntellisenseTokensForEmbeddedCommand(lkpEmbdReadPrsr);
                throw;
            }
        }

    }
}
