/*
 * Persisted row of training progress for one LLM process, stored in the LLMMonitoringInfo table.
 * The constructor that takes MonitoringInfoLLM fills ProcessId and the epoch, losses, learning
 * rate and step from the first training log entry. Every other property keeps its default unless
 * it is set afterwards.
 */
using System;
using Selmerel.DataContracts;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "LLMMonitoringInfo")]
public class LLMMonitoringInfo : PersistableTableBase
{
    public LLMMonitoringInfo() {}

    public LLMMonitoringInfo(MonitoringInfoLLM info, long processId)
    {
        // A null info leaves an empty row with ProcessId 0 and nothing copied.
        if (info == null)
        {
            return;
        }

        ProcessId = processId;
        // Only TrainingLogs[0] is read, so at least one entry must exist; later entries are
        // ignored.
        Epoch = info.TrainingLogs[0].Epoch;
        EvalLoss = info.TrainingLogs[0].EvalLoss;
        LearningRate = info.TrainingLogs[0].LearningRate;
        Loss = info.TrainingLogs[0].Loss;
        Step = info.TrainingLogs[0].Step;
    }

    public long ProcessId { get; set; }

    public double? BestMetric { get; set; }

    public string? BestModelCheckpoint { get; set; }

    // LLM monitor
    public double Epoch { get; set; }

    public int GlobalStep { get; set; }

    public bool IsHyperParamSearch { get; set; }

    public bool IsLocalProcessZero { get; set; }

    public bool IsWorldProcessZero { get; set; }

    public double? LearningRate { get; set; }

    public double? Loss { get; set; }

    public int Step { get; set; }

    public double? EvalLoss { get; set; }

    public double? EvalRuntime { get; set; }

    public double? EvalSamplesPerSecond { get; set; }

    public double? EvalStepsPerSecond { get; set; }

    public int MaxSteps { get; set; }

    public int NumTrainEpochs { get; set; }

    public double TotalFlos { get; set; }

    public string TrialName { get; set; }

    public string TrialParams { get; set; }

    public TrainingStatus TrainingStatus { get; set; }
}
