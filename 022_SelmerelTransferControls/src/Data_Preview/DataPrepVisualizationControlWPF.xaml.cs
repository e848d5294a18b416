/*
 * A dockable panel that shows data-preparation charts in an embedded plot browser and keeps its
 * toolbar in step with the IDE. It follows the selected document and blanks and hides itself when
 * that document is not an IAtlObserver. It also follows the theme and sends a light/dark toggle
 * script to the browser. ShowData and ShowPreview run a visualization on a new thread, a pool task
 * or the caller's thread. Every path checks and sets IsVisualizeRunning, shows a loading
 * placeholder through SetHtml, then clears the flag and raises PreviewCompleted.
 * PerformSetHTMLFilePath later loads the produced HTML file and rebuilds the toolbar for PlotType.
 */
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
using Selmerel.Visualization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Selmerel.TransferControls.Data_Preview
{
    public partial class DataPrepVisualizationControlWPF : BaseDockableControlWithBannerWPF, ISupportDataVisualization
    {
        #region Datamebers
        /// <summary>
        /// Set by LoadHtml to the file it navigated to, and reset to empty by
        /// DisableVisualizationBrowser.
        /// </summary>
        public string CurrentHtmlPath;
        /// <summary>
        /// Read by the parameterless PerformShowPreview. ShowPreview reuses whatever the last
        /// ShowData(List) call stored here.
        /// </summary>
        private List<ADataRow> _rows;
        /// <summary>
        /// Set true by LoadHtml and DisableVisualizationBrowser, and set false by
        /// InitiateBlankBrowser.
        /// </summary>
        public bool VisualizationExecuted;
        public DataPrepVisualizationBase DataPrepVisualization;
        /// <summary>
        /// Created only outside design mode, so it stays null in the designer.
        /// </summary>
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// Write through IsVisualizeRunning, not this field, so the enabled state of the controls
        /// follows each change.
        /// </summary>
        private bool _isVisualizeRunning;

        /// <summary>
        /// Used to send the parameterless PerformShowPreview to the dispatcher.
        /// </summary>
        private delegate void UiDelegate();

        #endregion Datamebers

        #region Properties

        private bool IsVisualizeRunning
        {
            get => _isVisualizeRunning;
            // Worker threads call this setter, so SetCursor moves the UI update onto the
            // dispatcher thread.
            set
            {
                _isVisualizeRunning = value;
                SetCursor();
            }
        }

        public string GlobalHTMLFilePath { get; set; } = string.Empty;
        /// <summary>
        /// The plot type name that BuildToolbox uses when it rebuilds the toolbar after a file
        /// loads.
        /// </summary>
        public string PlotType { get; set; } = "StackedBarDataPrep";
        public bool ShowBar { get; set; } = true;
        public bool ShowDataLabels { get; set; }

        public int[] healthyCount { get; set; }
        public int[] invalidCount { get; set; }
        public int[] missingCount { get; set; }

        public bool ShowStack { get; set; } = false;
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPrepVisualizationControlWPF"/> class.
        /// </summary>
        public DataPrepVisualizationControlWPF()
        {
            InitializeComponent();
            // Events are subscribed before the design-mode check, so the designer subscribes them
            // too.
            SubscribeEvents();
            if (DesignMode)
            {
                return;
            }

            BuildToolbar();
            _timer = new DispatcherTimer();
            // Once a second the toolbar's command links are re-evaluated, so their enabled state
            // follows the IDE without other triggers.
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += timer_Tick;
            _timer.Start();
        }

        #endregion Constructor

        #region Public Events
        public event EventHandler<EventArgs> PreviewCompleted;
        public event EventHandler<EventArgs> CurrentDocumentChanged;

        #endregion Public Events

        #region Event Handlers

        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            if (IdeManager.Instance.SelectedDocument is IAtlObserver)
            {
                UpdateVisualizationBrowser();
            }
            else
            {
                InitiateBlankBrowser();
                // Hides this panel by its dockable-window key after blanking the browser.
                IdeManager.Instance.HideDockableWindow("DataPrepVisualization");
            }
        }

        private void VisualizationControlBase_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {

        }

        #endregion Event Handlers

        #region Public Methods
        /// <summary>
        /// Subscribes the events.
        /// </summary>
        private void SubscribeEvents()
        {
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            // The script argument means dark mode: false in the light theme and true in any other
            // theme.
            RunScript(IdeForm.VisualColorSchemaType == VisualThemes.LightMode
                ? "ToggleLightMode(false);"
                : "ToggleLightMode(true);");
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(MainToolBar.CommandLinks);
            MainToolBar.Refresh();
        }

        public void RunScript(string text = "")
        {
            DisplayPlotControl.RunScript(text);
        }

        private void UpdateVisualizationBrowser()
        {
            CurrentDocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        private void BuildToolbar()
        {
            var visualizeToolbarBuilder = new DataVisualizeToolbarBuilderWPF();
            visualizeToolbarBuilder.BuildDataPrepVisualizeToolbar(MainToolBar);

        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public void ShowData(List<ADataRow> records)
        {
            _rows = records;
            // This thread only moves the work back to the dispatcher; the chart itself is rendered
            // on the worker thread that PerformShowPreview starts.
            var showPreviewThread = new System.Threading.Thread(PerformShowPreview) { Name = "Preview" };
            showPreviewThread.Start();
        }

        public void ShowData(object[] c1, int index, string name, DataType dataType, bool sync = false)
        {
            VisualizationOptions options = new VisualizationOptions { Name = name, Index = index, DataType = dataType };
            // The field is replaced before the run starts, so it refers to this field
            // visualization even if the run is then skipped because another is active.
            DataPrepVisualization = new DataPrepFieldVisualization(options);

            // With sync the work blocks the caller. Otherwise it runs on the thread pool. Either
            // way the UI steps inside are sent to the dispatcher by SetHtml and SetCursor.
            if (sync)
            {
                PerformShowPreview(DataPrepVisualization, c1);
            }
            else
            {
                Task.Run(() => PerformShowPreview(DataPrepVisualization, c1));
            }
        }

        public void ShowPreview()
        {
            var showPreviewThread = new System.Threading.Thread(PerformShowPreview) { Name = "Preview" };
            showPreviewThread.Start();
        }

        #endregion Public Methods
        #region Private Methods
        private void SetCursor()
        {
            // Dispatcher.Invoke blocks the calling worker until the UI update is done.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(PerformSetCursor);
                return;
            }

            PerformSetCursor();
        }

        private void PerformSetCursor()
        {
            // While a run is active only the plot is disabled. When it ends, both the panel and
            // the plot are enabled again.
            if (IsVisualizeRunning)
            {
                DisplayPlotControl.IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
                DisplayPlotControl.IsEnabled = true;
            }

            IdeManager.Instance.RefreshEnabledDisabled(MainToolBar.CommandLinks);
        }

        private void RaiseCompletedEvent()
        {
            PreviewCompleted?.Invoke(this, EventArgs.Empty);
        }

        private void PerformShowPreview()
        {
            // After this hop, the flag is checked and set on the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                var d = new UiDelegate(PerformShowPreview);
                Dispatcher.Invoke(d);
                return;
            }

            // A request that arrives during a run is dropped, not queued, and raises no
            // PreviewCompleted.
            if (IsVisualizeRunning)
            {
                return;
            }

            try
            {
                IsVisualizeRunning = true;
                SetHtml();
                // The actual visualization runs on its own thread, which clears the running flag
                // and raises PreviewCompleted when it finishes.
                DataPrepVisualization = new DataPrepGlobalVisualization();
                var visualizeDataThread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        DataPrepVisualization.VisualizeData(_rows);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        IsVisualizeRunning = false;
                        RaiseCompletedEvent();
                    }
                }) { Name = "preview" };
                visualizeDataThread.Start();
            }
            catch (Exception)
            {
                IsVisualizeRunning = false;
                RaiseCompletedEvent();
            }
        }

        private void PerformShowPreview(DataPrepVisualizationBase visualization, object[] c1)
        {
            // This overload does not move to the dispatcher, so the check and the visualization
            // run on whichever thread called it.
            if (IsVisualizeRunning)
            {
                return;
            }

            try
            {
                IsVisualizeRunning = true;
                SetHtml();
                // Runs synchronously. The finally block clears the flag and raises
                // PreviewCompleted whether or not this throws.
                visualization.VisualizeData(c1);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsVisualizeRunning = false;
                RaiseCompletedEvent();
            }
        }
        private void SetHtml()
        {
            // Both branches block until the placeholder HTML is loaded, so the chart the
            // visualization produces always follows the placeholder.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(PerformLoadingHtml);
            }
            else
            {
                PerformLoadingHtml();
            }
        }

        private void PerformLoadingHtml()
        {
            MakeSeries();

            DisplayPlotControl.Visibility = System.Windows.Visibility.Visible;
        }

        public void PerformSetHTMLFilePath(string htmlFilePath)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Moves to the UI thread with the path as the only argument, and blocks the caller
                // until loading is done.
                Action<string> d = PerformSetHTMLFilePath;
                Dispatcher.Invoke(d, new object[] { htmlFilePath });
                return;
            }

            LoadHtml(htmlFilePath);
            // Raised even when LoadHtml rejects the file. For an empty path,
            // DisableVisualizationBrowser has already raised it once, so listeners get it twice.
            RaiseCompletedEvent();
        }

        private bool IsHtmlInvalid(string htmlFilePath)
        {
            // A null or empty path takes the full disable path: it clears CurrentHtmlPath, hides
            // the plot, rebuilds the toolbar and raises completion.
            if (string.IsNullOrEmpty(htmlFilePath))
            {
                DisableVisualizationBrowser();
                return true;
            }

            // FileInfo.Length throws FileNotFoundException for a missing file, and that exception
            // leaves LoadHtml uncaught.
            var htmlFile = new System.IO.FileInfo(htmlFilePath);

            // An empty file only hides the plot, leaving CurrentHtmlPath, VisualizationExecuted
            // and the toolbar as they were.
            if (htmlFile.Length == 0)
            {
                DisplayPlotControl.Visibility = System.Windows.Visibility.Hidden;
                return true;
            }

            return false;
        }

        private void DisableVisualizationBrowser()
        {
            CurrentHtmlPath = string.Empty;
            DisplayPlotControl.Visibility = System.Windows.Visibility.Hidden;

            // Marked as executed even though nothing is shown, so this state differs from
            // InitiateBlankBrowser's.
            VisualizationExecuted = true;
            BuildToolbox(PlotType);

            RaiseCompletedEvent();
        }

        private void BuildToolbox(string plotType)
        {
            // PlotType is stored so a later parameterless BuildToolbox rebuilds for the same type.
            PlotType = plotType;
            BuildToolbox();
        }

        private void BuildToolbox()
        {
            // An empty PlotType leaves the existing toolbar untouched.
            if (string.IsNullOrEmpty(PlotType))
            {
                return;
            }

            var visualizeToolbarBuilder = new DataVisualizeToolbarBuilderWPF(PlotType, this);
            // Links are cleared before the builder adds its commands, so each rebuild replaces the
            // commands instead of adding to them.
            MainToolBar.CommandLinks.Clear();
            visualizeToolbarBuilder.BuildDataPrepVisualizeToolbar(MainToolBar);

            MainToolBar.IsEnabled = true;
        }


        public void InitiateBlankBrowser()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(InitiateBlankBrowser);
                return;
            }

            DisplayPlotControl.Visibility = System.Windows.Visibility.Hidden;

            // Minimal content replaces the previous chart, so no old plot shows through when the
            // control is made visible again.
            DisplayPlotControl.LoadHtmlContent("<br>");
            VisualizationExecuted = false;
        }

        public void LoadHtml(string htmlFilePath)
        {
            if (IsHtmlInvalid(htmlFilePath))
            {
                return;
            }

            DisplayPlotControl.Navigate(htmlFilePath);

            CurrentHtmlPath = htmlFilePath;

            DisplayPlotControl.Visibility = System.Windows.Visibility.Visible;

            VisualizationExecuted = true;
            // Data labels are switched off on each new file, before the toolbar is rebuilt from
            // the current state.
            ShowDataLabels = false;
            BuildToolbox(PlotType);
        }

        private void MakeSeries()
        {
            var html = new StringBuilder();
            // Builds a page that only initializes an ECharts renderer with its loading indicator
            // on. It serves as the placeholder until the real chart file is loaded.
            var plotProvider = new EChartsPlotProvider(new ScatterProperties(), false);

            html.Append(plotProvider.GetInitialRendererCode(null, false, 0));
            html.Append(plotProvider.SetLoading(true));
            html.Append(plotProvider.SetClosingRenderCode());

            DisplayPlotControl.LoadHtmlContent(html.ToString());
        }


        #endregion Private Methods
    }
}
