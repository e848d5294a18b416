/*
 * Holds the per-call settings for an AI model request: sampling knobs, token limit, model name,
 * cancellation, response format, tools, timeout and stop sequences. Only the properties carrying
 * Parameterize are tagged for that attribute's handling. CancellationToken, IsEndpoint, the
 * response format, tools, timeout and stop list are left untagged.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class AiSdkOptions
{
    [Parameterize(23)]
    public float PresencePenalty { get; set; }

    [Parameterize(25)]
    public float FrequencyPenalty { get; set; }

    [Parameterize(27)]
    public int MaxTokens { get; set; }

    [Parameterize(29, Description = "Controls LLM response randomness (range: 0.0–2.0, 0 = deterministic, 1+ = creative).")]
    public double Temperature { get; set; }

    [Parameterize(31,
        Description =
            "Restricts word choices to the most likely ones" +
            "(range: 0.0–1.0, 1 = no restriction, lower values make responses more focused).")]
    public double TopP { get; set; }

    [Parameterize(33, Visible = false)]
    public string? Model { get; set; }

    public CancellationToken CancellationToken { get; set; }

    public bool IsEndpoint { get; set; }

    [Parameterize(38, Description =
        "Tracks output details like token count, log probabilities, and response confidence.")]
    public bool EvaluationMetrics { get; set; }
    public AiResponseFormat? AiResponseFormat { get; set; }
    public List<object?>? Tools { get; set; }

    /// <summary>
    /// Defaults to 100 seconds. Stop starts as an empty list rather than null, so callers can add
    /// to it directly.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);
    public List<string> Stop { get; set; } = [];
}
