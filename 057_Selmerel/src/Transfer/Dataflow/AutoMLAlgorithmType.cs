/*
 * AutoML task kind, regression or classification, each with a display label.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum AutoMLAlgorithmType
    {
        [EnumDescription("Regression")]
        Regression,
        [EnumDescription("Classification")]
        Classification
    }
}
