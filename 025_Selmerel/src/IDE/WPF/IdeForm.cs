/*
 * Ties a WPF window's dock site and bar manager to per-user settings and to the application theme.
 * Initialize wires up the window and dock site and applies the default dock layout. It then reads
 * the saved screen mode and loads the layout stored under that mode's name. Resizes and closing
 * write the mode and layout back through JaldaLinContext.Client.UserContext, while window state is
 * saved and loaded by whoever handles the SaveWindowState and LoadWindowState events. The static
 * theme members swap merged resource dictionaries, register a custom theme definition and, on
 * macOS, also set the Avalonia theme variant.
 */
using QuaneniaSoftware.Windows.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.WPF;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Docking;
using QuaneniaSoftware.Windows.Controls.Docking.Serialization;
using QuaneniaSoftware.Windows.Themes;
using QuaneniaSoftware.Windows.Themes.Generation;
using Selmerel.UserInterface.WPFWrappers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Application = System.Windows.Application;

namespace Selmerel.IDE.WPF;

public class IdeForm : IdeFormInterface
{
    #region User Context Registry Keys

    /// <summary>
    /// Key parts for UserContext: dock layouts are stored under the screen-mode name plus
    /// _DockData, so Standard gives "StandardDockDataWPF". The saved mode is stored under
    /// _ScreenModeName plus Name, which is "ScreenMode" while Name is empty.
    /// </summary>
    private const string _DockData = "DockDataWPF";
    private const string _BarData = "BarData";
    private const string _Size = "Size";
    private const string _ScreenModeName = "ScreenMode";

    /// <summary>
    /// Backing field for ScreenMode. Initialize writes it directly so that the setter's
    /// save-and-reload does not run during startup.
    /// </summary>
    private ScreenMode _ScreenMode;

    #endregion User Context Registry Keys

    #region Default Layout
    /// <summary>
    /// Default layouts are held in memory only. ResetLayout reads the dock layout through
    /// GetDefaultDockManagerLayout and SetDefaultLayout overwrites it; derived forms may override
    /// these accessors.
    /// </summary>
    private string _StartupBarManagerLayout;
    private string _StartupDockManagerLayout;
    private string _StartupFullScreenBarManagerLayout;
    private string _StartupFullScreenDockManagerLayout;

    /// <summary>
    /// A single serializer is reused for every save and load of DockSite; its behaviours are set in
    /// the constructor.
    /// </summary>
    private DockSiteLayoutSerializer layoutSerializer;

    private static DockSiteSerializationBehavior layoutSerializationBehavior = DockSiteSerializationBehavior.UseCodeSerialization;
    private static DockingWindowDeserializationBehavior windowDeserializationBehavior = DockingWindowDeserializationBehavior.UseCodeDeserialization;


    #endregion Default Layout

public DockSite DockSite { get; set; }

    public WPFBarManager BarManager { get; set; }

    public string Text { get; set; }

    public ImageSource Icon { get; set; }

    public Window Window { get; set; }

    public string Name { get; set; } = "";

    public IdeForm()
    {
        layoutSerializer = new DockSiteLayoutSerializer
        {
            DocumentWindowDeserializationBehavior = windowDeserializationBehavior,
            SerializationBehavior = layoutSerializationBehavior,
            ToolWindowDeserializationBehavior = windowDeserializationBehavior
        };
    }
    /// <summary>
    /// True only while ApplyTheme runs inside the VisualColorSchemaType setter, so other code can
    /// tell that a theme swap is in progress.
    /// </summary>
    public static bool IsChangingTheme { get; private set; }

    public static bool VisualThemeInitialized { get; private set; } = false;

    /// <summary>
    /// Setting this applies the theme, then recolours each open document that implements
    /// IDocumentWindowDiagram. It also marks the theme as initialized and stores the choice under
    /// "ColorSchema". All of this runs even when the value is unchanged.
    /// </summary>
    public static VisualThemes VisualColorSchemaType
    {
        get => _visualColorSchemaType;
        set
        {
            _visualColorSchemaType = value;
            IsChangingTheme = true;
            ApplyTheme(value);
            IsChangingTheme = false;

            var diagrams = IdeManager.Instance.GetDocuments();
            foreach (var diagram in diagrams)
            {
                if (diagram is IDocumentWindowDiagram actual)
                {
                    actual.SetDiagramColor();
                }
            }

            VisualThemeInitialized = true;
            JaldaLinContext.Client.UserContext.DepositDefault("ColorSchema", value.ToString());
        }
    }

