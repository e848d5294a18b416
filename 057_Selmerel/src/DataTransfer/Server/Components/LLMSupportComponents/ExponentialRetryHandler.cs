/*
 * Wraps a Polly async retry policy for HTTP calls. It retries when an HttpRequestException is
 * thrown or when a response has a non-success status code, up to 30 times, waiting exponentially
 * longer between attempts. Each retry writes a line to the console.
 */
using Polly;
using Polly.Retry;
using System;
using System.Net.Http;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents
{
    public class ExponentialRetryHandler
    {
        public AsyncRetryPolicy<HttpResponseMessage> ExponentialRetry;
        public int RetryCount { get; set; } = int.MaxValue;
        public event Action<string> RetryCompleted;

        public ExponentialRetryHandler()
        {
            // The wait for attempt n is 2^n seconds: 2 s, 4 s, 8 s and so on. The 30th wait alone
            // is 2^30 seconds, so a request that never succeeds keeps the caller waiting for a
            // very long time.
            ExponentialRetry = Policy
                .Handle<HttpRequestException>()
                .OrResult<HttpResponseMessage>(response => !response.IsSuccessStatusCode)
                .WaitAndRetryAsync(
                    retryCount: 30,
                    sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                    onRetryAsync: async (exception, timespan, retryCount, context) =>
                    {
                        // The retry count printed here is the lambda parameter for the current
                        // attempt, not the RetryCount property.
                        Console.WriteLine($"Retrying... Retry Count: {retryCount}, Elapsed Time: ");
                        await System.Threading.Tasks.Task.CompletedTask;
                    });
        }
    }
}
