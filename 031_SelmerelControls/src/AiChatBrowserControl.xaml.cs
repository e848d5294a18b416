/*
 * Hosts a WebView2 browser on a local web address and answers page messages with IDE context. Once
 * the WebView2 core initializes successfully, a message handler is attached. Each string message
 * that starts with the LOCALSTORAGE= prefix makes the control ask the IDE manager for the
 * data-prep window info of a fixed context, and the returned JSON string is posted back to the
 * page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE.BaseWPF;
using Microsoft.Web.WebView2.Core;
using Selmerel.IDE;

namespace Selmerel.Controls
{
    public partial class AiChatBrowserControl
    {
        const string WebUrl = "http://localhost:9564/";

        public AiChatBrowserControl()
        {
            InitializeComponent();
            WebView.Source = new Uri(WebUrl);
            AssignEvents();
        }

        private void AssignEvents()
        {
            WebView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // If initialization fails, CoreWebView2 cannot be used, so no handler is attached and
            // the page never gets replies.
            if (e.IsSuccess)
                RegisterLocalStorageChangeHandler();
        }

        private void RegisterLocalStorageChangeHandler()
        {
            WebView.CoreWebView2.WebMessageReceived += async (sender, args) =>
            {
                string message = args.TryGetWebMessageAsString();

                if (message.StartsWith("LOCALSTORAGE="))
                {
                    string json = message.Substring("LOCALSTORAGE=".Length);

                    var context = new CpContextJson
                    {
                        ContextName = "cp_context_dataprep",
                        ApiName = "GetAiDataPrepWindowInfo"
                    };

                    string jsonString = IdeManager.Instance.DocumentWindowContextHandler(context);

                    WebView.CoreWebView2.PostWebMessageAsString(jsonString);
                }
            };
        }

    }
}
