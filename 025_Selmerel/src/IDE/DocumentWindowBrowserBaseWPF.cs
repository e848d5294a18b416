/*
 * Hosts a web browser control inside a panel loaded from XAML and gives it a navigation toolbar.
 * Construction chooses the browser control, loads the view, builds the toolbar, then places the
 * browser in the panel. The base class's timer drives OnTimerTick, which refreshes the toolbar's
 * enabled state; Initializing shows the toolbar and Closing hides it. Closed removes and disposes
 * a WebView-based browser and clears the field. Size changes re-render the browser and queue a
 * refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.IDE.BaseWPF;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using BarControls = Selmerel.UserInterface.WPFWrappers.BarControls;

namespace Selmerel.IDE;

public partial class DocumentWindowBrowserBaseWPF: DocumentWindowBaseWPF
{
	private Uri _homeUri;

	#region Properties

	/// <summary>
	/// The base of the browser control.
	/// </summary>
	protected WebBrowserControlBaseWPF WebBrowser { get; set; }

	/// <summary>
	/// Gets or sets the home URI.
	/// </summary>
	/// <value>The home URI.</value>
	public Uri HomeUri
	{
		get => _homeUri;

		set
		{
			_homeUri = value;
			// Setting the value navigates at once while a browser exists; after Closed clears the
			// browser, only the value is stored.
			WebBrowser?.Navigate(_homeUri);
		}
	}

	/// <summary>
	/// These three report false once Closed has cleared WebBrowser.
	/// </summary>
	internal bool CanMoveNext => WebBrowser?.CanGoForward ?? false;

	internal bool CanMovePrevious => WebBrowser?.CanGoBack ?? false;

	internal bool CanStop => WebBrowser?.IsLoading ?? false;
	#endregion

	#region Initialization

	public DocumentWindowBrowserBaseWPF(IDocumentWindow holder = null) : base(holder)
	{
		// This overload always uses a new WebView-based control.
		Initialize(new WebViewBrowserControlWPF());
	}

	public DocumentWindowBrowserBaseWPF(WebBrowserControlBaseWPF webBrowserControl = null, IDocumentWindow holder = null) : base(holder)
	{
		Initialize(webBrowserControl);
	}

	private void Initialize(WebBrowserControlBaseWPF webBrowserControl)
	{
		SetWebBrowserControl(webBrowserControl);

		this.LoadViewFromUri("/Selmerel.IDE;component/document%20window%20wpf/documentwindowbrowserbasewpf.xaml");

		BuildToolBar();

		// The browser is added only when the loaded view left the panel empty, so it is never
		// added twice.
		if(browserPanel.Children.Count == 0)
		{
			WebBrowser.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			WebBrowser.VerticalAlignment   = VerticalAlignment.Stretch;
			browserPanel.Children.Add(WebBrowser);
		}

		SizeChanged += OnSizeChanged;
	}

	#endregion

	#region Implementation

	public override bool CanCloseWindow => true;

	public override void Closed()
	{
		base.Closed();

		this.SizeChanged -= OnSizeChanged;

		if (WebBrowser is WebViewBrowserControlWPF browser)
		{
			if (browserPanel != null && browserPanel.Children.Contains(WebBrowser))
				browserPanel.Children.Remove(WebBrowser);
				
			browser.Dispose();
			// Clearing the field makes the null-guarded members above skip the disposed control.
			WebBrowser = null;
		}
	}

	public override void Initializing()
	{
		base.Initializing();
		browserToolbar.Visibility = Visibility.Visible;
	}

	public override void Closing()
	{
		base.Closing();
		browserToolbar.Visibility = Visibility.Collapsed;
	}

	protected override void OnTimerTick()
	{
		base.OnTimerTick();
		// Runs only while the base timer runs, which WindowDeselected and Closing stop.
		IdeManager.Instance.RefreshEnabledDisabled(browserToolbar?.CommandLinks);
	}

	#endregion

	#region Navigation commands

	internal void NavigateToHome()
	{
		WebBrowser.Navigate(HomeUri);
	}

	internal void NavigateToNext()
	{
		WebBrowser.GoForward();
	}

	internal void NavigateToPrevious()
	{
		WebBrowser.GoBack();
	}

	internal void RefreshPage()
	{
		WebBrowser.RefreshControl();
	}

	internal void StopRefreshPage()
	{
		WebBrowser.Stop();
	}

	#endregion

	private void SetWebBrowserControl(WebBrowserControlBaseWPF webBrowserControl)
	{
		// Any control that is not a WebViewBrowserControlWPF, including null, is replaced by a new
		// default WebView control.
		var resolvedWeBrowserControl       = webBrowserControl as WebViewBrowserControlWPF;
		WebBrowser                         = resolvedWeBrowserControl ?? CreateDefaultBrowserControl();
		WebBrowser.ShowTitle               = false;
		WebBrowser.TabIndex                = 0;
	}

	private WebViewBrowserControlWPF CreateDefaultBrowserControl()
	{
		return new WebViewBrowserControlWPF();
	}

	private void BuildToolBar()
	{
		var toolbarBuilder = new BrowserToolbarBuilder();
		toolbarBuilder.BuildToolbar(browserToolbar, this);
		browserToolbar?.Refresh();
	}

	private void OnSizeChanged(object sender, SizeChangedEventArgs e)
	{
		if (WebBrowser is WebViewBrowserControlWPF browser)
		{
			// Nothing is redrawn until the WebView exists.
			if (browser.WebView == null)
				return;
			
			browser.InvalidateVisual();
			browser.UpdateLayout();
			
			// The refresh waits until layout has been processed, and it checks again because the
			// browser may have been closed and cleared in the meantime.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (WebBrowser is WebViewBrowserControlWPF webViewBrowser && webViewBrowser.WebView != null)
					WebBrowser.RefreshControl();
			}), DispatcherPriority.Loaded);
		}
	}
}
