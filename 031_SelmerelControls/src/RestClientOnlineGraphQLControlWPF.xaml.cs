/*
 * Shows a GraphQL query editor page in an embedded WebView2 browser and returns the edited query.
 * The page comes from an embedded HTML resource, served through a request filter for one fixed
 * address. Once its DOM has loaded, scripts clear local storage, fill the variables, load the
 * client with endpoint and query, and trim the page. OK reads the query back through script.
 * Closing only hides the window, so one instance can be shown again until Dispose detaches that
 * handler and closes it.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Microsoft.Web.WebView2.Core;
using Selmerel.DataTransfer.REST.GraphQL;
using System;

namespace Selmerel.Controls
{
    public partial class RestClientOnlineGraphQLControlWPF : BaseWindowWpf
    {
        public const string ResetCache = "RemoveLocalStorage()";
        public const string FillVariables = "FillVariables({0})";
        private string _Query;
        private string _Endpoint;
        /// <summary>
        /// Cancel sets this to false and OK sets it to true. Closing through the title bar leaves
        /// whatever value it had before.
        /// </summary>
        public bool DialogResult = false;
        private string _JsonVariables;
        
        public RestClientOnlineGraphQLControlWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Quotes are stripped from the query and the variables JSON is derived from it before
        /// InitializeComponent. Browser setup then starts and continues asynchronously after the
        /// constructor returns.
        /// </summary>
        public RestClientOnlineGraphQLControlWPF(string graphQlQuery, string endpoint)
        {
            Title = "GraphQLOnlineEditor";
            SetWindowIcon();

            _Endpoint = endpoint;
            _Query = CleanQuery(graphQlQuery);
            _JsonVariables = new GraphQLVariableHandler().GetGraphQLVariablesAsJSON(_Query);

            InitializeComponent();

            SetBrowserSettings();

            buttonOk.Click += bitmapButtonOK_Click;
            buttonCancel.Click += ButtonCancel_Click;
            Closing += Window_Closing;
        }

        private void SetWindowIcon()
        {
            Icon = IconManager.GetIcon(Localizable.Images.newendpointicon);
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Hide();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

        private async void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // ExecuteScriptAsync returns its result as JSON, so a string comes back quoted and
            // escaped. Only newline and quote escapes are undone here, and CleanQuery removes the
            // outer quotes. A script result of null leaves the stored query unchanged.
            var q = await ExecuteJavascript("extractGraphQLQuery()");
            q = q.Replace("\\n", "\n").Replace("\\\"", "\"");

            if (_Query != q && q != "null")
            {
                _Query = CleanQuery(q);
            }

            DialogResult = true;
            Hide();
        }

        public string GetQuery()
        {
            return _Query;
        }

        /// <summary>
        /// Only strings that start with a quote are trimmed, and Trim removes every leading and
        /// trailing quote character, so ""x"" becomes x.
        /// </summary>
        private string CleanQuery(string graphQlQuery)
        {
            if (graphQlQuery == null || !graphQlQuery.StartsWith("\""))
            {
                return graphQlQuery;
            }

            return graphQlQuery.Trim('"');
        }

        private async void SetBrowserSettings()
        {
            var options =
                new CoreWebView2EnvironmentOptions("--disable-web-security");
            var directory = $@"{Common.GetCommonInitDirectory()}\GraphQL";
            // The browser's user data goes into a GraphQL folder under the common init directory,
            // and initialization then continues on the UI thread's scheduler.
            var cwv2 = await CoreWebView2Environment.CreateAsync(userDataFolder: directory, options: options);

            if (webView2.CoreWebView2 is null)
            {
                await webView2.EnsureCoreWebView2Async(cwv2).ContinueWith(InitWebView2, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// If initialization failed or was cancelled, nothing more is set up and no page loads.
        /// Otherwise status bar, dev tools, menus, error page, autofill and swipe are turned off,
        /// and every request is routed through the filter before navigation.
        /// </summary>
        private Task InitWebView2(Task task)
        {
            if (task.Status != TaskStatus.RanToCompletion)
                return Task.CompletedTask;

            webView2.CoreWebView2.Settings.IsStatusBarEnabled = false;
            webView2.CoreWebView2.Settings.AreDevToolsEnabled = false;
            webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
            webView2.CoreWebView2.Settings.IsBuiltInErrorPageEnabled = false;
            webView2.CoreWebView2.Settings.IsGeneralAutofillEnabled = false;
            webView2.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;

            webView2.CoreWebView2.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
            webView2.CoreWebView2.WebResourceRequested += CoreWebView2_WebResourceRequested;

            LoadHtmlFile();
            
            return Task.CompletedTask;
        }

        private void WebView2_LoadingCompleted(object sender, CoreWebView2DOMContentLoadedEventArgs e)
        {
            LoadGraphQLEditor();
        }


        private async void LoadGraphQLEditor()
        {
            _Endpoint = _Endpoint.EndsWith("//") ? _Endpoint.RemoveLastChar() : _Endpoint;
            var endpoint = ToJavascriptString(_Endpoint);
            
            var query = ToJavascriptString(_Query);
            var queryVariables = ToJavascriptString(_JsonVariables);

            // Each script is awaited before the next one starts, so they run strictly in this
            // order.
            await ExecuteJavascript(ResetCache);
            await ExecuteJavascript(string.Format(FillVariables, queryVariables));
            await ExecuteJavascript($"LoadGraphQLClient({endpoint},{query})");
            
            await ExecuteJavascript("RemoveUnnecessaryObjects()");
        }

        /// <summary>
        /// JSON serialization produces a quoted, escaped JavaScript string literal that can be
        /// spliced into script text; null becomes an empty literal.
        /// </summary>
        private static string ToJavascriptString(string value)
        {
            return JsonSerializer.Serialize(value ?? string.Empty);
        }

        private void CoreWebView2_WebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            // Only the fixed page address is answered, with the embedded HTML and status 200.
            // Other requests, and a missing resource, fall through to normal handling.
            if (!e.Request.Uri.Equals(new Uri("https://index.html").AbsoluteUri, StringComparison.OrdinalIgnoreCase))
                return;

            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selmerel.Controls.lib.index.html");
            if (stream == null)
                return;

            var response = CreateWebResourceResponse(stream);
            e.Response = response;
        }

        private CoreWebView2WebResourceResponse CreateWebResourceResponse(Stream stream)
        {
            return webView2.CoreWebView2.Environment.CreateWebResourceResponse(stream, 200, "OK", "Content-Type: text/html");
        }

        /// <summary>
        /// Navigating to the fixed address goes through the filter above; after the DOM has loaded,
        /// the handler fills the editor.
        /// </summary>
        private void LoadHtmlFile()
        {
            var url = "https://index.html";
            webView2.CoreWebView2.Navigate(url);
            webView2.CoreWebView2.DOMContentLoaded += WebView2_LoadingCompleted;
        }

        private async Task<string> ExecuteJavascript(string script)
        {
            return await webView2.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Stores the values as given, without CleanQuery, and reruns the editor scripts on the
        /// current page.
        /// </summary>
        public void SetGraphQLQuery(string endpoint, string graphQlQuery)
        {
            _Query = graphQlQuery;
            _Endpoint = endpoint;
            LoadGraphQLEditor();
        }
        
        /// <summary>
        /// Removing the closing handler first makes Close really close the window instead of hiding
        /// it.
        /// </summary>
        public void Dispose()
        {
            Closing -= Window_Closing;
            Close();
        }
    }
}
