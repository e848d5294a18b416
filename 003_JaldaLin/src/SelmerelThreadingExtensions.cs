/*
 * Cancellation and timeout helpers for tasks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin
{
    public static class SelmerelThreadingExtensions
    {
        public static void RegisterForCancellation(this CancellationToken token, Action callback)
        {
            // A default token can never be cancelled, so nothing is registered.
            if (token == default(CancellationToken))
            {
                return;
            }

            // If the token is already cancelled, Register runs the callback at once on the calling
            // thread.
            token.Register(() =>
            {
                if (token.IsCancellationRequested)
                {
                    callback();
                }
            }
            );
        }

        public static async Task<T> WaitForTaskWithTimeout2<T>(this Task<T> task, int timeout, CancellationToken token,
            string info = null)
        {
            try
            {
                if (token.IsCancellationRequested)
                {
                    throw new OperationCanceledException("Cancelled1[" + info + "]");
                }

                // A timeout of 0 waits for the task with no limit and ignores the token from here
                // on.
                if (timeout == 0)
                {
                    return await task;
                }

                // WhenAny does not throw when the delay is cancelled, so cancellation is checked
                // afterwards. On timeout, default(T) is returned while the task keeps running. A
                // faulted task makes Result throw an AggregateException.
                await Task.WhenAny(task, Task.Delay(timeout, token));

                if (token.IsCancellationRequested)
                {
                    throw new OperationCanceledException("Cancelled2[" + info + "]");
                }

                if (!task.IsCompleted)
                {
                    return default(T);
                }

                return task.Result;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
