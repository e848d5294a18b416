/*
 * Parses "Find '<text>' Replace With '<text>'" into an AtlFindReplace. Optional For, Match Case
 * and Into clauses may follow in any order until the command ends. Each optional keyword is
 * removed from the expected set once seen, and For adds its columns to the command's column list.
 */
using Selmerel.Parsers.Atl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlFindAndReplaceCommandParser : AtlCommandParserWithDestinationDataset
    {  
        public AtlFindAndReplaceCommandParser(TextReader reader) : base(reader) { }
        public AtlFindAndReplaceCommandParser(string expr) : base(expr) { }
        public AtlFindAndReplaceCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            var command = new AtlFindReplace();

            Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.FindString));
            command.FindString = ParseStringLiteral();

            // The compound "Replace With" hint is offered while Replace is accepted, and With is
            // then accepted alone.
            Accept(IntellisenseTypes.CompoundKeywords(LexerTokenKind.Replace,LexerTokenKind.With));
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.With));
            Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.ReplaceWithString));
            command.ReplaceString = ParseStringLiteral();

            // This array serves as both the hint set and the record of clauses still permitted,
            // and it shrinks after each clause.
            var expectedTokens = new[]
            {
                LexerTokenKind.For, LexerTokenKind.Match, LexerTokenKind.Into, LexerTokenKind.Semicolon
            };

            while (!IsCommandEnd())
            {
                ParseOptionalTokens();
            }

            return command;

            //Optional tokens `For` `Match` `Into` `;`
            void ParseOptionalTokens()
            {
                Expect(IntellisenseTypes.Reserved(expectedTokens));
                var tokenKind = Lexer.TokenKind;
                expectedTokens = expectedTokens.Where(item => item != tokenKind).ToArray();
                ReadNextToken();
                switch (tokenKind)
                {
                    // Match must be followed by Case. When no Match clause appears, MatchCase
                    // keeps its default.
                    case LexerTokenKind.Match:
                        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Case));
                        command.MatchCase = true;
                        break;
                    case LexerTokenKind.For:
                        // The columns are appended to the existing list rather than replacing it,
                        // and at least the count given by the argument 1 is requested.
                        var columns = ParseSelectedSourceColumns(1);
                        command.Columns.Nodes.AddRange(columns.Nodes);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
