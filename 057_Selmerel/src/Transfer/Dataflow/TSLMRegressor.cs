/*
 * Three regressor choices, trend, seasonality or both, each described by EnumDescription text;
 * Trend is 0.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TSLMRegressor
    {
        [EnumDescription("Trend")]
        Trend,

        [EnumDescription("Seasonality")]
        Seasonality,

        [EnumDescription("Both Trend & Seasonality")]
        TrendAndSeasonality,
    }
}
