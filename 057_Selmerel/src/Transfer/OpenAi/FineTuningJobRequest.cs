/*
 * Body of a create-job request; StartJob serializes it with null properties omitted.
 */
namespace Selmerel.Transfer.OpenAi;

public class FineTuningJobRequest
{
    public string TrainingFile { get; set; }
    public string Model { get; set; }
    public string ValidationFile { get; set; }
    public string Suffix { get; set; }
    public Hyperparameters Hyperparameters { get; set; } = new Hyperparameters();
}
