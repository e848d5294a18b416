/*
 * Wraps AI provider calls so failures surface as CPException with localized text, and builds the
 * time-limited token those calls run under. Passing the caller's own token to both methods lets a
 * timeout be told apart from a requested cancellation.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.ComponentModel;
using System.Net.Http;

namespace Selmerel.DataTransfer.AIFeatures;

public class AiErrorHandlingService : IAiErrorHandlingService
{
    public async Task<T> ExecuteWithErrorHandlingAsync<T>(Func<Task<T>> operation, CancellationToken token)
    {
        try
        {
            return await operation();
        }
        catch (TaskCanceledException) when (!token.IsCancellationRequested)
        {
            // The call was cancelled while the caller's token was not, so only the linked timeout
            // can have fired.
            throw new CPException(Localizable.Messages.RequestTimedOut.Text);
        }
        catch (HttpRequestException ex)
        {
            if (ex.InnerException is Win32Exception w32exception && w32exception.ErrorCode == 11001)
                throw new CPException(Localizable.Messages.CannotSendRequestConnectToInternet.Text);

            // Rethrown unwrapped, because the catch clauses below in the same try do not catch it.
            throw;
        }
        catch (TaskCanceledException ex)
        {
            throw new CPException(Localizable.Messages.RequestCancelled.Text, ex);
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    public CancellationTokenSource CreateLinkedTokenSource(TimeSpan timeout, CancellationToken token)
    {
        var idleTimeout = new CancellationTokenSource(timeout);
        return CancellationTokenSource.CreateLinkedTokenSource(idleTimeout.Token, token);
    }
}
