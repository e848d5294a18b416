/*
 * Classification metrics for ranking models, each with an EnumDescription label; accuracy is first
 * and therefore the default value, while F1, AUC and MCC keep uppercase names.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum ModelRankingClassificationMetric
    {
        [EnumDescription("Accuracy")]
        accuracy,
        [EnumDescription("Precision")]
        precision,
        [EnumDescription("Recall")]
        recall,
        [EnumDescription("F1")]
        F1,
        [EnumDescription("LogLoss")]
        logLoss,
        [EnumDescription("AUC")]
        AUC,
        [EnumDescription("MCC")]
        MCC
    }
}
