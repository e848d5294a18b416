/*
 * Wraps a NativeWebView (webView) as a WPF browser control. Every navigation command checks the
 * disposed flag and a null webView, forwards the call, and reports exceptions through
 * InfoBoxWPF.ShowError unless the control is already disposed. The navigation handlers are
 * attached on Loaded. They keep IsLoading up to date and raise OnAddressChangeEvent with the
 * request URL. On macOS, OAuth-like URLs are also reported early, when navigation starts. Dispose
 * sets the flag first, so afterward every member returns a default or does nothing.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.WindowsControls;
using AvaloniaUI.WebView;

namespace Selmerel.BaseControls;

public partial class WebViewBrowserControlWPF : WebBrowserControlBaseWPF
{
    private bool   _isLoading;
    private Uri    _webUrl;
    private bool   _isDisposed;

    /// <summary>
    /// Read once at construction; decides whether the early OAuth address report runs.
    /// </summary>
    private readonly bool _isMacOS = JaldaLinContext.IsMac;

    /// <summary>
    /// When false, HandleWebBrowserScrollBar injects CSS after each completed navigation that hides
    /// WebKit scrollbars while the body stays scrollable.
    /// </summary>
    public bool ShowScrollbar = true;

    /// <summary>
    /// Events are
    /// wired on Loaded because webView may not exist yet.
    /// </summary>
    public WebViewBrowserControlWPF()
    {
        InitializeComponent();

        Loaded += WebViewBrowserControlWPF_Loaded;
    }

    public override bool CanGoForward 
    { 
        get 
        {
            if (_isDisposed) return false;
            return webView?.CanGoForward ?? false;
        } 
    }

    public override bool CanGoBack 
    { 
        get 
        {
            if (_isDisposed) return false;
            return webView?.CanGoBack ?? false;
        } 
    }

    public override bool IsLoading
    {
        get
        {
            return !_isDisposed && _isLoading;
        }
    }

    public bool IsLocalStorageRequired { get; set; }

    public NativeWebView WebView
    {
        get
        {
            if (_isDisposed) return null;
            return webView;
        }
    }

    #region WebView-Events
    public event EventHandler<AddressChangedEventArgs> OnAddressChangeEvent;

    private void WebViewBrowserControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        if (_isDisposed) return;
        
        // The retry is made only once; if webView is still null after it, no navigation handlers
        // are attached.
        if (webView != null)
        {
            AssignEvents();
        }
        else
        {
            // Try again after the dispatcher processes
            Dispatcher.BeginInvoke(new Action(() => 
            {
                if (!_isDisposed && webView != null)
                {
                    AssignEvents();
                }
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }
    }

    private void AssignEvents()
    {
        if (webView == null || _isDisposed) return;
        
        // Detaching first keeps a repeated Loaded event, such as when the control is re-added to
        // the visual tree, from subscribing the handlers twice. Removing a handler that was never
        // added is a no-op.
        UnassignEvents();
        webView.NavigationStarted += WebView_NavigationStarting;
        webView.NavigationCompleted += WebView_NavigationCompleted;
    }

    private void UnassignEvents()
    {
        if (webView == null) return;
        
        try 
        {
            webView.NavigationStarted -= WebView_NavigationStarting;
            webView.NavigationCompleted -= WebView_NavigationCompleted;
        }
        catch (Exception) 
        {
            // Ignore cleanup errors
        }
    }

    private void WebView_NavigationStarting(object sender, WebViewNavigationStartingEventArgs e)
    {
        if (_isDisposed) return;
        
        _isLoading = true;

        // ToString of the request gives the URL text that the substring checks and the event use.
        if (e.Request != null && 
            IsOAuth2CallbackUrl(e.Request.ToString()))
        {
            if (_isMacOS)
            {
                // The report runs 100 ms later on a pool thread and is then marshalled to the
                // dispatcher. The disposed flag is checked both before and after the marshal,
                // because the control may be disposed during the delay. A matching URL can
                // therefore be reported here and again on completion.
                Task.Delay(100).ContinueWith(_ =>
                    {
                        if (_isDisposed) return;
                        
                        Dispatcher?.BeginInvoke(new Action(() =>
                        {
                            if (!_isDisposed)
                            {
                                var eventArgs = new AddressChangedEventArgs(e.Request.ToString());
                                OnAddressChangeEvent?.Invoke(this, eventArgs);
                            }
                        }));
                    });
            }
        }
    }

    private bool IsOAuth2CallbackUrl(string url)
    {
        try
        {
            // This is a plain substring test on the whole URL, so a match anywhere counts. For
            // example, a query containing "code=" matches, and so does a host containing
            // "b2clogin.com".
            return url.Contains("code=") || 
                   url.Contains("oauth2") ||
                   url.Contains("b2clogin.com") ||
                   url.Contains("session_state=");
        }
        catch
        {
            return false;
        }
    }

    private void WebView_NavigationCompleted(object sender, WebViewNavigationCompletedEventArgs e)
    {
        if (_isDisposed) return;
        
        // Completion clears the loading flag before the address event fires, so handlers see
        // IsLoading as false.
        _isLoading = false;

        HandleWebBrowserScrollBar();

        if (e.Request != null)
        {
            var eventArgs = new AddressChangedEventArgs(e.Request.ToString());
            OnAddressChangeEvent?.Invoke(this, eventArgs);
        }
    }

    private void HandleWebBrowserScrollBar()
    {
        try
        {
            if (_isDisposed || webView == null) return;
            
            if (!ShowScrollbar)
            {
                var script = @"
                document.querySelector('body').style.overflow = 'scroll';
                var style = document.createElement('style');style.type = 'text/css';
                style.innerHTML = '::-webkit-scrollbar{display:none}';
                document.getElementsByTagName('body')[0].appendChild(style);
                return undefined; ";

                webView?.InvokeScript(script);
            }
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
    #endregion

    #region Navigation-API
    public void LoadHtmlContent(string htmlContent)
    {
        try
        {
            if (_isDisposed || webView == null) return;
            
            // Encode the HTML content to avoid issues with special characters
            string url = "data:text/html;charset=utf-8," + Uri.EscapeDataString(htmlContent);
            webView?.Navigate(new Uri(url));
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public override void GoForward()
    {
        try
        {
            if (_isDisposed || webView == null) return;
            webView?.GoForward();
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public override void GoBack()
    {
        try
        {
            if (_isDisposed || webView == null) return;
            webView?.GoBack();
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public override void Stop()
    {
        try
        {
            if (_isDisposed || webView == null) return;
            webView?.Stop();
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public override void Navigate(Uri url)
    {
        try
        {
            if (_isDisposed || webView == null) return;
            // The URL is remembered before navigating so that RefreshControl can load it again.
            _webUrl = url;
            webView.Navigate(url);
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public override void Navigate(string url)
    {
        if (string.IsNullOrWhiteSpace(url) || _isDisposed) return;
        Navigate(new Uri(url));
    }

    public void RunScript(string text)
    {
        try
        {
            if (_isDisposed || webView == null) return;
            webView?.InvokeScript(text);
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }

    public override void RefreshControl()
    {
        try
        {
            if (_isDisposed || webView == null) return;
            webView?.Refresh();
            this.Refresh();
            // Navigates again to the last URL that was passed to Navigate(Uri). HTML loaded with
            // LoadHtmlContent is not recorded there.
            Navigate(_webUrl);
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
            {
                InfoBoxWPF.ShowError(ex); 
            }
        }
    }
    #endregion

    #region Clean-Up
    public void Dispose()
    {
        if (_isDisposed) return;
        // The flag is set before the cleanup, so a second call returns at once and all guarded
        // members stop working even if a later step throws.
        _isDisposed = true;

        try
        {
            // Unassign event handlers
            Loaded -= WebViewBrowserControlWPF_Loaded;
            
            UnassignEvents();

            // Remove from parent container if any
            if (Parent is System.Windows.Controls.Panel panel)
            {
                // Removal is done only when the parent is a Panel; other parent types keep the
                // control.
                panel.Children.Remove(this);
            }

            // Clear WebView reference
            if (webView != null)
            {
                webView = null;
            }
        }
        catch (Exception)
        {
            // Ignore cleanup errors - Avalonia
        }
    }
    #endregion

    #region Custom-Types
    /// <summary>
    /// Carries the URL text of a navigation request to OnAddressChangeEvent subscribers.
    /// </summary>
    public class AddressChangedEventArgs : EventArgs
    {
        public string Address { get; }

        public AddressChangedEventArgs(string address)
        {
            Address = address;
        }
    }
    #endregion
}
