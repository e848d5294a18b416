/*
 * Carries the progress of an LLM training run: epoch and step counters, best metric and
 * checkpoint, log history, hyperparameter-search trial details, process-rank flags and current
 * status.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public interface ILLMTrainingMonitoringInfo
{
    double? BestMetric { get; set; }
    string BestModelCheckpoint { get; set; }
    double Epoch { get; set; }
    int GlobalStep { get; set; }
    bool IsHyperParamSearch { get; set; }
    bool IsLocalProcessZero { get; set; }
    bool IsWorldProcessZero { get; set; }
    LogHistory[] LogHistory { get; set; }
    int MaxSteps { get; set; }
    int NumTrainEpochs { get; set; }
    double TotalFlos { get; set; }
    string TrialName { get; set; }
    string TrialParams { get; set; }
    TrainingStatus Status { get; set; }
}
