/*
 * Sends JSON REST requests through an HttpClient and turns the replies into typed results,
 * booleans or streams. Each call builds its address as ServiceUri/BaseUri/action plus an optional
 * query string, builds its request through CreateHttpRequestWithAuthToken and sends it with a
 * cancellation token whose timer counts seconds through the CancelAfter extension at the end of
 * the file. Successful bodies are read through gzip when the reply says so and then deserialized;
 * failed replies become a ServiceException built from the body by CreateException. Synchronous
 * members run their async counterparts on the thread pool, block on the result and pass failures
 * through WrapException. Requests whose token comes from CreateTokenSource can also be cancelled
 * together by CancelTask.
 */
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
    public class RestClientHelpers : RestHelperBase
    {
        /// <summary>
        /// WrapException maps a TaskCanceledException to ServerNotRespondingMessage and any other
        /// OperationCanceledException to TimeoutMessage.
        /// </summary>
        private static readonly string TimeoutMessage = Strings.RequestTimeout_YouMayNeedToIncreaseTheTimeoutValue;
        private static readonly string ServerNotRespondingMessage = Strings.RequestTimeout_ServerNotResponding;
        /// <summary>
        /// Hides the base field with new, so every request body this class serializes uses these
        /// settings; replies are read with a separate serializer. IgnoreSerializableAttribute makes
        /// [Serializable] types serialize by their public members rather than their fields, and
        /// reference loops are skipped instead of throwing.
        /// </summary>
        private new readonly JsonSerializerSettings jSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = true }, ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        protected readonly string BaseUri;
        /// <summary>
        /// Seconds, held as a double so that CancelAfter(Timeout) binds to the extension rather
        /// than the millisecond instance method; a value of 100 gives a 100000 ms timer.
        /// </summary>
        private readonly double Timeout;
        /// <summary>
        /// Read only when a request is sent, so a client swapped in by UseClient takes effect from
        /// the next send. This class neither creates nor disposes it.
        /// </summary>
        private HttpClient _client;

        public RestClientHelpers(string serviceUri, string baseUri, int timeout, HttpClient client) : base(serviceUri)
        {
            BaseUri = baseUri;
            // The int is taken as seconds; see the CancelAfter extension.
            Timeout = timeout;
            _client = client;
        }

        /// <summary>
        /// Later requests go through the given client; RestClientBase gives an instance with
        /// credentials a client of its own this way, keeping the helper and its settings.
        /// </summary>
        internal void UseClient(HttpClient client) => _client = client;

        /// <summary>
        /// Read each time a request is built, so a change affects only later requests.
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// This class only checks it for null, to decide whether to set the Authorization header
        /// itself.
        /// </summary>
        public IAuthenticationAdder AuthenticationAdder { get; set; }

        /// <summary>
        /// Unlike Get&lt;T&gt;, failures are not passed through WrapException: a non-success reply
        /// arrives as CreateException's ServiceException, and a timeout arrives as the cancellation
        /// exception thrown by SendAsync.
        /// </summary>
        public async Task<T> GetAsync<T>(string actionUrl, Dictionary<string, object> additionalParams = null, int? timeout = null)
        {
            var url = SetupUrl(actionUrl, additionalParams);
            return await RunGet<T>(url, timeout).ConfigureAwait(false);
        }

        /// <summary>
        /// timeout (seconds) replaces the helper's Timeout for this call; Timeout.Infinite waits
        /// without limit.
        /// </summary>
        public T Get<T>(string actionUrl, Dictionary<string, object> additionalParams = null, int? timeout = null)
        {
            try
            {
                var url = SetupUrl(actionUrl, additionalParams);
                // Blocking on Result surfaces any failure as an AggregateException, which the
                // first catch unwraps.
                return Task.Run(async () => await RunGet<T>(url, timeout).ConfigureAwait(false)).Result;
            }
            catch (AggregateException e)
            {
                // When the inner failure is an HttpRequestException that has its own inner
                // exception, that deeper one is wrapped instead. A timeout thus ends as a
                // TaskCanceledException, which WrapException maps to ServerNotRespondingMessage.
                Exception actualException = e.InnerException ?? e;

                if (actualException is HttpRequestException httpException)
                {
                    actualException = httpException.InnerException ?? httpException;
                }

                throw WrapException(actualException);
            }
            catch (Exception ex)
            {
                // Reached by exceptions thrown outside the task, such as SetupUrl's
                // ServiceException; its inner exception, for example a UriFormatException, is
                // wrapped anew, and the message built by SetupUrl is not kept.
                throw WrapException(ex.InnerException ?? ex);
            }
        }

        public static Exception WrapException(Exception ex)
        {
            Exception wrappedException;

            // TaskCanceledException derives from OperationCanceledException, so its case must stay
            // first; otherwise every cancellation would get the timeout message.
            switch (ex)
            {
                case AggregateException aggregateException:
                    // Whatever FindFirstNonWrapper returns is passed on as it is and is not put
                    // into a ServiceException.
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

            // Only the AggregateException branch can yield a TaskCanceledException here; one more
            // pass turns it into the server-not-responding ServiceException.
            return wrappedException is TaskCanceledException ? WrapException(wrappedException) : wrappedException;
        }

        private async Task<T> RunGet<T>(Uri uri, int? timeout = null)
        {
            return await RunAndDeserialize<T>(() =>
            {
                // The source is made inside the lambda, so its timer starts only when
                // RunAndDeserialize invokes the lambda, right before sending.
                var cts = CreateTokenSource(timeout);

                return _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Get, uri), cts.Token);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Token source of one request: it cancels after timeout seconds (the helper's Timeout when
        /// none is given, never for Timeout.Infinite) or when CancelTask is called.
        /// </summary>
        private CancellationTokenSource CreateTokenSource(int? timeout = null, CancellationTokenSource userTokenSource = null)
        {
            // Either source can cancel the request. _pendingTasks is read now, so a request made
            // before CancelTask links to the source that CancelTask then cancels, while one made
            // afterwards links to the new source.
            var cts = CancellationTokenSource.CreateLinkedTokenSource(_pendingTasks.Token, userTokenSource?.Token ?? CancellationToken.None);
            // Timeout.Infinite is -1; null and every other value set a timer. timeout ?? Timeout
            // has type double, so it binds to the seconds-based extension: 5 gives 5000 ms, and
            // null with a Timeout of 100 gives 100000 ms.
            if (timeout != System.Threading.Timeout.Infinite)
            {
                cts.CancelAfter(timeout ?? Timeout);
            }

            return cts;
        }

        private CancellationTokenSource _pendingTasks = new CancellationTokenSource();

        /// <summary>
        /// Cancels every request of this helper that is still running; later requests run as usual.
        /// </summary>
        public void CancelTask()
        {
            // The new source is installed before the old one is cancelled, so a request created in
            // between links to the new source. Only requests whose token came from
            // CreateTokenSource (RunGet, PostAsync with a timeout or with headers,
            // PostSerializedJson, PostCertificate) are linked to it; the other methods use sources
            // of their own.
            var pending = Interlocked.Exchange(ref _pendingTasks, new CancellationTokenSource());
            pending.Cancel();
        }

        /// <summary>
        /// Builds one request. Without an AuthenticationAdder it carries the bearer token (AuthToken,
        /// else the application-wide token) itself.
        /// </summary>
        protected virtual HttpRequestMessage CreateHttpRequestWithAuthToken(HttpMethod method, Uri uri, StringContent content = null)
        {
            // Content is null for GET and DELETE; the file and certificate uploads set Content
            // after this call.
            var request = new HttpRequestMessage(method, uri) { Content = content };
            if (AuthenticationAdder == null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AuthToken ?? JaldaLinContext.AuthToken);
            }

            return request;
        }

        public async Task<Stream> GetStream(string actionUrl)
        {
            var url = SetupUrl(actionUrl);
            return await GetStream(url).ConfigureAwait(false);
        }

        /// <summary>
        /// The token source is not linked to CancelTask.
        /// </summary>
        public async Task<Stream> GetStream(Uri url)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            // With the default completion option, SendAsync completes only after the whole body
            // has been buffered, so the timeout covers the download too.
            var response = _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Get, url), tokenSource.Token).Result;
            if (response.IsSuccessStatusCode)
            {
                // The caller owns the returned stream. This method does not decompress gzip
                // content itself.
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }

            throw await CreateException(response).ConfigureAwait(false);
        }

        private async Task<T> RunAndDeserialize<T>(Func<Task<HttpResponseMessage>> funcToRun)
        {
            HttpResponseMessage response = await funcToRun().ConfigureAwait(false);

            // The body of a failed reply is read by CreateException to build the error.
            if (!response.IsSuccessStatusCode)
            {
                throw await CreateException(response).ConfigureAwait(false);
            }
            
            // Disposing the reader closes the StreamReader and the content stream under it,
            // including the GZipStream when one was made.
            using var stream = await ReadContentAsStreamAsync(response).ConfigureAwait(false);
            using var sr = new StreamReader(stream);
            using var reader = new JsonTextReader(sr);

            // The serializer is new and jSettings does not apply here. DateParseHandling.None
            // keeps date-like text as strings in untyped members such as object or JToken, while
            // typed DateTime members are still converted.
            var serializer = new JsonSerializer { DateParseHandling = DateParseHandling.None };
            var result = serializer.Deserialize<T>(reader);

            return result;
        }
        
        private async Task<Stream> ReadContentAsStreamAsync(HttpResponseMessage response)
        {
            // All is true for an empty encoding list, so a reply without Content-Encoding is read
            // as it is. The comparison is exact, so only the lowercase token "gzip" triggers
            // decompression.
            if (response.Content.Headers.ContentEncoding.All(x => x != "gzip"))
            {
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            
            var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            // A GZipStream created without leaveOpen disposes the content stream when it is
            // disposed.
            return new GZipStream(stream, CompressionMode.Decompress);
        }
        /// <summary>
        /// Hides the base method with new: calls in this class (CreateException, PostCertificate)
        /// get this gzip-aware version, while calls made through a RestHelperBase reference get the
        /// base one.
        /// </summary>
        protected new async Task<string> ReadContentAsStringAsync(HttpResponseMessage response)
        {
            if (response.Content.Headers.ContentEncoding.All(x => x != "gzip"))
            {
                // On this path the text is decoded with the charset named in the content headers,
                // if there is one.
                return response.Content.ReadAsStringAsync().Result;
            }
            
            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            using var gZipStream = new GZipStream(stream, CompressionMode.Decompress);
            // On the gzip path StreamReader decodes as UTF-8 unless a byte order mark says
            // otherwise; the charset header is not consulted.
            using var sr = new StreamReader(gZipStream);
            
            return sr.ReadToEndAsync().Result;
        }

        private Uri SetupUrl(string url, Dictionary<string, object> additionalParams = null)
        {
            // BuildUrl runs outside the try, so its exceptions are not wrapped.
            var url1 = BuildUrl(url);

            try
            {
                url = AddParameters(url1, additionalParams);
                return new Uri(url);
            }
            catch (Exception ex)
            {
                // If AddParameters failed, url still holds the action text; if new Uri failed, url
                // holds the full address with its query.
                throw new ServiceException($"{ex.Message}{Messages.Uri.Text}{url1}{Messages.Url1.Text}{url}", ex);
            }
        }

        /// <summary>
        /// Joins the parts with slashes and trims nothing: ServiceUri "S", BaseUri "orders" and url
        /// "list/7" give "S/orders/list/7", and a BaseUri of "orders/" gives "S/orders//list/7".
        /// </summary>
        protected virtual string BuildUrl(string url)
        {
            return $"{ServiceUri}/{BaseUri}/{url}";
        }

        /// <summary>
        /// Hides a base member with new.
        /// </summary>
        private new string AddParameters(string actionUrl, Dictionary<string, object> additionalParams)
        {
            if (additionalParams == null)
            {
                return actionUrl;
            }


            var sb = new StringBuilder();
            sb.Append(actionUrl);
            // An empty dictionary yields "url?", and the final Remove then drops the "?", so the
            // address comes back unchanged.
            sb.Append("?");

            foreach (var param in additionalParams)
            {
                // Keys and values are written in their string form without escaping; a null value
                // gives "key=".
                sb.Append($"{param.Key}={param.Value}");
                sb.Append("&");
            }

            // Drops the trailing "&": {page: 2, q: "a"} builds "url?page=2&q=a&", which becomes
            // "url?page=2&q=a".
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Returns false for a non-success reply instead of throwing; timeouts and send failures
        /// are passed through WrapException.
        /// </summary>
        public bool Get(string actionUrl, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => GetAsync(actionUrl, additionalParams));

        public async Task<bool> GetAsync(string actionUrl, Dictionary<string, object> additionalParams = null)
        {
            // Not linked to CancelTask.
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);

            var url = SetupUrl(actionUrl, additionalParams);

            var response = await _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Get, url), tokenSource.Token).ConfigureAwait(false);
            // The body is never read.
            return response.IsSuccessStatusCode;
        }

        private T RunAsyncMethod<T>(Func<Task<T>> methodToRun)
        {
            try
            {
                // Result wraps any failure in an AggregateException, so WrapException always
                // starts in its AggregateException branch.
                return Task.Run(async () => await Task.Run(methodToRun).ConfigureAwait(false)).Result;
            }
            catch (Exception ex)
            {
                throw WrapException(ex);
            }
        }

        public T1 Post<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PostAsync<T1, T2>(actionUrl, obj, additionalParams));

        /// <summary>
        /// Not async: SetupUrl and File.ReadAllBytes run during the call, so a bad address or a
        /// missing file throws straight to the caller instead of faulting the task. The timer also
        /// starts here, before the file is read.
        /// </summary>
        public Task<T1> PostFileAsync<T1>(string actionUrl, string filePath, Dictionary<string, object> additionalParams = null)
        {
            var cancellationToken = new CancellationTokenSource();
            cancellationToken.CancelAfter(Timeout);

            var url = SetupUrl(actionUrl, additionalParams);

            var content = new MultipartFormDataContent();

            var fileContent = File.ReadAllBytes(filePath);
            // For a path ending in "order.xml", the form part is named "order" and carries the
            // file name "order.xml".
            content.Add(new ByteArrayContent(fileContent), FilePath.GetFileNameWithoutExtension(filePath), FilePath.GetFileName(filePath));
            var request = CreateHttpRequestWithAuthToken(HttpMethod.Post, url);
            request.Content = content;

            // The request is built only once, so it relies on RunAndDeserialize invoking the
            // lambda once.
            return RunAndDeserialize<T1>(() => _client.SendAsync(request, cancellationToken.Token));
        }

        public async Task<T1> PostAsync<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
        {
            try
            {
                var cancellationToken = new CancellationTokenSource();
                cancellationToken.CancelAfter(Timeout);
                
                // A default obj of reference type is sent as the JSON text null.
                var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");
        
                var url = SetupUrl(actionUrl, additionalParams);
        
                return await RunAndDeserialize<T1>(() => _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Post, url, content), cancellationToken.Token));
            }
            catch (TaskCanceledException ex)
            {
                // Only a TaskCanceledException, which a timeout produces, gets the server-busy
                // message; every other exception passes through unchanged.
                throw new ServiceException(Messages.ServerBusy.Text, ex);
            }
        }

        /// <summary>
        /// Returns true or throws, because HandleResponse never yields false.
        /// </summary>
        public bool Post<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PostAsync(actionUrl, obj, additionalParams));
        
        public async Task<bool> PostAsync<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            var url = SetupUrl(actionUrl, additionalParams);

            var response = await _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Post, url, new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json")), tokenSource.Token)
                .ConfigureAwait(false);

            return await HandleResponse(response).ConfigureAwait(false);
        }

        /// <summary>
        /// timeout is in seconds and replaces the helper's Timeout for this call.
        /// </summary>
        public async Task<bool> PostAsync<T>(string actionUrl, T obj, int timeout)
        {
            // Linked to CancelTask; a timeout of Timeout.Infinite sets no timer. This overload
            // adds no query parameters.
            var tokenSource = CreateTokenSource(timeout);
            var url = SetupUrl(actionUrl);
            var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");

            var response = await _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Post, url, content), tokenSource.Token).ConfigureAwait(false);

            return await HandleResponse(response).ConfigureAwait(false);
        }

        /// <summary>
        /// The request is cancelled when cancellationTokenSource is cancelled, as well as on timeout.
        /// </summary>
        public Task<T1> PostAsync<T1, T2>(string actionUrl, CancellationTokenSource cancellationTokenSource, T2 obj)
            => PostAsync<T1, T2>(actionUrl, obj, null, null, cancellationTokenSource);

        /// <summary>
        /// Each entry of headers is sent as a request header.
        /// </summary>
        public async Task<T1> PostAsync<T1, T2>(string actionUrl, T2 obj, Dictionary<string, string> headers, Dictionary<string, object> additionalParams, CancellationTokenSource cancellationTokenSource)
        {
            // A null timeout means the helper's Timeout; the source is also linked to CancelTask
            // and to the caller's source.
            var tokenSource = CreateTokenSource(null, cancellationTokenSource);
            var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");
            var url = SetupUrl(actionUrl, additionalParams);

            return await RunAndDeserializeAsync<T1>(() =>
            {
                // A new request is built each time the lambda runs, and the same content object is
                // reused.
                var request = CreateHttpRequestWithAuthToken(HttpMethod.Post, url, content);
                // A null headers dictionary simply adds nothing.
                foreach (var header in headers ?? new Dictionary<string, string>())
                {
                    // The bool result is ignored, so a header the request collection refuses, such
                    // as the content header Content-Type, is dropped without notice.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }

                return _client.SendAsync(request, tokenSource.Token);
            }, cancellationTokenSource).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends json as the body as is, without this helper's serializer settings.
        /// </summary>
        public bool PostSerializedJson(string actionUrl, string json)
            => RunAsyncMethod(async () =>
            {
                // Uses the helper's Timeout and is linked to CancelTask.
                var tokenSource = CreateTokenSource();
                var url = SetupUrl(actionUrl);
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = await _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Post, url, content), tokenSource.Token).ConfigureAwait(false);

                return await HandleResponse(response).ConfigureAwait(false);
            });

        /// <summary>
        /// Uploads a certificate: its XML goes in the "ClientCertificate" header and its certificate
        /// and key files as form files named by their local paths, which the server matches.
        /// </summary>
        public Task<ClientCertificate> PostCertificate(string actionUrl, ClientCertificate clientCertificate)
            => PostCertificate(actionUrl, clientCertificate, null);

        /// <summary>
        /// As PostCertificate, with the partner's AS2 id in the "AS2ID" header.
        /// </summary>
        public Task<ClientCertificate> PostPartnerCertificate(string actionUrl, ClientCertificate clientCertificate, AS2 as2)
            => PostCertificate(actionUrl, clientCertificate, as2?.ID);

        private async Task<ClientCertificate> PostCertificate(string actionUrl, ClientCertificate clientCertificate, string as2Id)
        {
            var tokenSource = CreateTokenSource();
            var url = SetupUrl(actionUrl);

            var content = new MultipartFormDataContent();
            foreach (var filePath in new[] { clientCertificate.CertificateFilePath, clientCertificate.CertificateKeyFilePath })
            {
                // Empty or missing paths are skipped without notice; when both are skipped, the
                // form goes out with no files.
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    content.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), filePath, FilePath.GetFileName(filePath));
                }
            }

            var request = CreateHttpRequestWithAuthToken(HttpMethod.Post, url);
            request.Content = content;
            // Indent = false stops the writer from adding line breaks and indentation, so the XML
            // stays on one header line.
            request.Headers.TryAddWithoutValidation("ClientCertificate", clientCertificate.ClassObjectToXml(settings: new System.Xml.XmlWriterSettings { Indent = false }));
            // A null id, including a null as2 from PostPartnerCertificate, leaves the header out.
            if (as2Id != null)
            {
                request.Headers.TryAddWithoutValidation("AS2ID", as2Id);
            }

            var response = await _client.SendAsync(request, tokenSource.Token).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw await CreateException(response).ConfigureAwait(false);
            }

            var body = await ReadContentAsStringAsync(response).ConfigureAwait(false);
            // A blank body gives null; otherwise JsonConvert reads it with its default settings,
            // not jSettings.
            return string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<ClientCertificate>(body);
        }

        protected override async Task<Exception> CreateException(HttpResponseMessage response)
        {
            // The body is read through the gzip-aware ReadContentAsStringAsync above.
            var test = await ReadContentAsStringAsync(response).ConfigureAwait(false);

            try
            {
                var errorInfo = JsonConvert.DeserializeObject<ErrorInfo>(test);

                // A 404 with reason "Not Found", body "no such item" and no Message field produces
                // "Not Found no such item"; an empty body deserializes to null and takes the same
                // path.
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
        /// Either returns true or throws the ServiceException built by CreateException, so callers
        /// never see false.
        /// </summary>
        private async Task<bool> HandleResponse(HttpResponseMessage response) => response.IsSuccessStatusCode ? true : throw await CreateException(response).ConfigureAwait(false);

        public T1 Put<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PutAsync<T1, T2>(actionUrl, obj, additionalParams));

        public async Task<T1> PutAsync<T1, T2>(string actionUrl, T2 obj = default, Dictionary<string, object> additionalParams = null)
        {
            // Not linked to CancelTask; the timer starts before serialization and URL setup.
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            
            var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");
            var url = SetupUrl(actionUrl, additionalParams);
          
            return await RunAndDeserialize<T1>(() => _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Put, url, content), tokenSource.Token));
        }

        public bool Put<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
            => RunAsyncMethod(() => PutAsync(actionUrl, obj, additionalParams));

        public async Task<bool> PutAsync<T>(string actionUrl, T obj = default, Dictionary<string, object> additionalParams = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            
            var url = SetupUrl(actionUrl, additionalParams);
            var content = new StringContent(JsonConvert.SerializeObject(obj, jSettings), Encoding.UTF8, "application/json");

            HttpResponseMessage response = await _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Put, url, content), tokenSource.Token);

            // Returns true or throws.
            return await HandleResponse(response);
        }

        public bool Delete(string actionUrl, string name = null, string value = null)
            => RunAsyncMethod(() => DeleteAsync(actionUrl, name, value));

        public async Task<bool> DeleteAsync(string actionUrl, string name = null, string value = null)
        {
            var tokenSource = new CancellationTokenSource();
            tokenSource.CancelAfter(Timeout);
            
            // Only name decides whether a query is added: name "id" with value "7" adds "?id=7",
            // and a null value gives "?id=".
            var url = SetupUrl(actionUrl, name == null ? null : new Dictionary<string, object> { { name, value } });
            HttpResponseMessage response = await _client.SendAsync(CreateHttpRequestWithAuthToken(HttpMethod.Delete, url), tokenSource.Token);

            return await HandleResponse(response);
        }
    }

    internal static class Extensions
    {
        /// <summary>
        /// Takes seconds as a double. CancellationTokenSource's own CancelAfter takes int
        /// milliseconds or a TimeSpan, so only a double argument picks this overload; an int
        /// argument binds to the instance method and is read as milliseconds.
        /// </summary>
        public static void CancelAfter(this CancellationTokenSource source, double dueTime)
        {
            // The Timer(TimerCallback) constructor passes the timer itself as the state object,
            // which is how the callback reaches it to dispose it.
            var timer = new Timer(self =>
            {
                ((Timer)self).Dispose();
                
                try
                {
                    // The owner may already have disposed the source before the timer fires; the
                    // resulting ObjectDisposedException is ignored.
                    source.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
                
            });

            // A period of -1 makes the timer fire once. The cast truncates toward zero: 2.5
            // seconds gives 2500 ms, and 0.0005 gives 0, which fires at once.
            timer.Change((int)(dueTime * 1000), -1);
        }
    }
}
