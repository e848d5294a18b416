using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using Timer = System.Threading.Timer;

namespace Selmerel.Sdk
{
    public class RestClientHelpers
    {
        private static readonly string TimeoutMessage = Strings.RequestTimeout_YouMayNeedToIncreaseTheTimeoutValue;
        private static readonly string ServerNotRespondingMessage = Strings.RequestTimeout_ServerNotResponding;
        /// <summary>
        /// With IgnoreSerializableAttribute, [Serializable] types are serialized by their public
        /// members, not their fields. Reference loops are skipped instead of throwing.
        /// </summary>
        private readonly JsonSerializerSettings jSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = true }, ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        private readonly string ServiceUri;
        private readonly string BaseUri;
        private readonly double Timeout;
        private readonly HttpClient _client;

        /// <summary>
        /// timeout is in seconds; see the CancelAfter extension.
        /// </summary>
        public RestClientHelpers(string serviceUri, string baseUri, int timeout, HttpClient client)
        {
            ServiceUri = serviceUri;
            BaseUri = baseUri;
            Timeout = timeout;
            _client = client;
        }

        public string AuthToken { get; set; }

        public IAuthenticationAdder AuthenticationAdder { get; set; }

        public async Task<T> GetAsync<T>(string actionUrl, Dictionary<string, object> additionalParams = null)
        {
            var url = SetupUrl(actionUrl, additionalParams);
            return await RunGet<T>(url).ConfigureAwait(false);
        }

        public T Get<T>(string actionUrl, Dictionary<string, object> additionalParams = null)
        {
            try
            {
                var url = SetupUrl(actionUrl, additionalParams);
                // Task.Run moves the await off the caller's synchronization context, so blocking
                // on Result does not deadlock a UI thread.
                return Task.Run(async () => await RunGet<T>(url).ConfigureAwait(false)).Result;
            }
            catch (AggregateException e)
            {
                // Blocking on Result wraps failures in an AggregateException. Its inner exception,
                // and then any HttpRequestException's inner cause, is unwrapped before wrapping,
                // so the message reflects the real fault.
                Exception actualException = e.InnerException ?? e;

                if (actualException is HttpRequestException httpException)
                {
                    actualException = httpException.InnerException ?? httpException;
                }

                throw WrapException(actualException);
            }
            catch (Exception ex)
            {
                throw WrapException(ex.InnerException ?? ex);
            }
        }

        public static Exception WrapException(Exception ex)
        {
            Exception wrappedException;

            switch (ex)
            {
                // The first non-wrapper inner exception is returned as is, not turned into a
                // ServiceException.
                case AggregateException aggregateException:
                    Exception potentialException = aggregateException.FindFirstNonWrapper();
                    wrappedException = potentialException;
                    break;
                case TaskCanceledException _:
                    wrappedException = new ServiceException(ServerNotRespondingMessage);
                    break;
                case OperationCanceledException _:
                    wrappedException = new ServiceException(TimeoutMessage);
                    break;
                case TargetInvocationException targetInvocationException:
                    wrappedException = new ServiceException(targetInvocationException.InnerException);
                    break;
                default:
                    wrappedException = new ServiceException(ex);
                    break;
            }

            // TaskCanceledException derives from OperationCanceledException, so its case must stay
            // above the OperationCanceledException case. If unwrapping an AggregateException
            // yields a TaskCanceledException, it is wrapped again so callers get the
            // server-not-responding message.
            return wrappedException is TaskCanceledException ? WrapException(wrappedException) : wrappedException;
        }

        private async Task<T> RunGet<T>(Uri uri)
        {
            return await RunAndDeserialize<T>(() =>
            {
                var cts = new CancellationTokenSource();
                cts.CancelAfter(Timeout);

                return _client.GetAsync(uri, cts.Token);
            }).ConfigureAwait(false);
        }

        public async Task<Stream> GetStream(string actionUrl)
        {
            var url = SetupUrl(actionUrl);
            return await GetStream(url).ConfigureAwait(false);
        }

