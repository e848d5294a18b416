/*
 * Shows a browser page chosen by the current theme. It navigates when the browser control loads
 * and again each time the application theme changes. Each navigation waits a fixed delay,
 * navigates, waits again and then passes the browser to a media loader. Pages whose URL contains
 * "cloudsteps" go to a separate handler; all other pages get a media check and retry. After a
 * completed navigation that has a request, an optimization script from the media loader runs in
 * the page, and Dispose detaches every handler so pending work stops.
 */
using Selmerel.BaseControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.TransferFlowUI.Browser
{
    public partial class GettingStartedSteps : BaseUserControlWPF, IDisposable
    {
        /// <summary>
        /// Millisecond delays used by NavigateAfterInitializationAsync: this one runs before
        /// navigating, and one of the other two runs afterwards, so media handling starts 1000 +
        /// 3000 = 4000 ms after the trigger for a normal page and 1000 + 2000 = 3000 ms for a
        /// cloudsteps page.
        /// </summary>
        private const int BrowserInitializationDelayMs = 1000;
        private const int MediaCheckDelayMs = 3000;
        private const int CloudstepsFixDelayMs = 2000;

        /// <summary>
        /// Set only by Dispose; IsBrowserReady reads it, so navigations and scripts whose delays
        /// finish after disposal do not touch the browser.
        /// </summary>
        private bool _isDisposed;
        private readonly MediaLoader _mediaLoader;
        private readonly ThemeManager _themeManager;

        public GettingStartedSteps()
        {
            InitializeComponent();

            _mediaLoader = new MediaLoader();
            _themeManager = new ThemeManager();

            // Handlers are attached here in the constructor, before the control can raise Loaded,
            // so the first navigation is not missed.
            InitializeBrowser();
            SubscribeToEvents();
        }

        private void InitializeBrowser()
        {
            try
            {
                ConfigureBrowserEventHandlers();
                ConfigureBrowserSettings();
            }
            catch (Exception ex)
            {
                LogError("Browser initialization failed", ex);
            }
        }

        private void ConfigureBrowserEventHandlers()
        {
            BrowserControl.NavigationStarted += OnBrowserNavigationStarted;
            BrowserControl.NavigationCompleted += OnBrowserNavigationCompleted;
            BrowserControl.Loaded += OnBrowserLoaded;
        }

        private void ConfigureBrowserSettings()
        {
            LogInfo("Browser settings configured for media loading");
        }

        private void SubscribeToEvents()
        {
            // This is a static event, so the subscription keeps this instance reachable until
            // UnsubscribeFromEvents removes it.
            QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentThemeChanged += OnThemeChanged;
        }

        private void UnsubscribeFromEvents()
        {
            QuaneniaSoftware.Windows.Themes.ThemeManager.CurrentThemeChanged -= OnThemeChanged;

            // Guards against the XAML-generated field being null when disposal happens without a
            // built visual tree.
            if (BrowserControl != null)
            {
                BrowserControl.NavigationStarted -= OnBrowserNavigationStarted;
                BrowserControl.NavigationCompleted -= OnBrowserNavigationCompleted;
                BrowserControl.Loaded -= OnBrowserLoaded;
            }
        }

        private void OnBrowserLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The returned task is discarded on purpose; NavigateToThemeBasedUrlAsync catches and
            // logs its own exceptions, so none go unobserved.
            _ = NavigateToThemeBasedUrlAsync();
        }

        private void OnThemeChanged(object sender, EventArgs e)
        {
            _ = NavigateToThemeBasedUrlAsync();
        }

        private void OnBrowserNavigationStarted(object sender, AvaloniaUI.WebView.WebViewNavigationStartingEventArgs e)
        {
            LogInfo($"Browser navigation started: {e.Request}");
        }

        private void OnBrowserNavigationCompleted(object sender, AvaloniaUI.WebView.WebViewNavigationCompletedEventArgs e)
        {
            LogInfo($"Browser navigation completed: {e.Request}");

            // Optimizations are applied only when the completed navigation carries a request.
            if (e.Request != null)
            {
                _ = ApplyBrowserOptimizationsAsync();
            }
        }


        private async Task NavigateToThemeBasedUrlAsync()
        {
            try
            {
                var url = _themeManager.GetThemeBasedUrl();
                await NavigateAfterInitializationAsync(url);
            }
            catch (Exception ex)
            {
                LogError("Theme-based navigation failed", ex);
            }
        }

        private void NavigateToUrl(string url)
        {
            try
            {
                // Returns silently after disposal or for a null or empty URL; a relative or
                // malformed URL makes the Uri constructor throw, and that error is logged below.
                if (!IsBrowserReady() || string.IsNullOrEmpty(url)) return;
                BrowserControl.Navigate(new Uri(url));
            }
            catch (Exception ex)
            {
                LogError("Navigation failed", ex);
            }
        }

        private async Task NavigateAfterInitializationAsync(string url)
        {
            try
            {
                await Task.Delay(BrowserInitializationDelayMs);
                NavigateToUrl(url);

                // Plain case-sensitive substring test through IsCloudStepsPage, so a URL
                // containing "CloudSteps" takes the else branch.
                if (IsCloudStepsPage(url))
                {
                    await Task.Delay(CloudstepsFixDelayMs); // Additional delay for CloudSteps
                    await _mediaLoader.HandleCloudStepsPageAsync(BrowserControl);
                }
                else
                {
                    // Wait for page to fully load then check media
                    await Task.Delay(MediaCheckDelayMs);
                    await _mediaLoader.CheckAndRetryMediaLoadingAsync(BrowserControl);
                }
            }
            catch (Exception ex)
            {
                LogError("Delayed navigation failed", ex);
            }
        }

        private async Task ExecuteScript(string script)
        {
            try
            {
                if (IsBrowserReady())
                {
                    await BrowserControl.InvokeScript(script);
                }
            }
            catch (Exception ex)
            {
                LogError("Script execution failed", ex);
            }
        }

        private bool IsBrowserReady()
        {
            // Uses both the control reference and the dispose flag; both script execution and
            // navigation go through this check.
            return BrowserControl is not null && !_isDisposed;
        }

        private bool IsCloudStepsPage(string url)
        {
            // A null URL yields false through the null-conditional operator, which compares null
            // == true.
            return url?.Contains("cloudsteps") == true;
        }

        private async Task ApplyBrowserOptimizationsAsync()
        {
            await ExecuteScript(_mediaLoader.GetBrowserOptimizationScript());
        }

        private void LogInfo(string message)
        {
        }

        private void LogError(string message, Exception ex)
        {
        }


        public void Dispose()
        {
            // Repeated calls return immediately, so handlers are never removed twice.
            if (_isDisposed)
            {
                return;
            }

            try
            {
                UnsubscribeFromEvents();
            }
            catch (Exception ex)
            {
                LogError("Disposal failed", ex);
            }
            finally
            {
                // Set in finally, so the control counts as disposed even when unsubscribing
                // throws.
                _isDisposed = true;
            }
        }
    }
}
