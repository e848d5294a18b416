/*
 * Gathers factory members that create the intellisense descriptors a grammar attaches to its
 * tokens. Every member, including the expression-bodied properties, builds a new object on each
 * call. State kept by one descriptor, such as the consumed names of a source-parameter list, is
 * therefore never shared between uses. Column, Dataset, the shared-item properties, AqlFields and
 * SourceParameterNames yield completion providers; the quick-info members only pair a token kind
 * with a description.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser
{
    public static class IntellisenseTypes
    {
        /// <summary>
        /// A null source makes the column list come from the Context's metadata rather than from an
        /// embedded read.
        /// </summary>
        public static IAtlIntellisenseTokenWithDescription Column(AtlRead source = null)
        {
            return new AtlIntellisenseSourceColumn(source);
        }

        /// <summary>
        /// Expression-bodied property, so each access returns a fresh descriptor rather than a
        /// cached one.
        /// </summary>
        public static IAtlIntellisenseTokenWithDescription Dataset => new AtlIntellisenseSourceDataset();

        public static IAtlIntellisenseTokenWithDescription SharedConnection => new AtlIntellisenseSharedConnection();
        public static IAtlIntellisenseTokenWithDescription SharedAction => new AtlIntellisenseSharedAction();
        public static IAtlIntellisenseTokenWithDescription SharedLookUp => new AtlIntellisenseSharedLookUp();

        public static IAtlIntellisenseTokenWithDescription Expression(bool isExpressionApplicableToAllFields = false)
            => new AtlIntellisenseExpression(isExpressionApplicableToAllFields);

        public static IAtlIntellisenseTokenWithDescription ParameterValue => new AtlIntellisenseParameterValue();

        public static IAtlIntellisenseTokenWithDescription[] Reserved(params LexerTokenKind[] tokenKind)
        {
            // Creates one descriptor per kind. OfType, unlike Cast, drops any element that does
            // not implement the interface instead of throwing.
            return tokenKind.Select(item => new AtlIntellisenseReservedTokenKinds(item)).OfType<IAtlIntellisenseTokenWithDescription>().ToArray();
        }

        public static IAtlIntellisenseTokenWithDescription CompoundKeywords(params LexerTokenKind[] tokenKind)
        {
            // Returns a single descriptor covering all the given kinds together, whereas Reserved
            // returns one per kind.
            return new AtlIntellisenseCompoundKeywords(tokenKind);
        }

        public static IAtlIntellisenseTokenWithDescription SingleReserved(LexerTokenKind tokenKind)
        {
            return new AtlIntellisenseReservedTokenKinds(tokenKind);
        }

        public static IEnumerable<AtlIntellisenseAggregate> AggregateFunctions(
            params IAtlIntellisenseTokenWithDescription[] aggFunctions)
        {
            // Wraps each descriptor in its own aggregate entry. ToArray runs the mapping at once,
            // so later reads of the result do not create new wrappers.
            return aggFunctions.Select(item => new AtlIntellisenseAggregate(item)).ToArray();
        }

        public static IEnumerable<AtlIntellisenseMoveColumn> Move(params IAtlIntellisenseTokenWithDescription[] moveColumns)
        {
            return moveColumns.Select(item => new AtlIntellisenseMoveColumn(item)).ToArray();
        }

        public static IAtlIntellisenseTokenWithDescription AqlFields(string sourceName, string currentSelectItemPath)
        {
            return new AtlIntellisenseAql(sourceName, currentSelectItemPath);
        }

        public static IAtlIntellisenseTokenWithDescription SourceParameterNames(string sourceName)
        {
            // The returned object is an AtlIntellisenseSourceParameters, so a caller can cast it
            // and record used parameters with AddConsumed.
            return new AtlIntellisenseSourceParameters(sourceName);
        }

        public static IAtlIntellisenseTokenWithDescription StringLiteral(
            AtlTokenDescription stringLiteralDescription)
        {
            return new AtlIntellisenseStringLiteralQuickInfo(stringLiteralDescription);
        }

        public static IAtlIntellisenseTokenWithDescription IntegerConstant(
            AtlTokenDescription integerLiteralDescription)
        {
            return new AtlIntellisenseIntegerQuickInfo(integerLiteralDescription);
        }

        public static IAtlIntellisenseTokenWithDescription IdentifierQuickInfo(
            AtlTokenDescription identifierDescription)
        {
            return new AtlIntellisenseIdentifierWithQuickInfo(identifierDescription);
        }

        public static IAtlIntellisenseTokenWithDescription ValueQuickInfo(
            AtlTokenDescription valueDescription)
        {
            return new AtlIntellisenseValueQuickInfo(valueDescription);
        }

        public static IAtlIntellisenseTokenWithDescription AqlReservedQuickInfo(
            AtlTokenDescription aqlReservedTokenDescription)
        {
            return new AtlIntellisenseAqlReservedTokenWithQuickInfo(aqlReservedTokenDescription);
        }
    }
}