    private static VisualThemes _visualColorSchemaType;

    /// <summary>
    /// Removes the opposite platform dictionary before adding the new one, so only one set of
    /// platform styles stays merged. The product-specific dark dictionary is removed in both
    /// branches, so repeated dark switches never merge it twice. Any other enum value only sets the
    /// Avalonia variant, which becomes Dark on macOS.
    /// </summary>
    public static void ApplyTheme(VisualThemes visualColorSchemaType)
    {
        var (darkThemeKey, lightThemeKey) = GetPlatformThemeKeys();

        ApplyAvaloniaTheme(visualColorSchemaType);

        switch (visualColorSchemaType)
        {
            case VisualThemes.DarkMode:
                RemoveResourceDictionary(lightThemeKey);
                RemoveResourceDictionary("SelmerelDocspireDarkThemeStyles.xaml");
                // One product uses its own dark dictionary in place of the platform dark key.
                AddResourceDictionary(JaldaLinContext.Product == Product.Docspire ? "SelmerelDocspireDarkThemeStyles.xaml" : darkThemeKey);
                AddTheme(ThemeIntent.Dark);
                break;

            case VisualThemes.LightMode:
                RemoveResourceDictionary(darkThemeKey);
                RemoveResourceDictionary("SelmerelDocspireDarkThemeStyles.xaml");
                AddResourceDictionary(lightThemeKey);
                AddTheme(ThemeIntent.Light);
                break;
        }
    }

    /// <summary>
    /// Does nothing off macOS or when no Avalonia application exists. Any value other than
    /// LightMode maps to the Dark variant.
    /// </summary>
    private static void ApplyAvaloniaTheme(VisualThemes theme)
    {
        if (!JaldaLinContext.IsMac || Avalonia.Application.Current is not { } app) return;
        app.RequestedThemeVariant = theme == VisualThemes.LightMode
            ? Avalonia.Styling.ThemeVariant.Light
            : Avalonia.Styling.ThemeVariant.Dark;
    }

    /// <summary>
    /// Picks the macOS or Windows style file names. Callers match these names against the end of
    /// each merged dictionary's source.
    /// </summary>
    private static (string DarkKey, string LightKey) GetPlatformThemeKeys()
    {
        return JaldaLinContext.IsMac
            ? ("SelmerelDarkThemeStyles.MacOs.xaml", "SelmerelLightThemeStyles.MacOs.xaml")
            : ("SelmerelDarkThemeStyles.Windows.xaml", "SelmerelLightThemeStyles.Windows.xaml");
    }

    /// <summary>
    /// Builds a theme definition named "Custom" and makes it current. BeginUpdate and EndUpdate
    /// batch the changes, and the finally block keeps EndUpdate paired even if registration throws.
    /// Buttons and check boxes stay square, while the other parts use the platform corner radius.
    /// </summary>
    private static void AddTheme(ThemeIntent intent)
    {
        ThemeManager.BeginUpdate();

        try
        {
            var cornerRadius = GetThemeCornerRadius();

            var theme = new ThemeDefinition("Custom")
            {
                Intent = intent,
                BulletGlyphKind = BulletGlyphKind.Square,
                ButtonCornerRadius = 0,
                TabCornerRadius = cornerRadius,
                CheckBoxCornerRadius = 0,
                MenuPopupCornerRadius = cornerRadius,
                PopupCornerRadius = cornerRadius,
                TitleBarCornerRadius = cornerRadius,
                ToolBarButtonCornerRadius = cornerRadius,
                ScrollBarThumbCornerRadius = cornerRadius
            };

            // For this product, the accent and window colour families are replaced with Indigo.
            if (JaldaLinContext.Product is Product.Docspire)
            {
                theme.PrimaryAccentColorFamilyName = ColorFamilyName.Indigo;
                theme.WindowColorFamilyName = ColorFamilyName.Indigo;
            }

            ThemeManager.RegisterThemeDefinition(theme);
            ThemeManager.AreNativeThemesEnabled = true;
            ThemeManager.CurrentTheme = "Custom";
        }
        finally
        {
            ThemeManager.EndUpdate();
        }
    }

