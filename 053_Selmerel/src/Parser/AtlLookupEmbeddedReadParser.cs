/*
 * Read parser variant for lookup sources. A connection must be followed by Table, and a shared
 * source is read as a name under the shared-lookup hint. A file source records its path as a
 * LookupFile parameter, and On ends the source.
 */
using Selmerel.Parsers.Atl;
using System.Collections.Generic;
using System.Linq;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlLookupEmbeddedReadParser : AtlReadCommandParser
    {
        public AtlLookupEmbeddedReadParser(LexerBase lexer, IEnumerable<AtlSourceType> sourceTypes) : base(lexer, sourceTypes)
        {
        }

        protected override AtlRead ParseConnectionInput(AeIdentifier connection)
        {
            Expect(IntellisenseTypes.Reserved(LexerTokenKind.Table));
            // A connection source here is always read as a table.
            return new AtlReadFromTable(connection, ParseReadTable());
        }

        protected override AeIdentifier ParseSharedAction()
        {
            Expect(IntellisenseTypes.SharedLookUp);
            return ParseName();
        }

        protected override void AddFileSourceParameter(AtlReadFromFile command, AtlFileInfo fileInfo)
        {
            // The file path is stored under the parameter name "LookupFile".
            command.Parameters.Add(new AtlSourceActionParameter(new AeIdentifier("LookupFile"), fileInfo.FilePath));
        }

        protected override LexerTokenKind[] GetTerminatingToken()
        {
            // On is added so the source stops before the lookup keys.
            return TerminatingTokens.Concat(new[] { LexerTokenKind.On }).ToArray();
        }
    }
}
