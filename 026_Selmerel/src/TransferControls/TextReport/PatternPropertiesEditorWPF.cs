/*
 * Runs a WPF side panel that edits the line patterns of the current report layout. The panel has a
 * stack of single-line SyntaxEditor rows, one per LinePattern, plus checkboxes and number boxes
 * for the selected pattern's options, and an optional divider row whose '|' characters mark
 * multi-column starts. User edits are padded to LineLength, written into the properties object
 * from CurrentLayout.GetKeyProperties() and sent to the UdDocument through ChangePattern or
 * ChangeRegionKeyProperties; the document then calls DocumentModified, which rebuilds the rows
 * through SetPatternText. Two flags stop these paths from feeding each other: _ChangingPattern
 * marks text this control is writing, and _ModifiedByRefresh marks model-to-view updates so change
 * handlers do not write back. Report must be set before SetAndShow or CurrentLayout, because the
 * refresh and edit paths read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using QuaneniaSoftware.Text;
using TextPosition = QuaneniaSoftware.Text.TextPosition;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using System.Windows.Media;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.TextReport;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls.TextReport
{
    public partial class PatternPropertiesEditorWPF : BaseUserControlWPF, IPatternControl, ISideViewControl, IDocumentObserver
    {
        #region Fields

        /// <summary>
        /// The document this panel edits; the Report setter registers the control as its observer
        /// so pattern transactions come back through DocumentModified.
        /// </summary>
        private UdDocument _Report;
        /// <summary>
        /// Key prefix for pattern rows: row n is stored in PatternLinesEditor.Controls under this
        /// prefix plus n, counting from 1, and GetPatternIndex turns the trailing number back into
        /// a 0-based index.
        /// </summary>
        private const string _patternlineeditor = "PatternLineEditor";
        /// <summary>
        /// LineLength is the width every pattern row is padded or cut to by GetPaddedPatternText;
        /// SetAndShow fills it from the viewer's MaxLineLength before it assigns CurrentLayout.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LineLength { get; set; } = -1;
        /// <summary>
        /// Holds the layout name copied in UpdateViewProperties.
        /// </summary>
        private string _Name = "";
        /// <summary>
        /// True while this control writes pattern text itself, so DocumentTextChanged and
        /// RefreshView skip the events that write causes instead of recursing.
        /// </summary>
        private bool _ChangingPattern;
        /// <summary>
        /// Layout whose patterns are shown; assigning it through the property triggers RefreshView.
        /// </summary>
        private ReportLayout _CurrentLayout;
        /// <summary>
        /// Row that owns the caret and the option checkboxes; its Tag carries the LinePattern it
        /// shows.
        /// </summary>
        private SyntaxEditor _CurrentPatternEditor;
        /// <summary>
        /// True while model values are being pushed into the view, so the checkbox, number-box and
        /// focus handlers return early instead of sending the values back as new changes.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// Container of the row editors and the optional divider; its _PatternLineCount is the
        /// number of pattern rows and drives every loop over rows.
        /// </summary>
        public PatternLinesEditorWPF PatternLinesEditor;
        private DocumentWindowReportMiningWPF _CurrentDocumentWindow;
        /// <summary>
        /// Reassigned each time a row is created, so it holds the adornment manager of the most
        /// recently added row.
        /// </summary>
        private PatternBarBackgroundAdornmentManager PatternBarImageGuideManager;
        /// <summary>
        /// Raised only around the programmatic text replacements in ClearPlaceHolder and
        /// CutPattern.
        /// </summary>
        private bool _isProgrameticSet = false;
        #endregion
        #region Properties

        /// <summary>
        /// When the window reports a new current pattern line, the matching row here becomes
        /// CurrentPatternEditor.
        /// </summary>
        public DocumentWindowReportMiningWPF CurrentDocumentWindow
        {
            get { return _CurrentDocumentWindow; }
            set
            {
                // The handler is detached from the old window first so that switching windows does
                // not leave two subscriptions. A null value leaves no subscription.
                if (CurrentDocumentWindow != null)
                {
                    CurrentDocumentWindow.CurrentPatternLineChanged -= CurrentDocumentWindow_CurrentPatternLineChanged;
                }
                _CurrentDocumentWindow = value;
                if (CurrentDocumentWindow != null)
                    CurrentDocumentWindow.CurrentPatternLineChanged += CurrentDocumentWindow_CurrentPatternLineChanged;
            }
        }

        /// <summary>
        /// Setting a report unsubscribes from the previous one, then registers as its observer and
        /// re-renders pattern text whenever its current item selection changes.
        /// </summary>
        public UdDocument Report
        {
            get
            {
                return _Report;
            }

            set
            {
                if (Report != null)
                {
                    Report.CurrentItemSelectionChanged -= Report_CurrentItemSelectionChanged;
                    Report.RemoveObserver(this);
                }
                _Report = value;
                Report.AddObserver(this);
                Report.CurrentItemSelectionChanged += Report_CurrentItemSelectionChanged;
            }
        }

        /// <summary>
        /// A different selected item can mean different patterns, so the rows are rebuilt from
        /// CurrentLayout.
        /// </summary>
        private void Report_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
        {
            SetPatternText();
        }

        /// <summary>
        /// Uses the IDE's selected document when no window is set and stops if it is not a report
        /// mining window. LineLength is read before CurrentLayout is assigned because that
        /// assignment runs RefreshView, which pads every row to LineLength.
        /// </summary>
        public void SetAndShow()
        {
            CurrentDocumentWindow ??= IdeManager.Instance.SelectedDocument as DocumentWindowReportMiningWPF;
            if (CurrentDocumentWindow == null) return;
            // The cast assumes the window's layout viewer is a ReportLayoutViewerWPF.
            LineLength = ((ReportLayoutViewerWPF)CurrentDocumentWindow.udLayoutViewer).ReportViewer.MaxLineLength;
            CurrentLayout = Report.CurrentLayout;
            SetPatternText();
        }

        /// <summary>
        /// e.Current is a 0-based row index; unknown indexes are ignored by
        /// SetCurrentPatternByIndex.
        /// </summary>
        private void CurrentDocumentWindow_CurrentPatternLineChanged(object sender, CurrentPatternLineEventArgs e)
        {
            SetCurrentPatternByIndex(e.Current);
        }

        /// <summary>
        /// Cleared for the duration of DocumentModified and restored in its finally block.
        /// </summary>
        public bool IsObserving { get; set; } = true;

        #endregion

        #region Constructor
        /// <summary>
        /// The designer gets only the XAML content; the editors and handlers are wired only at run
        /// time.
        /// </summary>
        public PatternPropertiesEditorWPF()
        {
            InitializeComponent();
            if (DesignMode)
            {
                return;
            }

            Initialize();
        }

        /// <summary>
        /// Prepares the first pattern row, which comes from PatternLinesEditorWPF itself, and hooks
        /// every option control. Further rows get the same handlers in AddPatternLineEditor.
        /// </summary>
        private void Initialize()
        {
            // Drops any subscribers to these two events, so outside listeners have to subscribe
            // after construction.
            PatternFocusChanged = null;
            TextPositionChanged = null;

            PatternLinesEditor = new PatternLinesEditorWPF();
            PatternLinesEditor.PatternLineEditor1.IsOverwriteModeActive = false;
            PatternLinesEditor.PatternLineEditor1.IsCurrentLineHighlightingEnabled = true;
            // The built-in undo, redo, clipboard and zoom bindings are removed so that
            // PatternLineEditor_KeyDown handles those keys against the report's undo manager and
            // the padded pattern text.
            RemoveCommandBindings(PatternLinesEditor.PatternLineEditor1);

            PatternLinesEditor.PatternLineEditor1.DocumentTextChanged += PatternLineEditor1_DocumentTextChanged;
            PatternLinesEditor.PatternLineEditor1.ViewSelectionChanged += PatternLineEditor1_ViewSelectionChanged;
            PatternLinesEditor.PatternLineEditor1.GotFocus += SyntaxEditorPattern_GotFocus;
            PatternLinesEditor.PatternLineEditor1.LostFocus += SyntaxEditorPattern_LostFocus;
            PatternLinesEditor.PatternLineEditor1.PreviewMouseLeftButtonUp += PatternLineEditor1_MouseClick;
            PatternLinesEditor.PatternLineEditor1.MouseDown += PatternLineEditor1_MouseDown;
            PatternLinesEditor.PatternLineEditor1.KeyDown += PatternLineEditor_KeyDown;
            // The background guide is sized eight times the editor width at the editor's current
            // rendered height.
            PatternBarImageGuideManager = new PatternBarBackgroundAdornmentManager(PatternLinesEditor.PatternLineEditor1.ActiveView);
            PatternBarImageGuideManager.CreatePatternBarBackgroundAdornment(PatternLinesEditor.PatternLineEditor1.Width * 8,
                PatternLinesEditor.PatternLineEditor1.ActualHeight);

            // Checked and Unchecked share one handler per box, and that handler reads IsChecked,
            // so both directions are handled alike.
            checkBoxCaseSensitive.Checked += CheckBoxCaseSensitive_CheckedChanged;
            checkBoxCaseSensitive.Unchecked += CheckBoxCaseSensitive_CheckedChanged;
            checkBoxIsRegularExpression.Checked += CheckBoxIsRegEx_CheckedChanged;
            checkBoxIsRegularExpression.Unchecked += CheckBoxIsRegEx_CheckedChanged;
            checkBoxFloatingPattern.Checked += CheckBoxFloatingPattern_CheckedChanged;
            checkBoxFloatingPattern.Unchecked += CheckBoxFloatingPattern_CheckedChanged;
            checkBoxFloatFields.Checked += CheckBoxFloatFields_CheckedChanged;
            checkBoxFloatFields.Unchecked += CheckBoxFloatFields_CheckedChanged;
            numericUpDownPatternLinesCount.ValueChanged += NumericUpDownPatternLinesCount_ValueChanged;
            numericUpDownApplyToLine.ValueChanged += NumericUpDownApplyToLine_ValueChanged;
            checkBoxMultiCOlumn.Checked += CheckBoxMultiCOlumn_CheckedChanged;
            checkBoxMultiCOlumn.Unchecked += CheckBoxMultiCOlumn_CheckedChanged;
            buttonMultiCOlumn.Click += ButtonMultiCOlumn_Click;

            // Starts with the first row as current so members that read CurrentPatternEditor work
            // before any row is clicked.
            _CurrentPatternEditor = PatternLinesEditor.PatternLineEditor1;
        }

        #endregion
        #region Public methods & properties

        /// <summary>
        /// Assigning a row also reloads the option checkboxes from that row's LinePattern.
        /// </summary>
        public SyntaxEditor CurrentPatternEditor
        {
            get { return _CurrentPatternEditor; }
            set
            {
                _CurrentPatternEditor = value;
                ShowPatternDetails();
            }
        }

        /// <summary>
        /// Null when the current row's Tag is not a LinePattern, for example the divider row.
        /// </summary>
        public LinePattern CurrentPattern
        {
            get { return CurrentPatternEditor.Tag as LinePattern; }
        }

        public bool PatternHasFocus
        {
            get { return this.IsVisible && CurrentPatternEditor.IsFocused; }
        }

        /// <summary>
        /// Character column of the selection end in the current row, used as the caret column.
        /// </summary>
        public int CurrentPatternPosition => CurrentPatternEditor.ActiveView.Selection.EndPosition.Character;

        public int IndicatorMarginSize { get; set; }

        /// <summary>
        /// Get/Set layout currently being observed
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportLayout CurrentLayout
        {
            get { return _CurrentLayout; }
            // A null layout is stored without a refresh; otherwise RefreshView runs on the
            // editor's dispatcher thread, synchronously through Invoke when called from another
            // thread.
            set
            {
                _CurrentLayout = value;
                if (_CurrentLayout != null)
                {
                    if (!CurrentPatternEditor.Dispatcher.CheckAccess())
                    {
                        CurrentPatternEditor.Dispatcher.Invoke(new Action(() => RefreshView()));
                    }
                    else
                        RefreshView();
                }
            }
        }

        /// <summary>
        /// Rows are returned in numeric order 1..count, skipping any missing key; the divider row
        /// is never included.
        /// </summary>
        public List<SyntaxEditor> PatternLineEditors
        {
            get
            {
                List<SyntaxEditor> editors = new List<SyntaxEditor>();
                for (int i = 1; i <= PatternLinesEditor._PatternLineCount; i++)
                {
                    if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + i))
                    {
                        editors.Add(PatternLinesEditor.Controls[_patternlineeditor + i]);
                    }
                }
                return editors;
            }
        }

        #endregion

        #region Main Event Handlers

        public event EventHandler<EventArgs> PatternFocusChanged;
        /// <summary>
        /// Focus leaving a row is forwarded as PatternFocusChanged.
        /// </summary>
        public void SyntaxEditorPattern_LostFocus(object sender, EventArgs e)
        {
            RaisePatternFocusChanged();
        }

        private void RaisePatternFocusChanged()
        {
            PatternFocusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Selecting a row by mouse makes it current, then tells listeners the click happened and
        /// which 0-based row is now current.
        /// </summary>
        public void PatternLineEditor1_MouseDown(object sender, MouseEventArgs e)
        {
            this.CurrentPatternEditor = (sender as SyntaxEditor);
            RaisePatternMouseClicked();
            CurrentPatternLineChanged?.Invoke(this, new CurrentPatternLineEventArgs() { Current = GetPatternIndex() });
        }

        public event EventHandler<EventArgs> PatternMouseClicked;
        private void RaisePatternMouseClicked()
        {
            PatternMouseClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> PatternSideControlViewEvent;
        /// <summary>
        /// Fires only when someone listens to CurrentPatternLineChanged. If the container's child
        /// count equals the current index plus one, the previous index is reported: with three
        /// children and the third row current (index 2), listeners are told index 1.
        /// </summary>
        private void RaisePatternSideControlViewEvent()
        {
            if (CurrentPatternLineChanged != null)
            {
                PatternSideControlViewEvent?.Invoke(this, EventArgs.Empty);
                if (PatternLinesEditor.Container.Children.Count == GetPatternIndex() + 1)
                {
                    CurrentPatternLineChanged(this, new CurrentPatternLineEventArgs() { Current = GetPatternIndex() - 1 });
                }
            }
        }

        /// <summary>
        /// Ignored during refresh or without a layout; otherwise the focused row becomes current,
        /// listeners are told, and the placeholder message is cleared from the first row.
        /// </summary>
        public void SyntaxEditorPattern_GotFocus(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (CurrentLayout == null) return;
            this.CurrentPatternEditor = (sender as SyntaxEditor);
            RaisePatternFocusChanged();
            RaisePatternMouseClicked();
            CurrentPatternLineChanged?.Invoke(this, new CurrentPatternLineEventArgs() { Current = GetPatternIndex() });
            ClearPatternBarPlaceHolder();
        }

        /// <summary>
        /// Element-wise string comparison with ordinal Equals: {"ab","c"} and {"ab","c"} match,
        /// {"ab"} and {"ab","c"} fail on length, and {"ab","c"} and {"ab","d"} fail on the second
        /// element.
        /// </summary>
        private bool ComparePatterns(string[] list1, string[] list2)
        {
            if (list1.Length != list2.Length)
            {
                return false;
            }

            return !list1.Where((t, i) => !t.Equals(list2[i])).Any();
        }

        /// <summary>
        /// Runs on PreviewMouseLeftButtonUp, so the row the click ends on becomes current before
        /// the click is reported.
        /// </summary>
        private void PatternLineEditor1_MouseClick(object sender, MouseButtonEventArgs e)
        {
            this.CurrentPatternEditor = (sender as SyntaxEditor);
            HandlePatternLineClick();
        }

        /// <summary>
        /// After a click, listeners hear the new 0-based index, keyboard focus moves to the row,
        /// and the placeholder is removed if that row shows it.
        /// </summary>
        private void HandlePatternLineClick()
        {
            RaisePatternMouseClicked();
            CurrentPatternLineChanged?.Invoke(this, new CurrentPatternLineEventArgs() { Current = GetPatternIndex() });
            CurrentPatternEditor.Focus();
            ClearPatternBarPlaceHolder();
        }

        /// <summary>
        /// Report.SuppressTransaction is set for the whole call and reset to false afterwards. The
        /// placeholder is only cleared when it appears in the first row and that row is the current
        /// one.
        /// </summary>
        public void ClearPatternBarPlaceHolder()
        {
            Report.SuppressTransaction = true;

            var pattern = PatternLinesEditor.PatternLineEditor1;
            bool defaultMessageExists = pattern.Text.Contains(Localizable.Strings.PatternBarDefaultMessage);

            if (defaultMessageExists && pattern == CurrentPatternEditor)
            {
                ClearPlaceHolder();
            }

            Report.SuppressTransaction = false;
        }

        /// <summary>
        /// Empties the row, puts the caret back on the column it had, pads the row back to
        /// LineLength with spaces and sends the new row text to the model, all with
        /// _ChangingPattern set so DocumentTextChanged does not react.
        /// </summary>
        private void ClearPlaceHolder()
        {
            _isProgrameticSet = true;
            _ChangingPattern = true;
            var pos = CurrentPatternPosition;
            CurrentPatternEditor.Text = string.Empty;
            CurrentPatternEditor.ActiveView.Selection.CaretPosition = new TextPosition(0, pos);
            CheckAndFixPatternLength();
            RaisePatternLinesChangedEvent(GetPatternText());
            _isProgrameticSet = false;
            _ChangingPattern = false;
        }

        /// <summary>
        /// Every caret or selection move is reported as a TextPositionChanged with the new column.
        /// </summary>
        private void PatternLineEditor1_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
        {
            RaiseTextPositionChangedEvent();
        }

        /// <summary>
        /// Reacts only to user edits. The caret offset is taken before the row is padded back to
        /// LineLength and set again afterwards; for Backspace it is placed one column left of the
        /// current selection end, for Delete and Typing at it. Other change types are not padded
        /// here but are still sent to the model.
        /// </summary>
        private void PatternLineEditor1_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
        {
            if (_ChangingPattern || _ModifiedByRefresh) return;
            _ChangingPattern = true;

            try
            {
                if (e.TextChange.Type == TextChangeTypes.Backspace)
                    HandleTextChange(CurrentPatternEditor.ActiveView.Selection.EndPosition.Character - 1);
                else if (e.TextChange.Type == TextChangeTypes.Delete || e.TextChange.Type == TextChangeTypes.Typing)
                    HandleTextChange(CurrentPatternEditor.ActiveView.Selection.EndPosition.Character);

                // All rows are sent, not just the edited one, because the model stores the pattern
                // lines as one array.
                var textAfter = GetPatternText();
                RaisePatternLinesChangedEvent(textAfter);
            }
            finally
            {
                _ChangingPattern = false;
            }
        }

        /// <summary>
        /// Padding replaces the whole row text, so the caret is set explicitly afterwards.
        /// </summary>
        private void HandleTextChange(int offset)
        {
            CheckAndFixPatternLength();
            CurrentPatternEditor.ActiveView.Selection.CaretOffset = offset;
        }

        /// <summary>
        /// Keeps a row exactly LineLength characters long. Nothing happens when the length already
        /// matches; otherwise one replacement change swaps in the padded or cut text and keeps the
        /// current selection. With LineLength 10, "ab" becomes "ab" plus 8 spaces and a
        /// 12-character text loses its last 2.
        /// </summary>
        private void CheckAndFixPatternLength()
        {
            if (CurrentPatternEditor.Document.CurrentSnapshot.Text.Length == LineLength)
                return;

            var textChange = CurrentPatternEditor.Document.CreateTextChange(TextChangeTypes.TextReplacement);
            textChange.PostSelectionPositionRanges = TextPositionRange.CreateCollection(CurrentPatternEditor.ActiveView.Selection.PositionRange, false);
            textChange.SetText(GetPaddedPatternText(CurrentPatternEditor.Document.CurrentSnapshot.Text, LineLength));
            textChange.Apply();
        }

        /// <summary>
        /// No-op without a layout or when the padded rows equal the stored pattern lines, so
        /// refreshes and no-change edits create no LinePatternTextChanged transaction.
        /// </summary>
        private void RaisePatternLinesChangedEvent(string[] texAfter)
        {
            if (CurrentLayout == null)
                return;

                var prop = CurrentLayout.GetKeyProperties();
                if (ComparePatterns(prop.GetPatternLines(), texAfter))
                    return;

                prop.SetPatternLines(texAfter);
            Report.ChangePattern(prop, UdActionType.LinePatternTextChanged);
        }

        /// <summary>
        /// Replaces the whole pattern list, so callers edit the list from the same GetKeyProperties
        /// object before passing it in.
        /// </summary>
        private void RaisePatternPropertiesChangedEvent(List<LinePattern> patterns)
        {
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns = patterns;
            Report.ChangePattern(prop, UdActionType.LinePatternPropertiesChanged);
        }

        /// <summary>
        /// Appends to the end; inserting in the middle goes through
        /// AddPatternBelowCurrentPatternLine.
        /// </summary>
        private void RaisePatternAddedEvent(LinePattern pattern)
        {
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns.Add(pattern);
            Report.ChangePattern(prop, UdActionType.LinePatternAdded);
        }

        /// <summary>
        /// Removes the last pattern in the properties list, whatever pattern is passed in.
        /// </summary>
        private void RaisePatternRemovedEvent(LinePattern pattern)
        {
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns.RemoveAt(prop.Patterns.Count - 1);
            Report.ChangePattern(prop, UdActionType.LinePatternRemoved);
        }

        public event EventHandler<CurrentPatternLineEventArgs> CurrentPatternLineChanged;

        /// <summary>
        /// Rebuilds the panel from CurrentLayout under _ModifiedByRefresh. It returns at once when
        /// a change or refresh is already running, so calls made from inside those paths do
        /// nothing. Header and footer layouts never show the multi-column controls or divider.
        /// </summary>
        protected override void RefreshView()
        {
            if (_ChangingPattern || _ModifiedByRefresh) return;
            _ModifiedByRefresh = true;
            if(ShowingPattern)
                SetPatternText();
            UpdateViewProperties();
            ShowPatternDetails();

            if (CurrentLayout.IsHeaderOrFooter)
            {
                checkBoxMultiCOlumn.Visibility = buttonMultiCOlumn.Visibility = Visibility.Collapsed;
                RemoveMultiColumnDivider();
            }
            else
            {
                HandleNonHeaderFooterLayout();
            }
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// The count box shows the number of rows currently built, not
        /// CurrentLayout.Patterns.Count.
        /// </summary>
        private void UpdateViewProperties()
        {
            _Name = CurrentLayout.Name;
            numericUpDownPatternLinesCount.Value = PatternLinesEditor._PatternLineCount;
            checkBoxMultiCOlumn.IsChecked = CurrentLayout.IsMultiColumnRegion;
            CurrentPatternEditor ??= PatternLinesEditor.PatternLineEditor1;
        }

        /// <summary>
        /// With multi-column on, the divider row is created if missing and redrawn from the
        /// layout's stored column starts; with it off, the divider is removed.
        /// </summary>
        private void HandleNonHeaderFooterLayout()
        {
            HandleAppendVisibility();
            buttonMultiCOlumn.IsEnabled = checkBoxMultiCOlumn.IsChecked == true;
            if (checkBoxMultiCOlumn.IsChecked == true)
            {
                if (!PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
                {
                    AddMultiColumnDivider();
                }
                PopulateRegionColumnStarts(CurrentLayout.RegionColumnStarts);
            }
            else
            {
                RemoveMultiColumnDivider();
            }
        }

        /// <summary>
        /// The multi-column controls show only when the layout is the report's data layout and its
        /// parent is named "Record".
        /// </summary>
        private void HandleAppendVisibility()
        {
            checkBoxMultiCOlumn.Visibility = buttonMultiCOlumn.Visibility =
                Report.DataLayout == CurrentLayout && CurrentLayout.Parent.Name.Equals(@"Record") ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the current row's pattern options into the controls; rows without a LinePattern
        /// Tag leave them unchanged. The previous _ModifiedByRefresh value is restored rather than
        /// cleared, so a call made inside RefreshView keeps the flag set. ApplyToLine is shown
        /// clamped to the layout's line count: 7 with LineCount 4 shows 4.
        /// </summary>
        public void ShowPatternDetails()
        {
            if (CurrentPatternEditor.Tag is LinePattern prop)
            {
                bool modifiedByRefreshOld = _ModifiedByRefresh;
                _ModifiedByRefresh = true;
                numericUpDownApplyToLine.Value = Math.Min(prop.ApplyToLine, CurrentLayout.LineCount);
                checkBoxCaseSensitive.IsChecked = prop.IsCaseSensitiveMatch;
                checkBoxIsRegularExpression.IsChecked = prop.IsRegEx;
                checkBoxFloatingPattern.IsChecked = prop.IsFloatingPattern;
                checkBoxFloatFields.IsEnabled = prop.IsFloatingPattern;
                checkBoxFloatFields.IsChecked = prop.FloatFields;
                checkBoxCaseSensitive.IsEnabled = !prop.IsRegEx;
                _ModifiedByRefresh = modifiedByRefreshOld;
            }
        }

        /// <summary>
        /// The region is addressed by its object path from the report layout's Meta to this
        /// layout's Meta.
        /// </summary>
        private void RaiseRegionPropertiesChanged(KeyRegionProperties prop)
        {
            var lo = ObjectPath.GetPathForObject(Report.ReportLayout.Meta, CurrentLayout.Meta);
            Report.ChangeRegionKeyProperties(prop, lo.ToString());
        }

        /// <summary>
        /// A new value is stored only when it is strictly below CurrentLayout.LineCount: with 3
        /// lines, 0 to 2 are accepted and 3 or more bring up the validation message and restore the
        /// old value.
        /// </summary>
        private void NumericUpDownApplyToLine_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !IsPatternSelected()) return;
            

            if (CurrentLayout.LineCount > (int)numericUpDownApplyToLine.Value.Value)
            {
                var prop = CurrentLayout.GetKeyProperties();
                prop.Patterns[GetPatternIndex()].ApplyToLine = (int)numericUpDownApplyToLine.Value.Value;
                RaisePatternPropertiesChangedEvent(prop.Patterns);
            }
            else
            {
                ResetApplyToLineValue();
            }
        }

        /// <summary>
        /// The box is disabled while the message is shown, and the old value is written back under
        /// _ModifiedByRefresh so the change handler does not run again.
        /// </summary>
        private void ResetApplyToLineValue()
        {
            numericUpDownApplyToLine.IsEnabled = false;
            InfoBoxWPF.ShowValidation(Localizable.Messages.ApplyPatternToLineCountMustBeLessThanOrEqualToTheLineCountForTheRegion.Text);
            bool modifiedByRefreshOld = _ModifiedByRefresh;
            _ModifiedByRefresh = true;
            numericUpDownApplyToLine.Value = CurrentPattern.ApplyToLine;
            _ModifiedByRefresh = modifiedByRefreshOld;
            numericUpDownApplyToLine.IsEnabled = true;
        }

        /// <summary>
        /// Finds the key of the current row and turns its trailing number into a 0-based index, so
        /// "PatternLineEditor3" gives 2; -1 when the current editor is not in the container.
        /// </summary>
        private int GetPatternIndex()
        {
            var item = PatternLinesEditor.Controls.Keys
                       .FirstOrDefault(key => PatternLinesEditor.Controls[key] == CurrentPatternEditor);
            if (item == null) return -1;
            return int.Parse(item.GetTrailingDigits()) - 1;
        }

        /// <summary>
        /// Applies the font to every editor including the divider, and builds a new background
        /// guide for each pattern row, since its width depends on the editor width.
        /// </summary>
        internal void SetFont(FontFamily family, double fontsize)
        {
            foreach (SyntaxEditor editor in PatternLinesEditor.Controls.Values)
            {
                editor.FontFamily = family;
                editor.FontSize = fontsize;
                if(!editor.Name.Equals("MultiCOlumnDivider"))
                    new PatternBarBackgroundAdornmentManager(editor.ActiveView).CreatePatternBarBackgroundAdornment(editor.Width * 8, editor.ActualHeight);
            }
        }

        /// <summary>
        /// A regular expression turns off the case-sensitive option, which is disabled while
        /// IsRegEx is set.
        /// </summary>
        private void CheckBoxIsRegEx_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !IsPatternSelected()) return;
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].IsRegEx = checkBoxIsRegularExpression.IsChecked == true;
            checkBoxCaseSensitive.IsEnabled = !prop.Patterns[GetPatternIndex()].IsRegEx;
            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        private void CheckBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !IsPatternSelected()) return;
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].IsCaseSensitiveMatch = checkBoxCaseSensitive.IsChecked == true;
            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        /// <summary>
        /// Float Fields can only be set while the pattern is floating, so its enabled state follows
        /// this box.
        /// </summary>
        private void CheckBoxFloatingPattern_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !IsPatternSelected()) return;
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].IsFloatingPattern = checkBoxFloatingPattern.IsChecked == true;
            checkBoxFloatFields.IsEnabled = checkBoxFloatingPattern.IsChecked == true;
            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        /// <summary>
        /// An index of -1 means the current editor is not a registered line, so this returns
        /// false for it.
        /// </summary>
        public bool IsPatternSelected()
        {
            // The index must also exist in CurrentLayout.Patterns, so a row that has no model
            // pattern yet is rejected.
            var index = GetPatternIndex();
            if (index >= 0 && index < CurrentLayout.Patterns.Count)
                return true;
            return false;
        }

        private void CheckBoxFloatFields_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || !IsPatternSelected()) return;
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].FloatFields = checkBoxFloatFields.IsChecked == true;
            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        public event EventHandler<TextPositionChangedEventArgs> TextPositionChanged;

        public void RaiseTextPositionChangedEvent()
        {
            TextPositionChanged?.Invoke(this, new TextPositionChangedEventArgs() { CurrentPosition = CurrentPatternEditor.ActiveView.Selection.EndPosition.Character });
        }

        /// <summary>
        /// Reads rows 1..count in order, each padded to LineLength. Every numbered key has to
        /// exist, because the indexer is used without a check.
        /// </summary>
        private string[] GetPatternText()
        {
            var result = new List<string>();           
        
            for (int i = 1; i <= PatternLinesEditor._PatternLineCount; i++)
            {
                var editor = PatternLinesEditor.Controls[_patternlineeditor + i];
                result.Add(GetPaddedPatternText(editor.Document.CurrentSnapshot.Text, LineLength));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Marshals itself to the UI thread first. The placeholder is put in place before
        /// _ModifiedByRefresh is set, the current row index is remembered, and that row is selected
        /// again after the rows are updated.
        /// </summary>
        public void SetPatternText()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => SetPatternText()));
                return;
            }

            if (CurrentLayout == null) return;
            bool modifiedByRefreshOld = _ModifiedByRefresh;
            try
            {
                ShowPlaceHolder();
                _ModifiedByRefresh = true;
                var currentPatternIndex = CurrentPatternEditor != null ? GetPatternIndex() : -1;
                var currentPatterns = GetPatternLines();

                // An empty pattern list leaves the rows as they are.
                if (currentPatterns.Count > 0)
                {
                    UpdatePatternLinesEditors(currentPatterns);
                }

                if (currentPatternIndex != -1)
                {
                    SetCurrentPatternByIndex(currentPatternIndex);
                }

            }
            finally
            {
                _ModifiedByRefresh = modifiedByRefreshOld;
            }
        }

        /// <summary>
        /// Pattern texts in model order; every item is cast to LinePattern.
        /// </summary>
        private List<string> GetPatternLines()
        {
            var lines = new List<string>();
            foreach (var pattern in CurrentLayout.Patterns)
            {
                lines.Add(((LinePattern)pattern).PatternText);
            }
            return lines;
        }

        /// <summary>
        /// Makes the rows match the model. The first row is updated at once, extra rows are removed
        /// from the end, and rows 2..n are updated or created in ascending order.
        /// </summary>
        private void UpdatePatternLinesEditors(List<string> patternLines)
        {
            if (!PatternLinesEditor.PatternLineEditor1.Text.Equals(GetPaddedPatternText(patternLines[0], LineLength)))
            {
                PatternLinesEditor.PatternLineEditor1.Text = GetPaddedPatternText(patternLines[0], LineLength);
            }

            // The first row's Tag is set even when its text is unchanged, so its option checkboxes
            // read the current model object.
            PatternLinesEditor.PatternLineEditor1.Tag = CurrentLayout.Patterns[0];

            if (!PatternLinesEditor.Controls.Values.Contains(PatternLinesEditor.PatternLineEditor1))
            {
                PatternLinesEditor.AddControl(PatternLinesEditor.PatternLineEditor1, "");
            }

            // Ensure the number of pattern line editors matches the number of patterns
            while (PatternLinesEditor._PatternLineCount > patternLines.Count)
            {
                RemovePatternLineEditor();
            }

            // Update the text and Tag for each pattern line editor
            for (int i = 2; i <= patternLines.Count; i++)
            {
                UpdatePatternLineEditor(i, patternLines[i - 1]);
            }
        }

        /// <summary>
        /// AddPatternLineEditor always appends the next number, so calling this in ascending index
        /// order makes the new row the one named for index. The text and Tag are applied later
        /// through BeginInvoke on the editor's dispatcher, not within this call.
        /// </summary>
        private void UpdatePatternLineEditor(int index, string patternText)
        {
            if (!PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + index))
            {
                AddPatternLineEditor();
            }
           
            var editor = PatternLinesEditor.Controls[_patternlineeditor + index];
            var padded = GetPaddedPatternText(patternText, LineLength);
            var pattern  = CurrentLayout.Patterns;

            editor.Dispatcher.BeginInvoke(() =>
            {
                editor.IsWhitespaceVisible = true;
                if (!editor.Text.Equals(padded))
                {
                    editor.Text = patternText;
                }
                editor.Tag = pattern[index - 1];
            });
        }

        /// <summary>
        /// Marshals to this control's thread and then to the container's thread before touching the
        /// first row. SuppressTransaction is saved and restored around the write, and the message
        /// is only written into a first row that is blank.
        /// </summary>
        private void ShowPlaceHolder()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => ShowPlaceHolder()));
                return;
            }

            if (!PatternLinesEditor.Dispatcher.CheckAccess())
            {
                PatternLinesEditor.Dispatcher.Invoke(new Action(() => ShowPlaceHolder()));
                return;
            }

            bool recordUndo = Report.SuppressTransaction;
            Report.SuppressTransaction = true;
            var message = Localizable.Strings.PatternBarDefaultMessage;
            int messageLen = message.Length;

            int startPos = GetStartPosOfDefaultText(messageLen);

            if (startPos >= 0)
            {
                // PadLeft to startPos plus the message length puts the message at column startPos:
                // a 20-character message with startPos 35 becomes 35 spaces followed by the
                // message.
                string text = message.PadLeft(startPos + messageLen);
                if (string.IsNullOrWhiteSpace(PatternLinesEditor.PatternLineEditor1.Text))
                {
                    PatternLinesEditor.PatternLineEditor1.Text = text;
                }
            }
            Report.SuppressTransaction = recordUndo;
        }

        /// <summary>
        /// Picks the message column by trying 35, 30, 25 and so on down to 5, taking the first one
        /// where the message plus that column is shorter than the first row. For a 40-character row
        /// and a 20-character message, 35 through 20 fail and 15 is returned. It returns -1 when
        /// the message is at least as long as the row or no column fits.
        /// </summary>
        private int GetStartPosOfDefaultText(int messageLen)
        {
            var textNumber = PatternLinesEditor.PatternLineEditor1.Text.Length;
            var posMax = 35;
            var i = posMax;
            while (i > 0)
            {
                if (messageLen >= textNumber)
                    return -1;

                if (messageLen + posMax < textNumber)
                    return posMax;

                posMax -= 5;
                i = posMax;
            }

            return -1;
        }      

        /// <summary>
        /// Converts a 0-based index to a row key; an index with no row is ignored and the current
        /// row stays as it was.
        /// </summary>
        void SetCurrentPatternByIndex(int currentPatternIndex)
        {
            if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + (currentPatternIndex + 1)))
            {
                this.CurrentPatternEditor = PatternLinesEditor.Controls[_patternlineeditor + (currentPatternIndex + 1)];
            }            
        }

        /// <summary>
        /// Null becomes empty and length 0 returns the text unchanged. With length 5, "abcdefg"
        /// becomes "abcde" and "ab" becomes "ab" plus 3 spaces.
        /// </summary>
        private string GetPaddedPatternText(string pattern, int length)
        {
            pattern ??= string.Empty;
            if (length == 0) return pattern;
            if (pattern.Length > length)
                return pattern.Substring(0, length);
            if (pattern.Length < length)
                return pattern.PadRight(length);
            return pattern;
        }

        /// <summary>
        /// Each step sends one add or remove to the model. _PatternLineCount changes only when the
        /// rows are rebuilt from the model, as DocumentModified does for LinePatternAdded and
        /// LinePatternRemoved through SetPatternText, so both loops depend on that rebuild to move
        /// forward.
        /// </summary>
        private void NumericUpDownPatternLinesCount_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            while (PatternLinesEditor._PatternLineCount < numericUpDownPatternLinesCount.Value)
            {
                RaisePatternAddedEvent(new LinePattern());
            }

            while (PatternLinesEditor._PatternLineCount > numericUpDownPatternLinesCount.Value)
            {
                RaisePatternRemovedEvent(PatternLinesEditor.Controls[_patternlineeditor + PatternLinesEditor._PatternLineCount].Tag as LinePattern);
            }
        }

        /// <summary>
        /// Appends a pattern row with the same handlers as the first row except MouseDown. It gets
        /// the next number as name and key and starts as Report.MaxLineLength spaces. Rearranging
        /// afterwards keeps the divider below the last pattern row.
        /// </summary>
        private string AddPatternLineEditor(bool reordereditors = true)
        {
            SyntaxEditor editor = new SyntaxEditor();
            RemoveCommandBindings(editor);

            editor.AcceptsTab = false;
            editor.Padding = new Thickness(40, 0, 0, 0);
            editor.AllowDrag = false;
            editor.CanCutCopyBlankLineWhenNoSelection = true;
            editor.CanCutCopyDragWithRtf = true;
            editor.IsDefaultContextMenuEnabled = false;
            EditorDocument lDocument = new EditorDocument { LineNumberOrigin = 0 };
            editor.Document = lDocument;
            editor.Text = new string(' ', Report.MaxLineLength);
            editor.IsMultiLine = false;
            editor.IsWhitespaceVisible = true;
            editor.IsDragDropTextReselectEnabled = false;
            editor.FontFamily = CurrentPatternEditor.FontFamily;
            editor.FontSize = CurrentPatternEditor.FontSize;
            editor.SelectionModesAllowed = SelectionModes.ContinuousStream;
            editor.Margin = new Thickness(0, 0, 0, 0);
            editor.IsIndicatorMarginVisible = true;
            editor.IsLineNumberMarginVisible = false;
            editor.CanMoveCaretToNextLineAtLineEnd = false;
            editor.CanMoveCaretToPreviousLineAtLineStart = false;
            PatternLinesEditor._PatternLineCount++;
            editor.Name = _patternlineeditor + PatternLinesEditor._PatternLineCount;
            PatternLinesEditor.AddControl(editor, _patternlineeditor + PatternLinesEditor._PatternLineCount);
            editor.ScrollToCaretOnSelectAll = false;
            PatternBarImageGuideManager = new PatternBarBackgroundAdornmentManager(editor.ActiveView);
          PatternBarImageGuideManager.CreatePatternBarBackgroundAdornment(editor.Width * 8, editor.ActualHeight);
            editor.SelectionCollapsesOnCopy = false;
            editor.SelectionCollapsesToAnchor = false;
            editor.CanSplitHorizontally = false;
            editor.TabIndex = 0;
            editor.DocumentTextChanged += PatternLineEditor1_DocumentTextChanged;
            editor.ViewSelectionChanged += PatternLineEditor1_ViewSelectionChanged;
            editor.IsOverwriteModeActive = false;
            editor.IsCurrentLineHighlightingEnabled = false;
            editor.IsOutliningMarginVisible = false;
            editor.GotFocus += SyntaxEditorPattern_GotFocus;
            editor.LostFocus += SyntaxEditorPattern_LostFocus;
            editor.PreviewMouseLeftButtonUp += PatternLineEditor1_MouseClick;
            editor.KeyDown += PatternLineEditor_KeyDown;
            RaisePatternSideControlViewEvent();

            if(reordereditors) 
                RearrangeEditors();
            return editor.Name;
        }

        /// <summary>
        /// Bindings are collected first and removed afterwards, because the binding collections
        /// cannot change while being enumerated. Commands are matched by RoutedUICommand name, and
        /// keys by Ctrl plus Z, Y, C, X, V, plus or minus.
        /// </summary>
        private static void RemoveCommandBindings(SyntaxEditor PatternLineEditor)
        {
            //  Cut, Copy, Paste undo, redo, zoom
            var list = new List<CommandBinding>();
            foreach (CommandBinding commandBinding in PatternLineEditor.CommandBindings)
            {
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"Undo")
                    list.Add(commandBinding);
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"Redo")
                    list.Add(commandBinding);
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"Cut")
                    list.Add(commandBinding);
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"Copy")
                    list.Add(commandBinding);
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"Paste")
                    list.Add(commandBinding);
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"ZoomIn")
                    list.Add(commandBinding);
                if ((commandBinding.Command as RoutedUICommand)?.Name == @"ZoomOut")
                    list.Add(commandBinding);
            }

            foreach (var commandBinding in list)
            {
                PatternLineEditor.CommandBindings.Remove(commandBinding);
            }

            //keyBindings
            var removeList = new List<KeyBinding>();
            foreach (KeyBinding inputBinding in PatternLineEditor.InputBindings)
            {
                if (inputBinding.Key == Key.Z && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
                if (inputBinding.Key == Key.Y && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
                if (inputBinding.Key == Key.C && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
                if (inputBinding.Key == Key.X && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
                if (inputBinding.Key == Key.V && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
                if (inputBinding.Key == Key.OemPlus && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
                if (inputBinding.Key == Key.OemMinus && inputBinding.Modifiers == ModifierKeys.Control)
                    removeList.Add(inputBinding);
            }

            foreach (var item in removeList)
            {
                PatternLineEditor.InputBindings.Remove(item);
            }
        }

        /// <summary>
        /// The divider row swallows every key so it can only change by clicking. In pattern rows
        /// only Ctrl shortcuts are handled: clipboard, adding or removing a row, and undo or redo
        /// through the report's UndoManager, after which the caret is put back where it was.
        /// </summary>
        private void PatternLineEditor_KeyDown(object sender, KeyEventArgs e)
        {
            var editor = sender as SyntaxEditor;
            if (editor != null && editor.Name == "MultiCOlumnDivider")
            {
                e.Handled = true;
                return;
            }

            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
              return;

            var oldOffset = editor.ActiveView.Selection.CaretPosition;
            switch (e.Key)
            {
                case Key.X:
                    CutPattern();
                    e.Handled = true;
                    break;

                case Key.V:
                    PastePattern();
                    e.Handled = true;
                    break;

                case Key.C:
                    CopyPattern();
                    e.Handled = true;
                    break;

                case Key.OemMinus:
                    RemoveCurrentPatternLine();
                    e.Handled = true;
                    break;

                case Key.OemPlus:
                    AddPatternBelowCurrentPatternLine();
                    e.Handled = true;
                    break;

                case Key.Z:
                    Report.UndoManager.Undo();
                    editor.ActiveView.Selection.CaretPosition = oldOffset;
                    e.Handled = true;
                    break;

                case Key.Y:
                    Report.UndoManager.Redo();
                    editor.ActiveView.Selection.CaretPosition = oldOffset;
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Always keeps at least one row; the highest-numbered row is the one removed.
        /// </summary>
        private void RemovePatternLineEditor()
        {
            if (PatternLinesEditor._PatternLineCount > 1)
            {
                if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + PatternLinesEditor._PatternLineCount))
                {
                    PatternLinesEditor.RemoveControl(PatternLinesEditor.Controls[_patternlineeditor + PatternLinesEditor._PatternLineCount]);
                    PatternLinesEditor._PatternLineCount -= 1;
                    RearrangeEditors();
                }
                RaisePatternSideControlViewEvent();
            }
        }

        /// <summary>
        /// The divider row has no lexer or indent provider and no DocumentTextChanged handler, so
        /// its text never reaches the pattern lines. Only clicks change it.
        /// </summary>
        private string AddMultiColumnDivider(bool reordereditors = true)
        {
            SyntaxEditor editor = new SyntaxEditor();

            editor.AcceptsTab = false;
            editor.AllowDrag = false;
            editor.CanCutCopyBlankLineWhenNoSelection = true;
            editor.CanCutCopyDragWithRtf = true;
            editor.IsDefaultContextMenuEnabled = false;
            editor.IsWhitespaceVisible = false;

            editor.KeyDown += PatternLineEditor_KeyDown;

            EditorDocument lDocument = new EditorDocument { LineNumberOrigin = 0 };
            lDocument.Language.UnregisterLexer(); // this would prevent unwanted tagging
            editor.IsMultiLine = false;
            editor.Document = lDocument;

            editor.IsDragDropTextReselectEnabled = false;
            editor.FontFamily = CurrentPatternEditor.FontFamily;
            editor.FontSize = CurrentPatternEditor.FontSize;
            editor.SelectionModesAllowed = SelectionModes.ContinuousStream;
            editor.SelectionCollapsesOnCopy = false;
            editor.SelectionCollapsesToAnchor = false;
            editor.Document.Language.UnregisterIndentProvider();
            editor.Margin = new Thickness(0, 0, 0, 0);
            editor.Padding = new Thickness(40, 0, 0, 0);
            editor.IsIndicatorMarginVisible = true;
            editor.IsLineNumberMarginVisible = false;
            editor.CanMoveCaretToNextLineAtLineEnd = false;
            editor.CanMoveCaretToPreviousLineAtLineStart = false;
            editor.Name = "MultiCOlumnDivider";
            PatternLinesEditor.AddControl(editor, @"MultiCOlumnDivider");
            editor.ScrollToCaretOnSelectAll = false;
            editor.CanSplitHorizontally = false;
            editor.TabIndex = 0;
            editor.IsOverwriteModeActive = false;
            editor.IsCurrentLineHighlightingEnabled = false;

          editor.PreviewMouseLeftButtonUp += MultiCOlumnDivider_MouseDown;

          if (reordereditors)
            RearrangeEditors();

          return editor.Name;
        }

        /// <summary>
        /// Rearranging after removal keeps the remaining rows in order.
        /// </summary>
        private void RemoveMultiColumnDivider()
        {
            if (PatternLinesEditor.Controls.ContainsKey(@"MultiCOlumnDivider"))
            {
                PatternLinesEditor.RemoveControl(PatternLinesEditor.Controls["MultiCOlumnDivider"]);
                RearrangeEditors();
            }
        }

        /// <summary>
        /// A click toggles a '|' at the caret: a space becomes '|', and an existing '|' becomes a
        /// space unless it is the only one. Clicks beyond the text are ignored. The resulting
        /// column starts and multi-column state are then sent to the model.
        /// </summary>
        private void MultiCOlumnDivider_MouseDown(object sender, MouseEventArgs e)
        {
            var editor = PatternLinesEditor.Controls[@"MultiCOlumnDivider"];


            if (string.IsNullOrEmpty(editor.Document.CurrentSnapshot.Text) ||
                editor.Document.CurrentSnapshot.Text.Length <= editor.ActiveView.Selection.EndOffset)
                return;

            if (editor.Document.CurrentSnapshot.Text[editor.ActiveView.Selection.EndOffset] != '|')
            {
                editor.ActiveView.TextChangeActions.PerformOverwriteTyping("|");
                editor.Document.SetText(GetPaddedPatternText(editor.Document.CurrentSnapshot.Text, LineLength));
            }
            else
            {
                if (GetRegionCOlumnStarts(editor.Document.CurrentSnapshot.Text).Count == 1)
                    return;
                editor.Document.SetText(GetPaddedPatternText(editor.Document.CurrentSnapshot.Text.Remove(editor.ActiveView.Selection.EndOffset, 1).Insert(editor.ActiveView.Selection.EndOffset, " "), LineLength));
            }

            editor.Focus();
            var prop = CurrentLayout.GetKeyProperties();
            prop.IsMultiColumnRegion = checkBoxMultiCOlumn.IsChecked == true;
            prop.RegionColumnStarts = GetRegionCOlumnStarts(editor.Document.CurrentSnapshot.Text);
            RaiseMultiColumnPropertiesChanged(prop);
        }

        /// <summary>
        /// Returns every '|' column: "|    |" gives 0 and 5.
        /// </summary>
        private List<int> GetRegionCOlumnStarts(string text)
        {
            var cOlumnStarts = new List<int>();

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '|')
                    cOlumnStarts.Add(i);
            }

            return cOlumnStarts;
        }

        /// <summary>
        /// Builds the divider text from sorted starts: 0 and 40 give '|', 39 spaces, then '|' at
        /// column 40. The result is padded to LineLength and scrolled to match the current row.
        /// </summary>
        private void PopulateRegionColumnStarts(List<int> columnStarts)
        {
            var editor = PatternLinesEditor.Controls[@"MultiCOlumnDivider"];

            var text = "";
            foreach (var item in columnStarts.OrderBy(item => item))
            {
                text += new string(' ', item - text.Length);
                text += "|";
            }

            editor.Document.SetText(GetPaddedPatternText(text, LineLength));
            editor.ActiveView.Scroller.ScrollTo(CurrentPatternEditor.ActiveView.ScrollState);

        }

        /// <summary>
        /// Takes the numbered rows out in order and the divider last, then adds them back in that
        /// order, so the divider always ends up below every pattern row. Line rows are added back
        /// with an empty name and the divider with its own.
        /// </summary>
        private void RearrangeEditors()
        {
            var tempEditorsQueue = new Queue<(string Name, SyntaxEditor Editor)>();

            // Move line-editors
            for (int i = 1; i <= PatternLinesEditor._PatternLineCount; i++)
            {
                if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + i))
                {
                    tempEditorsQueue.Enqueue((string.Empty, PatternLinesEditor.Controls[_patternlineeditor + i]));
                    PatternLinesEditor.RemoveControl(PatternLinesEditor.Controls[_patternlineeditor + i]);
                }
            }
            // Move Multicolumn divider
            if (PatternLinesEditor.Controls.ContainsKey(@"MultiCOlumnDivider"))
            {
                tempEditorsQueue.Enqueue((@"MultiCOlumnDivider",PatternLinesEditor.Controls["MultiCOlumnDivider"])); 
                PatternLinesEditor.RemoveControl(PatternLinesEditor.Controls["MultiCOlumnDivider"]);
            }

            while (tempEditorsQueue.Count > 0)
            {
                var editorTuple = tempEditorsQueue.Dequeue();
                var (name, editor) = editorTuple;
                PatternLinesEditor.AddControl(editor, name);
            }
        }

        /// <summary>
        /// The position is used as the character of the anchor text position and as the horizontal
        /// offset, so every row and the divider show the same columns.
        /// </summary>
        internal void SetSCrollPosition(double position)
        {
            foreach (SyntaxEditor syntaxEditor in PatternLineEditors)
            {
                var TextScrollPos = new TextViewScrollState(new TextPosition((int)position, 0),
                    TextViewVerticalAnchorPlacement.TextStart, 0, position);
            
                syntaxEditor.ActiveView.Scroller.ScrollTo(TextScrollPos);
            }

            if (PatternLinesEditor.Controls.ContainsKey(@"MultiCOlumnDivider"))
            {
                var multiHeaderDividerEditor = PatternLinesEditor.Controls[@"MultiCOlumnDivider"];
                var TextScrollPos = new TextViewScrollState(new TextPosition((int)position, 0), position);

                multiHeaderDividerEditor.ActiveView.Scroller.ScrollTo(TextScrollPos);
            }


        }

        /// <summary>
        /// Applies localized labels to the static controls on top of the base strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelApplyTo.Content = Localizable.Controls.TopControlRegion_labelApplyTo_Text;
            checkBoxCaseSensitive.Content = Localizable.Controls.TopControlRegion_checkBoxCaseSensitive_Text;
            checkBoxIsRegularExpression.Content = Localizable.Controls.TopControlRegion_checkBoxIsRegularExpression_Text;
            label2.Content = Localizable.Controls.TopControlRegion_label2_Text;
            groupBoxPattern.Header = Localizable.Controls.TopControlRegion_groupBoxPattern_Text;
            checkBoxFloatingPattern.Content = Localizable.Controls.TopControlRegion_checkBoxFloatingPattern_Text;
        }

        /// <summary>
        /// Ignored during refresh. Turning it on creates a blank divider if needed, and both
        /// directions send the default starts 0 and LineLength / 2 to the model; with LineLength
        /// 132 that is 0 and 66.
        /// </summary>
        private void CheckBoxMultiCOlumn_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            if (checkBoxMultiCOlumn.IsChecked == true)
            {
                if (!PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
                {
                    AddMultiColumnDivider();
                }
                PatternLinesEditor.Controls["MultiCOlumnDivider"].Document.SetText(GetPaddedPatternText("", LineLength));
            }
            else
            {
                RemoveMultiColumnDivider();
            }

            var prop = CurrentLayout.GetKeyProperties();
            prop.IsMultiColumnRegion = checkBoxMultiCOlumn.IsChecked == true;
            prop.RegionColumnStarts = new List<int> { 0, LineLength / 2 };
            RaiseMultiColumnPropertiesChanged(prop);
            buttonMultiCOlumn.IsEnabled = checkBoxMultiCOlumn.IsChecked == true;
        }


        private void ButtonMultiCOlumn_Click(object sender, EventArgs e)
        {
            ShowMultiCOlumnEditor();
        }

        /// <summary>
        /// The modal editor starts from the layout's current starts and width; its starts are sent
        /// to the model only when it closes with a true result.
        /// </summary>
        private void ShowMultiCOlumnEditor()
        {
            MultiColumnRegionPropertiesWPF f = new MultiColumnRegionPropertiesWPF
            {
                ReportLayout = CurrentLayout,
                DataWidth = LineLength,
                RegionColumnStarts = CurrentLayout.RegionColumnStarts
            };
            f.RefreshView();
            if (f.ShowDialog() == true)
            {
                var prop = CurrentLayout.GetKeyProperties();
                prop.IsMultiColumnRegion = checkBoxMultiCOlumn.IsChecked == true;
                prop.RegionColumnStarts = f.RegionColumnStarts;
                RaiseMultiColumnPropertiesChanged(prop);
            }
        }

        public void RaiseMultiColumnPropertiesChanged(KeyRegionProperties prop)
        {
            RaiseRegionPropertiesChanged(prop);
        }

        /// <summary>
        /// Overwrite typing keeps the row length, and the padding check then makes sure it still
        /// equals LineLength before all rows are sent.
        /// </summary>
        public void AddCharacter(char charToAdd)
        {
            _ChangingPattern = true;
            CurrentPatternEditor.ActiveView.TextChangeActions.PerformOverwriteTyping(charToAdd.ToString());
            CheckAndFixPatternLength();
            RaisePatternLinesChangedEvent(GetPatternText());
            _ChangingPattern = false;
        }

        /// <summary>
        /// Cuts the selection, or the whole row when nothing is selected. The row is then padded
        /// back to LineLength and all rows are sent, with _ChangingPattern set so the text events
        /// are ignored.
        /// </summary>
        public void CutPattern()
        {
            _isProgrameticSet = true;
            _ChangingPattern = true;
            if (CurrentPatternEditor.ActiveView.SelectedText.Length >= 1)
            {
                Clipboard.SetText(CurrentPatternEditor.ActiveView.SelectedText);
                CurrentPatternEditor.ActiveView.SelectedText = string.Empty;
            }
            else
            {
                Clipboard.SetText(CurrentPatternEditor.Text);
                CurrentPatternEditor.Text = string.Empty;
            }
            CheckAndFixPatternLength();
            RaisePatternLinesChangedEvent(GetPatternText());
            _isProgrameticSet = false;
            _ChangingPattern = false;
        }

        /// <summary>
        /// Allowed only below five rows. The new pattern goes right after the current row, the
        /// model is updated, and the view is refreshed; exceptions are shown as messages.
        /// </summary>
        public void AddPatternBelowCurrentPatternLine()
        {
            if (IsAddPatternActive())
            {
                try
                {
                    var prop = CurrentLayout.GetKeyProperties();
                    prop.Patterns = HandleAddingPatternInBetweenPatterns(prop);
                    Report.ChangePattern(prop, UdActionType.LinePatternAdded);
                    RefreshView();
                    RearrangeEditors();
                }
                catch (Exception exception)
                {
                    Selmerel.WindowsControls.InfoBoxWPF.ShowMessage(exception.Message);
                }
            }
            RaisePatternSideControlViewEvent();
        }

        /// <summary>
        /// The current row's number gives the insert point: with three patterns and row 2 current
        /// (index 1), the result is p0, p1, new, p2.
        /// </summary>
        private List<LinePattern> HandleAddingPatternInBetweenPatterns(KeyRegionProperties prop)
        {
            var patterns = new List<LinePattern>();

            var index = int.Parse((CurrentPatternEditor.Name).GetTrailingDigits()) - 1;

            for (int i = 0; i < PatternLinesEditor._PatternLineCount; i++)
            {
                patterns.Add(prop.Patterns[i]);

                if (index == i)
                {
                    patterns.Add(new LinePattern());
                }
            }

            return patterns;
        }

        /// <summary>
        /// Allowed only with more than one row. The model removes the current pattern if it is in
        /// the layout, and the layout's single Pattern is then set to its first remaining pattern.
        /// </summary>
        public void RemoveCurrentPatternLine()
        {
            if (IsRemovePatternActive())
            {
                try
                {
                    if (CurrentLayout.Patterns.Contains(CurrentPattern))
                    {
                        var prop = CurrentLayout.GetKeyProperties();
                        prop.Patterns.RemoveAt(CurrentLayout.Patterns.IndexOf(CurrentPattern));
                        Report.ChangePattern(prop, UdActionType.LinePatternRemoved);
                        RefreshView();
                    }
                    RearrangeEditors();
                    CurrentLayout.Pattern = CurrentLayout.Patterns[0];
                }
                catch (Exception exception)
                {
                    Selmerel.WindowsControls.InfoBoxWPF.ShowMessage(exception.Message);
                }
            }
            RaisePatternSideControlViewEvent();
        }

        /// <summary>
        /// Copies the selection, or the whole row when nothing is selected; any exception,
        /// including clipboard failures, is ignored.
        /// </summary>
        public void CopyPattern()
        {
            try
            {
                if (CurrentPatternEditor.ActiveView.SelectedText.Length >= 1)
                {
                    Clipboard.SetText(CurrentPatternEditor.ActiveView.SelectedText);
                }
                else
                {
                    Clipboard.SetText(CurrentPatternEditor.Text);
                }
                RefreshView();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Clipboard text shorter than LineLength replaces the selection; longer text replaces the
        /// whole row. Any exception is ignored.
        /// </summary>
        public void PastePattern()
        {
            try
            {
                if (Clipboard.GetText().Length < LineLength)
                {
                    CurrentPatternEditor.ActiveView.SelectedText = Clipboard.GetText();
                }
                else
                {
                    CurrentPatternEditor.Text = Clipboard.GetText();
                }
                RefreshView();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A single row can never be removed.
        /// </summary>
        public bool IsRemovePatternActive()
        {
            return PatternLinesEditor._PatternLineCount > 1;
        }

        /// <summary>
        /// Five rows at most.
        /// </summary>
        public bool IsAddPatternActive()
        {
            const int PatternLineCount = 5;
            return PatternLinesEditor._PatternLineCount < PatternLineCount;
        }

        #endregion
        #region IDocumentObserver Members

        /// <summary>
        /// Ignored while a refresh runs; otherwise it blocks re-entry, stamps the report's update
        /// time and reacts to layout and pattern add, remove or property transactions. Other action
        /// types, LinePatternTextChanged among them, only update the time. A TransferException is
        /// shown as a validation message, and the flags are reset in every case.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            if (_ModifiedByRefresh) return;
            _ModifiedByRefresh = true;
            try
            {
                IsObserving = false;
                var undtx = (UdDocumentTransaction)transaction;
                Report.UpdateDtTm = DateTime.Now;
                try
                {
                    switch (undtx.ActionType)
                    {
                        case UdActionType.LayoutChanged:
                        {
                            // Only the checkbox is synced here; _ModifiedByRefresh keeps its
                            // handler from sending the value back.
                            checkBoxMultiCOlumn.IsChecked = CurrentLayout?.IsMultiColumnRegion ?? false;
                            break;
                        }
                        case UdActionType.LinePatternPropertiesChanged:
                        case UdActionType.LinePatternAdded:
                        case UdActionType.LinePatternRemoved:
                        {
                            SetPatternText();
                            break;
                        }
                    }
                }
                catch (TransferException ex)
                {
                    InfoBoxWPF.ShowValidation(this, ex.Message);
                }
            }
            finally
            {
                _ModifiedByRefresh = false;
                IsObserving = true;
            }
        }

        #endregion

        #region **Methods: ViewProperties**

      
        /// <summary>
        /// returns true if Editor for this layout is Showing Pattern Lines
        /// </summary>
        public bool ShowingPattern
        {
            // False when no row is current or the current row is not visible.
            get { return CurrentPatternEditor?.Visibility == Visibility.Visible; }
        }

        #endregion //**Methods: ViewProperties**
    }

}
