/*
 * Holds the fields of a job response that the cost calculation reads; only Model and
 * TrainingTokens carry explicit JSON names.
 */
using System.Text.Json.Serialization;

namespace Selmerel.Transfer.OpenAi;

public class FineTuningJobDetails
{
    public string Id { get; set; }

    public string Status { get; set; }

    [JsonPropertyName("trained_tokens")]
    public int TrainingTokens { get; set; }

    public int OutputTokens { get; set; }

    [JsonPropertyName("model")]
    public string Model { get; set; }
}
