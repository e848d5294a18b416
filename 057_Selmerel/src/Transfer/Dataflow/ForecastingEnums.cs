/*
 * Forecasting option enums with lowercase member names and readable EnumDescription labels,
 * covering test alternative, information criterion and initial value.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum AlternateHypothesisType
    {
        [EnumDescription("Stationary")]
        stationary,
        [EnumDescription("Explosive")]
        explosive
    }

    /// <summary>
    /// aicc is first, so it is this enum's default value.
    /// </summary>
    public enum InfoCriterion
    {
        [EnumDescription("AICc")]
        aicc,
        [EnumDescription("AIC")]
        aic,
        [EnumDescription("BIC")]
        bic
    }
    public enum InitialValue
    {
        [EnumDescription("Optimal")]
        optimal,
        [EnumDescription("Simple")]
        simple
    }
}
