/*
 * Runs a visualization on a background thread and shows the result in the control: an HTML plot
 * file, or an error panel. A caller picks an engine through one of the ShowData overloads, which
 * starts a thread named Preview that runs PerformShowPreview. That method sets IsVisualizeRunning,
 * shows a loading chart, asks the engine for the HTML output path and passes it to
 * SetHTMLFilePath. In its finally block it clears and drops the engine and raises
 * PreviewCompleted. UI updates go through wrappers that marshal the matching Perform method onto
 * the Dispatcher when InvokeRequired is true. The worker thread and the UI callbacks share the
 * engine, the IsVisualizeRunning flag and the _Refreshing flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferControls.Data_Visualize;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.Visualization;
using ProgressEventArgs = Selmerel.Transfer.UiSupport.ProgressEventArgs;

namespace Selmerel.TransferControls;

public class DataVisualizationControlBaseWPF : VisualizationControlBaseWPF, INotify
{
    /// <summary>
    /// Set while a plot or data set is being loaded, so that RefreshHeader skips its update until
    /// loading has finished.
    /// </summary>
    protected bool _Refreshing;
    /// <summary>
    /// GetProgressText adds this count to the progress text only when it is greater than zero.
    /// </summary>
    private int _RowsWithError;
    /// <summary>
    /// Starts as the localized preview-grid string; derived classes may replace it, as CreateEngine
    /// in DataVisualizationControlWPF does.
    /// </summary>
    protected string MruTag = Selmerel.Localization.Localizable.Strings.PreviewGrid;
    /// <summary>
    /// Backing field for DataViewEngine. PerformShowPreview sets it to null when a run ends, so
    /// each run needs a fresh engine from ShowData.
    /// </summary>
    private IDataViewEngine _DataViewEngine;
    /// <summary>
    /// Holds the last non-empty data set accepted by PerformSetData.
    /// </summary>
    private DataSet DataSetTable;
    protected ISelmerelToolBar ToolBarDataReview;
    private DispatcherTimer timer1;
    private DataViewLogControlWPF dataViewLogControl1;
    protected StackPanel panelError;
    private Label labelError;
    /// <summary>
    /// Set when a run starts; GetProgressText subtracts it from the current time to get the elapsed
    /// time.
    /// </summary>
    protected DateTime StartTime;
    protected Selmerel.Transfer.UiSupport.DataViewEngineBase.DataViewType _CurrentViewType;

    /// <summary>
    /// Backing field for IsVisualizeRunning; its setter also updates the Progress subscription
    /// through SetCursor.
    /// </summary>
    private bool _IsVisualizeRunning;

    public DataVisualizationControlBaseWPF()
    {
        InitializeComponent();

        panelError.Visibility = Visibility.Hidden;

        // Design-time instances stop here, so the designer gets no timer, toolbars or rebuilt
        // error panel.
        if (DesignMode) return;

        // Ticks once a second on the UI thread to refresh toolbar command states and to hide the
        // chart toolbox for tree datasets.
        timer1 = new DispatcherTimer();
        timer1.Interval = TimeSpan.FromSeconds(1);
        timer1.Tick += timer_Tick;
        timer1.Start();

        // Virtual hook that lets derived classes add commands to the review toolbar.
        BuildToolbar();
        
        // The toolbars, the error panel and its label are built in code after the hook runs.
        ToolBarDataReview = SelmerelToolbar.CreateInstance();
        panelError = new StackPanel();
        labelError = new Label();
        timer1 = new DispatcherTimer();
        ToolBarDataReview.Height = 23;
        ToolBarDataReview.Name = "ToolBarDataReview";
        ToolBarDataReview.Text = "toolBar1";
        ToolBarDataVisualizeCommands = SelmerelToolbar.CreateInstance();
        ToolBarDataVisualizeCommands.Height = 30;
        ToolBarDataVisualizeCommands.Name = "ToolBarDataVisualizeCommands";
        ToolBarDataVisualizeCommands.Text = "toolBarDataVisualizeCommands";
        ToolBarDataVisualizeCommands.Visible = false;
        panelError.Background = System.Windows.Media.Brushes.White;
        panelError.VerticalAlignment = VerticalAlignment.Top;
        panelError.HorizontalAlignment = HorizontalAlignment.Stretch;
        panelError.Height = 60D;
        panelError.Name = "panelError";
        panelError.Children.Add(labelError);
        labelError.FontWeight = FontWeights.Bold;
        labelError.Foreground = System.Windows.Media.Brushes.Blue;
        labelError.Name = "labelError";
        labelError.Content = string.Empty;
        timer1.Interval = TimeSpan.FromSeconds(1);
        // Replaces the control's content with a stack that holds only the error panel.
        Content = new StackPanel { Children = { panelError } };
        Name = "DataVisualizationControlBase";
        Width = 630D;
        Height = 311D;
    }

    public bool RecordsWithMessagesOnly { get; set; }

    /// <summary>
    /// Setting a non-null engine makes the control visible; setting null leaves visibility as it
    /// is.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    protected IDataViewEngine DataViewEngine
    {
        get => _DataViewEngine;
        set
        {
            _DataViewEngine = value;
            if (value != null)
            {
                Visible = true;
            }
        }
    }

    /// <summary>
    /// CurrentInstance cast to ISupportsVisualization, or null when it does not implement that
    /// interface; PerformSetHTMLFilePath uses it to read DataflowItemDataRScript.IsPlotActive.
    /// </summary>
    private ISupportsVisualization ItemData => CurrentInstance as ISupportsVisualization;
    public string HeaderText { get; set; }

    /// <summary>
    /// Only raises the engine's StopRequested flag. The running engine has to notice the flag, and
    /// PerformShowPreview then reports a cancellation instead of the exception.
    /// </summary>
    public void Stop()
    {
        if (DataViewEngine != null)
            DataViewEngine.StopRequested = true;
    }

    protected virtual void BuildToolbar()
    {
        //implemented in child classes.
    }

    /// <summary>
    /// Keeps toolbar command states current even when no run changes IsVisualizeRunning.
    /// </summary>
    private void timer_Tick(object sender, EventArgs e)
    {
        IdeManager.Instance.RefreshEnabledDisabled(ToolBarDataReview.CommandLinks);
        ToolBarDataReview.Refresh();
        HideEchartsToolbox(PlotProperties);
    }

    /// <summary>
    /// Derived classes override this to build the engine for ShowData(TransferSetting, ...); the
    /// base version returns null.
    /// </summary>
    protected virtual IDataViewEngine CreateEngine(object document)
    {
        return null;
    }


    /// <summary>
    /// Asks a running visualization to stop when the form closes, so the worker thread can end.
    /// </summary>
    private void form_Closing(object sender, CancelEventArgs e)
    {
        if (DataViewEngine != null && IsVisualizeRunning)
        {
            DataViewEngine.StopRequested = true;
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        ToolBarDataReview.Text = Selmerel.Localization.Localizable.Controls.DataViewControlBase_toolBarDataReview_Text;

    }

    /// <summary>
    /// The setter calls SetCursor, which subscribes to or unsubscribes from engine Progress, so an
    /// engine must be set before the flag changes.
    /// </summary>
    public bool IsVisualizeRunning
    {
        get => _IsVisualizeRunning;
        set
        {
            _IsVisualizeRunning = value;
            SetCursor();
        }
    }

    public void ToggleShowErrorText()
    {
        dataViewLogControl1.ToggleShowErrorText();
    }

    public bool IsShowingErrorTrace()
    {
        return dataViewLogControl1.ShowingErrorText;
    }

    /// <summary>
    /// True exactly when the log control is visible.
    /// </summary>
    public bool CanShowErrorText()
    {
        return !dataViewLogControl1.Visible
            ? false
            : true;
    }

    /// <summary>
    /// Any exception from creating or setting up the engine is shown in the log rather than thrown
    /// to the caller.
    /// </summary>
    public void ShowData(TransferSetting setting, DataViewEngineBase.DataViewType viewType)
    {
        try
        {
            DataViewEngine = CreateEngine(setting);
            DataViewEngine.CurrentViewType = viewType;
            ShowData();
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    public void ShowData(DataflowDocument document, string actionName, DataPreviewType previewType)
    {
        try
        {
            // A document with no name takes the text of the IDE's selected document as its name.
            if (string.IsNullOrWhiteSpace(document.Name))
            {
                document.Name = IdeManager.Instance.SelectedDocument.Text;
            }

            // The engine receives the current RecordsWithMessagesOnly value as a bool, so changing
            // the property later does not affect this engine.
            DataViewEngine = new DataflowPreviewEngine(document, actionName, previewType, RecordsWithMessagesOnly);
            (DataViewEngine as DataflowPreviewEngine).SetProcessName(Localization.Localizable.Strings.DataVisualization);

            ShowData();
        }
        catch (Exception ex)
        {
            ShowError(ex);
        }
    }

    /// <summary>
    /// Clears the log and returns at once. The run continues on a new thread, and
    /// PerformShowPreview ignores the call if no engine is set or a run is already active.
    /// </summary>
    protected void ShowData()
    {
        dataViewLogControl1.Clear();

        var thread = new Thread(PerformShowPreview) { Name = "Preview" };
        thread.Start();
    }

    /// <summary>
    /// When called from the worker, this runs PerformSetCursor on the UI thread and blocks until it
    /// finishes.
    /// </summary>
    private void SetCursor()
    {
        if (InvokeRequired)
        {
            Dispatcher.Invoke(PerformSetCursor);
            return;
        }
        PerformSetCursor();
    }

    public virtual string BuildHeader()
    {
        return string.Empty;
    }

    /// <summary>
    /// When a run begins, subscribes the progress handler and records StartTime. When it ends,
    /// unsubscribes and re-enables the control. Both cases then refresh command states on both
    /// toolbars, so commands such as Stop follow IsVisualizeRunning.
    /// </summary>
    private void PerformSetCursor()
    {
        if (IsVisualizeRunning)
        {
            DataViewEngine.Progress += DataViewEngine_Progress;
            StartTime = DateTime.Now;
        }
        else
        {
            IsEnabled = true;
            DataViewEngine.Progress -= DataViewEngine_Progress;
        }

        IdeManager.Instance.RefreshEnabledDisabled(ToolBarDataReview.CommandLinks);
        IdeManager.Instance.RefreshEnabledDisabled(ToolBarDataVisualizeCommands.CommandLinks);
    }

    /// <summary>
    /// Builds the text on the thread that raised the event and marshals only the header update to
    /// the UI thread.
    /// </summary>
    private void DataViewEngine_Progress(object sender, ProgressEventArgs e)
    {
        var header = GetProgressText(e);
        if (InvokeRequired)
        {
            Dispatcher.Invoke(() => { SetHeaderText(header); });
            return;
        }
        SetHeaderText(header);
    }

    /// <summary>
    /// Fills the localized template with the elapsed display string, the record count and an
    /// optional error part. For example, 12345 records format as "12,345". Because the format uses
    /// only # placeholders, a count of 0 becomes an empty string. The error part stays empty while
    /// _RowsWithError is 0.
    /// </summary>
    private string GetProgressText(ProgressEventArgs e)
    {
        var timeElapsed = DateTime.Now - StartTime;
        var rowsWithError = string.Empty;
        if (_RowsWithError > 0) rowsWithError = string.Format(Localization.Localizable.Strings.RecordsWithErrorsP0, _RowsWithError);
        return string.Format(Localization.Localizable.Strings.TimeP0_RecordsP1_P2,
            timeElapsed.GetDisplayString(),
            e.RecordCount.ToString("###,###,###,###"),
            rowsWithError);
    }


    /// <summary>
    /// Raised on whichever thread ran PerformShowPreview, which is the Preview thread when ShowData
    /// started the run; handlers that touch the UI must marshal themselves.
    /// </summary>
    public event EventHandler<EventArgs> PreviewCompleted;

    public void RaiseCompletedEvent()
    {
        if (PreviewCompleted != null)
        {
            PreviewCompleted(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Meant to run on the worker thread, where the engine call can block without freezing the UI.
    /// </summary>
    public void PerformShowPreview()
    {
        // These early returns do not raise PreviewCompleted.
        if (DataViewEngine == null) return;
        if (IsVisualizeRunning) return;

        try
        {
            // Setting the flag subscribes to progress and records StartTime through SetCursor.
            IsVisualizeRunning = true;

            // Shows the localized processing text in the label until the chart placeholder
            // replaces it.
            ShowError(Localization.Localizable.Strings.Processing);
            
            // SetData(null) hides the plot and keeps the label text. SetHTML then loads an empty
            // chart with a loading animation and hides the error panel.
            SetData((DataSet)null);
            SetHTML();
            
            // Blocks this thread until the engine returns the path of the HTML file it produced.
            var tempHtmlOutput = DataViewEngine.GetVisualizeViewData();
            SetHTMLFilePath(tempHtmlOutput);
        }
        catch (Exception ex)
        {
            // When a stop was requested, any exception is shown as the localized cancellation
            // message.
            if (_DataViewEngine != null && _DataViewEngine.StopRequested)
            {
                ShowError(Localization.Localizable.Messages.VisualizeCancelledByUser.Text);
            }
            else ShowError(ex);
        }
        finally
        {
            // This order matters. Clearing the flag unsubscribes Progress while the engine still
            // exists. The engine is dropped last, so the next run needs a new one from ShowData.
            IsVisualizeRunning = false;
            DataViewEngine.Clear();
            RaiseCompletedEvent();
            DataViewEngine = null;
        }
    }

    /// <summary>
    /// Wraps the exception in ErrorInfo so it is shown in the log control rather than the label.
    /// </summary>
    private void ShowError(Exception ex)
    {
        ErrorInfo errorInfo = new ErrorInfo(ex);
        ShowException(errorInfo);
    }

    private delegate void ShowErrorDelegate(string message);

    private void ShowError(string message)
    {
        if (InvokeRequired)
        {
            Dispatcher.Invoke(new ShowErrorDelegate(PerformShowError), new object[] { message });
            return;
        }
        PerformShowError(message);
    }

    /// <summary>
    /// Shows plain text in the label and hides the log, the plot and the command toolbar.
    /// </summary>
    private void PerformShowError(string message)
    {
        Visible = true;

        panelError.Visibility = Visibility.Visible;
        labelError.Visibility = Visibility.Visible;
        dataViewLogControl1.Visible = false;
        labelError.Content = message;
        displayPlotControl.Visible = false;
        ToolBarDataVisualizeCommands.Visible = false;
    }

    private delegate void ShowExceptionDelegate(ErrorInfo errorInfo);

    private void ShowException(ErrorInfo errorInfo)
    {
        if (InvokeRequired)
        {
            Dispatcher.Invoke(new ShowExceptionDelegate(PerformShowException), new object[] { errorInfo });
            return;
        }
        PerformShowException(errorInfo);
    }

    /// <summary>
    /// Shows the log instead of the label. If the engine collected trace items, all of them are
    /// listed; otherwise a single error line is built from the exception.
    /// </summary>
    private void PerformShowException(ErrorInfo errorInfo)
    {
        Visible = true;

        panelError.Visibility = Visibility.Visible;
        labelError.Visibility = Visibility.Hidden;
        dataViewLogControl1.Visible = true;
        dataViewLogControl1.Error = errorInfo;

        if (DataViewEngine != null && DataViewEngine.TraceItems.Count > 0)
        {
            foreach (var item in DataViewEngine.TraceItems)
            {
                dataViewLogControl1.AddLine(item.Message, item.Severity, true, item, false);
            }
        }
        else
        {
            var ti = new TraceItem { Message = errorInfo.Message, Severity = TraceSeverity.Info, ErrorInfo = errorInfo };
            dataViewLogControl1.AddLine(errorInfo.Message, TraceSeverity.Error, true, ti, true);

        }

        displayPlotControl.Visible = false;

        ToolBarDataVisualizeCommands.Visible = false;
    }

    /// <summary>
    /// On a DataPreviewEngine with rows, this counts rows that have at least one message whose
    /// severity equals the description of LogMessageType.Error. For example, three rows where only
    /// one carries such a message give 1; rows whose messages have other severities are not
    /// counted. Other engine types use column options of 0 and get no count.
    /// </summary>
    public void SetData(AObject obj)
    {
        var options = (DataViewEngine as DataPreviewEngine)?.PreviewColumnOptions ?? 0;

        if (DataViewEngine is DataPreviewEngine d 
            && obj?.rows is not null)
        {
            d.RecordsWithErrors = obj.rows
                .Where(x => x.HasMessages)
                .Where(row => row.messages.Any(m => m.severity.Equals(LogMessageType.Error.GetDescription())))
                .Count();
        }

        SetData(obj.ToDataSet(options));
    }

    private delegate void SetFileDelegate(string dataTable);

    /// <summary>
    /// Marshals onto the UI thread, because the worker thread calls this with the engine's output
    /// path.
    /// </summary>
    public void SetHTMLFilePath(string HTMLFilePath)
    {
        if (InvokeRequired)
        {
            Dispatcher.Invoke(new SetFileDelegate(PerformSetHTMLFilePath), new object[] { HTMLFilePath });
            return;
        }
        PerformSetHTMLFilePath(HTMLFilePath);
    }

    private delegate void SetHTMLDelegate();

    public void SetHTML()
    {

        if (InvokeRequired)
        {
            Dispatcher.Invoke(new SetHTMLDelegate(PerformSetHTML), Array.Empty<object>());
            return;
        }
        PerformSetHTML();
    }

    /// <summary>
    /// Loads a placeholder chart; _Refreshing is held during loading so RefreshHeader does nothing
    /// in between.
    /// </summary>
    public void PerformSetHTML()
    {
        _Refreshing = true;
        makeSeries();
        panelError.Visibility = Visibility.Hidden;

        labelError.Content = string.Empty;
        displayPlotControl.Visible = true;
        _Refreshing = false;
    }

    /// <summary>
    /// A null or empty path leaves the display unchanged. An empty file, or a
    /// DataflowItemDataRScript item whose plot is inactive, hides the plot and shows either the
    /// cancellation text or the no-graph text. Otherwise the file is loaded and the header is
    /// refreshed.
    /// </summary>
    public void PerformSetHTMLFilePath(string HTMLFilePath)
    {
        if (string.IsNullOrEmpty(HTMLFilePath))
            return;

        // FileInfo.Length throws FileNotFoundException when the file does not exist.
        var fileInfo = new FileInfo(HTMLFilePath);
        if (fileInfo.Length == 0)
        {
            displayPlotControl.Visible = false;
            ToolBarDataVisualizeCommands.Visible = false;
            panelError.Visibility = Visibility.Visible;

            if (_DataViewEngine != null && _DataViewEngine.StopRequested)
            {
                labelError.Content = Localization.Localizable.Strings.VisualizationCancelledByUser;
                return;
            }
            labelError.Content = Localization.Localizable.Strings.CommandDidNotGenerateAnyGraph;
            return;
        }

        if (ItemData is DataflowItemDataRScript && !((DataflowItemDataRScript)ItemData).IsPlotActive)
        {
            displayPlotControl.Visible = false;
            ToolBarDataVisualizeCommands.Visible = false;
            panelError.Visibility = Visibility.Visible;
            if (_DataViewEngine != null && _DataViewEngine.StopRequested)
            {
                labelError.Content = Localization.Localizable.Strings.VisualizationCancelledByUser;
                return;
            }
            labelError.Content = Localization.Localizable.Strings.CommandDidNotGenerateAnyGraph;
            return;
        }

        // RefreshHeader runs only after _Refreshing is cleared, because it returns early while the
        // flag is set.
        _Refreshing = true;
        makeSeries(HTMLFilePath);
        ShowBrowser();
        _Refreshing = false;
        RefreshHeader();
    }

    /// <summary>
    /// The command toolbar appears only when plot properties exist.
    /// </summary>
    private void ShowBrowser()
    {
        panelError.Visibility = Visibility.Hidden;
        labelError.Content = string.Empty;
        displayPlotControl.Visible = true;
        if (PlotProperties != null)
            ToolBarDataVisualizeCommands.Visible = true;
    }


    private delegate void SetDataDelegate(DataSet dataTable);

    public void SetData(DataSet dataTable)
    {
        if (InvokeRequired)
        {
            Dispatcher.Invoke(new SetDataDelegate(PerformSetData), new object[] { dataTable });
            return;
        }
        PerformSetData(dataTable);
    }

    /// <summary>
    /// Empty tables are removed first, so a set whose tables all have no rows counts as empty. For
    /// a null set with no stop requested, the label keeps its current text; this is how the
    /// processing text survives the start of a run.
    /// </summary>
    public void PerformSetData(DataSet dataSet)
    {
        if (dataSet != null)
            RemoveEmptyTables(dataSet);
        if (dataSet == null || dataSet.Tables.Count == 0)
        {
            displayPlotControl.Visible = false;
            panelError.Visibility = Visibility.Visible;
            if (_DataViewEngine != null && _DataViewEngine.StopRequested)
            {
                labelError.Content = Localization.Localizable.Strings.VisualizationCancelledByUser;
                return;
            }
            if (dataSet != null)
            {
                labelError.Content = Localization.Localizable.Strings.CommandDidNotGenerateAnyGraph;
                return;
            }
        }
        else
        {
            _Refreshing = true;

            DataSetTable = dataSet;
            if (DataSetTable.Tables.Count == 0) return;

            panelError.Visibility = Visibility.Hidden;
            labelError.Content = string.Empty;
            displayPlotControl.Visible = true;

            _Refreshing = false;
            RefreshHeader();
        }
    }

    /// <summary>
    /// Does nothing while _Refreshing is set or when there is no engine; otherwise passes the
    /// engine caption to SetHeaderText.
    /// </summary>
    protected void RefreshHeader()
    {
        if (_Refreshing) return;
        if (DataViewEngine != null)
        {
            SetHeaderText(DataViewEngine.Caption);
        }
    }

    /// <summary>
    /// Empty here; derived classes decide where the header text goes.
    /// </summary>
    protected virtual void SetHeaderText(string value)
    {
    }

    private delegate void InvokeSetHeaderText(string headerText);

    /// <summary>
    /// Passes the path straight to LoadHtmlContent, the same call that makeSeries() makes with
    /// generated HTML text.
    /// </summary>
    public void makeSeries(string HTMLFilePath)
    {
        displayPlotControl.LoadHtmlContent(HTMLFilePath);
    }

    public void Notify(string source, string message)
    {
        if (source.StartsWith("file:///") && message.Contains("Error"))
        {
            var errorInfo = new ErrorInfo(new Exception("[JavascriptException] " + message));
            ShowException(errorInfo);
        }
    }

    /// <summary>
    /// Builds the page for an empty scatter chart in this order: renderer setup, loading indicator
    /// on, closing code.
    /// </summary>
    private void makeSeries()
    {
        var initialCode = new StringBuilder();
        var provider = new EChartsPlotProvider(new ScatterProperties());
        initialCode.Append(provider.GetInitialRendererCode(null));
        initialCode.Append(provider.SetLoading(true));
        initialCode.Append(provider.SetClosingRenderCode());
        displayPlotControl.LoadHtmlContent(initialCode.ToString());
    }

    /// <summary>
    /// Runs the page's HideToolbox script only for plot properties that implement
    /// ISupportsTreeDataset. Because the timer calls it, it repeats every second.
    /// </summary>
    private void HideEchartsToolbox(PlotPropertiesBase plotProperties)
    {
        if(plotProperties is not null)
        {
            if (plotProperties is ISupportsTreeDataset)
            {
                RunScript("HideToolbox();");
            }
        }
    }

    /// <summary>
    /// Empty tables are collected first, because removing from Tables while iterating it would
    /// throw. Each table's relations are removed before the table itself, since DataSet will not
    /// remove a table that still takes part in relations.
    /// </summary>
    private void RemoveEmptyTables(DataSet dataSet)
    {
        var emptyTables = new List<DataTable>();
        var relationsToRemove = new List<DataRelation>();

        foreach (DataTable t in dataSet.Tables)
        {
            if (t.Rows.Count == 0)
            {
                emptyTables.Add(t);
            }
        }

        foreach (DataTable t in emptyTables)
        {
            // The list is reused for every table, so it is cleared first.
            relationsToRemove.Clear();
            foreach (DataRelation childRelation in t.ChildRelations)
            {
                relationsToRemove.Add(childRelation);
            }
            foreach (DataRelation childRelation in t.ParentRelations)
            {
                relationsToRemove.Add(childRelation);
            }
            foreach (DataRelation childRelation in relationsToRemove)
            {
                // Skips a relation that is already gone, for example a self-relation listed as
                // both child and parent, or a relation between two empty tables removed on an
                // earlier pass.
                if (dataSet.Relations.Contains(childRelation.RelationName))
                {
                    dataSet.Relations.Remove(childRelation);
                }
            }
            dataSet.Tables.Remove(t);
        }
    }

    /// <summary>
    /// Compares the text before the first colon with the given text. For example, "Error: x" with
    /// "Error" gives true; a message with no colon, or one starting with a colon, gives false.
    /// </summary>
    private bool BeginsWith(string message, string errorOrWarningText)
    {
        if (string.IsNullOrEmpty(message))
        {
            return false;
        }
        var i = message.IndexOf(":");
        return i > 0 && message.Substring(0, i) == errorOrWarningText;
    }
}
