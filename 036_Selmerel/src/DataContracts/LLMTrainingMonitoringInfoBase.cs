/*
 * Training-progress snapshot read from snake_case JSON: best metric and checkpoint, current epoch
 * and step, process flags, step and epoch limits, total FLOs, trial details and a per-step log
 * history. Epoch is a double, so it can hold a fractional position between whole epochs. Status is
 * written and read as the TrainingStatus member name.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataContracts;

[Serializable]
public class LLMTrainingMonitoringInfoBase : ILLMTrainingMonitoringInfo
{
    [JsonPropertyName("best_metric")] public double? BestMetric { get; set; }

    [JsonPropertyName("best_model_checkpoint")]
    public string? BestModelCheckpoint { get; set; }

    [JsonPropertyName("epoch")]
    public double Epoch { get; set; }

    [JsonPropertyName("global_step")]
    public int GlobalStep { get; set; }

    [JsonPropertyName("is_hyper_param_search")]
    public bool IsHyperParamSearch { get; set; }

    [JsonPropertyName("is_local_process_zero")]
    public bool IsLocalProcessZero { get; set; }

    [JsonPropertyName("is_world_process_zero")]
    public bool IsWorldProcessZero { get; set; }

    /// <summary>
    /// Null when the source JSON has no log_history, so callers must check before iterating.
    /// </summary>
    [JsonPropertyName("log_history")]
    public LogHistory[]? LogHistory { get; set; }

    [JsonPropertyName("max_steps")]
    public int MaxSteps { get; set; }

    [JsonPropertyName("num_train_epochs")]
    public int NumTrainEpochs { get; set; }

    [JsonPropertyName("total_flos")]
    public double TotalFlos { get; set; }

    [JsonPropertyName("trial_name")]
    public string? TrialName { get; set; }

    [JsonPropertyName("trial_params")]
    public string? TrialParams { get; set; }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    [JsonPropertyName("status")]
    public TrainingStatus Status { get; set; }
}
