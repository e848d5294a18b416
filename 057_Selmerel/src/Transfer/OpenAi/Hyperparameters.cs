/*
 * Nullable request hyperparameters; StartJob drops any null value from the JSON.
 */
namespace Selmerel.Transfer.OpenAi;
public class Hyperparameters
{
    public int? NEpochs { get; set; }
    public int? BatchSize { get; set; }
    public double? LearningRateMultiplier { get; set; }
}
