/*
 * Parses "Declare Input Variable <name> [Type <type>] [Value <expression>]" into an AtlVariable
 * whose direction is Input. After the name, a loop reads the Type and Value clauses in any order,
 * each at most once, until the command ends. Expression parsing is overridden to run on a lexer
 * copy and to add an expression quick-info hint when it fails. The data type keyword is checked
 * against a fixed list and then mapped to DataType by its text.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using System;
using System.Linq;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using System.IO;

namespace Selmerel.Parser
{
    public class AtlDeclareVariableCommandParser : AtlCommandParser
    {
        public AtlDeclareVariableCommandParser(TextReader reader) : base(reader) { }

        public AtlDeclareVariableCommandParser(string expr) : base(expr) { }

        public AtlDeclareVariableCommandParser(LexerBase lexer) : base(lexer) { }


        protected override AtlCommand Parse()
        {
            // Input is accepted with the compound "Input Variable" hint, and Variable is then
            // accepted alone.
            Accept(IntellisenseTypes.CompoundKeywords(LexerTokenKind.Input, LexerTokenKind.Variable));
            Accept(IntellisenseTypes.SingleReserved(LexerTokenKind.Variable));

            var name    = ParseNewVariableName();
            // The direction is fixed to Input. Type and value stay unset unless their clauses
            // follow.
            var newVariable = new AtlVariable(name, AtlVariableDirection.Input);
            ParseOptionalNewVariableProperties(newVariable);
            return newVariable;
        }

        /// <summary>
        /// Check for value/type after a newly declared Variable
        /// Loops until a semicolon (ie. end of command) is found
        /// </summary>
        /// <param name="variable">New variable declaration</param>
        private void ParseOptionalNewVariableProperties(AtlVariable variable)
        {
            // Semicolon is listed so it is offered as a hint. Type and Value are removed once each
            // has been read.
            var expectedTokens = new[] { LexerTokenKind.Semicolon, LexerTokenKind.Value, LexerTokenKind.Type} ;
            while (!IsCommandEnd())
            {
                ParseOptionalTokens();
            }

            void ParseOptionalTokens()
            {
                Expect(IntellisenseTypes.Reserved(expectedTokens));
                // The whole token is kept, not just its kind, so the error below can point at the
                // offending keyword after the lexer has moved on.
                var tokenInfo = Lexer.Token;
                expectedTokens = expectedTokens.Where(item => item != tokenInfo.Kind).ToArray();
                ReadNextToken();
                switch (tokenInfo.Kind)
                {
                    case LexerTokenKind.Type:
                        variable.DataType = ParseVariableDataType();
                        break;
                    case LexerTokenKind.Value:
                        variable.ValueExpression = ParseAtlExpression();
                        break;
                    default:
                        throw ParserException(LangErrorType.UnexpectedToken, tokenInfo);
                }
            }
        }

        protected override AtlExpression ParseAtlExpression()
        {
            // This follows the same copy-and-restore pattern as the compute parser. The hint is
            // added only on failure, and it is the Expression quick info.
            var tempLexer = new Lexer(Lexer);

            try
            {
                var expression = ParseEmbeddedExpression(tempLexer);
                return new AtlExpression(expression);
            }
            catch (LangException)
            {
                Lexer = new AtlLexer(tempLexer);
                AddTokenToIntellisense(IntellisenseTypes.ValueQuickInfo(AtlTokenDescription.Expression));
                throw;
            }
        }


        /// <summary>
        /// Parses the name of the new variable
        /// </summary>
        private AeIdentifier ParseNewVariableName()
        {
            Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.NewVariableName));
            return ParseName();
        }

        /// <summary>
        /// Parses the data type of the new variable
        /// </summary>
        private AtlDataType ParseVariableDataType()
        {
            // Only these six keywords may name a variable type.
            var allowedDataTypes = new[]
            {
                LexerTokenKind.IntegerTypeKeyword, LexerTokenKind.Real, LexerTokenKind.String, LexerTokenKind.Boolean,
                LexerTokenKind.Decimal, LexerTokenKind.Date
            };
            Expect(IntellisenseTypes.Reserved(allowedDataTypes));

            // Any token outside the list is rejected before its text is examined.
            if (!allowedDataTypes.Contains(Lexer.TokenKind))
            {
                throw ParserException(LangErrorType.UnexpectedToken);
            }

            // The token text is matched case-insensitively against DataType member names.
            // "decimal" would map to DataType.Decimal only if that member exists. Text with no
            // matching member raises UnexpectedToken.
            if (!Enum.TryParse(Lexer.Token.Text, true, out DataType dataType))
            {
                throw ParserException(LangErrorType.UnexpectedToken);
            }

            ReadNextToken();
            var range = Lexer.Token.TextRange;
            return new AtlDataType(dataType, range);
        }

    }
}
