/*
 * Runs an async operation under error handling, and builds a cancellation source linked to a
 * timeout.
 */
namespace Selmerel.DataTransfer.AIFeatures;

public interface IAiErrorHandlingService
{
    Task<T> ExecuteWithErrorHandlingAsync<T>(Func<Task<T>> operation, CancellationToken token);
    CancellationTokenSource CreateLinkedTokenSource(TimeSpan timeout, CancellationToken token);
}
