/*
 * Contract for asynchronous Python environment setup that exposes a completion source others can
 * await.
 */
namespace Selmerel.Core.Python;

public interface IPythonEnvironmentManager
{
    public Task InitializeEnvironmentAsync(bool isUserRequest = false);

    public TaskCompletionSource CompletionSource { get; }
}
