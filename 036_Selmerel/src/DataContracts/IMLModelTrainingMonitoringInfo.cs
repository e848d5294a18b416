/*
 * Reports the training epoch as text, an optional loss, and the status.
 */
namespace Selmerel.DataContracts;

public interface IMLModelTrainingMonitoringInfo
{
    string Epoch { get; set; }
    double? Loss { get; set; }
    TrainingStatus Status { get; set; }
}
