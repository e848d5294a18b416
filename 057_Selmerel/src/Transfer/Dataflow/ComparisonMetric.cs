/*
 * Model comparison metrics whose EnumDescription labels spell out names, e.g. RMSE as Root Mean
 * Squared Error; R_Squared is first, so it is the default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum ComparisonMetric
    {
        [EnumDescription("R Squared")]
        R_Squared,
        [EnumDescription("Root Mean Squared Error")]
        RMSE,
        [EnumDescription("Mean Absolute Error")]
        Mean_Absolute_Error,
        [EnumDescription("Mean Squared Error")]
        Mean_Squared_Error,
        [EnumDescription("F-Statistics")]
        F_Statistics
    }
}
