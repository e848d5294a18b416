/*
 * Builds an SQL expression for a vector search field.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal interface IVectorExpressionBuilder
    {
        SqlExpression BuildVectorExpression(VectorSearchField searchField);
    }
}
