/*
 * Base class for REST clients that runs a caller-supplied HTTP call and turns the response into a
 * typed result or a ServiceException. Each call raises an end-of-call event with timings, then
 * checks the status code. A failure becomes an exception built from the error body by
 * CreateException; a success has its body gzip-decoded if needed and deserialized with Json.NET.
 * The retry wrappers repeat transient failures, judged by IsTransient, with growing delays, and
 * pass the final failure through WrapException. The synchronous variants block on the same
 * asynchronous HTTP task. Derived classes can change which failures count as transient and how
 * error responses are read.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Events.ApiEvents;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Net;
using System.Net.Http.Headers;
using System.Reflection;
using Selmerel.Events;
using System.IO.Compression;
using System.Net.Sockets;
using System.Collections.Concurrent;

namespace Selmerel.DataContracts
{
    public class RestHelperBase
    {
        /// <summary>
        /// In the shown code, read only when building the server-not-available message in
        /// RunAsyncMethod.
        /// </summary>
        protected readonly string ServiceUri;
        /// <summary>
        /// Ignoring SerializableAttribute makes Json.NET serialize public properties rather than
        /// private fields; reference loops are skipped instead of throwing.
        /// </summary>
        protected readonly JsonSerializerSettings jSettings = new JsonSerializerSettings()
        {
            ContractResolver = new DefaultContractResolver()
            {
                IgnoreSerializableAttribute = true
            },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        /// <summary>
        /// Used by WrapException for OperationCanceledException that is not a
        /// TaskCanceledException.
        /// </summary>
        public static readonly string TimeoutMessage =
            Strings.RequestTimeout_YouMayNeedToIncreaseTheTimeoutValue;

        /// <summary>
        /// Used by WrapException for TaskCanceledException.
        /// </summary>
        public static readonly string ServerNotRespondingMessage =
            Strings.RequestTimeout_ServerNotResponding;

        public RestHelperBase(string serviceUri)
        {
            ServiceUri = serviceUri;
        }

        /// <summary>
        /// Custom retry method using HTTP status codes as a retriable condition
        /// </summary>
        /// <returns></returns>
        public async Task<T> RunAndDeserializeAsyncWithRetry<T>(Func<Task<HttpResponseMessage>> funcToRun,
            CancellationTokenSource userCancellationToken = null, Uri uri = null, int maxRetry = 3)
        {
            // With maxRetry 3, transient failures on attempts 0 and 1 wait 200 ms and 400 ms.
            // Attempt 2 fails the `attempt < maxRetry - 1` filter and lands in the general catch,
            // so at most maxRetry calls are made.
            Exception e = null;
            var lastAttempt = 0;
            var attempt = 0;

            while (attempt < maxRetry)
            {
                try
                {
                    lastAttempt = attempt;
                    return await RunAndDeserializeAsync<T>(funcToRun, userCancellationToken);
                }
                catch (Exception c) when (IsTransient(c) && attempt < maxRetry - 1)
                {
                    e = c;
                    // This delay runs inside the catch block, outside the try. A cancellation
                    // during back-off therefore throws TaskCanceledException straight to the
                    // caller without WrapException.
                    await Task.Delay(ComputeDelay(attempt), userCancellationToken?.Token ?? CancellationToken.None);
                }
                catch (Exception h)
                {
                    e = h;
                    break;
                }

                attempt++;
            }

            // Records the zero-based index of the last attempt on the exception before it is
            // wrapped.
            e?.Data.Add("Attempt", lastAttempt);

            throw WrapException(e, uri);
        }

        /// <summary>
        /// Custom retry method using HTTP status codes as a retriable condition
        /// </summary>
        /// <returns></returns>
        public T RunAndDeserializeWithRetry<T>(Func<Task<HttpResponseMessage>> funcToRun, Uri uri = null,
            int maxRetry = 3)
        {
            Exception e = null;
            var lastAttempt = 0;
            var attempt = 0;

            while (attempt < maxRetry)
            {
                try
                {
                    lastAttempt = attempt;
                    return RunAndDeserialize<T>(funcToRun, uri);
                }
                catch (Exception c) when (IsTransient(c) && attempt < maxRetry - 1)
                {
                    // Blocks the calling thread for the back-off. The last attempt never reaches
                    // this catch, so the general catch always sets e before the loop ends.
                    Thread.Sleep(ComputeDelay(attempt));
                }
                catch (Exception h)
                {
                    e = h;
                    break;
                }

                attempt++;
            }

            e?.Data.Add("Attempt", lastAttempt);

            throw WrapException(e, uri);
        }

        protected async Task<T> RunAndDeserializeAsync<T>(Func<Task<HttpResponseMessage>> funcToRun,
            CancellationTokenSource userCancellationToken = null)
        {
            // The start time is taken before the request runs, so the event's duration includes
            // network time.
            DateTime startTime = DateTime.UtcNow;
            try
            {
                using var response = await funcToRun();
                // The event is raised before the status check, so failed responses are reported
                // too.
                RaiseAfterApiCallEvent(response, startTime);

                if (!response.IsSuccessStatusCode)
                {
                    throw await CreateException(response);
                }

                await using var stream = await ReadContentAsStreamAsync(response);
                using var reader = new StreamReader(stream);
                using var jsonReader = new JsonTextReader(reader);

                // DateParseHandling.None keeps date-like JSON strings as text while tokenizing;
                // only typed DateTime targets convert them.
                var serializer = new JsonSerializer
                {
                    DateParseHandling = DateParseHandling.None
                };

                return serializer.Deserialize<T>(jsonReader);
            }
            catch (Exception e) when (userCancellationToken?.IsCancellationRequested ?? false)
            {
                throw new CPException(Strings.TaskCanceledByUser, e.InnerException);
            }
        }

        protected T RunAndDeserialize<T>(Func<Task<HttpResponseMessage>> funcToRun, Uri uri)
        {
            var startTime = DateTime.UtcNow;
            // Runs outside the try: if the call itself throws, there is no response to dispose.
            var response = funcToRun().GetAwaiter().GetResult();
            try
            {
                RaiseAfterApiCallEvent(response, startTime);

                if (!response.IsSuccessStatusCode)
                {
                    var task = CreateException(response);
                    throw task.GetAwaiter().GetResult();
                }
                using var stream = ReadContentAsStream(response);
                using var reader = new StreamReader(stream);
                using var jsonReader = new JsonTextReader(reader);

                var serializer = new JsonSerializer
                {
                    DateParseHandling = DateParseHandling.None
                };

                return serializer.Deserialize<T>(jsonReader);
            }
            finally
            {
                // Disposes the response whether deserialization succeeded or CreateException's
                // result was thrown.
                response.Dispose();
            }
        }

        /// <summary>
        /// Determines if the exception is caused by transient errors such as network timeouts, though should not be
        /// overridden to include HTTP status codes unless the underlying API supports retry-after headers in the response.
        /// </summary>
        /// <param name="caughtException"></param>
        /// <returns></returns>
        protected virtual bool IsTransient(Exception caughtException)
        {
            // Treated as transient: HTTP 408 and 502–504, a socket failure inside the request
            // exception, and any SocketException, HttpIOException or IOException.
            if (caughtException is HttpRequestException httpEx)
            {
                if (httpEx.StatusCode is HttpStatusCode.RequestTimeout or (
                    >= HttpStatusCode.BadGateway and <= HttpStatusCode.GatewayTimeout))
                {
                    return true;
                }

                if (httpEx.InnerException is SocketException)
                {
                    return true;
                }
            }

            if (caughtException is SocketException or HttpIOException or IOException)
            {
                return true;
            }

            // 502 and 503 status codes are not propagated correctly for socket exceptions due to service crashes
            // or routing misconfigurations. this is a workaround to consider them transient nonetheless to allow retries
            if (caughtException is ServiceException se &&
                (se.ResponseCode is 503 or 502 ||
                 se.ErrorInfo?.Message?.Contains("no healthy upstream", StringComparison.OrdinalIgnoreCase) == true ||
                 se.ErrorInfo?.Message?.Contains("Gateway Time-out", StringComparison.OrdinalIgnoreCase) == true ||
                 se.ErrorInfo?.Message?.Contains("504", StringComparison.OrdinalIgnoreCase) == true ||
                 se.ErrorInfo?.ExceptionClassName == typeof(DBConnectionNotFoundException).FullName ||
                 se.ErrorInfo?.Message?.Contains(Messages.SqlServerNolockScanDataMovementError.Text,
                     StringComparison.OrdinalIgnoreCase) == true))
            {
                return true;
            }

            // Recursion lets a transient cause nested at any depth count. For example, a
            // TargetInvocationException wrapping an HttpRequestException with status 503 returns
            // true.
            if (caughtException.InnerException != null)
            {
                // some http sockets appear to be propagated as a TargetInvocationException - which is useless
                return IsTransient(caughtException.InnerException);
            }

            return false;
        }

        private static TimeSpan ComputeDelay(int attempt)
        {
            // Doubles from 200 ms: attempt 0 → 200 ms, 1 → 400 ms, 2 → 800 ms.
            return TimeSpan.FromMilliseconds(200 * (1 << attempt));
        }

        public async Task<Stream> ReadContentAsStreamAsync(HttpResponseMessage response)
        {
            // Decompresses only when some Content-Encoding entry equals "gzip" exactly
            // (case-sensitive); the caller disposes the returned stream.
            return response.Content.Headers.ContentEncoding.All(x => x != "gzip")
                ? await response.Content.ReadAsStreamAsync()
                : new GZipStream(await response.Content.ReadAsStreamAsync(), CompressionMode.Decompress);
        }

        public Stream ReadContentAsStream(HttpResponseMessage response)
        {
            // Same as the asynchronous version, but blocks on Result.
            return response.Content.Headers.ContentEncoding.All(x => x != "gzip")
                ? response.Content.ReadAsStreamAsync().Result
                : new GZipStream(response.Content.ReadAsStreamAsync().Result, CompressionMode.Decompress);
        }

        public void HandleException(Exception ex, Uri uri)
        {
            throw WrapException(ex, uri);
        }

        public static Exception WrapException(Exception ex, Uri uri)
        {
            // Order matters: TaskCanceledException derives from OperationCanceledException and
            // must be matched first. TargetInvocationException is unwrapped recursively. Anything
            // else, including an existing ServiceException, is wrapped in a new ServiceException.
            return ex switch
            {
                AggregateException exception => FromAggregate(exception),
                TargetInvocationException exception when ex.InnerException != null => WrapException(
                    exception.InnerException, uri),
                TaskCanceledException => new ServiceException(ServerNotRespondingMessage, ex),
                OperationCanceledException => new ServiceException(TimeoutMessage, ex),
                _ when IsSocketException(ex) => new ServiceException(
                    Messages.ServerIsNotConnected_PleaseConnectToAServer.Text, ex)
                {
                    AdditionalData = $"Exception during API call to {uri?.AbsoluteUri ?? "unknown"}"
                },
                _ => new ServiceException(ex)
            };
        }

        protected virtual async Task<Exception> CreateException(HttpResponseMessage response)
        {
            // The body is read as text first so it can serve both as JSON error details and as a
            // fallback message.
            var content = await ReadContentAsStringAsync(response);
            try
            {
                var errorInfo = JsonConvert.DeserializeObject<ErrorInfo>(content);
                // For example, a 404 whose body is not an ErrorInfo with a Message yields "Not
                // Found <body>". The status code is kept in ResponseCode either way.
                return errorInfo?.Message != null
                    ? new ServiceException(errorInfo) { ResponseCode = (int)response.StatusCode }
                    : CreateException(response.ReasonPhrase + " " + content);
            }
            catch (JsonException)
            {
                return CreateException(response.ReasonPhrase + " " + content);
            }

            // This local function shadows the method name, so the inner calls build plain
            // ServiceExceptions.
            ServiceException CreateException(string message) => new(message) { ResponseCode = (int)response.StatusCode };
        }

        protected async Task<string> ReadContentAsStringAsync(HttpResponseMessage response)
        {
            if (response.Content.Headers.ContentEncoding.All(x => x != "gzip"))
            {
                return await response.Content.ReadAsStringAsync();
            }

            await using var stream = await response.Content.ReadAsStreamAsync();
            await using var decompressed = new GZipStream(stream, CompressionMode.Decompress);
            using var rdr = new StreamReader(decompressed);
            return await rdr.ReadToEndAsync();
        }

        /// <summary>
        /// Keys and values are appended as their ToString text without escaping. For example, {a:1,
        /// b:"x"} on "act" gives "act?a=1&amp;b=x".
        /// </summary>
        public string AddParameters(string actionUrl, Dictionary<string, object> additionalParams)
        {
            if (additionalParams == null)
            {
                return actionUrl;
            }

            var url = new StringBuilder();
            url.Append(actionUrl);
            url.Append("?");
            foreach (var p in additionalParams)
            {
                url.Append($"{p.Key}={p.Value}");
                url.Append("&");
            }

            // Drops the trailing "&"; for an empty dictionary it drops the "?", returning the
            // action URL unchanged.
            url.Remove(url.Length - 1, 1);

            return url.ToString();
        }

        public static bool IsSocketException(Exception ex)
        {
            // Only the innermost cause is tested, so a SocketException wrapped at any depth
            // matches.
            static Exception GetInnerMostException(Exception ex)
            {
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                return ex;
            }

            return GetInnerMostException(ex) is SocketException;
        }

        private static ServiceException FromAggregate(AggregateException agg)
        {
            // Flattens nested aggregates and lists each cause as "TypeName: Message" on its own
            // line.
            var message = string.Join(Environment.NewLine,
                agg.Flatten().InnerExceptions.Select(h => $"{h.GetType().Name}: {h.Message}"));

            return new ServiceException("Multiple errors occurred", agg)
            {
                AdditionalData = message
            };
        }

        public T RunAsyncMethod<T>(Func<Task<T>> methodToRun, Uri uri)
        {
            try
            {
                // Task.Run executes the method on the thread pool before blocking on its result.
                // Failures inside are wrapped there, and the outer catch wraps whatever escapes
                // again.
                var awaiter = Task.Run(async () =>
                    {
                        try
                        {
                            return await methodToRun().ConfigureAwait(false);
                        }
                        catch (Exception e)
                        {
                            if (IsSocketException(e))
                            {
                                throw WrapException(
                                    new CPException(
                                        string.Format(Strings.ServerNotAvailableMessage,
                                            ServiceUri), e.InnerException), uri);
                            }

                            throw WrapException(e, uri);
                        }
                    })
                    .GetAwaiter();
                return awaiter.GetResult();
            }
            catch (Exception e)
            {
                if (IsSocketException(e))
                {
                    throw WrapException(
                        new CPException(string.Format(Strings.ServerNotAvailableMessage,
                            ServiceUri), e.InnerException), uri);
                }

                throw WrapException(e, uri);
            }
        }

        protected static void RaiseBeforeApiCallEvent(Uri uri, HttpMethodTypes method, string body = null,
            Dictionary<string, string> routeParameters = null)
        {
            // Missing route parameters become an empty dictionary so event handlers never see
            // null.
            var args = new RestApiCallBeginEvent(uri, method, body)
            {
                EventSource = EventSource.Client, RouteParameters = routeParameters ?? new()
            };
            JaldaLinContext.EventManager.RaiseEvent(args);
        }

        protected static void RaiseAfterApiCallEvent(HttpResponseMessage response, DateTime startTime)
        {
            // Started and Ended are both UTC, so their difference gives the call's duration.
            var args = new RestApiCallEndEvent(response)
            {
                EventSource = EventSource.Client,
                ResponseCode = (int)response.StatusCode,
                Started = startTime,
                Ended = DateTime.UtcNow
            };
            JaldaLinContext.EventManager.RaiseEvent(args);
        }
    }
}
