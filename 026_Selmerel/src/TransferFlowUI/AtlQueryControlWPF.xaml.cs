/*
 * WPF editor control for ATL query text that links a syntax editor to the IDE's selected dataprep
 * document. When the selected document is the window that owns this control, it takes that
 * window's result controller, enables the editor only for project documents, reloads the stored
 * query and, if enabled, recompiles and reattaches editor events. A 100 ms timer refreshes toolbar
 * command states and shows elapsed time while the controller reports a running query. A
 * record-count box is parsed into SourceCount, and invalid text is reset.
 */
using System;
using Selmerel.IDE;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using System.Data.Common;
using System.Windows.Controls;
using Selmerel.Localization;
using System.Windows.Threading;
using Selmerel.ServerManager;
using Selmerel.BaseControls;
using QuaneniaSoftware.Text;
using System.ComponentModel;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.Sql_Editor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for AtlQueryControlWPF.xaml
    /// </summary>
    public partial class AtlQueryControlWPF : BaseUserControlWPF, WindowsControls.Sql_Editor.ISupportSyntaxEditor
    {
        /// <summary>
        /// The zoom buttons check these bounds before stepping by 2, so the size can pass a bound
        /// by one step: zooming in from 499 gives 501, and zooming out from 11 gives 9.
        /// </summary>
        private const int MinFontSize = 10;
        private const int MaxFontSize = 500;

        public AtlQueryControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            // The timer starts running here, before the control is loaded. Loaded starts it again
            // and Unloaded stops it.
            InitializeTimer();
            BuildToolbar();
            SetEventsToControls();
            AddIconInStatusBar();
        }

        private void AddIconInStatusBar()
        {
            SourceRecordCountImage.Source = IconManager.GetImage("DataPrepSourceRecord");
            // Reads the box's initial text so SourceCount matches it from construction.
            UpdateSourceCount();
        }

        private void SetEventsToControls()
        {
            // The IDE is a shared instance, so this handler keeps the control reachable until
            // Unsubscribe removes it.
            IdeManager.Instance.SelectedDocumentChanged += Instance_SelectedDocumentChanged;
            Editor.EditorManager.ErrorInfoModified += EditorManager_ErrorInfoModified;
            Editor.EditorManager.CodeFormatWarningInfoModified += EditorManager_CodeFormatWarningInfoModified;
            Editor.SyntaxEditor.ActiveView.SelectionChanged += ActiveView_SelectionChanged;
            SourceRecordCountBox.TextChanged += SourceRecordCountBox_TextChanged;
            Loaded += AtlQueryControlWPF_Loaded;
            Unloaded += AtlQueryControlWPF_Unloaded;
        }

        private void AtlQueryControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            QueryTimer.Start();
        }

        private void AtlQueryControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            QueryTimer.Stop();
        }

        /// <summary>
        /// Removes only the IDE selection handler; the editor, text-box and Loaded/Unloaded
        /// handlers stay attached.
        /// </summary>
        internal void Unsubscribe()
        {
            IdeManager.Instance.SelectedDocumentChanged -= Instance_SelectedDocumentChanged;
        }

        private void TransactionCannotBeProcessed(object sender, bool transactionCanBeProcessed)
        {
        }

        private void InitializeStatusMessageTimer(int interval = 10000)
        {
        }

        private void StatusMessageTimer_Tick(object sender, EventArgs e)
        {
        }

        private void EditorManager_StatusMessageChanged(string message)
        {
        }

        private DocumentWindowDataprepWPF CurrentDocumentWindow { get; set; }
        private TransferMonitor Controller { get; set; }

        public int SourceCount { get; private set; }

        public EditorBaseWPF Editor
        {
            get { return _Editor; }
        }

        public AtlCommandEditorController CommandEditorController
        {
            // Returns null when the editor holds a controller of any other type.
            get { return _Editor.CommandEditorController as AtlCommandEditorController; }
            set
            {
                _Editor.CommandEditorController = value;

                if (value != null)
                {
                    // Each non-null assignment attaches the handler to the newly assigned
                    // controller.
                    _Editor.CommandEditorController.CanTransactionBeProcessed += TransactionCannotBeProcessed;
                }
            }
        }

        private void BuildToolbar()
        {
            var toolbar = new AtlToolBar();
            toolbar.BuildEditorToolbar(EditorToolbar);
        }

        private DispatcherTimer QueryTimer { get; set; }
        private DispatcherTimer StatusMessageTimer { get; } = new DispatcherTimer();
        private void InitializeTimer()
        {
            QueryTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            QueryTimer.Tick += QueryTimerTick;
            QueryTimer.Start();
        }

        private void QueryTimerTick(object sender, EventArgs e)
        {
            // Toolbar enabled states are recomputed on every tick, about ten times a second.
            IdeManager.Instance.RefreshEnabledDisabled(EditorToolbar.CommandLinks);
            EditorToolbar.Invalidate();
            EditorToolbar.Refresh();

            // A missing controller counts as not running.
            if (Controller?.IsQueryRunning ?? false)
            {
                // Elapsed time is measured from the controller's command start. The early return
                // skips the status-icon refresh while a query runs.
                ElapsedTimeLabel.Text = (DateTime.Now - Controller.CommandStartTime).GetTimeSpanString();
                return;
            }

            RefreshStatusBarIcons();
        }

        private void RefreshStatusBarIcons()
        {
            EnableDisableZoomInButton();
            EnableDisableZoomOutButton();
        }

        private void EnableDisableZoomInButton()
        {
        }

        private void EnableDisableZoomOutButton()
        {
        }

        private void ZoomOutButton_Click(object sender, EventArgs e)
        {
            if (Editor.SyntaxEditor.FontSize > MinFontSize)
            {
                Editor.SyntaxEditor.FontSize -= 2;
                Editor.SyntaxEditor.FontFamily = Editor.SyntaxEditor.FontFamily;
            }
        }

        private void ZoomInButton_Click(object sender, EventArgs e)
        {
            if (Editor.SyntaxEditor.FontSize < MaxFontSize)
            {
                Editor.SyntaxEditor.FontSize += 2;
                Editor.SyntaxEditor.FontFamily = Editor.SyntaxEditor.FontFamily;
            }
        }

        private void SourceRecordCountBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var count = SourceRecordCountBox.Text;

            // Blank text is allowed. Any other text that does not parse as an int, such as "abc"
            // or "99999999999", is replaced with "0". That raises TextChanged again, and the
            // nested call sets SourceCount to 0.
            if (!IsSourceRecordCountInRange(count) && !string.IsNullOrWhiteSpace(count))
            {
                SourceRecordCountBox.Text = "0";
                return;
            }

            UpdateSourceCount();
        }

        private void UpdateSourceCount()
        {
            try
            {
                // Blank text counts as zero records.
                if (string.IsNullOrWhiteSpace(SourceRecordCountBox.Text))
                {
                    SourceCount = 0;
                    return;
                }

                // Negative numbers parse, so "-5" makes SourceCount -5. On a FormatException, the
                // previous SourceCount is kept.
                var count = int.Parse(SourceRecordCountBox.Text);
                SourceCount = count;
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
                // Restores the box to the last good count, which raises TextChanged again with
                // valid text.
                SourceRecordCountBox.Text = SourceCount.ToString();
            }
        }

        private bool IsSourceRecordCountInRange(string count)
        {
            try
            {
                return int.TryParse(count, out _);
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        public void ExecutionCompleted(int records)
        {
            TotalRecordsReturnedLabel.Text = $"{records} rows returned.";
        }

        public void ExecutionUpdated(int rows, DateTime time)
        {
            // The time argument is not shown; only the row count is shown.
            TotalRecordsReturnedLabel.Text = $"{rows} rows returned";
        }

        private void EditorManager_ErrorInfoModified(object sender, EventArgs e)
        {
            this.InvokeOnUiThreadIfRequired(() =>
            {
                // Syntax-error squiggles are checked first. The compiler-error tagger is fetched
                // only when no syntax tagger exists or it has no squiggles.
                var squiggleTagger = Editor.Document.Properties[typeof(SyntaxErrorSquiggleTagger)] as BaseSquiggleTagger;
                if (squiggleTagger == null || squiggleTagger.Count <= 0)
                {
                    squiggleTagger = Editor.Document.Properties[typeof(CompilerErrorSquiggleTagger)] as BaseSquiggleTagger;
                    if (squiggleTagger != null)
                    {
                        var squiggleTaggerCount = squiggleTagger.Count;
                    }
                }
            });
        }

        private void EditorManager_CodeFormatWarningInfoModified(object sender, EventArgs e)
        {
            this.InvokeOnUiThreadIfRequired(() =>
            {
                return;
            });
        }

        private void ActiveView_SelectionChanged(object sender, EditorViewSelectionEventArgs e)
        {
        }

        private void Instance_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
            // Any dataprep window's result view is refreshed, even when the window belongs to
            // another control.
            if (IdeManager.Instance.SelectedDocument is DocumentWindowDataprepWPF documentWindow)
            {
                if (documentWindow.AtlControl != this)
                {
                    documentWindow.AtlResult.Refresh();
                    return;
                }

                documentWindow.AtlResult.Refresh();
                // Properties must be set first, because the enabled-state check and the query text
                // both read CurrentDocumentWindow. Editor-manager events are detached while the
                // stored query is loaded and reattached only for an enabled editor, so a disabled
                // editor stays detached.
                SetControlProperties(documentWindow);
                SetEditorEnabledState();
                UnsubscribeEventsOnEditor();
                Editor.Document.SetText(CurrentDocumentWindow?.Dataprep?.Query);

                if (!Editor.IsEnabled)
                {
                    return;
                }

                RefreshDependenciesForEnabledEditor();
                SubscribeEventsOnEditor();
            }
        }

        public void SetControlProperties(DocumentWindowDataprepWPF dataprepDocumentWindow)
        {
            CurrentDocumentWindow = dataprepDocumentWindow;
            // This controller is what the timer polls for IsQueryRunning and CommandStartTime.
            Controller = dataprepDocumentWindow.ExecutionControl.AtlResultGridControl.Controller;

            CurrentDocumentWindow.AtlEditorManager.CurrentPath = dataprepDocumentWindow.FilePath;
        }

        public void SetEditorEnabledState()
        {
            // With no current window, the editor is disabled.
            var isEnabled = CurrentDocumentWindow?.IsDocumentPartOfProject ?? false;
            Editor.IsEnabled = isEnabled;
        }

        public void RefreshDependenciesForEnabledEditor()
        {
            if (Editor.EditorManager is AtlEditorManagerWPF atlEditorManager)
            {
                atlEditorManager.ApplySyntaxHighlightingAndCompileScript();
            }
        }

        public void SubscribeEventsOnEditor()
        {
            Editor.EditorManager.SubEvents();
        }

        private void UnsubscribeEventsOnEditor()
        {
            Editor.EditorManager.UnsubEvents();
        }
    }
}
