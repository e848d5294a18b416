/*
 * Abstract base that turns text chunks into numeric embedding vectors. It POSTs a JSON body of
 * model name and input array to a subclass-supplied endpoint, then writes the returned vectors
 * back onto Vector objects. The public entry points wrap text in Vector objects and go through
 * FetchAndSetEmbeddings, which sets one overall timeout. SendEmbeddingRequestAsync then makes up
 * to four attempts, holding a process-wide semaphore per endpoint around each HTTP send. All
 * instances share one static HttpClient and the static semaphore dictionary. Subclasses supply the
 * URL and provider authentication, which proxy mode replaces with a bearer service token.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using ServiceTokenGenerator = Selmerel.Core.Server.ServiceTokenGenerator;
using System.Net.Http.Headers;
using System.Text;

namespace Selmerel.VectorDb.Embedding
{
	internal abstract class AiEmbeddingsProcessor : Processor, IVectorEmbeddingProvider
	{
		/// <summary>
		/// Comes from the static pool, so it is the same object for every instance and must not be
		/// disposed or reconfigured per instance.
		/// </summary>
		protected readonly HttpClient _client;
		protected readonly VectorEmbeddingOptions _options;
		protected readonly RestApiConnectInfo _webInfo;

		/// <summary>
		/// Shared HttpClient pool keyed by a configuration-derived identifier.
		/// HttpClient is intended to be reused for the lifetime of the application;
		/// creating a new one per processor instance leaks sockets.
		/// </summary>
		private static readonly ConcurrentDictionary<string, HttpClient> SharedClients = new();

		/// <summary>
		/// Per-endpoint concurrency gates. The embedding API is HTTP POST per call, so
		/// we throttle concurrent in-flight calls per process to respect provider rate limits
		/// and avoid socket exhaustion under high fan-out.
		/// </summary>
		private static readonly ConcurrentDictionary<string, SemaphoreSlim> ConcurrencyGates = new();

		private const int DefaultTimeoutSeconds = 60;
		private const int DefaultMaxParallelRequests = 8;
		/// <summary>
		/// Counts total attempts, not retries: at most four sends, so at most three waits between
		/// them.
		/// </summary>
		private const int MaxRetryAttempts = 4;
		/// <summary>
		/// Caps both server-supplied Retry-After waits and computed backoff.
		/// </summary>
		private const int MaxBackoffMilliseconds = 8000;

		protected AiEmbeddingsProcessor(VectorEmbeddingOptions options, RestApiConnectInfo webInfo)
		{
			_options = options;
			_webInfo = webInfo;
			_client = GetOrCreateSharedClient();
		}

		/// <summary>
		/// Uses the single key "default", so every instance gets the same client whatever its
		/// configuration. The client timeout is infinite because time limits come from the token
		/// built in CreateRequestTimeoutCts.
		/// </summary>
		private static HttpClient GetOrCreateSharedClient()
		{
			return SharedClients.GetOrAdd("default", _ =>
			{
				var handler = new HttpClientHandler
				{
					ClientCertificateOptions = ClientCertificateOption.Manual
				};

				var client = new HttpClient(
					new AiApiLoggingHandler(ApiKey: null, SkipDefaultAuth: false) { InnerHandler = handler });
				client.Timeout = Timeout.InfiniteTimeSpan;
				return client;
			});
		}

		/// <summary>
		/// Precedence is a positive EmbeddingRequestTimeoutSeconds, then a positive connection
		/// Timeout read as milliseconds, then 60 s. For example, seconds 0 with Timeout 30000 gives
		/// 30 s.
		/// </summary>
		private TimeSpan ResolveRequestTimeout()
		{
			if (_options.EmbeddingRequestTimeoutSeconds > 0)
			{
				return TimeSpan.FromSeconds(_options.EmbeddingRequestTimeoutSeconds);
			}

			if (_webInfo?.Timeout > 0)
			{
				return TimeSpan.FromMilliseconds(_webInfo.Timeout);
			}

			return TimeSpan.FromSeconds(DefaultTimeoutSeconds);
		}

		protected string ResolveBaseUrl(string fallbackBaseUrl)
		{
			// A configured base URL wins over the fallback, and only URL-location parameters are
			// passed to the helper; a missing parameter list becomes empty.
			var baseUrl = !string.IsNullOrWhiteSpace(_webInfo?.BaseUrl) ? _webInfo.BaseUrl : fallbackBaseUrl;
			var uriParams = _webInfo?.Parameters?.Where(parameter =>
				parameter.ParameterType == RestParameterLocationType.Url) ?? [];

			baseUrl ??= string.Empty;

			// Trailing slashes are trimmed so subclasses can append a path that starts with '/'.
			return RestApiHelper.GetUrlParametersFromApiBaseUrl(baseUrl, uriParams).TrimEnd('/');
		}

		/// <summary>
		/// Throws CPException with provider context when authentication is absent, when it uses any
		/// scheme other than ApiKey, or when the key is blank.
		/// </summary>
		protected string GetApiKeyForDirectRequest(string providerName)
		{
			var authenticationInfo = _webInfo?.AuthenticationInfo;

			if (authenticationInfo is null)
			{
				throw new CPException(BuildErrorContext($"{providerName} connection authentication is not configured"));
			}

			if (authenticationInfo.ApiSecuritySchemeType != ApiSecuritySchemeType.ApiKey)
			{
				throw new CPException(BuildErrorContext(
					$"{providerName} direct embedding requests support API-key authentication only; configured scheme is {authenticationInfo.ApiSecuritySchemeType}"));
			}

			var apiKey = authenticationInfo.ApiKeyValue?.Value;

			if (string.IsNullOrWhiteSpace(apiKey))
			{
				throw new CPException(BuildErrorContext($"{providerName} API key is not configured"));
			}

			return apiKey;
		}

		/// <summary>
		/// The timeout covers everything run under the returned token, including every retry
		/// attempt and backoff wait, not a single HTTP send. A non-cancelable token such as
		/// CancellationToken.None gets a plain timed source. Otherwise the source is linked, so
		/// either the caller or the timeout cancels it. The caller disposes it.
		/// </summary>
		private CancellationTokenSource CreateRequestTimeoutCts(CancellationToken externalToken = default)
		{
			var timeout = ResolveRequestTimeout();

			if (!externalToken.CanBeCanceled)
			{
				return new CancellationTokenSource(timeout);
			}

			var linked = CancellationTokenSource.CreateLinkedTokenSource(externalToken);
			linked.CancelAfter(timeout);
			return linked;
		}

		/// <summary>
		/// Permits default to 8 when the option is zero or negative. The permit count is part of
		/// the key, so instances with the same provider, URL and model share one semaphore only
		/// when their limits match.
		/// </summary>
		private SemaphoreSlim GetConcurrencyGate()
		{
			var permits = _options.EmbeddingMaxParallelRequests > 0
				? _options.EmbeddingMaxParallelRequests
				: DefaultMaxParallelRequests;

			var key = $"{_options.EmbeddingProviderType}|{EmbeddingsUrl}|{_options.EmbeddingModelName}|{permits}";

			return ConcurrencyGates.GetOrAdd(key, _ => new SemaphoreSlim(permits, permits));
		}

		/// <summary>
		/// Blocks on GetEmbeddingAsync. Cancellation becomes a TimeoutException because no caller
		/// token exists here. Other failures are wrapped in CPException with provider context. Each
		/// is passed to RaiseUnhandledException before being thrown.
		/// </summary>
		public double[] GetEmbedding(string text)
		{
			try
			{
				return GetEmbeddingAsync(text).GetAwaiter().GetResult();
			}
			catch (OperationCanceledException ex)
			{
				var timeoutException = new TimeoutException(BuildErrorContext(
					$"embedding request timed out after {ResolveRequestTimeout().TotalSeconds:0.##}s"), ex);
				RaiseUnhandledException(timeoutException);
				throw timeoutException;
			}
			catch (TimeoutException ex)
			{
				RaiseUnhandledException(ex);
				throw;
			}
			catch (Exception ex) when (ex is not TimeoutException)
			{
				var wrapped = new CPException(BuildErrorContext(ex.Message), ex);
				RaiseUnhandledException(wrapped);
				throw wrapped;
			}
		}

		/// <summary>
		/// Cancellation turns into TimeoutException only when the caller's own token did not fire,
		/// so a real caller cancel still surfaces as OperationCanceledException.
		/// </summary>
		public async Task FetchAndSetEmbeddings(IReadOnlyList<Vector> vectors, CancellationToken cancellationToken = default)
		{
			using var cts = CreateRequestTimeoutCts(cancellationToken);

			try
			{
				await FetchAndSetEmbeddingsCore(vectors, cts.Token).ConfigureAwait(false);
			}
			catch (OperationCanceledException ex) when (!cancellationToken.IsCancellationRequested)
			{
				throw new TimeoutException(BuildErrorContext(
					$"embedding request timed out after {ResolveRequestTimeout().TotalSeconds:0.##}s"), ex);
			}
		}

		public Task FetchAndSetEmbeddings(IReadOnlyList<Vector> vectors)
		{
			return FetchAndSetEmbeddings(vectors, CancellationToken.None);
		}

		private async Task FetchAndSetEmbeddingsCore(IReadOnlyList<Vector> vectors, CancellationToken cancellationToken)
		{
			// The success response is disposed when this method returns.
			using var response = await SendEmbeddingRequestAsync(vectors, cancellationToken).ConfigureAwait(false);

			var embeddings = await ExtractEmbeddingsFromResponseObjectAsync(response).ConfigureAwait(false);

			// Zip stops at the shorter sequence, so with fewer response items than inputs the
			// trailing vectors keep their earlier Embedding. Items are matched by response order,
			// not by Data.Index.
			foreach (var (embedding, vector) in embeddings.Zip(vectors))
			{
				vector.Embedding = ParseEmbedding(embedding);
			}
		}

		/// <summary>
		/// Serializes the request body once, holds the per-endpoint concurrency slot,
		/// and retries the request a limited number of times on retriable failures
		/// (network/timeout/5xx/429). A new <see cref="HttpRequestMessage"/> is created
		/// for every attempt because sending the same instance twice is not supported.
		/// </summary>
		private async Task<HttpResponseMessage> SendEmbeddingRequestAsync(IReadOnlyList<Vector> vectors, CancellationToken cancellationToken)
		{
			// All chunks go in one request as the input array, so one call covers the whole batch.
			var requestBody = new
			{
				model = _options.EmbeddingModelName,
				input = vectors.Select(v => v.Chunk).ToArray()
			};

			// Serialised once and reused for every attempt.
			var jsonBody = JsonConvert.SerializeObject(requestBody);
			var gate = GetConcurrencyGate();
			Exception lastError = null;

			for (var attempt = 1; attempt <= MaxRetryAttempts; attempt++)
			{
				TimeSpan? retryDelay = null;

				try
				{
					var response = await SendEmbeddingHttpRequestAsync(jsonBody, gate, cancellationToken).ConfigureAwait(false);

					if (response.IsSuccessStatusCode)
					{
						return response;
					}

					(retryDelay, lastError) = await HandleUnsuccessfulResponseAsync(response, attempt, cancellationToken).ConfigureAwait(false);
				}
				catch (TaskCanceledException) when (!cancellationToken.IsCancellationRequested && attempt < MaxRetryAttempts)
				{
					// Reached only while the shared token has not fired, so an overall timeout or
					// caller cancel is never retried. On the last attempt the exception propagates
					// unchanged.
					lastError = new TimeoutException("HTTP request timed out, retrying");
					retryDelay = ComputeBackoff(attempt);
				}
				catch (HttpRequestException ex) when (attempt < MaxRetryAttempts && IsRetriableHttpException(ex))
				{
					// Retried only for transient statuses or socket/IO inner failures, and only
					// before the last attempt.
					lastError = ex;
					retryDelay = ComputeBackoff(attempt);
				}

				if (retryDelay.HasValue)
				{
					// The wait happens outside the semaphore and on the same token, so a timeout
					// during backoff ends the whole call.
					await Task.Delay(retryDelay.Value, cancellationToken).ConfigureAwait(false);
				}
			}

			throw lastError ?? new HttpRequestException("Embedding request failed after retries");
		}

		private async Task<HttpResponseMessage> SendEmbeddingHttpRequestAsync(string jsonBody, SemaphoreSlim gate, CancellationToken cancellationToken)
		{
			// The permit is held only for the send. Because SendAsync with the default completion
			// option buffers the response body, the permit also covers reading that content.
			await gate.WaitAsync(cancellationToken).ConfigureAwait(false);
			try
			{
				using var request = CreateEmbeddingRequest(jsonBody);
				return await _client.SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			finally
			{
				gate.Release();
			}
		}

		private HttpRequestMessage CreateEmbeddingRequest(string jsonBody)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, EmbeddingsUrl)
			{
				Content = new StringContent(jsonBody, Encoding.UTF8, "application/json")
			};

			ApplyAuthentication(request);
			return request;
		}

		/// <summary>
		/// Disposes the response in every case. Before the last attempt, a retriable status returns
		/// a delay plus a recorded error. Otherwise it reads the body and throws
		/// HttpRequestException with the status and up to 500 body characters. That exception
		/// always escapes the retry loop, because its status is non-retriable or the attempt is the
		/// last.
		/// </summary>
		private async Task<(TimeSpan? RetryDelay, Exception LastError)> HandleUnsuccessfulResponseAsync(
			HttpResponseMessage response, int attempt, CancellationToken cancellationToken)
		{
			try
			{
				if (attempt < MaxRetryAttempts && IsRetriableStatus(response.StatusCode))
				{
					var statusCode = response.StatusCode;
					return (ComputeRetryDelay(response, attempt),
						new HttpRequestException($"Embedding API returned retriable status {(int)statusCode} {statusCode}", null, statusCode));
				}

				var errorBody = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
				throw new HttpRequestException(
					$"Embedding API returned {(int)response.StatusCode} {response.StatusCode}: {Truncate(errorBody, 500)}",
					null, response.StatusCode);
			}
			finally
			{
				response.Dispose();
			}
		}

		/// <summary>
		/// 408, 429 and every 5xx are retriable; for example 503 is, 404 is not.
		/// </summary>
		private static bool IsRetriableStatus(System.Net.HttpStatusCode statusCode)
		{
			if (statusCode == System.Net.HttpStatusCode.RequestTimeout)
			{
				return true;
			}

			if (statusCode == System.Net.HttpStatusCode.TooManyRequests)
			{
				return true;
			}

			var numeric = (int)statusCode;
			return numeric >= 500 && numeric < 600;
		}

		/// <summary>
		/// Uses the status code when present; without one, only socket or IO inner exceptions count
		/// as transient.
		/// </summary>
		private static bool IsRetriableHttpException(HttpRequestException exception)
		{
			if (exception.StatusCode.HasValue)
			{
				return IsRetriableStatus(exception.StatusCode.Value);
			}

			var inner = exception.InnerException;
			return inner is System.Net.Sockets.SocketException or IOException;
		}

		/// <summary>
		/// A positive Retry-After delta or a future Retry-After date wins, capped at 8 s, so a 30 s
		/// delta waits 8 s. Anything else falls back to computed backoff.
		/// </summary>
		private static TimeSpan ComputeRetryDelay(HttpResponseMessage response, int attempt)
		{
			var retryAfter = response.Headers.RetryAfter;
			if (retryAfter is not null)
			{
				if (retryAfter.Delta is { } delta && delta > TimeSpan.Zero)
				{
					return Cap(delta);
				}

				if (retryAfter.Date is { } date)
				{
					var diff = date - DateTimeOffset.UtcNow;
					if (diff > TimeSpan.Zero)
					{
						return Cap(diff);
					}
				}
			}

			return ComputeBackoff(attempt);
		}

		private static TimeSpan ComputeBackoff(int attempt)
		{
			// exponential backoff: 500ms, 1000ms, 2000ms, capped, with light jitter
			var baseMs = Math.Min(MaxBackoffMilliseconds, 500 * (int)Math.Pow(2, attempt - 1));
			// Next excludes its upper bound, so jitter runs from 0 to a quarter of the base.
			// Attempt 1 waits 500–625 ms, attempt 2 1000–1250 ms and attempt 3 2000–2500 ms, so
			// the 8000 ms cap is never reached within four attempts.
			var jitter = Random.Shared.Next(0, baseMs / 4 + 1);
			return TimeSpan.FromMilliseconds(baseMs + jitter);
		}

		private static TimeSpan Cap(TimeSpan delay)
		{
			return delay > TimeSpan.FromMilliseconds(MaxBackoffMilliseconds)
				? TimeSpan.FromMilliseconds(MaxBackoffMilliseconds)
				: delay;
		}

		/// <summary>
		/// Null or empty input is returned as is; a 600-character string with max 500 becomes 503
		/// characters including "...".
		/// </summary>
		private static string Truncate(string value, int max)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			return value.Length <= max ? value : value[..max] + "...";
		}

		/// <summary>
		/// Reads EmbeddingsUrl, so building an error message runs the subclass getter.
		/// </summary>
		private string BuildErrorContext(string message)
		{
			return $"{message} [provider={_options.EmbeddingProviderType}, model={_options.EmbeddingModelName}, endpoint={EmbeddingsUrl}]";
		}

		/// <summary>
		/// Sends a one-item batch with no caller token, so only the configured timeout can cancel
		/// it. A missing or empty vector becomes InvalidOperationException.
		/// </summary>
		public async Task<double[]> GetEmbeddingAsync(string text)
		{
			var vector = new Vector { Chunk = text };
			await FetchAndSetEmbeddings([vector]).ConfigureAwait(false);

			if (vector.Embedding is null || vector.Embedding.Length == 0)
			{
				throw new InvalidOperationException(BuildErrorContext("embedding response was empty"));
			}

			return vector.Embedding;
		}

		/// <summary>
		/// Results follow input order. An input with no matching response item comes back with its
		/// Embedding unset rather than raising an error.
		/// </summary>
		public async Task<IReadOnlyList<double[]>> GetEmbeddingsAsync(IReadOnlyList<string> texts)
		{
			var vectors = texts.Select(text => new Vector { Chunk = text }).ToList();

			await FetchAndSetEmbeddings(vectors).ConfigureAwait(false);

			return vectors.Select(v => v.Embedding).ToArray();
		}

		protected abstract string EmbeddingsUrl { get; }

		protected abstract void AddProviderSpecificAuthentication(HttpRequestMessage request);

		/// <summary>
		/// Splits on commas and parses with invariant culture. double.Parse accepts the leading
		/// space left by the ", " join, so "0.1, -0.2" becomes [0.1, -0.2].
		/// </summary>
		private double[] ParseEmbedding(string item) => item.Split(',').Select(value => double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

		private async Task<IEnumerable<string>> ExtractEmbeddingsFromResponseObjectAsync(HttpResponseMessage response)
		{
			// A null deserialisation result throws with a localised message. Each item's vector is
			// then re-encoded as a comma-joined invariant string for ParseEmbedding.
			var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

			var root = JsonConvert.DeserializeObject<EmbeddingModel>(responseContent) ?? throw new Exception(Localizable.Messages.FailedToProcessApiResponse.Text);

			return root.Data.Select(d => string.Join(", ", d.Embedding.Select(value => value.ToString(System.Globalization.CultureInfo.InvariantCulture))));
		}

		protected override void Dispose(bool disposing)
		{
			// _client is shared across processor instances; do not dispose here.
			base.Dispose(disposing);
		}

		/// <summary>
		/// In proxy mode a bearer service token replaces provider credentials, and the subclass
		/// hook is not called.
		/// </summary>
		private void ApplyAuthentication(HttpRequestMessage request)
		{
			if (JaldaLinContext.UseProxyForApis)
			{
				var serviceToken = ServiceTokenGenerator.GenerateToken();
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", serviceToken);
				return;
			}

			AddProviderSpecificAuthentication(request);
		}
	}
}