    /// <summary>
    /// Returns 0 off macOS. On macOS it takes the top-left value of the
    /// MacOs.InnerControls.CornerRadius resource, truncated to int, so 4.0 gives 4. It stays 0 when
    /// the resource is missing or is not a CornerRadius.
    /// </summary>
    private static int GetThemeCornerRadius()
    {
        var cornerRadius = 0;
        if (!JaldaLinContext.IsMac)
        {
            return cornerRadius;
        }

        if (Application.Current.Resources["MacOs.InnerControls.CornerRadius"] is CornerRadius macCornerRadius)
        {
            cornerRadius = (int)macCornerRadius.TopLeft;
        }
        return cornerRadius;
    }

    /// <summary>
    /// Removes only the first merged dictionary whose source ends with the given name. Dictionaries
    /// without a Source fail the null-conditional check and are skipped.
    /// </summary>
    private static void RemoveResourceDictionary(string _resourceFileName)
    {
        var existingThemeDictionary = Application.Current.Resources.MergedDictionaries.FirstOrDefault(d =>
            d.Source?.OriginalString.EndsWith(_resourceFileName) == true);

        if (existingThemeDictionary is not null)
        {
            Application.Current.Resources.MergedDictionaries.Remove(existingThemeDictionary);
        }
    }

    private static void AddResourceDictionary(string _resourceFileName)
    {
        // Pack URI into the Selmerel.Resources assembly, so the file must be a component of that
        // assembly.
        var source = $"pack://application:,,,/Selmerel.Resources;component/{_resourceFileName}";
        var themeDictionary = new ResourceDictionary
        {
            Source = new Uri(source, UriKind.RelativeOrAbsolute)
        };
        Application.Current.Resources.MergedDictionaries.Add(themeDictionary);
    }

    /// <summary>
    /// Switching mode first stores the dock layout and window state under the old mode's name. For
    /// example, going from Standard to FullScreen saves "StandardDockDataWPF" before loading
    /// "FullScreenDockDataWPF". Assigning the current value does nothing.
    /// </summary>
    public ScreenMode ScreenMode
    {
        get => _ScreenMode;
        set
        {
            if (_ScreenMode == value) return;
            SaveCurrentLayout(_ScreenMode.ToString());
            _ScreenMode = value;
            // Dock layout and window state are loaded after the switch so they read the entries
            // stored for the new mode; FullScreen then overrides the style and state for that mode.
            RetrieveLayout(_ScreenMode.ToString());
            FullScreen(_ScreenMode == ScreenMode.FullScreen);
        }
    }

