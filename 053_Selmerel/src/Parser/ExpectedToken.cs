/*
 * Describes what the parser expects next: either a bare lexer token kind, or a token kind paired
 * with the parser product it begins. Each ExpectedProductTypes member builds a new ExpectedProduct
 * on every access. ExpectedTokenTypes.Kind turns a list of kinds into ExpectedKind entries.
 * IExpectedToken supplies a default IntellisenseText taken from the kind's description.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser
{
    public class ExpectedKind : IExpectedToken
    {
        public ExpectedKind(LexerTokenKind tokenKind)
        {
            Kind = tokenKind;
        }

        public LexerTokenKind Kind { get; }
    }

    public class ExpectedProduct : IExpectedProduct, IExpectedToken
    {
        public ExpectedProduct(LexerTokenKind kind, ParserProductType productType)
        {
            Kind = kind;
            ProductType = productType;
        }

        public LexerTokenKind Kind { get; }
        public ParserProductType ProductType { get; }
    }

    public static class ExpectedProductTypes
    {
        public static IExpectedProduct From => new ExpectedProduct(LexerTokenKind.From, ParserProductType.FromClause);

        public static IExpectedProduct SelectClause =>
            new ExpectedProduct(LexerTokenKind.Select, ParserProductType.SelectClause);

        public static IExpectedProduct Table =>
            new ExpectedProduct(LexerTokenKind.Identifier, ParserProductType.TableName);

        public static IExpectedProduct SkipCount =>
            new ExpectedProduct(LexerTokenKind.Integer, ParserProductType.SkipCount);

        public static IExpectedProduct SelectItem =>
            new ExpectedProduct(LexerTokenKind.From, ParserProductType.SelectItem);

        /// <summary>
        /// Unlike the fixed members, TopCount lets the caller choose the token kind that introduces
        /// the top count.
        /// </summary>
        public static IExpectedProduct TopCount(LexerTokenKind kind)
            => new ExpectedProduct(kind, ParserProductType.TopCount);
    }

    public static class ExpectedTokenTypes
    {
        public static IExpectedToken[] Kind(params LexerTokenKind[] tokenKind)
        {
            // Produces one ExpectedKind per argument, in argument order; no arguments give an
            // empty array.
            return tokenKind.Select(item => new ExpectedKind(item)).Cast<IExpectedToken>().ToArray();
        }
    }

    public interface IExpectedToken
    {
        LexerTokenKind Kind { get; }

        /// <summary>
        /// Default interface member: implementers inherit it unless they declare their own. The
        /// text is the description EnumProcessor reports for Kind.
        /// </summary>
        string IntellisenseText => EnumProcessor.GetDescription<LexerTokenKind>(Kind);
    }
}
