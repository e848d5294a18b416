/*
 * Defines the snippet for aggregating a dataset. It holds one aggregate entry whose function type
 * starts as None, with a placeholder expression and a default destination column, plus an extra
 * declaration for the aggregate function.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    public class AtlAggregateSnippet : AtlTransformationSnippet
    {
        public AtlAggregateSnippet()
        {
            SnippetName = Localizable.Commands.AtlAggregateDataset;
            SnippetCommand = new AtlAggregate(
                columns:new AtlSelectedAggregateFunctionsOnColumns(
                    new[]
                    {
                        new AtlAggregateFunctionOnExpression(
                            functionType:AggregateMapFunctionType.None,
                            expression:AddExpression(Localizable.Strings.Expression),
                            destinationColumn: AddColumn()
                        )
                    }));
        }

        /// <summary>
        /// IntializeSnippet calls this before copying declarations, so the aggregate-function
        /// placeholder is listed after the expression and column tokens that the constructor
        /// recorded.
        /// </summary>
        public sealed override void AddCodeSnippetDeclarationsExplicit()
        {
            AddSnippetDeclarationToken(Localizable.Strings.AggregateFunction);
        }
    }
}
