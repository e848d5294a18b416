// Stand-in for the Avalonia native web view control for WPF (a browser engine: not rebuilt here), written from the calls this product makes; not the vendor's code.
// It keeps the navigation history and raises the navigation events; it renders nothing and runs no script.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace AvaloniaUI.WebView
{
    public class WebViewNavigationStartingEventArgs : EventArgs
    {
        public WebViewNavigationStartingEventArgs(Uri request) { Request = request; }
        public Uri Request { get; }
    }

    public class WebViewNavigationCompletedEventArgs : EventArgs
    {
        public WebViewNavigationCompletedEventArgs(Uri request) { Request = request; }
        public Uri Request { get; }
    }

    public class NativeWebView : Control
    {
        private readonly List<Uri> _history = new List<Uri>();
        private int _index = -1;

        public event EventHandler<WebViewNavigationStartingEventArgs> NavigationStarted;
        public event EventHandler<WebViewNavigationCompletedEventArgs> NavigationCompleted;

        public bool CanGoBack => _index > 0;
        public bool CanGoForward => _index < _history.Count - 1;

        public void Navigate(Uri uri)
        {
            ArgumentNullException.ThrowIfNull(uri);
            _history.RemoveRange(_index + 1, _history.Count - _index - 1);
            _history.Add(uri);
            Go(_history.Count - 1);
        }

        public void GoBack() { if (CanGoBack) Go(_index - 1); }
        public void GoForward() { if (CanGoForward) Go(_index + 1); }
        public void Refresh() { if (_index >= 0) Go(_index); }
        public void Stop() { }

        // No script engine runs here: every script answers null.
        public Task<string> InvokeScript(string script) => Task.FromResult<string>(null);

        private void Go(int index)
        {
            _index = index;
            var uri = _history[index];
            NavigationStarted?.Invoke(this, new WebViewNavigationStartingEventArgs(uri));
            NavigationCompleted?.Invoke(this, new WebViewNavigationCompletedEventArgs(uri));
        }
    }
}
