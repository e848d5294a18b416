using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Outlier handling: none, replacement values, or Custom; NoOutlierTreatment is the default.
    /// </summary>
    public enum OutlierTreatment
    {
        NoOutlierTreatment,
        ReplacementValues,
        Custom,
    }
}
