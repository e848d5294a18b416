/*
 * One entry of a training log history, keyed by epoch and step. Learning rate and loss fields are
 * nullable because an entry may carry only training values or only evaluation values.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

public class LogHistory
{
    [JsonPropertyName("epoch")]
    public double Epoch { get; set; }

    [JsonPropertyName("learning_rate")]
    public double? LearningRate { get; set; }

    [JsonPropertyName("loss")]
    public double? Loss { get; set; }

    [JsonPropertyName("step")]
    public int Step { get; set; }

    [JsonPropertyName("eval_loss")]
    public double? EvalLoss { get; set; }

    [JsonPropertyName("eval_runtime")]
    public double? EvalRuntime { get; set; }

    [JsonPropertyName("eval_samples_per_second")]
    public double? EvalSamplesPerSecond { get; set; }

    [JsonPropertyName("eval_steps_per_second")]
    public double? EvalStepsPerSecond { get; set; }
}
