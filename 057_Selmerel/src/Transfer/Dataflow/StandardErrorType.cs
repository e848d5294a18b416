/*
 * Four least-squares variants whose EnumDescription texts are short abbreviations rather than the
 * member names; OrdinaryLeastSquare is value 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum StandardErrorType
    {
        [EnumDescription("OLS")]
        OrdinaryLeastSquare,

        [EnumDescription("WLS")]
        WeightedLeastSquare,

        [EnumDescription("GLS")]
        GeneralizedLeastSquare,

        [EnumDescription("PLS")]
        PenalizedLeastSquare,
    }
}
