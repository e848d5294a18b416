/*
 * Sends HTTP requests to a Python AI server through one static HttpClient that every instance
 * shares, so default headers set or cleared here affect all callers. The generic POST first builds
 * the base URL, then runs a retried GET /health check. It then sends a JSON body with its own
 * Bearer token and X-Request-ID, and cancelling it fires a GET /stop that names that ID. The
 * StringContent POST skips the health check, retries through a static Polly policy and clears the
 * shared default headers when done. Failures are rethrown as exceptions carrying a localized or
 * "Request failed" message.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Sdk;
using AuthenticationHeaderValue = System.Net.Http.Headers.AuthenticationHeaderValue;
using httpMethod = System.Net.Http.HttpMethod;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Polly;
using Polly.Retry;

namespace Selmerel.DataTransfer;

public class AIHttpRequestsHandler
{
    /// <summary>
    /// Host and port come from the constructor; a null value concatenates as empty text in the base
    /// URL.
    /// </summary>
    private string _ipAddress;
    private string _port;
    /// <summary>
    /// Rebuilt by SetBaseUrl before each generic POST and stop request; CreateHealthCheckRequest
    /// reads it, so SetBaseUrl must run first.
    /// </summary>
    private string _baseUrl;
    /// <summary>
    /// Static and shared by all instances, with an infinite timeout, so the generic POST waits
    /// until the server answers or the caller's token cancels.
    /// </summary>
    private static readonly HttpClient _httpClient;
    /// <summary>
    /// Backing value of AuthToken; the same-named local in EnsureAuth does not change it.
    /// </summary>
    private string _AuthToken;
    /// <summary>
    /// When set, EnsureAuth returns at once and leaves the shared client's default Authorization
    /// header untouched.
    /// </summary>
    public IAuthenticationAdder AuthenticationAdder { get; set; }

    /// <summary>
    /// Four retries after the first try gives up to 5 attempts with 3000 ms between them, 12 s of
    /// waiting in all.
    /// </summary>
    private const int MaxRetries = 4;
    private const int RetryDelayMs = 3000;
    private static readonly IAsyncPolicy<HttpResponseMessage> RetryPolicy;

    static AIHttpRequestsHandler()
    {
        // Only HttpRequestException and TaskCanceledException are retried; a response the lambda
        // returns ends the loop at once, whatever its status.
        RetryPolicy = Policy<HttpResponseMessage>
            .Handle<HttpRequestException>()
             .Or<TaskCanceledException>()
            .WaitAndRetryAsync(
                MaxRetries,
                _ => TimeSpan.FromMilliseconds(RetryDelayMs)  
            );

        _httpClient = HttpClientFactory.Create();
        _httpClient.Timeout = Timeout.InfiniteTimeSpan;
    }

    public AIHttpRequestsHandler(string ipAddress, string port)
    {
        _ipAddress = ipAddress;
        _port = port;

    }

    /// <summary>
    /// Resolves the token as AuthToken, else the tenant token on a server or the context token
    /// elsewhere. It then sets the shared client's default Bearer header, or removes it when the
    /// token is blank.
    /// </summary>
    private void EnsureAuth()
    {
        if (AuthenticationAdder != null) return;
        var _AuthToken = AuthToken ?? (JaldaLinContext.IsServer ? TenantContext.AuthToken : JaldaLinContext.AuthToken);
        if (string.IsNullOrWhiteSpace(_AuthToken))
        {
            _httpClient.DefaultRequestHeaders.Authorization = null;
            return;
        }
        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _AuthToken);
    }

    /// <summary>
    /// Setting this also rewrites the shared client's default header through EnsureAuth, unless
    /// AuthenticationAdder is set.
    /// </summary>
    public string AuthToken
    {
        get => _AuthToken;
        set
        {
            _AuthToken = value;
            EnsureAuth();
        }
    }

    private void SetBaseUrl()
    {
        _baseUrl = "http://" + _ipAddress + ":" + _port;
    }

    /// <summary>
    /// SetBaseUrl must run before CheckServerHealth, whose request is built from _baseUrl. The
    /// health check sits outside the try, so its unresponsive-server HttpRequestException reaches
    /// the caller unwrapped.
    /// </summary>
    public async Task<string> SendPostRequestAsync<TRequest>(string endpoint, TRequest request, Dictionary<string, string> headers = null, CancellationToken cancellationToken = default)
    {
        SetBaseUrl();
        var completeUrl = _baseUrl + endpoint;
        var requestId = Guid.NewGuid().ToString();
        // Same fallback order as EnsureAuth, but the result is put on this request only and is not
        // written to the shared defaults.
        var token = AuthToken ?? (JaldaLinContext.IsServer ? TenantContext.AuthToken : JaldaLinContext.AuthToken);

        await CheckServerHealth(cancellationToken);

        try
        {
            using var requestMessage =
                CreateHttpRequestMessage(httpMethod.Post, completeUrl, requestId, request, headers);
            
            // The header is set on this request only, so calls running at the same time do not
            // share it.
            requestMessage.Headers.Authorization = !string.IsNullOrWhiteSpace(token) ? new AuthenticationHeaderValue("Bearer", token) : null;

            var resp = await _httpClient.SendAsync(requestMessage, cancellationToken);
            var result = await resp.Content.ReadAsStringAsync();

            // A 500 response throws with the body as its message; the general catch below rewraps
            // it, so the caller sees "Request failed: " followed by the body.
            if (resp.StatusCode == HttpStatusCode.InternalServerError && resp.StatusCode == HttpStatusCode.InternalServerError)
            {
                throw new Exception(result);
            }
            
            // Other non-success codes throw HttpRequestException with the status code, which the
            // catch below maps to the 401 or 403 messages.
            resp.EnsureSuccessStatusCode();

            // Regex.Unescape turns escape sequences in the body, such as a backslash followed by
            // n, into the characters they stand for; an escape it can't read throws and ends in
            // the general catch.
            var unescapedResult = Regex.Unescape(result);

            return unescapedResult;
        }
        catch (OperationCanceledException)
        {
            // Also catches TaskCanceledException. The stop request is not awaited, so the caller
            // gets the localized cancellation message without waiting for the server.
            SendStopRequest(requestId);
            throw new Exception(Localizable.Messages.RequestTimedOutOrWasCancelled.Text);
        }
        catch (HttpRequestException ex)
        {
            var message = ex.StatusCode switch
            {
                HttpStatusCode.Unauthorized => Localizable.Messages.AiHttpHandler_AuthorizationFailed.Text,
                HttpStatusCode.Forbidden => Localizable.Messages.AiHttpHandler_ForbiddenRequest.Text,
                _ => $"Request failed: {ex.Message}"
            };

            throw new Exception(message);
        }
        catch (Exception ex)
        {
            throw new Exception($"Request failed: {ex.Message}");
        }
    }

    /// <summary>
    /// Each health check request gets its own X-Request-ID.
    /// </summary>
    private HttpRequestMessage CreateHealthCheckRequest()
    {
        var url = _baseUrl + "/health";
        var request = new HttpRequestMessage(httpMethod.Get, url);
        request.Headers.Add("X-Request-ID", Guid.NewGuid().ToString());
        return request;
    }

    /// <summary>
    /// Each attempt may take up to 10 s, with 3 s between attempts, so the POST can wait up to 5 ×
    /// 10 + 4 × 3 = 62 s before it starts. Any failure, including the caller's cancellation, ends
    /// as HttpRequestException with the unresponsive-server message.
    /// </summary>
    private async Task CheckServerHealth(CancellationToken cancellationToken)
    {
        const int MaxRetries = 4;
        var healthCheckTimeout = TimeSpan.FromSeconds(10);

        var retryPolicy = Policy
            .Handle<HttpRequestException>()
            .Or<TaskCanceledException>()
            .WaitAndRetryAsync(MaxRetries, _ => TimeSpan.FromMilliseconds(RetryDelayMs));

        try
        {
            await retryPolicy.ExecuteAsync(async () =>
            {
                var request = CreateHealthCheckRequest();
                // Uses only the AuthToken property, without the tenant or context fallback that
                // the POST uses.
                request.Headers.Authorization = 
                    AuthToken != null ? 
                        new AuthenticationHeaderValue("Bearer", AuthToken):
                        null;

                // Create a new CancellationTokenSource with a timeout for each attempt
                var timeoutCts = new CancellationTokenSource(healthCheckTimeout);
                // Either the caller's token or this attempt's 10-second timer cancels the send;
                // both surface as TaskCanceledException, which the policy retries.
                var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);

                var response = await _httpClient.SendAsync(request, linkedCts.Token);

                // Throwing here makes the policy retry a bad status the same way it retries a
                // network error.
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException(Localizable.Messages.AiHttpHandler_ServerHealthCheckFailed.Text);
                }
            });
        }
        catch (Exception)
        {
            throw new HttpRequestException(Localizable.Messages.AiHttpHandler_PythonServerIsUnResponsive.Text);
        }
    }

    /// <summary>
    /// Posts to url as given, with no base URL, health check or per-request Authorization; only the
    /// shared client's default headers go with it.
    /// </summary>
    public async Task<string> SendPostRequestAsync(StringContent request, string url, CancellationToken cancellationToken = default)
    {
        var requestId = Guid.NewGuid().ToString(); 

        try
        {
            using var response = await RetryPolicy.ExecuteAsync(async () =>
            {
                var resp = await _httpClient.PostAsync(url, request, cancellationToken);

                // Non-success responses become HttpRequestException, so the policy retries them as
                // well; a 400, for example, is tried up to 5 times before the catch below sees it.
                if (!resp.IsSuccessStatusCode)
                {
                    var body = await resp.Content.ReadAsStringAsync();
                    var callerMessage = "(no response body)";
                    if (!string.IsNullOrWhiteSpace(body))
                    {
                        try
                        {
                            var json = Newtonsoft.Json.Linq.JObject.Parse(body);
                            // Prefers error.message from a JSON body: {"error":{"message":"bad
                            // key"}} yields "bad key". JSON without that path gives the whole
                            // body.
                            callerMessage = json.SelectToken("error.message")?.ToString() ?? body;
                        }
                        catch
                        {
                            // A body that fails to parse as JSON is cut to its first 500
                            // characters.
                            callerMessage = body.Length > 500 ? body.Substring(0, 500) : body;
                        }
                    }

                    // The status code is carried along for the 401/403 mapping, giving messages
                    // such as "404 Not Found: (no response body)".
                    throw new HttpRequestException($"{(int)resp.StatusCode} {resp.ReasonPhrase}: {callerMessage}", null, resp.StatusCode);
                }

                return resp;
            });

            var result = await response.Content.ReadAsStringAsync();

            return result;
        }
        catch (OperationCanceledException)
        {
            throw new Exception(Localizable.Messages.RequestTimedOutOrWasCancelled.Text);
        }
        catch (HttpRequestException ex)
        {
            var message = ex.StatusCode switch
            {
                HttpStatusCode.Unauthorized => Localizable.Messages.AiHttpHandler_AuthorizationFailed.Text,
                HttpStatusCode.Forbidden => Localizable.Messages.AiHttpHandler_ForbiddenRequest.Text,
                _ => $"Request failed: {ex.Message}"
            };

            throw new Exception(message);
        }
        catch (Exception ex)
        {
            // Reached only by exceptions that are neither cancellation nor HttpRequestException,
            // for example a failure while reading the body.
            throw new Exception($"Request failed after {MaxRetries} attempts: {ex.Message}");
        }
        finally
        {
            // Clears every default header of the shared client for all instances on every exit,
            // including an Authorization header set through AuthToken.
            _httpClient.DefaultRequestHeaders.Clear();
        }
    }

    /// <summary>
    /// As async void, callers can't await it and its errors never reach them. On failure it only
    /// clears the shared default headers.
    /// </summary>
    private async void SendStopRequest(string requestId)
    {
        try
        {
            SetBaseUrl();
            var token = AuthToken ?? (JaldaLinContext.IsServer ? TenantContext.AuthToken : JaldaLinContext.AuthToken);

            var stopId = Guid.NewGuid().ToString();

            // Request-Id names the cancelled request, while X-Request-ID carries the new stopId.
            Dictionary<string, string> headers = new()
            {
                { "Request-Id", requestId }
            };

            var requestMessage =
                CreateHttpRequestMessage<object>(httpMethod.Get, _baseUrl + "/stop", stopId, null, headers);
            requestMessage.Headers.Authorization = !string.IsNullOrWhiteSpace(token) ? new AuthenticationHeaderValue("Bearer", token) : null;

            // Sent without a cancellation token, so the token that cancelled the original request
            // does not cut this one short.
            await _httpClient.SendAsync(requestMessage);
        }
        catch
        {
            _httpClient.DefaultRequestHeaders.Clear();
        }
    }

    /// <summary>
    /// Headers are added before content; only POST and PUT receive a JSON body.
    /// </summary>
    private HttpRequestMessage CreateHttpRequestMessage<TRequest>(httpMethod method, string url, string requestId,
        TRequest request = default(TRequest), Dictionary<string, string> headers = null)
    {
        var requestMessage = new HttpRequestMessage(method, url);

        AddHeadersToRequest(requestMessage, headers, requestId);
        AddContentToRequest(requestMessage, method, request);

        return requestMessage;
    }

    private void AddContentToRequest<TRequest>(HttpRequestMessage requestMessage, httpMethod method, TRequest request)
    {
        if(method != httpMethod.Post && method != httpMethod.Put)
        {
            return;
        }

        // DefaultContractResolver keeps property names as declared and nulls are written, so a
        // null request becomes the JSON text null.
        var serializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver(),
            NullValueHandling = NullValueHandling.Include
        };

        var jsonString = JsonConvert.SerializeObject(request, serializerSettings);

        var content = new StringContent(jsonString, Encoding.UTF8, "application/json");

        requestMessage.Content = content;
    }

    private void AddHeadersToRequest(HttpRequestMessage requestMessage, Dictionary<string, string> headers, string requestId)
    {
        // Content headers such as Content-Type are rejected by HttpRequestHeaders.Add, so passing
        // one in headers throws.
        requestMessage.Headers.Add("X-Request-ID", requestId);
       
        if(headers == null)
        {
            return;
        }

        foreach(var header in headers)
        {
            requestMessage.Headers.Add(header.Key, header.Value);
        }
    }
}
