/*
 * Hosts HTML pages in one shared window, one tab per page, with each tab holding its own browser
 * control. Callers reach the window through GetForm, which creates it on first use; AddView then
 * appends a tab, makes it current and navigates it. Closing is cancelled and turned into a hide
 * that empties the tabs and the control list, so the same window is reused for later views.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls;

/// <summary>
/// A window that shows HTML visualization pages in tabs.
/// </summary>
public partial class ExpandedVisualizeFormWPF : BaseWindowWpf
{
    public WebViewBrowserControlWPF CurrentVisualizationControl;
    public List<WebViewBrowserControlWPF> ViewControls = new List<WebViewBrowserControlWPF>();

    /// <summary>
    /// With a work area 1040 high, OnLoaded sets the window height to 940.
    /// </summary>
    private const int MarginForScreenHeightExpandedVisualizeForm = 100;

    private static ExpandedVisualizeFormWPF FormInstance = null;

    private const string CurrentViewName= "CurrentView";
	
    public ExpandedVisualizeFormWPF()
    {
        InitializeComponent();
        Closing += ExpandedVisualizeForm_FormClosing;
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        Height = SystemParameters.WorkArea.Height - MarginForScreenHeightExpandedVisualizeForm; 
    }

    /// <summary>
    /// The instance lives in a static field that is never reset, because closing only hides the
    /// window.
    /// </summary>
    public static ExpandedVisualizeFormWPF GetForm=> FormInstance ??= new ExpandedVisualizeFormWPF();

    private void ExpandedVisualizeForm_FormClosing(object sender, CancelEventArgs e)
    {
        Hide();
        // Cancelling keeps the window object alive for GetForm. Clearing both lists makes the next
        // AddView start again at View.
        e.Cancel = true;
        Views.Items.Clear();
        ViewControls.Clear();
    }

    public void AddView(string HTMLFile)
    {
        int count = Views.Items.Count;
        // The first tab is named View and later ones View1, View2 and so on, taken from the tab
        // count before adding.
        string tabHeader = "View" + (count > 0 ? count.ToString() : "");
        
        WebViewBrowserControlWPF VisualizationControl = new WebViewBrowserControlWPF();
        VisualizationControl = AssignDefaultSettings(VisualizationControl);
        ViewControls.Add(VisualizationControl);
        
        var tabItem = new System.Windows.Controls.TabItem()
        {
           Tag = HTMLFile,
           Header = tabHeader,
           Content = VisualizationControl
        };
        
        Views.Items.Add(tabItem);
        Views.SelectedIndex = count;

        CurrentVisualizationControl = VisualizationControl;
        LoadCurrentControl(HTMLFile);

        Show();
        WindowState = WindowState.Normal;
        
    }

    private WebViewBrowserControlWPF AssignDefaultSettings(WebViewBrowserControlWPF control)
    {
        control.TabIndex = 2;
        control.Visibility = Visibility.Visible;
        // Every tab's control receives this same name.
        control.Name = CurrentViewName;
        return control;
    }

    public void LoadCurrentControl(string HTMLFile)
    {
        // Navigates whichever control AddView marked current last. Calling this before any AddView
        // finds it null.
        CurrentVisualizationControl.Navigate(HTMLFile);
    }
}
