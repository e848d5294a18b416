/*
 * Regression metrics for ranking models, with EnumDescription labels such as Median AE for
 * medianAE; R2 is first and therefore the enum's default value.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum ModelRankingRegressionMetric
    {
        [EnumDescription("R2")]
        R2,
        [EnumDescription("MSE")]
        MSE,
        [EnumDescription("MAE")]
        MAE,
        [EnumDescription("RMSE")]
        RMSE,
        [EnumDescription("Median AE")]
        medianAE,
        [EnumDescription("Max Error")]
        maxError,
        [EnumDescription("Exp Variance")]
        expVariance,
    }

}
