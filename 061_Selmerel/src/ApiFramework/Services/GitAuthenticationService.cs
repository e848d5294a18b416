/*
 * Obtains and caches an access token for Azure DevOps through the Microsoft identity
 * client-credentials flow, using settings read from configuration. Callers go through
 * GetAccessTokenAsync. It reuses the cached token until five minutes before expiry and otherwise
 * fetches a new one, retrying transient service errors with exponential backoff. The class also
 * supplies a fixed committer identity for Git commits.
 */
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Microsoft.Extensions.Configuration;
using Microsoft.Identity.Client;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    public class GitAuthenticationService
    {
        private readonly IConfiguration _configuration;
        private string? _accessToken;
        private DateTime _tokenExpiry;
        /// <summary>
        /// The semaphore is static, so token fetches are serialized across all instances, while
        /// each instance keeps its own cached token.
        /// </summary>
        private static readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);

        public GitAuthenticationService(IConfiguration configuration)
        {
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public async Task<string> GetAccessTokenAsync(bool forceRefresh = false)
        {
            await Semaphore.WaitAsync();
            try
            {
                // Example: a token that expires at 12:00 is reused until 11:55 UTC. From then on,
                // or whenever forceRefresh is set, a new token is fetched.
                if (!forceRefresh && _accessToken != null && DateTime.UtcNow < _tokenExpiry.AddMinutes(-5))
                {
                    Console.WriteLine("Using cached access token.");
                    return _accessToken;
                }

                Console.WriteLine("Fetching a new access token.");
                await RetryAsync(async () =>
                {
                    await RefreshAccessTokenAsync();
                });

                return _accessToken;
            }
            finally
            {
                Semaphore.Release();
            }
        }

        private async Task RefreshAccessTokenAsync()
        {
            string clientId = _configuration["AppConfig:AzureEntraIdConfig:ClientId"];
            string clientSecret = _configuration["AppConfig:AzureEntraIdConfig:ClientSecret"];
            string tenantId = _configuration["AppConfig:AzureEntraIdConfig:TenantId"];

            // Missing client id, secret or tenant id fail here, and this exception is not retried.
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret) || string.IsNullOrEmpty(tenantId))
                throw new InvalidOperationException("Azure AD credentials are not configured properly.");

            string authority = $"https://login.microsoftonline.com/{tenantId}";

            var app = ConfidentialClientApplicationBuilder
                .Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority(new Uri(authority))
                .Build();

            var scopes = new[] { "https://dev.azure.com/.default" };

            var result = await app.AcquireTokenForClient(scopes).ExecuteAsync();

            _accessToken = result.AccessToken;
            _tokenExpiry = result.ExpiresOn.UtcDateTime;

            Console.WriteLine($"Access token acquired. Expires at {_tokenExpiry}");
        }


        /// <summary>
        /// Runs the action until it succeeds. Transient failures are retried up to five times, with
        /// delays of 1, 2, 4, 8 and 16 seconds; a sixth failure or any non-transient error
        /// propagates to the caller.
        /// </summary>
        private async Task RetryAsync(Func<Task> action)
        {
            int retryCount = 0;
            const int maxRetries = 5;
            int delay = 1000;

            while (true)
            {
                try
                {
                    await action();
                    break;
                }
                catch (MsalServiceException ex) when (retryCount < maxRetries && IsTransientError(ex))
                {
                    retryCount++;
                    Console.WriteLine($"Transient error encountered. Retrying in {delay}ms... ({retryCount}/{maxRetries})");
                    await Task.Delay(delay);
                    delay *= 2;
                }
            }
        }

        private bool IsTransientError(Exception ex)
        {
            // An error counts as transient when the service reports "temporarily_unavailable" or
            // an HTTP status of 500 or higher.
            return ex is MsalServiceException msalEx && (msalEx.ErrorCode == "temporarily_unavailable" || msalEx.StatusCode >= 500);
        }

        /// <summary>
        /// Returns a new object on each call with a fixed name and email.
        /// </summary>
        public GitCommitterInfo GetStandardCommiterInfo()
        {
            return new GitCommitterInfo()
            {
                Name = "Selmerel",
                Email = "example@selmerel.com"
            };

        }
    }
}
