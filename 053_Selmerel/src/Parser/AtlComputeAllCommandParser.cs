/*
 * Parses "Compute All As <expression>" into an AtlApplyExpToAll. It overrides expression parsing
 * so the expression runs on a copy of the lexer. An Expression intellisense hint flagged as
 * applying to all fields is recorded whether the expression parses or fails. On failure, the
 * parser continues from the copy's position.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
    public class AtlComputeAllCommandParser : AtlCommandParserWithDestinationDataset
    {

        public AtlComputeAllCommandParser(LexerBase lexer) : base(lexer)
        {
        }

        /// <summary>
        /// This flag is passed to both Expression hints below. It marks the expression as one
        /// applied to every field.
        /// </summary>
        private const bool _isExpressionApplicableToAllFields = true;

        protected override AtlCommand Parse()
        {
            // The compound "All As" hint is offered while All is accepted, and As is then accepted
            // on its own.
            Accept(IntellisenseTypes.CompoundKeywords(LexerTokenKind.All, LexerTokenKind.As));
            Accept(IntellisenseTypes.Reserved(LexerTokenKind.As));
            var command = new AtlApplyExpToAll {ApplyExpression = ParseAtlExpression()};

            return command;
        }

        protected override AtlExpression ParseAtlExpression()
        {
            // The expression is parsed on a separate Lexer built from the current one.
            var tempLexer = new Lexer(Lexer);

            try
            {
                var expression = ParseEmbeddedExpression(tempLexer);

                AddTokenToIntellisense(IntellisenseTypes.Expression(_isExpressionApplicableToAllFields));
                return new AtlExpression(expression);
            }
            catch (LangException)
            {
                // On a parse error, the main lexer is rebuilt from the copy before rethrowing. The
                // hint recorded next then reflects where the expression stopped.
                Lexer = new AtlLexer(tempLexer);
                AddTokenToIntellisense(IntellisenseTypes.Expression(_isExpressionApplicableToAllFields));
                throw;
            }
        }
    }
}
