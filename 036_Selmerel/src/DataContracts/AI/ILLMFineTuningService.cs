/*
 * Contract for creating, reading, listing and cancelling fine-tuning jobs. Every call takes the
 * connection to use and a cancellation token, and the SDK options default to null.
 */
namespace Selmerel.DataContracts.AI;
/// <summary>
/// Defines operations related to the fine-tuning of large language models.
/// </summary>
public interface ILLMFineTuningService
{
    /// <summary>
    /// Takes both a training and a validation file ID and returns the created job.
    /// </summary>
    Task<LLMFineTuningJob> CreateFineTuningJobAsync(string trainingFileId, string validationFileId, ILLMConnection connection, CancellationToken token,
        AiSdkOptions options = null);
    Task<LLMFineTuningJob> GetFineTuningJobAsync(string jobId, ILLMConnection connection, CancellationToken token, AiSdkOptions options = null);
    Task<List<LLMFineTuningJob>> ListFineTuningJobsAsync(ILLMConnection connection, CancellationToken token, AiSdkOptions options = null);
    Task<LLMFineTuningJob> CancelFineTuningJobAsync(string jobId, ILLMConnection connection, CancellationToken token, AiSdkOptions options = null);
}
