using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The SQL operator that carries out each search method.
    /// </summary>
    public static class SearchMethodExtensions
    {
        public static SqlBinaryOperatorType ToSqlOperator(this SearchMethod searchMethod)
        {
            return searchMethod switch
            {
                SearchMethod.CosineSimilar => SqlBinaryOperatorType.CosineSimilar,
                SearchMethod.L2Distance => SqlBinaryOperatorType.L2Distance,
                SearchMethod.FTSSearch => SqlBinaryOperatorType.Match,
                _ => throw new ArgumentOutOfRangeException(nameof(searchMethod), searchMethod, null)
            };
        }
    }
}
