/*
 * Lag selection by AIC or BIC, each with a matching description label.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum LagSelectionCriteria
    {
        [EnumDescription("AIC")]
        AIC,
        [EnumDescription("BIC")]
        BIC
    }
}
