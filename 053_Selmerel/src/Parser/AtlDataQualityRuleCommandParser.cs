/*
 * Parses a Validate command into a data quality rule carrying a validation rule. The token after
 * Validate decides the rule kind: As gives a rule with no column, and Column gives a rule bound to
 * one source column. Then "As <expression>" is read, followed by a loop over the optional
 * Description, Message and Severity clauses until the command ends. Each optional keyword is
 * dropped from the expected set once it has been seen.
 */
using Selmerel.Parsers.Atl;
using System.IO;
using System.Linq;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlDataQualityRuleCommandParser : AtlCommandParserWithDestinationDataset
    {

        public AtlDataQualityRuleCommandParser(TextReader reader) : base(reader) { }
        public AtlDataQualityRuleCommandParser(string expr) : base(expr) { }
        public AtlDataQualityRuleCommandParser(LexerBase lexer) : base(lexer) { }

        protected override AtlCommand Parse()
        {
            // The order matters here. GetDataQualityRuleType consumes only "Column <name>" and
            // leaves As for ParseValidationRule.
            var dataQualityRule = GetDataQualityRuleType();
            dataQualityRule.ValidationRule = ParseValidationRule();
            return dataQualityRule;
        }

        /// <summary>
        /// Get the data quality rule type. If `As` is after the `Validate` Keyword, it is a validation with no column, otherwise, it is a validation for a column.
        /// </summary>
        /// <returns>Appropriate data quality rule type</returns>
        private AtlDataQualityRule GetDataQualityRuleType()
        {
            // Both keywords are offered as hints. The switch then branches on the actual token,
            // and any other kind reaches the UnexpectedToken error below.
            Expect(IntellisenseTypes.Reserved(LexerTokenKind.Column, LexerTokenKind.As));
            switch (Lexer.Token.Kind)
            {
                case LexerTokenKind.As:
                    // As is deliberately left unconsumed, because ParseValidationRule accepts it.
                    return new AtlDataQualityRule();
                 case LexerTokenKind.Column:
                     Accept(IntellisenseTypes.Reserved(LexerTokenKind.Column));
                     return new AtlDataQualityRuleField() {RuleField = ParseSourceColumn() };
            }
            throw ParserException(LangErrorType.UnexpectedToken);
        }


        /// <summary>
        /// Validation rule for data quality is -> `As rule_name { As ruleName }`
        /// Parses the As expression as well as optional fields
        /// </summary>
        /// <returns>Data Validation rule</returns>
        private AtlDataValidationRule ParseValidationRule()
        {
            var validationRule = new AtlDataValidationRule();
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.As));
            // The inherited ParseAtlExpression is used, since this class does not override it.
            validationRule.RuleExpression = ParseAtlExpression();
            ParseOptionalValidationRuleProperties(validationRule);

            return validationRule;
        }

        //Method that checks for optional validation rule properties
        private void ParseOptionalValidationRuleProperties(AtlDataValidationRule validationRule)
        {
            // This array is both the hint list and the record of clauses still allowed. It shrinks
            // as clauses are read.
            var expectedTokens = new[]
            {
                LexerTokenKind.Description,
                LexerTokenKind.Message,
                LexerTokenKind.Severity,
                LexerTokenKind.Into,
                LexerTokenKind.Semicolon
            };
            while (!IsCommandEnd())
            {
                ParseOptionalTokens();
            }

            void ParseOptionalTokens()
            {
                Expect(IntellisenseTypes.Reserved(expectedTokens));
                var tokenKind = Lexer.TokenKind;
                // The seen keyword is removed, so in "Message 'a' Message 'b'" the second Message
                // no longer matches the expected set.
                expectedTokens = expectedTokens.Where(item=> item != tokenKind).ToArray();
                // The keyword is consumed before the switch, so each case starts at the clause's
                // value.
                ReadNextToken();
                switch (tokenKind)
                {
                    case LexerTokenKind.Message:
                        validationRule.ErrorMessage = ParseMessage();
                        break;
                    case LexerTokenKind.Description:
                        validationRule.Description = ParseDescription();
                        break;
                    case LexerTokenKind.Severity:
                        // The current token is inspected before it is accepted. Warning sets
                        // IsWarning to true, and Error leaves it false.
                        validationRule.IsWarning = Lexer.Token.Kind == LexerTokenKind.Warning;
                        Accept(IntellisenseTypes.Reserved(LexerTokenKind.Error, LexerTokenKind.Warning));
                        break;
                    default:
                        throw ParserException(LangErrorType.UnexpectedToken);
                }
            }
        }

        /// <summary>
        /// Message and description are both string literals. They differ only in the intellisense
        /// description offered while they are expected.
        /// </summary>
        private AeConstant ParseMessage()
        {
            Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.Message));
            return ParseStringLiteral();
        }

        private AeConstant ParseDescription()
        {
            Expect(IntellisenseTypes.StringLiteral(AtlTokenDescription.Description));
            return ParseStringLiteral();
        }


    }
}
