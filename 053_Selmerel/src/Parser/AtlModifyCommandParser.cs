/*
 * Parses "Modify Column <column> Header|Type|Value To <...>" into an AtlModifyColumn. One property
 * on the parsed column is set: its header, its data type or its expression. ParseModifyProperties
 * runs once, so one Modify command changes a single property.
 */
using Selmerel.Parsers.Atl;
using System.Collections.Generic;
using System.IO;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlModifyCommandParser : AtlCommandParserWithDestinationDataset
    {

        public AtlModifyCommandParser(TextReader reader) : base(reader) { }
        public AtlModifyCommandParser(string expr) : base(expr) { }
        public AtlModifyCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.Column));
            var column = ParseSourceColumn();

            var command = new AtlModifyColumn(column);

            // Each entry pairs a property keyword with To for compound hints.
            List<IExpectedToken> expectedTokens = new()
            {
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Header, LexerTokenKind.To),
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Type, LexerTokenKind.To),
                IntellisenseTypes.CompoundKeywords(LexerTokenKind.Value, LexerTokenKind.To)
            };

            ParseModifyProperties();
            
            command.Column = column;
            return command;
             
            void ParseModifyProperties()
            {
                Expect(expectedTokens.ToArray());
                // The property kind is captured before ReadNextToken moves on.
                var tokenKind = Lexer.TokenKind;

                ReadNextToken();
                // To must follow every property keyword before its value.
                Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.To));

                switch (tokenKind)
                {
                    case LexerTokenKind.Header:
                        column.Header = ParseHeader();
                        break;
                    case LexerTokenKind.Type:
                        column.DataType = ParseAtlDataType();
                        break;
                    case LexerTokenKind.Value:
                        column.Expression = ParseAtlExpression();
                        break;
                    default:
                        throw ParserException(LangErrorType.UnexpectedToken);
                }
            }
        }
    }
}
