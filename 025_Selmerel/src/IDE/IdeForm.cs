/*
 * Hosts the main IDE window: a dock manager for tool windows, a bar manager for toolbars, and a
 * status strip. It saves and restores their layout separately for each screen mode in the user
 * context. On load it initializes the IDE manager, places the toolbars and captures the startup
 * layouts as defaults, then restores the saved screen mode along with that mode's dock layout, bar
 * layout and window bounds. Changing ScreenMode saves the outgoing mode's layout before loading
 * the incoming one, and resizing or closing saves the current mode. ApplyTheme pushes the current
 * color scheme to the app-wide registries of controls, forms and diagrams, and the progress and
 * activity controller singletons drive the status strip through the UI thread.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using QuaneniaSoftware.Drawing;
using QuaneniaSoftware.Shared;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.Dock;
using QuaneniaSoftware.UIStudio.TabStrip;
using QuaneniaSoftware.WinUICore;
using Selmerel.IDE.Properties;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Northwoods.Go;

namespace Selmerel.IDE
{
    /// <summary>
    /// This form is the base form for all Selmerel IDE derived forms.
    /// </summary>
    public class IdeForm : Selmerel.WindowsControls.BaseForm, IdeFormInterface
    {
        /// <summary>
        /// Suffixes added to a screen mode name to form user-context keys; for example, mode
        /// FullScreen gives "FullScreenDockData" and "FullScreenBarData".
        /// </summary>
        private const string _DockData = "DockData";
        private const string _BarData = "BarData";
        private const string _Size = "Size";
        /// <summary>
        /// Prefix joined with the form's Name to store the mode; a form named "IdeForm" uses the
        /// key "ScreenModeIdeForm".
        /// </summary>
        private const string _ScreenModeName = "ScreenMode";

        /// <summary>
        /// Backing field for ScreenMode; the load handler writes it directly, so no save or restore
        /// runs from the property setter at that point.
        /// </summary>
        private ScreenMode _ScreenMode;
        /// <summary>
        /// Layouts captured during load and read back through the virtual getters; ResetLayout
        /// applies the normal-mode pair, and the full-screen pair starts as the same objects.
        /// </summary>
        private XmlDocument _StartupBarManagerLayout;
        private XmlDocument _StartupDockManagerLayout;
        private XmlDocument _StartupFullScreenBarManagerLayout;
        private XmlDocument _StartupFullScreenDockManagerLayout;
        /// <summary>
        /// Set only at the end of a successful load, so Resize never overwrites stored layout data
        /// with the designer layout before the saved layout has been restored; if load throws, it
        /// stays false.
        /// </summary>
        private bool IsFormLoaded;

        private ColorSchemeFactory ColorScheme = new ColorSchemeFactory();
        /// <summary>
        /// Shared by every form; ApplyTheme invalidates each diagram's views so they repaint in the
        /// new colors.
        /// </summary>
        public static List<GoDocument> ListDiagrams = new List<GoDocument>();
        public IdeForm()
        {
            // Designer controls are built first, then the status strip is added on top of them.
            InitializeComponent();
            InitializeStatusBar();

            // Load restores the saved layout; Resize saves it once loading has finished.
            Load += new EventHandler(IdeForm_Load);
            Resize += IdeForm_Resize;
        }

        private void IdeForm_Resize(object sender, EventArgs e)
        {
            if (!IsFormLoaded)
            {
                return;
            }

            // Each resize writes both the mode and the full layout of the current mode.
            SaveScreenMode();
            SaveCurrentLayout(ScreenMode.ToString());
        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();

            // The theme is set on the shared factory and the current renderer is switched before
            // any renderer is read below, so every getter returns the new theme's renderer.
            BaseColorSchemeFactory.VisualTheme = VisualColorSchemaType;

            ColorScheme.ChangeCurrentRenderer();

            dockManager.DockRenderer = ColorScheme.GetColorModeDockRenderer();
            dockManager.TabbedMdiContainerTabStripRenderer = ColorScheme.GetColorModeDocumentWindowTabStripRenderer();
            dockManager.ToolWindowContainerTabStripRenderer = ColorScheme.GetColorModeDocumentWindowTabStripRenderer();
            barManager.Renderer = ColorScheme.GetColorModeStatusBarRenderer();

            // These lists are static registries, so panels, toolbars and tab strips anywhere in
            // the application are restyled, not only those inside this form.
            foreach (SelmerelNavigationBarPanel panel in SelmerelNavigationBarPanel.ListNavigationBarRenderers)
            {
                panel.Renderer = ColorScheme.GetColorMode();
            }

            foreach (var panel in SelmerelNavigationBar.ListNavigationBarRenderers)
            {
                panel.Renderer = ColorScheme.GetColorMode();
            }

            // Only entries that are ToolBar instances get the renderer; any other entries in the
            // list are left as they are.
            foreach (var Toolbar in SelmerelToolbar.ListToolBarRenderers.OfType<QuaneniaSoftware.UIStudio.Bar.ToolBar>())
            {
                Toolbar.Renderer = ColorScheme.GetColorModeStatusBarRenderer();
            }

            foreach (var tabStrip in SelmerelTabStrip.ListTabStrip)
            {
                tabStrip.Renderer = ColorScheme.GetColorModeDocumentWindowTabStripRenderer();
            }

            // Controls and forms take plain colors rather than a renderer, and
            // ApplyOnChildControls carries them down to their children.
            foreach (var userControl in BaseUserControl.ListUserControls)
            {
                userControl.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                userControl.ForeColor = BaseColorSchemeFactory.current.ForeColor;
                userControl.ApplyOnChildControls(userControl);
            }

            foreach (var form in BaseForm.ListForm)
            {
                form.BackColor = BaseColorSchemeFactory.current.PanelBackColor;
                form.ForeColor = BaseColorSchemeFactory.current.ForeColor;
                form.ApplyOnChildControls(form);
            }

            foreach (var diagram in ListDiagrams)
            {
                diagram.InvalidateViews();
            }
        }

        /// <summary>
        /// The dock manager.
        /// </summary>
        public DockManager dockManager
        {
            get
            {
                // Reached through the wrapper on every call, so no DockManager reference is cached
                // in this form.
                return dockableWindowWrapper1.DockManager;
            }
        }

        public ScreenMode ScreenMode
        {
            get
            {
                return _ScreenMode;
            }
            // Setting the same mode does nothing. Otherwise, going from Standard to FullScreen
            // saves the Standard dock, bar and window keys, then reads the FullScreen ones and
            // removes the border. If the new mode has no saved data, the current layout stays in
            // place.
            set
            {
                if (_ScreenMode == value)
                {
                    return;
                }

                SaveCurrentLayout(_ScreenMode.ToString());

                _ScreenMode = value;

                RetrieveLayout(_ScreenMode.ToString());

                FullScreen(_ScreenMode == ScreenMode.FullScreen);
            }
        }

        public WindowsColorSchemeType ColorSchemaType
        {
            get
            {
                return WindowsColorSchemeType.VisualStudioToolbox;
            }
            set
            {
            }
        }

        /// <summary>
        /// Expected to be assigned before the form loads, because load, closing and the bar layout
        /// steps call members on it directly.
        /// </summary>
        public IIdeManager IdeManager { get; set; }

        /// <summary>
        /// Saves the layout data before the form closes.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The layout is saved before the IDE manager is asked, so it is stored even when the
            // close is then cancelled.
            SaveScreenMode();
            SaveCurrentLayout(ScreenMode.ToString());

            // The IDE manager is consulted only if nothing has cancelled yet; if it cancels,
            // base.OnClosing is skipped and the Closing event is not raised.
            if (!e.Cancel)
            {
                IdeManager.FormClosingHandler(e);
                if (e.Cancel)
                    return;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Full screen removes the border and sizes the client area to the primary screen without
        /// moving the form. Leaving full screen only restores the border; the setter has already
        /// applied the saved bounds through RetrieveLayout.
        /// </summary>
        private void FullScreen(bool status)
        {
            if (status)
            {
                FormBorderStyle = FormBorderStyle.None;
                var bounds = Screen.PrimaryScreen.Bounds;
                ClientSize = bounds.Size;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.Sizable;
            }
        }

        private void RetrieveLayout(string screenMode)
        {
            // The dock layout comes first, then the bar layout, then the window bounds and
            // maximized state.
            RetreiveDockLayout(screenMode);

            RetreiveBarLayout(screenMode);

            LoadSaveWindowPosition(screenMode);
        }

        /// <summary>
        /// Missing or unparsable data leaves the current bar layout untouched. A failure while
        /// applying it is wrapped twice: the inner exception carries the layout text, and the outer
        /// one carries the general message.
        /// </summary>
        private void RetreiveBarLayout(string screenMode)
        {
            var barData = JaldaLinContext.UserContext.Retrieve(screenMode + _BarData);

            if (string.IsNullOrEmpty(barData))
            {
                return;
            }

            var xmlDocument = GetXmlDocument(barData);
            if (xmlDocument == null)
            {
                return;
            }

            try
            {
                IdeManager.BarManager.DifferentialBarLayoutData = xmlDocument;
            }
            catch (Exception e)
            {
                var exception = new ApplicationException(string.Format(Localizable.Messages.ErrorInBarLayoutDataP0.Text, xmlDocument.InnerText), e);
                throw new ApplicationException(Localizable.Messages.ErrorRetreivingPriorToolbarState.Text, exception);
            }
        }

        /// <summary>
        /// Same path as the bar layout, but an exception while applying the dock layout propagates
        /// without being wrapped.
        /// </summary>
        private void RetreiveDockLayout(string screenMode)
        {
            var dockData = JaldaLinContext.UserContext.Retrieve(screenMode + _DockData);

            if (string.IsNullOrEmpty(dockData))
            {
                return;
            }

            var xmlDocument = GetXmlDocument(dockData);
            if (xmlDocument == null)
            {
                return;
            }

            dockManager.ToolWindowLayoutData = xmlDocument;
        }

        private XmlDocument GetXmlDocument(string dockData)
        {
            using (var stringReader = new StringReader(dockData))
            {
                try
                {
                    var dockLayoutData = new XmlDocument();
                    // With no resolver, any external resources the stored text refers to are not
                    // fetched while loading.
                    dockLayoutData.XmlResolver = null;
                    dockLayoutData.Load(stringReader);

                    return dockLayoutData;
                }
                catch (Exception)
                {
                    // Any parse failure becomes null, which both callers treat the same way as
                    // having no stored data.
                    return null;
                }
            }
        }

        /// <summary>
        /// If the dock layout can't be read, nothing is saved, including the bar data and window
        /// position. The variable is then reused for the bar layout.
        /// </summary>
        private void SaveCurrentLayout(string screenMode)
        {
            var dockLayoutData = GetToolWindowLayoutData();
            if (dockLayoutData == null)
            {
                return;
            }

            var sr = new StringWriter();
            dockLayoutData.Save(sr);
            JaldaLinContext.UserContext.DepositDefault(screenMode + _DockData, sr.ToString());

            dockLayoutData = IdeManager.BarManager.DifferentialBarLayoutData;

            sr = new StringWriter();
            dockLayoutData.Save(sr);
            JaldaLinContext.UserContext.DepositDefault(screenMode + _BarData, sr.ToString());

            SaveWindowPosition(screenMode);
        }

        private XmlDocument GetToolWindowLayoutData()
        {
            try
            {
                // Returns null while no IDE manager is assigned, and swallows any exception from
                // the layout getter, so that SaveCurrentLayout skips saving.
                return IdeManager == null ? null : dockManager?.ToolWindowLayoutData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void SaveWindowPosition(string screenMode)
        {
            // A minimized form saves RestoreBounds rather than its minimized bounds; a maximized
            // form saves its current Bounds together with the flag.
            var windowPositionAndState = new WindowPositionAndState
            {
                Bounds = WindowState == FormWindowState.Minimized ? RestoreBounds : Bounds,
                IsMaximized = WindowState == FormWindowState.Maximized,
                ColorSchemeType = ColorSchemaType
            };

            // Keyed per mode and per form, for example "Standard" + "IdeForm" gives
            // "StandardIdeForm".
            JaldaLinContext.UserContext.SerializeAndDeposit(screenMode + Name, windowPositionAndState);
        }

        private void SaveScreenMode()
        {
            JaldaLinContext.UserContext.DepositDefault(_ScreenModeName + Name, ScreenMode.ToString());
        }

        private ScreenMode GetSavedScreenMode()
        {
            // No stored value means Standard.
            var screenMode = JaldaLinContext.UserContext.Retrieve(_ScreenModeName + Name);

            if (string.IsNullOrEmpty(screenMode))
            {
                return ScreenMode.Standard;
            }

            return (ScreenMode)EnumProcessor.Parse(typeof(ScreenMode), screenMode);
        }

        private void LoadSaveWindowPosition(string screenMode)
        {
            var windowPositionAndState = (WindowPositionAndState)JaldaLinContext.UserContext.RetrieveAndDeserialize(screenMode + Name,
                                                                                                                      typeof(WindowPositionAndState));
            if (windowPositionAndState == null)
            {
                return;
            }

            // Bounds are applied before WindowState, so a window restored as maximized already has
            // the stored bounds set underneath.
            Bounds = windowPositionAndState.Bounds;
            WindowState = windowPositionAndState.IsMaximized ? FormWindowState.Maximized : FormWindowState.Normal;
        }

        /// <summary>
        /// Resets the dock manager and bar layout to the original state upon application start-up.
        /// </summary>
        public void ResetLayout()
        {
            // A null default is skipped, leaving that part of the layout as it is. The toolbar
            // layout is reset before the stored bar data is applied.
            var dockLayout = GetDefaultDockManagerLayout();
            var barLayout = GetDefaultBarmMnagerLayout();

            if (dockLayout != null)
            {
                dockManager.ToolWindowLayoutData = dockLayout;
            }

            if (barLayout != null)
            {
                barManager.ResetDockableToolBarLayout();
                barManager.DifferentialBarLayoutData = barLayout;
            }
        }


        /// <summary>
        /// Sets whatever state that happens to be, be the initial state.
        /// </summary>
        internal void SetDefaultLayout()
        {
            // The baseline is marked before the bar data is read, the same order
            // SetToolBarPosition uses.
            barManager.SetAsBaselineLayout();
            SetAsDefaultBarManagerLayout(barManager.DifferentialBarLayoutData);
            SetAsDefaultDockManagerLayout(dockManager.ToolWindowLayoutData);
        }

        /// <summary>
        /// Explicit interface member that forwards to the internal method.
        /// </summary>
        void IdeFormInterface.SetDefaultLayout() => SetDefaultLayout();

        /// <summary>
        /// The status bar's items sit at the positions StatusBarPanelsIndexConstant names. The progress
        /// and activity controllers drive them as they drive the WPF view's status bar.
        /// </summary>
        private void InitializeStatusBar()
        {
            statusBar = new StatusStrip();
            // The item order must match the StatusBarPanelsIndexConstant indexes the accessors
            // below cast to. The spring label takes the remaining width, and the other items stay
            // hidden until a Show method runs.
            statusBar.Items.AddRange(new ToolStripItem[]
            {
                new ToolStripStatusLabel { Spring = true },
                new ToolStripStatusLabel { Visible = false },
                new ToolStripProgressBar { Visible = false },
                new ToolStripProgressBar { Visible = false }
            });
            Controls.Add(statusBar);

            var progressBar = ProgressBarController.GetInstance();
            // Controller events may fire on any thread; OnStatusBar moves each update onto the UI
            // thread.
            progressBar.ProgressUpdated += (message, progress) => OnStatusBar(() =>
            {
                StatusText.Text = message;
                ProgressBarItem.Value = progress;
            });
            progressBar.HideProgress += message => OnStatusBar(() => HideStatusBarItem(StatusBarPanelsIndexConstant.ProgressBarPanelIndex, message));

            var activityIndicator = ActivityIndicatorController.GetInstance();
            activityIndicator.ProgressUpdated += (message, progress) => OnStatusBar(() => StatusText.Text = message);
            activityIndicator.HideProgress += message => OnStatusBar(() => HideStatusBarItem(StatusBarPanelsIndexConstant.ActivityIndicatorPanelIndex, message));
        }

        /// <summary>
        /// The casts throw if the items in InitializeStatusBar are reordered.
        /// </summary>
        private ToolStripStatusLabel StatusText => (ToolStripStatusLabel)statusBar.Items[StatusBarPanelsIndexConstant.TextPanelIndex];

        private ToolStripProgressBar ProgressBarItem => (ToolStripProgressBar)statusBar.Items[StatusBarPanelsIndexConstant.ProgressBarPanelIndex];

        private ToolStripProgressBar ActivityIndicatorItem => (ToolStripProgressBar)statusBar.Items[StatusBarPanelsIndexConstant.ActivityIndicatorPanelIndex];

        /// <summary>
        /// Must be called on the UI thread.
        /// </summary>
        public void ShowProgressBar()
        {
            ProgressBarItem.Visible = true;
            StatusText.Visible = true;
        }

        public void ShowActivityIndicator()
        {
            // Marquee style runs until HideStatusBarItem switches the item to Blocks.
            ActivityIndicatorItem.Style = ProgressBarStyle.Marquee;
            ActivityIndicatorItem.Visible = true;
            StatusText.Visible = true;
        }

        private void OnStatusBar(Action action)
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous, so a background caller waits until the UI thread has run
                // the update.
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// The message stays for DelayTime before the item is hidden, as in the WPF view.
        /// </summary>
        private async void HideStatusBarItem(int index, string message)
        {
            // The final message shows first. The progress bar is set to 100, or the activity
            // indicator stops animating, and both stay visible during the delay.
            StatusText.Text = message;
            if (index == StatusBarPanelsIndexConstant.ProgressBarPanelIndex)
            {
                ProgressBarItem.Value = 100;
            }
            else
            {
                ActivityIndicatorItem.Style = ProgressBarStyle.Blocks;
            }

            await Task.Delay(StatusBarPanelsIndexConstant.DelayTime);
            // The shared text label is hidden together with the item. The progress value goes back
            // to 0 so the next showing starts empty.
            statusBar.Items[index].Visible = false;
            StatusText.Visible = false;
            if (index == StatusBarPanelsIndexConstant.ProgressBarPanelIndex)
            {
                ProgressBarItem.Value = 0;
            }
        }

        System.Windows.Size IdeFormInterface.Size
        {
            get => new System.Windows.Size(Size.Width, Size.Height);
            // Width and height are truncated, not rounded; 800.7 becomes 800.
            set => Size = new Size((int)value.Width, (int)value.Height);
        }

        /// <summary>
        /// Shows the about box.
        /// </summary>
        public virtual void ShowAboutBox()
        {
        }

        /// <summary>
        /// Gets layout of the toolbars in Full Screen mode.
        /// The default is for the toolbars to have the same layout as normal mode.
        /// </summary>
        /// <returns>Initial layout of toolbars in Full Screen mode.</returns>
        protected virtual XmlDocument GetFullScreenBarManagerLayout()
        {
            // The base versions return the layouts captured during load; derived forms can supply
            // their own.
            return _StartupFullScreenBarManagerLayout;
        }

        /// <summary>
        /// Gets layout of the toolwindows in Full Screen mode.
        /// </summary>
        /// <returns>Initial layout of toolwindows in Full Screen mode.</returns>
        protected virtual XmlDocument GetFullScreenDockManagerLayout()
        {
            return _StartupFullScreenDockManagerLayout;
        }

        /// <summary>
        /// Gets layout of the toolbars in normal mode.
        /// </summary>
        /// <returns>Initial layout of toolbars in normal screen mode.</returns>
        protected virtual XmlDocument GetDefaultBarmMnagerLayout()
        {
            return _StartupBarManagerLayout;
        }

        /// <summary>
        /// Sets layout of the toolbars in normal mode.
        /// </summary>
        /// <param name="layout">Layout to set.</param>
        protected virtual void SetAsDefaultBarManagerLayout(XmlDocument layout)
        {
            _StartupBarManagerLayout = layout;
        }

        /// <summary>
        /// Sets the Toolwindow layout of the default state of the application.
        /// </summary>
        protected virtual void SetAsDefaultDockManagerLayout(XmlDocument layout)
        {
            _StartupDockManagerLayout = layout;
        }

        /// <summary>
        /// Gets layout of the toolwindows in normal mode.
        /// </summary>
        /// <returns>Initial layout of toolwindows in normal mode.</returns>
        protected virtual XmlDocument GetDefaultDockManagerLayout()
        {
            return _StartupDockManagerLayout;
        }

        private void IdeForm_Load(object sender, EventArgs e)
        {
            // No layout work runs inside the designer.
            if (DesignMode) return;

            try
            {
                // The order matters: toolbars are placed and captured, the dock layout is
                // captured, and both are applied before any saved layout is restored over them.
                IdeManager?.Initialize();

                SetToolBarPosition();

                _StartupDockManagerLayout = dockManager.ToolWindowLayoutData;
                _StartupFullScreenDockManagerLayout = _StartupDockManagerLayout;

                ResetLayout();
                // Written straight to the field, so the setter does not save the not-yet-restored
                // layout under the previous mode.
                _ScreenMode = GetSavedScreenMode();
                RetrieveLayout(_ScreenMode.ToString());
                FullScreen(_ScreenMode == ScreenMode.FullScreen);

                IdeManager.SetDockableWindowTitles();

                if (JaldaLinContext.Client.ShowStartPage)

                {
                    // The start page is created through the static IdeManager.Instance, not
                    // through the IdeManager property.
                    var document =
                        (DocumentWindowStartPage)Selmerel.IDE.IdeManager.Instance.CreateDocument(nameof(DocumentWindowStartPage), true);
                    document.Text = Localizable.Strings.StartPage;
                }

                IsFormLoaded = true;

            }
            catch (Exception exception)
            {
                // Any failure is shown to the user and IsFormLoaded stays false, so later resizes
                // save nothing.
                InfoBox.ShowError(this, exception);

            }
        }

        public void ProcessUnhandledInitError(ErrorInfo errorInfo)
        {
            // Two messages appear in turn: the error details, then the restart notice.
            InfoBox.ShowError(this, errorInfo);
            InfoBox.ShowError(this, Localizable.Messages.ThereWasAnErrorInInitialization_PleaseRestartLorlavia.Text);
        }

        /// <summary>
        /// Positions the toolBar at the immediate right of the Drop Down menu and immediate
        /// bottom of the Main menubar
        /// </summary>
        private void SetToolBarPosition()
        {
            // The toolbar keyed "Main Menu" goes to row 0, column 1, and every other toolbar goes
            // to row 1, column 1. The result is marked as the baseline and captured as the startup
            // bar layout for both modes.
            var mainMenuToolBar = barManager.DockableToolBars["Main Menu"];
            mainMenuToolBar.Active = true;
            mainMenuToolBar.DockedRow = 0;
            mainMenuToolBar.DockedColumn = 1;

            foreach (DockableToolBar toolBar in barManager.DockableToolBars)
            {
                if (toolBar != mainMenuToolBar)
                {
                    toolBar.DockedRow = 1;
                    toolBar.DockedColumn = 1;
                }
            }

            barManager.SetAsBaselineLayout();
            _StartupBarManagerLayout = barManager.DifferentialBarLayoutData;
            _StartupFullScreenBarManagerLayout = _StartupBarManagerLayout;
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // Each timer tick is forwarded to the IDE manager; ticks are ignored while none is
            // assigned.
            IdeManager?.RaiseTimerTickEvent();
        }

        #region Overrides

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The bar manager and refresh timer were created with this container, so disposing it
            // releases them as well.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private StatusStrip statusBar;
        private QuaneniaSoftware.UIStudio.Bar.BarDockArea barDockAreaBottom;
        private QuaneniaSoftware.UIStudio.Bar.BarDockArea barDockAreaLeft;
        private QuaneniaSoftware.UIStudio.Bar.BarDockArea barDockAreaRight;
        public QuaneniaSoftware.UIStudio.Bar.BarManager barManager;
        public DockableWindowWrapper dockableWindowWrapper1;
        protected System.Windows.Forms.Timer refreshTimer;
        private QuaneniaSoftware.UIStudio.Bar.BarDockArea ToolBarAreaTop;
        protected QuaneniaSoftware.WinUICore.UIRendererManager uiRendererManager;

        /// <summary>
        /// The bar manager's setup is bracketed by BeginInit and EndInit. The renderer configured
        /// here applies until ApplyTheme replaces it with the color scheme's renderer.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            NewMetroLightBarRenderer barRenderer1 = new NewMetroLightBarRenderer();
            this.dockableWindowWrapper1 = new DockableWindowWrapper();
            this.ToolBarAreaTop = new QuaneniaSoftware.UIStudio.Bar.BarDockArea();
            this.barManager = new QuaneniaSoftware.UIStudio.Bar.BarManager(this.components);
            this.barDockAreaLeft = new QuaneniaSoftware.UIStudio.Bar.BarDockArea();
            this.barDockAreaRight = new QuaneniaSoftware.UIStudio.Bar.BarDockArea();
            this.barDockAreaBottom = new QuaneniaSoftware.UIStudio.Bar.BarDockArea();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.uiRendererManager = new QuaneniaSoftware.WinUICore.UIRendererManager();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // dockableWindowWrapper1
            // 
            this.dockableWindowWrapper1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockableWindowWrapper1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindowWrapper1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.dockableWindowWrapper1.Name = "dockableWindowWrapper1";
            this.dockableWindowWrapper1.Size = new System.Drawing.Size(1360, 855);
            this.dockableWindowWrapper1.TabIndex = 22;
            // 
            // ToolBarAreaTop
            // 
            this.ToolBarAreaTop.BarManager = this.barManager;
            this.ToolBarAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolBarAreaTop.Location = new System.Drawing.Point(0, 0);
            this.ToolBarAreaTop.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ToolBarAreaTop.Name = "ToolBarAreaTop";
            this.ToolBarAreaTop.Size = new System.Drawing.Size(1360, 0);
            this.ToolBarAreaTop.TabIndex = 9;
            this.ToolBarAreaTop.TabStop = false;
            // 
            // barManager
            // 
            this.barManager.BuiltInCustomizeDialogEnabled = false;
            this.barManager.CustomizeEnabled = false;
            this.barManager.HostContainerControl = this;
            this.barManager.QuickCustomizeEnabled = false;
            barRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            barRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            barRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            barRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
            barRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
            barRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
            barRenderer1.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer1.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer1.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer1.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            barRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid3d, System.Drawing.Color.FromArgb(213, 218, 223));
            barRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            barRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            barRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            barRenderer1.ToolBarImageMargin = 5;
            barManager.Renderer = barRenderer1;
            // 
            // barDockAreaLeft
            // 
            this.barDockAreaLeft.BarManager = this.barManager;
            this.barDockAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockAreaLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockAreaLeft.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockAreaLeft.Name = "barDockAreaLeft";
            this.barDockAreaLeft.Size = new System.Drawing.Size(0, 855);
            this.barDockAreaLeft.TabIndex = 10;
            this.barDockAreaLeft.TabStop = false;
            // 
            // barDockAreaRight
            // 
            this.barDockAreaRight.BarManager = this.barManager;
            this.barDockAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockAreaRight.Location = new System.Drawing.Point(1360, 0);
            this.barDockAreaRight.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockAreaRight.Name = "barDockAreaRight";
            this.barDockAreaRight.Size = new System.Drawing.Size(0, 855);
            this.barDockAreaRight.TabIndex = 11;
            this.barDockAreaRight.TabStop = false;
            // 
            // barDockAreaBottom
            // 
            this.barDockAreaBottom.BarManager = this.barManager;
            this.barDockAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockAreaBottom.Location = new System.Drawing.Point(0, 855);
            this.barDockAreaBottom.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.barDockAreaBottom.Name = "barDockAreaBottom";
            this.barDockAreaBottom.Size = new System.Drawing.Size(1360, 0);
            this.barDockAreaBottom.TabIndex = 12;
            this.barDockAreaBottom.TabStop = false;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Enabled = true;
            this.refreshTimer.Interval = 1234;
            this.refreshTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // IdeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1360, 855);
            this.Controls.Add(this.dockableWindowWrapper1);
            this.Controls.Add(this.barDockAreaRight);
            this.Controls.Add(this.barDockAreaLeft);
            this.Controls.Add(this.barDockAreaBottom);
            this.Controls.Add(this.ToolBarAreaTop);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.MinimumSize = new System.Drawing.Size(1350, 825);
            this.Name = "IdeForm";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "IdeForm";
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);

        }

        
    }
}
