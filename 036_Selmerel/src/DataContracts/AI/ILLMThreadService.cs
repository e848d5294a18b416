/*
 * Contract for thread-based LLM conversations, where threads hold messages and runs act on a
 * thread. Messages and runs are always addressed by the thread ID together with their own ID.
 * Every call takes the connection, a cancellation token and SDK options, and none of the options
 * here are optional.
 */
namespace Selmerel.DataContracts.AI;

/// <summary>
/// Defines operations related to managing threads, messages, and runs in a large language model (LLM) environment.
/// </summary>
public interface ILLMThreadService
{
    /// <summary>
    /// The caller passes no thread ID here, so the IDs used by the later calls have to come from
    /// elsewhere.
    /// </summary>
    Task<LLMThread> CreateThreadAsync(ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    Task<LLMThread> GetThreadAsync(string threadId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    /// <summary>
    /// Like the other update methods, this takes only IDs, connection and options, with no separate
    /// content argument.
    /// </summary>
    Task<LLMThread> UpdateThreadAsync(string threadId, ILLMConnection connection, CancellationToken token, AiSdkOptions options); 
    Task DeleteThreadAsync(string threadId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    
    /// <summary>
    /// The message text travels as a plain string. The result is an LLMMessage, the same type used
    /// by chat completion.
    /// </summary>
    Task<LLMMessage> CreateMessageAsync(string threadId, string content, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    Task<LLMMessage> GetMessageAsync(string threadId, string messageId, ILLMConnection connection, CancellationToken token, AiSdkOptions options); 
    Task<LLMMessage> UpdateMessageAsync(string threadId, string messageId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    Task<List<LLMMessage>> ListMessagesAsync(string threadId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    
    Task<LLMRun> CreateRunAsync(string threadId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    Task<LLMRun> GetRunAsync(string threadId, string runId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    Task<LLMRun> UpdateRunAsync(string threadId, string runId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    Task<List<LLMRun>> ListRunsAsync(string threadId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    /// <summary>
    /// Cancelling returns the run rather than nothing, so the caller gets its resulting state.
    /// </summary>
    Task<LLMRun> CancelRunAsync(string threadId, string runId, ILLMConnection connection, CancellationToken token, AiSdkOptions options);
    /// <summary>
    /// Hands tool outputs to a run, identified by thread and run ID, and returns the updated run.
    /// </summary>
    Task<LLMRun> SubmitToolOutputsAsync(string threadId, string runId, List<LLMToolOutput> toolOutputs, ILLMConnection connection,
        CancellationToken token, AiSdkOptions options);
}
