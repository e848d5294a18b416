// Stand-in for Microsoft.SharePoint.Client.ClientContext (CSOM), written from the product's calls: Load, LoadQuery,
// ExecuteQuery, Web, Url, RequestTimeout, PendingRequest.RequestExecutor.WebRequest and ExecutingWebRequest.
// Loads are queued until ExecuteQuery; the site cannot be reached from here, so ExecuteQuery fails.
using System.Linq.Expressions;
using System.Net;

namespace Microsoft.SharePoint.Client
{
    /// <summary>The connection to one SharePoint site; requests are batched and sent by ExecuteQuery.</summary>
    public class ClientContext : IDisposable
    {
        private Web _web;

        public ClientContext(Uri webFullUrl)
        {
            if (webFullUrl == null)
                throw new ArgumentNullException(nameof(webFullUrl));
            Url = webFullUrl.ToString().TrimEnd('/');
            PendingRequest = new ClientRequest(webFullUrl);
        }

        public ClientContext(string webFullUrl) : this(new Uri(webFullUrl))
        {
        }

        /// <summary>The site URL, without a trailing slash.</summary>
        public string Url { get; }

        /// <summary>Request timeout in milliseconds; -1 waits without limit.</summary>
        public int RequestTimeout { get; set; } = 180000;

        /// <summary>The batch that the next ExecuteQuery sends.</summary>
        public ClientRequest PendingRequest { get; private set; }

        /// <summary>Raised before the batch goes out, so that callers can add headers (e.g. Authorization).</summary>
        public event EventHandler<WebRequestEventArgs> ExecutingWebRequest;

        public Web Web => _web ??= new Web(this);

        /// <summary>Queues a load of the object (and of the named properties) for the next ExecuteQuery.</summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            if (clientObject == null)
                throw new ArgumentNullException(nameof(clientObject));
            PendingRequest.Queue("Load " + clientObject.GetType().Name + string.Concat(retrievals.Select(r => " " + r.Body)));
        }

        /// <summary>Queues a query; the returned sequence is filled by the next ExecuteQuery.</summary>
        public IEnumerable<T> LoadQuery<T>(IEnumerable<T> clientObjects) where T : ClientObject
        {
            if (clientObjects == null)
                throw new ArgumentNullException(nameof(clientObjects));
            PendingRequest.Queue("Query " + typeof(T).Name);
            return new List<T>();
        }

        /// <summary>
        /// Sends the queued batch. The site cannot be reached from this host: after ExecutingWebRequest has been
        /// raised the call fails with a WebException (ConnectFailure), and the batch is dropped.
        /// </summary>
        public void ExecuteQuery()
        {
            var request = PendingRequest;
            PendingRequest = new ClientRequest(request.Site);
            if (request.Count == 0)
                return;

            ExecutingWebRequest?.Invoke(this, new WebRequestEventArgs(request.RequestExecutor));
            throw new WebException(
                $"The SharePoint site {Url} is unreachable: no remote site can be reached from this host ({request.Count} queued request(s) not sent).",
                WebExceptionStatus.ConnectFailure);
        }

        internal void Queue(string action) => PendingRequest.Queue(action);

        public void Dispose()
        {
        }
    }

    /// <summary>A batch of queued requests to one site.</summary>
    public class ClientRequest
    {
        private readonly List<string> _actions = new();

        internal ClientRequest(Uri site)
        {
            Site = site;
            RequestExecutor = new WebRequestExecutor(site);
        }

        internal Uri Site { get; }

        internal int Count => _actions.Count;

        /// <summary>The HTTP request that carries the batch.</summary>
        public WebRequestExecutor RequestExecutor { get; }

        internal void Queue(string action) => _actions.Add(action);
    }

    /// <summary>The HTTP request that carries a batch, with its headers.</summary>
    public class WebRequestExecutor
    {
        private HttpWebRequest _webRequest;

        internal WebRequestExecutor(Uri site)
        {
            Site = site;
        }

        internal Uri Site { get; }

        public HttpWebRequest WebRequest => _webRequest ??= System.Net.WebRequest.CreateHttp(new Uri(Site.ToString().TrimEnd('/') + "/_vti_bin/client.svc/ProcessQuery"));

        public WebHeaderCollection RequestHeaders => WebRequest.Headers;
    }

    public class WebRequestEventArgs : EventArgs
    {
        public WebRequestEventArgs(WebRequestExecutor webRequestExecutor)
        {
            WebRequestExecutor = webRequestExecutor;
        }

        public WebRequestExecutor WebRequestExecutor { get; }
    }
}