    /// <summary>
    /// Static, so resize saves from every IdeForm instance run one at a time.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
    /// <summary>
    /// Ignored until Initialize finishes, so size changes during window setup don't overwrite
    /// stored layouts with a half-built one.
    /// </summary>
    public async Task IdeForm_Resize(object sender, System.EventArgs e)
    {
        if (!IsFormLoaded)
            return;

        await _semaphore.WaitAsync();
        try
        {
            SaveScreenMode();
            SaveCurrentLayout(this.ScreenMode.ToString());
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Saves before checking Cancel, so the mode and layout are stored even when the close has
    /// already been cancelled. Only closes that are still going ahead reach IdeManager's
    /// FormClosingHandler, which receives the same event args.
    /// </summary>
    public virtual void OnClosing(CancelEventArgs e)
    {
        SaveScreenMode();
        SaveCurrentLayout(ScreenMode.ToString());

        if (e.Cancel)
        {
            return;
        }

        IdeManager.Instance.FormClosingHandler(e);
    }

    /// <summary>
    /// On Windows, full screen means a borderless, maximized window and standard means a bordered,
    /// normal one. On macOS the Avalonia window behind the WPF window gets the native FullScreen
    /// state; this step is skipped when no such window is found.
    /// </summary>
    private void FullScreen(bool enable)
    {
        if (JaldaLinContext.IsWindows)
        {
            Window.WindowStyle = enable ? System.Windows.WindowStyle.None : System.Windows.WindowStyle.SingleBorderWindow;
            Window.WindowState = enable ? WindowState.Maximized : WindowState.Normal;
        }

        if (JaldaLinContext.IsMac)
        {
            var avaloniaWindow = AvaloniaUI.Xpf.WpfAbstractions.XpfWpfAbstraction.GetAvaloniaWindowForWindow(Window);
            if (avaloniaWindow != null)
            {
                avaloniaWindow.WindowState = enable ? Avalonia.Controls.WindowState.FullScreen : Avalonia.Controls.WindowState.Normal;
            }
        }
    }

    #region Retrieval and Saving User Layout

    public Size Size { get; set; }

    private bool IsFormLoaded = false;
    #endregion Retrieval and Saving User Layout

    #region Save Load Screen Mode Setting

    /// <summary>
    /// Loads the dock layout first, then the window state through the LoadWindowState event.
    /// </summary>
    private void RetrieveLayout(string screenMode)
    {
        RetreiveDockLayout(screenMode);
        LoadSaveWindowPosition(screenMode);
    }

    /// <summary>
    /// A missing or empty stored layout leaves the dock site as it is, such as the default applied
    /// by ResetLayout on first start.
    /// </summary>
    private void RetreiveDockLayout(string screenMode)
    {
        var formPositionString =
            JaldaLinContext.Client.UserContext.Retrieve(screenMode + _DockData);

        if (string.IsNullOrEmpty(formPositionString)) return;
        layoutSerializer.LoadFromString(formPositionString, DockSite);
    }
    /// <summary>
    /// An empty serialization skips both the dock save and the window-state save.
    /// </summary>
    private void SaveCurrentLayout(string screenMode)
    {
        string layoutString = layoutSerializer.SaveToString(DockSite);

        if (string.IsNullOrEmpty(layoutString))
        {
            return;
        }

        JaldaLinContext.Client.UserContext.DepositDefault(screenMode + _DockData, layoutString);

        SaveWindowPosition(screenMode);
    }

    /// <summary>
    /// The SaveWindowState subscriber builds its own storage key from ScreenMode.
    /// </summary>
    private void SaveWindowPosition(string screenMode)
    {
        SaveWindowState.Invoke(this, new EventArgs());        
    }
    private void SaveScreenMode()
    {
        JaldaLinContext.Client.UserContext.DepositDefault(_ScreenModeName + Name,
            ScreenMode.ToString());
    }

    /// <summary>
    /// Returns Standard when nothing is stored; otherwise it parses the enum name that
    /// SaveScreenMode wrote.
    /// </summary>
    private ScreenMode GetSavedScreenMode()
    {
        var screenModeString = JaldaLinContext.Client.UserContext.Retrieve(_ScreenModeName + Name);

        if (string.IsNullOrEmpty(screenModeString))
        {
            return ScreenMode.Standard;
        }
        return (ScreenMode)EnumProcessor.Parse(typeof(ScreenMode), screenModeString);
    }

    private void LoadSaveWindowPosition(string screenMode)
    {
        LoadWindowState?.Invoke(this, new EventArgs());
    }
    /// <summary>
    /// Does nothing while no default dock layout has been set.
    /// </summary>
    public void ResetLayout()
    {
        var _DockString = GetDefaultDockManagerLayout();
        if (_DockString != null)
        {
            layoutSerializer.LoadFromString(_DockString, DockSite);
        }
    }

    /// <summary>
    /// Captures the current dock arrangement as the in-memory default that ResetLayout restores.
    /// </summary>
    public void SetDefaultLayout()
    {
        SetAsDefaultDockManagerLayout(layoutSerializer.SaveToString(DockSite));
    }

    #endregion 

    #region inherited methods

    /// <summary>
    /// Closing goes through the CloseWindow subscriber. In IdeFormView that subscriber closes the
    /// window, which in turn reaches OnClosing here.
    /// </summary>
    public void Close()
    {
        CloseWindow.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Raised by this class so the view can store, restore and close the window; IdeFormView
    /// subscribes to all three.
    /// </summary>
    public EventHandler<EventArgs> SaveWindowState;
    public EventHandler<EventArgs> LoadWindowState;
    public EventHandler<EventArgs> CloseWindow;

    public virtual void ShowAboutBox()
    {
    }

    protected virtual string GetFullScreenBarManagerLayout()
    {
        return _StartupFullScreenBarManagerLayout;
    }

    protected virtual string GetFullScreenDockManagerLayout()
    {
        return _StartupFullScreenDockManagerLayout;
    }

    protected virtual string GetDefaultBarmMnagerLayout()
    {
        return _StartupBarManagerLayout;
    }

    protected virtual void SetAsDefaultBarManagerLayout(string layout)
    {
        _StartupBarManagerLayout = layout;
    }

    protected virtual void SetAsDefaultDockManagerLayout(string layout)
    {
        _StartupDockManagerLayout = layout;
    }

    protected virtual string GetDefaultDockManagerLayout()
    {
        return _StartupDockManagerLayout;
    }

    /// <summary>
    /// Order matters here. The Workspace with its TabbedMdiHost exists before IdeManager
    /// initializes, and the default layout is applied before the saved one so the saved one wins.
    /// _ScreenMode is set directly so that no save runs over the stored data. The start page, icon
    /// and title wait for a Render-priority dispatcher pass. Any exception is shown in an error box
    /// and leaves IsFormLoaded false, so later resizes save nothing.
    /// </summary>
    public void Initialize(DockSite dockSite, WPFMenuBar menuBar, Grid toolBarTray, Window window)
    {
        try
        {
            Window = window;
            DockSite = dockSite;
            DockSite.Child = new Workspace { Content = new TabbedMdiHost() };
            BarManager = new WPFBarManager(menuBar, toolBarTray);

            StudioFormInit();

            IdeManager.Instance.Initialize();

            ResetLayout();

            _ScreenMode = GetSavedScreenMode();

            RetrieveLayout(_ScreenMode.ToString());

            IdeManager.Instance.SetDockableWindowTitles();

            DockSite.Dispatcher.BeginInvoke(() =>
            {
                if (JaldaLinContext.Client.ShowStartPage)
                {
                    var startPage = IdeManager.Instance.CreateDocument(nameof(DocumentWindowStartPageWPF), true) as DocumentWindowStartPageWPF;
                    startPage.Text = Localizable.Strings.StartPage;
                }

                Window.Icon = Icon;
                Window.Title = Text;

            }, System.Windows.Threading.DispatcherPriority.Render);

            IsFormLoaded = true;
        }
        catch (System.Exception ex)
        {
            InfoBoxWPF.ShowError(Window, ex);
        }
    }

    protected virtual void StudioFormInit()
    {
    }

    /// <summary>
    /// Shows the error details first, then a fixed message asking the user to restart.
    /// </summary>
    public void ProcessUnhandledInitError(ErrorInfo errorInfo)
    {
        InfoBoxWPF.ShowError(Window, errorInfo);
        InfoBoxWPF.ShowError(Window, Localizable.Messages.ThereWasAnErrorInInitialization_PleaseRestartLorlavia.Text);
    }

    public void refreshTimer_Tick(object sender, System.EventArgs e)
    {
        IdeManager.Instance?.RaiseTimerTickEvent();
    }

    protected virtual void LocalizeStrings()
    {
    }

    public bool Focus()
    {
        return Window.Focus();
    }

    /// <summary>
    /// Casts Window to IdeFormView, and the view then toggles its own status controls.
    /// </summary>
    public void ShowActivityIndicator()
    {
        var currentWindow = Window as IdeFormView;
        currentWindow.ShowActivityIndicator();
    }

    public void ShowProgressBar()
    {
        var currentWindow = Window as IdeFormView;
        currentWindow.ShowProgressBar();
    }

    #endregion inherited methods
}
