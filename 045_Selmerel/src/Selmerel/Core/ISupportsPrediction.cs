/*
 * Reports a read-only prediction model type together with a settable script type for that model.
 */
namespace Selmerel.Core
{
    public interface ISupportsPrediction
    {
        PredictionModelType PredictionModelType { get; }
        ModelScriptType ModelScriptType { get; set; }
    }
}
