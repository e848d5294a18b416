/*
 * Makes blocking HTTP calls to a server whose address comes from CPServerConnectionProperties.
 * Every public call first runs SetupServerUri, which puts the current bearer token on the shared
 * client and builds the absolute request URI. It then waits on the async HttpClient call under a
 * ten-second cancellation token. Failures go either to the base class's HandleException or, for
 * Get and Post, into a ServiceException that carries the URI and the action.
 */
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Text;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class FSRestHelper: RestHelperBase
    {
        private readonly HttpClient _client;
        /// <summary>
        /// 10000 ms, used both as HttpClient.Timeout and as the per-request cancellation delay.
        /// </summary>
        private readonly TimeSpan Timeout = TimeSpan.FromMilliseconds(10000);
        public FSRestHelper(string serviceUri, int port): base(serviceUri)
        {
            HttpClientHandler clientHandler = new HttpClientHandler();
            // TLS 1.2 is forced only when settings enable that protocol; otherwise the handler
            // keeps the platform default.
            if(JaldaLinContext.Settings.IsSecurityProtocolEnabled(nameof(SslProtocols.Tls12)))
            {
                clientHandler.SslProtocols = SslProtocols.Tls12;
            }
            _client = new HttpClient(clientHandler);
            // SetupServerUri builds absolute request URIs, and HttpClient ignores BaseAddress for
            // absolute URIs, so this address does not decide where requests go.
            _client.BaseAddress = new Uri(serviceUri + ":" + port);
            _client.DefaultRequestHeaders.AcceptEncoding.Clear();
            // Sends Connection: close, so each request opens a fresh connection instead of reusing
            // one.
            _client.DefaultRequestHeaders.ConnectionClose = true;
            _client.Timeout = Timeout;
        }
        public string PostFileStream(string actionUrl, Stream fileStream, CPServerConnectionProperties serverProperties, Dictionary<string, object> additionalParams = null )
        {
            string response = string.Empty;
            Uri uri = SetupServerUri(actionUrl, serverProperties, additionalParams);
            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                // Reading Length needs a seekable stream. A forward-only stream throws
                // NotSupportedException here, which the catch hands to HandleException.
                string length = fileStream.Length.ToString();
                StreamContent fileStreamContent = new StreamContent(fileStream);
                fileStreamContent.Headers.Add("Content-Type", "application/octet-stream");
                fileStreamContent.Headers.Add("Content-Length", length);
                // The file is sent as a single multipart part named file, with the fixed file name
                // filename.
                form.Add(fileStreamContent, "file", "filename");
                var task = _client.PostAsync(uri, form, GetCancellationToken());
                HttpResponseMessage httpResponse = task.GetAwaiter().GetResult();
                // The body is read whatever the status code. If HandleException returns instead of
                // throwing, the caller gets the empty string set at the start.
                response = ReadContentAsStringAsync(httpResponse).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {              
                HandleException(ex, uri);
            }
            return response;
        }
        public Task<string> GetFileByStream(string actionUrl, Stream streamToWriteTo, CPServerConnectionProperties serverProperties, Dictionary<string, object> additionalParams = null)
        {
            var uri = SetupServerUri(actionUrl, serverProperties, additionalParams);
            // The download runs to completion before this returns, so the task is already finished
            // and simply wraps WriteStream's message. ResponseHeadersRead lets the body be
            // streamed rather than buffered first.
            return Task.FromResult(WriteStream(() => _client.GetAsync(uri,
            HttpCompletionOption.ResponseHeadersRead, GetCancellationToken()), streamToWriteTo, uri));
        }
        private string WriteStream(Func<Task<HttpResponseMessage>> funcToRun, Stream streamToWriteTo, Uri uri)
        {
            Stream result = null;
            try
            {
                var response = funcToRun.Invoke().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    // CreateException turns the failed response into an exception, which the catch
                    // below passes to HandleException.
                    throw CreateException(response).Result;
                }
                response.Content.ReadAsStreamAsync().Wait();
                result = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
                result.CopyTo(streamToWriteTo);
            }
            catch (Exception ex)
            {
                HandleException(ex, uri);
            }
            finally
            {
                // The caller's stream is closed here on success and failure alike, so it cannot be
                // written to after this call.
                streamToWriteTo.Close();
                result?.Close();
            }
            return Selmerel.Localization.Localizable.Messages.StreamWrittenSuccessfuly.Text;
        }

        public void PostFileAction(string actionUrl, Dictionary<string, object> additionalParams, CPServerConnectionProperties serverProperties)
        {
            var uri = SetupServerUri(actionUrl, serverProperties, additionalParams);
            try
            {
                var response = _client.PostAsync(uri, null, GetCancellationToken()).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw CreateException(response).Result;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, uri);
            }
        }
        public void DeleteFileAction(string actionUrl, Dictionary<string, object> additionalParams, CPServerConnectionProperties serverProperties)
        {
            var uri = SetupServerUri(actionUrl, serverProperties, additionalParams);
            try
            {
                var response = _client.DeleteAsync(uri, GetCancellationToken()).GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw CreateException(response).Result;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, uri);
            }
        }
        public T1 Post<T1, T2>(string actionUrl, CPServerConnectionProperties serverProperties, T2 obj = default, Dictionary<string, object> additionalParams = null
             )

        {
            Uri uri;
            StringContent content;
            // This call sits outside the try, so any ServiceException it throws reaches the caller
            // without the extra wrapping below.
            uri = SetupServerUri(actionUrl, serverProperties, additionalParams);           
            try
            {
                 content = new StringContent(JsonConvert.SerializeObject(obj, jSettings),
                Encoding.UTF8, "application/json");
                return RunAndDeserialize<T1>(() => _client.PostAsync(uri, content, GetCancellationToken()), uri);
            }
            catch (Exception ex)
            {
                // Any failure, including one inside RunAndDeserialize, is rethrown as a
                // ServiceException whose message has the URI and action URL appended.
                throw new ServiceException(ex.Message+ Localizable.Messages.Uri.Text + uri + Localizable.Messages.Url1.Text + actionUrl, ex);
            }          
        }
        public T1 Get<T1>(string actionUrl, CPServerConnectionProperties serverProperties, Dictionary<string, object> additionalParams = null)

        {
            Uri uri;
            uri = SetupServerUri(actionUrl, serverProperties, additionalParams);
            try
            {
                return RunAndDeserialize<T1>(() => _client.GetAsync(uri, GetCancellationToken()), uri);
            }
            catch (Exception ex)
            {
                throw new ServiceException(ex.Message+ Localizable.Messages.Uri.Text + uri + Localizable.Messages.Url1.Text + actionUrl, ex);
            }            
        }
        public Uri SetupServerUri(string url, CPServerConnectionProperties serverProperties, Dictionary<string, object> additionalParams = null)
        {
            // The header goes on DefaultRequestHeaders of the one shared client. The token current
            // at this moment therefore applies to every request this instance sends from now on.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue($"Bearer", JaldaLinContext.AuthToken);
            // For example, ServerUri "S:8080", BaseUri "api" and url "files" give
            // "S:8080/api/files", to which AddParameters then adds the extra values.
            string baseUrl = $"{serverProperties.ServerUri}" + '/' + serverProperties.BaseUri + '/' + url;
            try
            {
                url = AddParameters(baseUrl, additionalParams);
                return new Uri(url);
            }
            catch(Exception ex)
            {
                throw new ServiceException(ex.Message+ Localizable.Messages.Uri.Text + baseUrl + Localizable.Messages.Url1.Text + url, ex);
            }
        }
        private CancellationToken GetCancellationToken()
        {
            // A new source per request, cancelled after Timeout, so each call gets its own
            // ten-second limit.
            var cancelTokenSource = new CancellationTokenSource();
            cancelTokenSource.CancelAfter(Timeout);
            return cancelTokenSource.Token;
        }
    }
}