        public async Task<Stream> GetStream(Uri url)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            var response = _client.GetAsync(url, tokenSource.Token).Result;
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }

            throw await CreateException(response).ConfigureAwait(false);
        }

        private async Task<T> RunAndDeserialize<T>(Func<Task<HttpResponseMessage>> funcToRun)
        {
            HttpResponseMessage response = await funcToRun().ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                throw await CreateException(response).ConfigureAwait(false);
            }
            
            using var stream = await ReadContentAsStreamAsync(response).ConfigureAwait(false);
            using var sr = new StreamReader(stream);
            using var reader = new JsonTextReader(sr);

            // DateParseHandling.None keeps date-like strings as strings instead of converting them
            // to DateTime.
            var serializer = new JsonSerializer { DateParseHandling = DateParseHandling.None };
            var result = serializer.Deserialize<T>(reader);

            return result;
        }
        
        private async Task<Stream> ReadContentAsStreamAsync(HttpResponseMessage response)
        {
            // All() on an empty encoding list is true, so a response without Content-Encoding is
            // read as plain content. Only "gzip" gets decompressed.
            if (response.Content.Headers.ContentEncoding.All(x => x != "gzip"))
            {
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return new GZipStream(stream, CompressionMode.Decompress);
        }
        protected async Task<string> ReadContentAsStringAsync(HttpResponseMessage response)
        {
            if (response.Content.Headers.ContentEncoding.All(x => x != "gzip"))
            {
                return response.Content.ReadAsStringAsync().Result;
            }
            
            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            using var gZipStream = new GZipStream(stream, CompressionMode.Decompress);
            using var sr = new StreamReader(gZipStream);
            
            return sr.ReadToEndAsync().Result;
        }

        private Uri SetupUrl(string url, Dictionary<string, object> additionalParams = null)
        {
            // When no AuthenticationAdder is set, the bearer header is written on the shared
            // HttpClient and so applies to every later request through it. AuthToken takes
            // precedence over the application-wide token.
            if (AuthenticationAdder == null)
            {
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AuthToken ?? JaldaLinContext.AuthToken);
            }

            var url1 = $"{ServiceUri}/{BaseUri}/{url}";

            try
            {
                url = AddParameters(url1, additionalParams);
                return new Uri(url);
            }
            catch (Exception ex)
            {
                // The message carries both the unparameterised URL and the URL with parameters, to
                // show which step failed.
                throw new ServiceException($"{ex.Message}{Messages.Uri.Text}{url1}{Messages.Url1.Text}{url}", ex);
            }
        }

        private string AddParameters(string actionUrl, Dictionary<string, object> additionalParams)
        {
            if (additionalParams == null)
            {
                return actionUrl;
            }


            // Keys and values are appended as their ToString() text.
            var sb = new StringBuilder();
            sb.Append(actionUrl);
            sb.Append("?");

            foreach (var param in additionalParams)
            {
                sb.Append($"{param.Key}={param.Value}");
                sb.Append("&");
            }

            // This drops the trailing "&". With an empty dictionary it drops the "?", leaving the
            // bare URL.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        public bool Get(string actionUrl, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => GetAsync(actionUrl, additionalParams));

        public async Task<bool> GetAsync(string actionUrl, Dictionary<string, object> additionalParams = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);

            var url = SetupUrl(actionUrl, additionalParams);

            var response = await _client.GetAsync(url, tokenSource.Token).ConfigureAwait(false);
            // Unlike the other methods, this one reports a non-success status as false instead of
            // throwing.
            return response.IsSuccessStatusCode;
        }

        private T RunAsyncMethod<T>(Func<Task<T>> methodToRun)
        {
            try
            {
                // Sync wrappers block here. Any failure arrives as an AggregateException, which
                // WrapException unwraps.
                return Task.Run(async () => await Task.Run(methodToRun).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw WrapException(ex);
            }
        }

        public T1 Post<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PostAsync<T1, T2>(actionUrl, obj, additionalParams));

        public Task<T1> PostFileAsync<T1>(string actionUrl, string filePath, Dictionary<string, object> additionalParams = null)
        {
            var cancellationToken = new CancellationTokenSource();
            cancellationToken.CancelAfter(Timeout);

            var url = SetupUrl(actionUrl, additionalParams);

            var content = new MultipartFormDataContent();

            var fileContent = File.ReadAllBytes(filePath);
            content.Add(new ByteArrayContent(fileContent), FilePath.GetFileNameWithoutExtension(filePath), FilePath.GetFileName(filePath));

            // The timeout starts before the file is read and the URL is built, so that time counts
            // against it.
            return RunAndDeserialize<T1>(() => _client.PostAsync(url, content, cancellationToken.Token));
        }

        public async Task<T1> PostAsync<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
        {
            try
            {
                var cancellationToken = new CancellationTokenSource();
                cancellationToken.CancelAfter(Timeout);
                
                var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");
        
                var url = SetupUrl(actionUrl, additionalParams);
        
                return await RunAndDeserialize<T1>(() => _client.PostAsync(url, content, cancellationToken.Token));
            }
            catch (TaskCanceledException ex)
            {
                throw new ServiceException(Messages.ServerBusy.Text, ex);
            }
        }

        public bool Post<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PostAsync(actionUrl, obj, additionalParams));
        
        public async Task<bool> PostAsync<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            var url = SetupUrl(actionUrl, additionalParams);

            var response = await _client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json"), tokenSource.Token)
                .ConfigureAwait(false);

            return await HandleResponse(response).ConfigureAwait(false);
        }

        /// <summary>
        /// The body is read once and reused for every fallback message. When it is not an ErrorInfo
        /// with a Message, the reason phrase and raw body are reported.
        /// </summary>
        protected virtual async Task<Exception> CreateException(HttpResponseMessage response)
        {
            var test = await ReadContentAsStringAsync(response).ConfigureAwait(false);

            try
            {
                var errorInfo = JsonConvert.DeserializeObject<ErrorInfo>(test);

                // Valid JSON lacking a Message field falls back to the raw text as well.
                return errorInfo?.Message == null ? new ServiceException($"{response.ReasonPhrase} {test}") : new ServiceException(errorInfo);
            }
            catch (JsonSerializationException)
            {
                return new ServiceException($"{response.ReasonPhrase} {test}");
            }
            catch (JsonReaderException)
            {
                return new ServiceException($"{response.ReasonPhrase} {test}");
            }
        }

        /// <summary>
        /// Returns true or throws; it never returns false.
        /// </summary>
        private async Task<bool> HandleResponse(HttpResponseMessage response) => response.IsSuccessStatusCode ? true : throw await CreateException(response).ConfigureAwait(false);

        public T1 Put<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PutAsync<T1, T2>(actionUrl, obj, additionalParams));

        public async Task<T1> PutAsync<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            
            var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");
            var url = SetupUrl(actionUrl, additionalParams);
          
            return await RunAndDeserialize<T1>(() => _client.PutAsync(url, content, tokenSource.Token));
        }

        public bool Put<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PutAsync(actionUrl, obj, additionalParams));

        public async Task<bool> PutAsync<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            
            var url = SetupUrl(actionUrl, additionalParams);
            var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await _client.PutAsync(url, content, tokenSource.Token);

            return await HandleResponse(response);
        }

        public bool Delete(string actionUrl, string name = null, string value = null)
            => RunAsyncMethod(() => DeleteAsync(actionUrl, name, value));

        public async Task<bool> DeleteAsync(string actionUrl, string name = null, string value = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            
            // A null name sends no query string. A null value still produces "name=" in the URL.
            var url = SetupUrl(actionUrl, name == null ? null : new Dictionary<string, object> { { name, value } });
            HttpResponseMessage response = await _client.DeleteAsync(url, tokenSource.Token);

            return await HandleResponse(response);
        }
    }

    internal static class Extensions
    {
        /// <summary>
        /// Extension for CancellationTokenSource that takes the delay in seconds. The class's
        /// Timeout field is a double, so calls like CancelAfter(Timeout) bind here rather than to
        /// the built-in int (milliseconds) overload. For example, a dueTime of 30 schedules
        /// cancellation after 30000 ms.
        /// </summary>
        public static void CancelAfter(this CancellationTokenSource source, double dueTime)
        {
            // The timer is passed to its own callback as state. It disposes itself after it fires
            // once, so no reference needs to be kept.
            var timer = new Timer(self =>
            {
                ((Timer)self).Dispose();
                
                try
                {
                    // If the source was disposed before the timer fired, the cancel is silently
                    // dropped.
                    source.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
                
            });

            // A period of -1 makes the timer fire only once.
            timer.Change((int)(dueTime * 1000), -1);
        }
    }
}
