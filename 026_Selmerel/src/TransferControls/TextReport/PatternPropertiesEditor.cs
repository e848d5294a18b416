/*
 * Lets the user edit the line patterns of the current report layout, with one single-line
 * SyntaxEditor per pattern stacked inside PatternLinesEditor, plus controls for each pattern's
 * match options and for the region's multi-column settings. User edits flow one way: a handler
 * reads the layout's key properties, changes them, and hands them to Report.ChangePattern or
 * Report.ChangeRegionKeyProperties. Changes come back through DocumentModified, which rebuilds the
 * editors from CurrentLayout.Patterns in SetPatternText. Two shared flags, _ModifiedByRefresh and
 * _ChangingPattern, stop code-driven control updates from being written back as user edits. Every
 * pattern line is padded or cut to LineLength, so SetAndShow reads LineLength before it assigns
 * CurrentLayout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.TransferFlowUI;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls.TextReport
{
    public partial class PatternPropertiesEditor : BaseUserControl, IPatternControl, ISideViewControl, IDocumentObserver
    {
        /// <summary>
        /// Backing field for Report; its setter uses the stored value to detach from the previous
        /// report.
        /// </summary>
        private UdDocument _Report;

        /// <summary>
        /// The setter unsubscribes from the old report before subscribing to the new one. Assigning
        /// the same report again removes and re-adds the handlers, so they never end up attached
        /// twice.
        /// </summary>
        public UdDocument Report
        {
            get => _Report;
            set
            {
                if (Report != null)
                {
                    Report.CurrentItemSelectionChanged -= Report_CurrentItemSelectionChanged;
                    Report.RemoveObserver(this);
                }

                _Report = value;
                _Report.AddObserver(this);
                Report.CurrentItemSelectionChanged += Report_CurrentItemSelectionChanged;
            }
        }

        /// <summary>
        /// Only a selection that has a layout but no field refreshes the editor, meaning the region
        /// itself became current. Field selections leave the pattern view unchanged.
        /// </summary>
        private void Report_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
        {
            if (e.Layout != null && e.Field == null)
            {
                SetAndShow();
            }
        }

        /// <summary>
        /// Looks up the document window only once, from the IDE's selected document, and stops if
        /// that is not a report-mining window.
        /// </summary>
        public void SetAndShow()
        {
            if(CurrentDocumentWindow == null)
                CurrentDocumentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowReportMining;

            if(CurrentDocumentWindow == null)
                return;

            // LineLength must be set before CurrentLayout, because the CurrentLayout setter runs
            // RefreshView, which pads pattern text to LineLength.
            LineLength = CurrentDocumentWindow.udLayoutViewer.ReportViewer.MaxLineLength;
            CurrentLayout = Report.CurrentLayout;
            SetPatternText();
        }

        /// <summary>
        /// Pattern editors are named with this prefix plus a 1-based number, for example
        /// "PatternLineEditor3". GetPatternIndex parses those trailing digits back into a
        /// zero-based index.
        /// </summary>
        private const string _patternlineeditor = "PatternLineEditor";
        /// <summary>
        /// True while a user edit is being pushed to the report, so RefreshView and the
        /// text-changed handler ignore the echo of that edit.
        /// </summary>
        private bool _ChangingPattern = false;
        /// <summary>
        /// Pixel height of one pattern editor. It sets the vertical step between stacked editors
        /// and the amount PatternLinesEditor grows or shrinks by.
        /// </summary>
        private readonly int _EditorHeight = 21;
        ReportLayout _CurrentLayout = null;
        private DocumentWindowReportMining _currentDocumentWindow;
        /// <summary>
        /// The setter moves the CurrentPatternLineChanged subscription from the old window to the
        /// new one, so only one window drives the selected line.
        /// </summary>
        public DocumentWindowReportMining CurrentDocumentWindow
        {
            get { return _currentDocumentWindow; }
            set
            {
                if (CurrentDocumentWindow != null)
                {
                    CurrentDocumentWindow.CurrentPatternLineChanged -= CurrentDocumentWindow_CurrentPatternLineChanged;
                }
                _currentDocumentWindow = value;
                if (CurrentDocumentWindow != null)
                {
                    CurrentDocumentWindow.CurrentPatternLineChanged += CurrentDocumentWindow_CurrentPatternLineChanged;
                }
            }
        }

        /// <summary>
        /// Keeps this control's current pattern line in step with the line selected in the document
        /// window.
        /// </summary>
        private void CurrentDocumentWindow_CurrentPatternLineChanged(object sender, CurrentPatternLineEventArgs e)
        {
            SetCurrentPatternByIndex(e.Current);
        }

        /// <summary>
        /// The editor whose LinePattern, stored in its Tag, the checkboxes and the apply-to-line
        /// spinner currently show.
        /// </summary>
        private QuaneniaSoftware.SyntaxEditor.SyntaxEditor _CurrentPatternEditor = null;
        /// <summary>
        /// Set while code writes into the controls. Every value-changed handler returns early when
        /// it is set, so programmatic updates are not sent back to the report.
        /// </summary>
        private bool _ModifiedByRefresh = false;
        /// <summary>
        /// Container of the stacked pattern editors; its _PatternLineCount is the number of pattern
        /// editors that the add and remove methods maintain.
        /// </summary>
        public PatternLinesEditor PatternLinesEditor;
        private string _Name = "";

        #region Properties and Construction

        /// <summary>
        /// Width that every pattern line and the divider line are padded or truncated to; it stays
        /// -1 until SetAndShow reads it from the report viewer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LineLength { get; set; } = -1;

        /// <summary>
        /// Cleared for the duration of DocumentModified and set again in its finally block.
        /// </summary>
        public bool IsObserving { get; set; } = true;

        /// <summary>
        /// Initialize is skipped in design mode, so only the designer-built controls exist there.
        /// </summary>
        public PatternPropertiesEditor()
        {
            InitializeComponent();
            Dock = DockStyle.Fill;
            if (DesignMode)
                return;

            Initialize();
        }

        /// <summary>
        /// Clears both events, creates the pattern container and wires the first editor.
        /// AddPatternLineEditor attaches the same handlers to each later editor, so all editors
        /// share one set of handlers.
        /// </summary>
        private void Initialize()
        {
            TextPositionChanged = null;
            PatternFocusChanged = null;

            PatternLinesEditor = new PatternLinesEditor();
            // Overwrite mode replaces characters instead of inserting them, which keeps each
            // pattern line at its fixed width.
            PatternLinesEditor.PatternLineEditor1.OverwriteMode = true;
            PatternLinesEditor.PatternLineEditor1.CurrentLineHighlightingVisible = false;
            PatternLinesEditor.PatternLineEditor1.DocumentTextChanged += syntaxEditorPattern_DocumentTextChanged;
            PatternLinesEditor.PatternLineEditor1.SelectionChanged += syntaxEditorPattern_SelectionChanged;
            PatternLinesEditor.PatternLineEditor1.GotFocus += syntaxEditorPattern_GotFocus;
            PatternLinesEditor.PatternLineEditor1.LostFocus += syntaxEditorPattern_LostFocus;
            PatternLinesEditor.PatternLineEditor1.MouseDown += PatternLineEditor1_MouseDown;

            LoadLanguage();
            BuildToolbar();
            // Assigns the field directly rather than the property, so ShowPatternDetails does not
            // run before a layout exists.
            _CurrentPatternEditor = PatternLinesEditor.PatternLineEditor1;

            // Keeps both group boxes 30 px narrower than the control, with a floor of 300 px. For
            // example, a width of 400 gives 370, and a width of 320 gives 300.
            SizeChanged += SideControlRegion_SizeChanged;
            setLayoutForDockableWindow(Width - 30);
        }

        private void SideControlRegion_SizeChanged(object sender, EventArgs e)
        {
            if(Width > 320)
            {
                setLayoutForDockableWindow(Width - 30);
            }
            else
            {
                setLayoutForDockableWindow(300);
            }
        }

        /// <summary>
        /// Only the two group boxes are resized; their child controls keep their designer
        /// positions.
        /// </summary>
        private void setLayoutForDockableWindow(int width)
        {
            groupBoxPattern.Width = width;
            groupBoxRegion.Width = width;
        }

        /// <summary>
        /// Setting a different editor reloads the property controls from that editor's LinePattern.
        /// Setting the same editor again does nothing.
        /// </summary>
        public QuaneniaSoftware.SyntaxEditor.SyntaxEditor CurrentPatternEditor
        {
            get => _CurrentPatternEditor;
            set
            {
                if (_CurrentPatternEditor == value)
                    return;

                _CurrentPatternEditor = value;
                ShowPatternDetails();
            }
        }

        /// <summary>
        /// Null when the current editor has no LinePattern in its Tag; SetPatternText assigns these
        /// Tags.
        /// </summary>
        LinePattern CurrentPattern => CurrentPatternEditor.Tag as LinePattern;
        public bool PatternHasFocus => Visible && CurrentPatternEditor.Focused;
        /// <summary>
        /// Caret column in the current editor, taken from the end of its selection.
        /// </summary>
        public int CurrentPatternPosition => CurrentPatternEditor.SelectedView.Selection.EndEditPosition.Character;
        /// <summary>
        /// Assigning a non-null layout triggers RefreshView immediately; assigning null only clears
        /// the field.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportLayout CurrentLayout { get => _CurrentLayout; set { _CurrentLayout = value; if (_CurrentLayout != null) RefreshView(); } }
        /// <summary>
        /// Collects the pattern editors numbered 1 to _PatternLineCount that actually exist, in
        /// order. The multi-column divider is not included because its name lacks the prefix.
        /// </summary>
        List<SyntaxEditor> PatternLineEditors
        {
            get
            {
                List<SyntaxEditor> editors = new List<SyntaxEditor>();

                for (int i = 1; i <= PatternLinesEditor._PatternLineCount; i++)
                {
                    if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + i.ToString()))
                    {
                        editors.Add((SyntaxEditor)PatternLinesEditor.Controls[_patternlineeditor + i.ToString()]);
                    }
                }
                return editors;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Loads the pattern grammar from an embedded XML resource into the first editor's document
        /// only. Any exception is shown in an error box instead of propagating.
        /// </summary>
        private void LoadLanguage()
        {
            try
            {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selmerel.TransferFlowUI.TextReport.Fixed_Length.PatternGrammar.xml");
                PatternLinesEditor.PatternLineEditor1.Document.LoadLanguageFromXml(stream);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Raised when a pattern editor loses focus, and from GotFocus once a layout is loaded.
        /// </summary>
        public event EventHandler<EventArgs> PatternFocusChanged;

        public void syntaxEditorPattern_LostFocus(object sender, EventArgs e)
        {
            RaisePatternFocusChanged();
        }

        private void RaisePatternFocusChanged()
        {
            if (PatternFocusChanged != null)
                PatternFocusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The clicked editor becomes current, which refreshes the property controls. Then
        /// PatternMouseClicked and CurrentPatternLineChanged are raised, the latter carrying the
        /// zero-based index of that editor.
        /// </summary>
        public void PatternLineEditor1_MouseDown(object sender, MouseEventArgs e)
        {
            CurrentPatternEditor = sender as QuaneniaSoftware.SyntaxEditor.SyntaxEditor;
            RaisePatternMouseClicked();
            this.CurrentPatternLineChanged?.Invoke(this, new CurrentPatternLineEventArgs() { Current = GetPatternIndex() });
        }

        public event EventHandler<EventArgs> PatternMouseClicked;

        private void RaisePatternMouseClicked()
        {
            if (PatternMouseClicked != null)
                PatternMouseClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ignored during a refresh and while no layout is loaded.
        /// </summary>
        public void syntaxEditorPattern_GotFocus(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (CurrentLayout == null)
                return;

            CurrentPatternEditor.Focus();
            RaisePatternFocusChanged();
        }

        /// <summary>
        /// True only when both arrays have the same length and equal strings at every position. For
        /// example, {"AB","C"} against {"AB","D"} gives false.
        /// </summary>
        private bool ComparePatterns(string[] list1, string[] list2)
        {
            if (list1.Length != list2.Length)
                return false;

            return !list1.Where((t, i) => !t.Equals(list2[i])).Any();
        }

        /// <summary>
        /// Any selection move in any pattern editor is reported as the current editor's caret
        /// column.
        /// </summary>
        public void syntaxEditorPattern_SelectionChanged(object sender, SelectionEventArgs e)
        {
            RaiseTextPositionChangedEvent();
        }

        /// <summary>
        /// Handles typing, deleting a selection and inserting a tab by padding or trimming the line
        /// back to LineLength. Afterwards, every modification pushes all pattern lines to the
        /// report.
        /// </summary>
        public void syntaxEditorPattern_DocumentTextChanged(object sender, DocumentModificationEventArgs e)
        {
            if (_ChangingPattern || _ModifiedByRefresh) return;

            _ChangingPattern = true;
            try
            {
                if (e.Modification.Type == DocumentModificationType.InsertCharOverwriteMode)
                {
                    // The caret column is captured before CheckAndFixPatternLength may replace the
                    // whole text, then written back. For overwrite typing, the value written back
                    // is one less than the end-edit column.
                    int offSet = CurrentPatternEditor.SelectedView.Selection.EndEditPosition.Character - 1;
                    CheckAndFixPatternLength();
                    CurrentPatternEditor.Caret.Offset = offSet;
                }
                else if (e.Modification.Type == DocumentModificationType.DeleteTextSelection)
                {
                    int offSet = CurrentPatternEditor.SelectedView.Selection.EndEditPosition.Character;
                    CheckAndFixPatternLength();
                    CurrentPatternEditor.Caret.Offset = offSet;
                }
                else if (e.Modification.Type == DocumentModificationType.InsertTabString)
                {
                    int offSet = CurrentPatternEditor.SelectedView.Selection.EndEditPosition.Character;
                    CheckAndFixPatternLength();
                    CurrentPatternEditor.Caret.Offset = offSet;
                }

                // RaisePatternLinesChangedEvent compares these lines with the stored ones, so
                // modification types not handled above still reach the report only if the text
                // actually differs.
                var texAfter = GetPatternText();
                RaisePatternLinesChangedEvent(texAfter);
            }
            finally
            {
                // Runs even if pushing the change throws, so the flag never stays set. The
                // background span indicator is reapplied to the edited line.
                _ChangingPattern = false;
                if (CurrentPatternEditor.Text.Length > 0)
                {
                    AddBackgroundColorSpanIndicator(CurrentPatternEditor.Document);
                }
            }
        }

        /// <summary>
        /// Pads or truncates the current editor's text to LineLength. For example, with LineLength
        /// 10, "ABCDEFGHIJK" becomes "ABCDEFGHIJ". Callers set _ChangingPattern first, so the
        /// text-changed handler returns early if the replacement raises it again.
        /// </summary>
        private void CheckAndFixPatternLength()
        {
            // check line length and fix
            if (CurrentPatternEditor.Document.Text.Length == LineLength)
                return;

            CurrentPatternEditor.Document.Text = GetPaddedPatternText(CurrentPatternEditor.Document.Text, LineLength);
        }

        private void BuildToolbar()
        {
            new ReportMiningToolbarBuilder(null);
        }

        /// <summary>
        /// Sends nothing when no layout is loaded, or when the padded lines equal the stored
        /// pattern lines, so an edit that changes nothing creates no document change.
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
        /// Replaces the whole pattern list of the key properties and sends it as a properties
        /// change.
        /// </summary>
        private void RaisePatternPropertiesChangedEvent(List<LinePattern> patterns)
        {
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns = patterns;
            Report.ChangePattern(prop, UdActionType.LinePatternPropertiesChanged);
        }

        /// <summary>
        /// Appends the new pattern and sends LinePatternAdded. When that change comes back,
        /// DocumentModified runs SetPatternText, which creates the matching editor and raises
        /// _PatternLineCount.
        /// </summary>
        private void RaisePatternAddedEvent(LinePattern pattern)
        {
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns.Add(pattern);
            Report.ChangePattern(prop, UdActionType.LinePatternAdded);
        }

        /// <summary>
        /// Drops the last pattern in the key properties' list and sends LinePatternRemoved.
        /// SetPatternText then removes the highest-numbered editor when the change comes back
        /// through DocumentModified.
        /// </summary>
        private void RaisePatternRemovedEvent(LinePattern pattern)
        {
            var prop = CurrentLayout.GetKeyProperties();
            prop.Patterns.RemoveAt(prop.Patterns.Count - 1);
            Report.ChangePattern(prop, UdActionType.LinePatternRemoved);
        }

        public event EventHandler<CurrentPatternLineEventArgs> CurrentPatternLineChanged;

        /// <summary>
        /// Skipped while a user edit is being pushed or a refresh is already running. The flag
        /// stays set until the end, so the checkbox and spinner assignments below do not fire their
        /// handlers back into the report.
        /// </summary>
        public void RefreshView()
        {
            if (_ChangingPattern || _ModifiedByRefresh)
                return;

            _ModifiedByRefresh = true;

            if (ShowingPattern)
                SetPatternText();

            _Name = CurrentLayout.Name;

            // Caps the apply-to-line spinner at the layout's line count.
            numericUpDownApplyToLine.Maximum = CurrentLayout.LineCount;
            // The count spinner mirrors the number of editors, not the number of patterns in the
            // layout.
            numericUpDownPatternLinesCount.Value = PatternLinesEditor._PatternLineCount;
            checkBoxMultiCOlumn.Checked = CurrentLayout.IsMultiColumnRegion;
            // Falls back to the first editor if none is current, since ShowPatternDetails reads
            // from CurrentPatternEditor.
            if (CurrentPatternEditor == null)
            {
                CurrentPatternEditor = PatternLinesEditor.PatternLineEditor1;
            }

            ShowPatternDetails();

            // Header and footer layouts never show the multi-column options and always lose the
            // divider line.
            if (!CurrentLayout.IsHeaderOrFooter)
            {
                HandleAppendVisibility();
                buttonMultiCOlumn.Enabled = checkBoxMultiCOlumn.Checked;

                if (checkBoxMultiCOlumn.Checked)
                {
                    if (!PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
                    {
                        AddMultiColumnDivider();
                    }
                    // Redraws the divider's '|' marks from the layout's stored column starts.
                    PopulateRegionColumnStarts(CurrentLayout.RegionColumnStarts);
                }
                else
                {
                    RemoveMultiCOlumnDIvider();
                }
            }
            else
            {
                checkBoxMultiCOlumn.Visible = false;
                buttonMultiCOlumn.Visible = false;
                RemoveMultiCOlumnDIvider();
            }

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Multi-column controls are visible only for the report's data layout, and only when that
        /// layout's parent is named "Record".
        /// </summary>
        private void HandleAppendVisibility()
        {
            checkBoxMultiCOlumn.Visible = buttonMultiCOlumn.Visible = (Report.DataLayout == CurrentLayout && CurrentLayout.Parent.Name.Equals("Record"));
        }

        /// <summary>
        /// Saves and restores the previous flag value instead of clearing it, so a call from
        /// RefreshView keeps its suppression. ApplyToLine is clamped to the line count; for
        /// example, ApplyToLine 7 with LineCount 4 shows 4. Does nothing when the editor has no
        /// LinePattern.
        /// </summary>
        public void ShowPatternDetails()
        {
            LinePattern currentPAttern = CurrentPatternEditor.Tag as LinePattern;
            if (currentPAttern != null)
            {
                bool modified = _ModifiedByRefresh;
                _ModifiedByRefresh = true;
                numericUpDownApplyToLine.Value = Math.Min(currentPAttern.ApplyToLine, CurrentLayout.LineCount);
                checkBoxCaseSensitive.Checked = currentPAttern.IsCaseSensitiveMatch;
                checkBoxIsRegularExpression.Checked = currentPAttern.IsRegEx;
                checkBoxFloatingPattern.Checked = currentPAttern.IsFloatingPattern;
                // Float Fields is offered only while Floating Pattern is checked.
                checkBoxFloatFields.Visible = checkBoxFloatingPattern.Checked;
                checkBoxFloatFields.Checked = currentPAttern.FloatFields;
                // Case sensitivity is disabled for regular-expression patterns.
                checkBoxCaseSensitive.Enabled = !currentPAttern.IsRegEx;
                CurrentPatternEditor.Text = GetPaddedPatternText(currentPAttern.PatternText, LineLength);
                if (CurrentPatternEditor.Text.Length > 0)
                {
                    AddBackgroundColorSpanIndicator(CurrentPatternEditor.Document);
                }
                _ModifiedByRefresh = modified;
            }
        }

        /// <summary>
        /// Builds the object path from the report's root layout to the current layout, and
        /// identifies the region to change by that path's string form.
        /// </summary>
        private void RaiseRegionPropertiesChanged(KeyRegionProperties prop)
        {
            ObjectPath path = ObjectPath.GetPathForObject(Report.ReportLayout.Meta, CurrentLayout.Meta);
            Report.ChangeRegionKeyProperties(prop, path.ToString());
        }

        /// <summary>
        /// Rejects any value that is equal to or above the layout's line count. With LineCount 3,
        /// the value 3 is refused and 2 is accepted. A rejected value is set back to the pattern's
        /// stored ApplyToLine under suppression, so this handler does not run twice.
        /// </summary>
        private void numericUpDownApplyToLine_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            if (CurrentLayout.LineCount <= (int)numericUpDownApplyToLine.Value)
            {
                InfoBox.ShowValidation(Localization.Localizable.Messages.ApplyPatternToLineCountMustBeLessThanOrEqualToTheLineCountForTheRegion.Text);
                bool modified = _ModifiedByRefresh;
                _ModifiedByRefresh = true;
                numericUpDownApplyToLine.Value = CurrentPattern.ApplyToLine;
                _ModifiedByRefresh = modified;
                return;
            }

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            // Edits the pattern at the current editor's index, then sends the whole list.
            prop.Patterns[GetPatternIndex()].ApplyToLine = (int)numericUpDownApplyToLine.Value;

            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        /// <summary>
        /// Converts the current editor's name to a zero-based pattern index, for example
        /// "PatternLineEditor2" gives 1. It relies on the name ending in digits.
        /// </summary>
        private int GetPatternIndex()
        {
            return int.Parse(CurrentPatternEditor.Name.GetTrailingDigits()) - 1;
        }

        /// <summary>
        /// Stores the regex flag on the current pattern and enables case sensitivity only for
        /// non-regex patterns, matching ShowPatternDetails.
        /// </summary>
        private void checkBoxIsRegEx_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].IsRegEx = checkBoxIsRegularExpression.Checked;

            checkBoxCaseSensitive.Enabled = !prop.Patterns[GetPatternIndex()].IsRegEx;

            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].IsCaseSensitiveMatch = checkBoxCaseSensitive.Checked;

            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        /// <summary>
        /// Also shows or hides Float Fields right away, before the change comes back from the
        /// report.
        /// </summary>
        private void checkBoxFloatingPattern_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].IsFloatingPattern = checkBoxFloatingPattern.Checked;
            checkBoxFloatFields.Visible = checkBoxFloatingPattern.Checked;

            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        private void checkBoxFloatFields_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            prop.Patterns[GetPatternIndex()].FloatFields = checkBoxFloatFields.Checked;

            RaisePatternPropertiesChangedEvent(prop.Patterns);
        }

        public event EventHandler<TextPositionChangedEventArgs> TextPositionChanged;

        /// <summary>
        /// Reports the current editor's caret column, not the column of the editor that raised the
        /// selection change.
        /// </summary>
        public void RaiseTextPositionChangedEvent()
        {
            if (TextPositionChanged != null)
                TextPositionChanged(this, new TextPositionChangedEventArgs() { CurrentPosition = CurrentPatternEditor.SelectedView.Selection.EndEditPosition.Character });
        }
        #endregion

        #region Methods

        /// <summary>
        /// Reads editors 1 to _PatternLineCount by name and pads each line, so every returned
        /// string is LineLength long when LineLength is positive.
        /// </summary>
        private string[] GetPatternText()
        {
            List<string> patterns = new List<string>();
            for (int i = 1; i <= PatternLinesEditor._PatternLineCount; i++)
            {
                SyntaxEditor editor = (SyntaxEditor)PatternLinesEditor.Controls[_patternlineeditor + i.ToString()];
                // add line to collection of patterns
                patterns.Add(GetPaddedPatternText(editor.Document.Text, this.LineLength));
            }
            return patterns.ToArray();
        }

        /// <summary>
        /// Rebuilds the editors from the layout's patterns. The first editor is always reused,
        /// surplus editors are removed from the end, missing ones are appended, and each editor
        /// gets the matching LinePattern as its Tag. If the layout has no patterns, the editors
        /// stay as they are.
        /// </summary>
        public void SetPatternText()
        {
            if (CurrentLayout == null)
                return;

            bool modified = _ModifiedByRefresh;

            try
            {
                _ModifiedByRefresh = true;

                // Remembered before rebuilding so the same line can be selected again afterwards.
                int currentPatternIndex = CurrentPatternEditor != null ? GetPatternIndex() : -1;

                List<string> patterns = new List<string>();
                foreach (LinePattern pattern in this.CurrentLayout.Patterns)
                {
                    patterns.Add(pattern.PatternText);
                }

                if (patterns.Count > 0)
                {
                    //set first           
                    PatternLinesEditor.PatternLineEditor1.Text = GetPaddedPatternText(patterns[0], LineLength);
                    if (PatternLinesEditor.PatternLineEditor1.Text.Length > 0)
                    {
                        AddBackgroundColorSpanIndicator(PatternLinesEditor.PatternLineEditor1.Document);
                    }
                    PatternLinesEditor.PatternLineEditor1.Tag = this.CurrentLayout.Patterns[0];

                    // Puts the first editor back into the container if it is not there.
                    if (!PatternLinesEditor.Controls.Contains(PatternLinesEditor.PatternLineEditor1))
                        PatternLinesEditor.Controls.Add(PatternLinesEditor.PatternLineEditor1);

                    //Remove extra textboxes
                    while (PatternLinesEditor._PatternLineCount > patterns.Count)
                    {
                        // Removal always takes the highest-numbered editor, so editors 1 to
                        // patterns.Count survive.
                        RemovePatternLineEditor();
                    }

                    // Starts at 2 because the first editor was filled above. Editor i holds
                    // pattern i-1.
                    for (int i = 2; i <= patterns.Count; i++)
                    {
                        // Added without reordering, because new editors are appended after the
                        // existing ones in order.
                        if (PatternLinesEditor.Controls[_patternlineeditor + i.ToString()] == null)
                            AddPatternLineEditor(false);

                        SyntaxEditor textBox = (SyntaxEditor)PatternLinesEditor.Controls[_patternlineeditor + i.ToString()];
                        textBox.Text = GetPaddedPatternText(patterns[i - 1], LineLength);
                        textBox.Tag = CurrentLayout.Patterns[i - 1];

                        if (textBox.Text.Length > 0)
                        {
                            AddBackgroundColorSpanIndicator(textBox.Document);
                        }
                    }
                }

                //set focus
                if (currentPatternIndex != -1)
                    SetCurrentPatternByIndex(currentPatternIndex);

            }
            finally
            {
                _ModifiedByRefresh = modified;
            }

        }

        /// <summary>
        /// Converts the zero-based index to an editor name. If that editor no longer exists, for
        /// example after lines were removed, the current editor stays unchanged.
        /// </summary>
        private void SetCurrentPatternByIndex(int currentPatternIndex)
        {
            //set focus
            if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + (currentPatternIndex + 1).ToString()))
            {
                CurrentPatternEditor = (SyntaxEditor)PatternLinesEditor.Controls[_patternlineeditor + (currentPatternIndex + 1).ToString()];
            }
        }

        /// <summary>
        /// Null becomes empty, a length of 0 returns the text unchanged, longer text is cut and
        /// shorter text is padded with spaces on the right. For example, ("AB", 5) gives "AB   "
        /// and ("ABCDEFG", 5) gives "ABCDE".
        /// </summary>
        private string GetPaddedPatternText(string pattern, int length)
        {
            if (pattern == null)
                pattern = string.Empty;

            if (length == 0)
                return pattern;

            if (pattern.Length > length)
            {
                return pattern.Substring(0, length);
            }

            if (pattern.Length < length)
            {
                return pattern.PadRight(length);
            }
            return pattern;
        }

        /// <summary>
        /// Adds or removes one pattern at a time through the report. Each round trip through
        /// DocumentModified changes _PatternLineCount until it matches the spinner.
        /// </summary>
        private void numericUpDownPatternLinesCount_ValueChanged(object sender, EventArgs e)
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
        /// Creates a single-line editor configured like the first one and places it one
        /// _EditorHeight below the current last editor. The count is raised before naming, so with
        /// two editors the new one is "PatternLineEditor3". Returns the new name.
        /// </summary>
        private string AddPatternLineEditor(bool reordereditors = true)
        {

            SyntaxEditor textbox = new QuaneniaSoftware.SyntaxEditor.SyntaxEditor();

            textbox.AcceptsTab = false;
            textbox.AllowDrag = false;
            textbox.AutoReplaceTriggersEnabled = false;
            textbox.CutCopyBlankLineWhenNoSelection = false;
            textbox.CutCopyDragWithRtf = false;
            textbox.DefaultContextMenuEnabled = false;
            Document document1 = new Document();

            document1.AutoLineNumberingBase = 0;
            document1.LexicalParsingEnabled = false;
            document1.Multiline = false;
            textbox.Document = document1;
            textbox.Dock = DockStyle.Bottom;
            textbox.DragDropTextReselectEnabled = false;

            // Font and margin width are copied from the current editor so all lines align.
            textbox.Font = CurrentPatternEditor.Font;
            textbox.HideSelection = true;
            textbox.IndentType = IndentType.None;
            textbox.IndicatorMarginWidth = 58;
            textbox.IndicatorMarginVisible = true;
            textbox.LineNumberMarginVisible = false;
            textbox.LineNumberMarginWidth = CurrentPatternEditor.LineNumberMarginWidth;
            // Position is taken from the editor that is last before the count is incremented.
            textbox.Location = new System.Drawing.Point(0, PatternLinesEditor.Controls[_patternlineeditor + PatternLinesEditor._PatternLineCount.ToString()].Location.Y + _EditorHeight);
            textbox.MoveCaretToNextLineAtLineEnd = false;
            textbox.MoveCaretToPreviousLineAtLineStart = false;
            PatternLinesEditor._PatternLineCount++;
            textbox.Name = _patternlineeditor + PatternLinesEditor._PatternLineCount.ToString();
            PatternLinesEditor.Controls.Add(textbox);

            textbox.ScrollBarType = QuaneniaSoftware.SyntaxEditor.ScrollBarType.ShowAlways;
            textbox.ScrollToCaretOnSelectAll = false;
            textbox.SelectionModesEnabled = QuaneniaSoftware.SyntaxEditor.SelectionModes.None;
            textbox.SelectionMovesOnRightClick = false;
            textbox.Size = new System.Drawing.Size(832, _EditorHeight);
            textbox.SplitType = QuaneniaSoftware.SyntaxEditor.SyntaxEditorSplitType.None;
            textbox.TabIndex = 0;
            textbox.TabStop = false;

            // Wires the same handlers as the first editor, so edits and clicks on this line behave
            // the same way.
            textbox.DocumentTextChanged += syntaxEditorPattern_DocumentTextChanged;
            textbox.SelectionChanged += syntaxEditorPattern_SelectionChanged;
            textbox.OverwriteMode = true;
            textbox.CurrentLineHighlightingVisible = false;

            textbox.GotFocus += syntaxEditorPattern_GotFocus;
            textbox.LostFocus += syntaxEditorPattern_LostFocus;
            textbox.MouseDown += PatternLineEditor1_MouseDown;

            // The container grows by one editor height for each added line.
            PatternLinesEditor.Size = new Size(PatternLinesEditor.Size.Width, PatternLinesEditor.Size.Height + _EditorHeight);

            if (reordereditors)
                RearrangeEditors();

            return textbox.Name;
        }

        private void AddBackgroundColorSpanIndicator(Document document)
        {
            SpanIndicatorLayer backColorSpanIndicatorLayer = new SpanIndicatorLayer("BackColor", 1);
            document.SpanIndicatorLayers.Clear();
            document.SpanIndicatorLayers.Add(backColorSpanIndicatorLayer);

            DocumentPosition startPosition = new DocumentPosition(0, 0);
            DocumentPosition endPosition = new DocumentPosition(0, 500);

            backColorSpanIndicatorLayer.Add(new PatternSpanIndicator(new PatternRange(0, 0, 0, 500)),
                new TextRange(document.PositionToOffset(startPosition), document.PositionToOffset(endPosition)));
        }

        /// <summary>
        /// Removes editors until only the first one is left.
        /// </summary>
        private void RemoveAllPatternLineEditors()
        {
            while (PatternLinesEditor._PatternLineCount > 1)
                RemovePatternLineEditor();
        }

        /// <summary>
        /// Only the highest-numbered editor is removed, and the first editor never is. The
        /// container shrinks by one editor height, then the remaining controls are re-added in
        /// order.
        /// </summary>
        private void RemovePatternLineEditor()
        {
            if (PatternLinesEditor._PatternLineCount > 1)
            {
                if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + PatternLinesEditor._PatternLineCount.ToString()))
                {
                    SuspendLayout();
                    PatternLinesEditor.Controls.Remove(PatternLinesEditor.Controls[_patternlineeditor + PatternLinesEditor._PatternLineCount.ToString()]);
                    PatternLinesEditor._PatternLineCount--;
                    PatternLinesEditor.Size = new Size(PatternLinesEditor.Size.Width, PatternLinesEditor.Size.Height - _EditorHeight);
                    ResumeLayout();
                    RearrangeEditors();
                }
            }
        }

        /// <summary>
        /// Builds the divider line with the same settings as a pattern editor but under a fixed
        /// name. It leaves _PatternLineCount unchanged and wires only MouseDown, so its edits never
        /// reach the pattern handlers.
        /// </summary>
        private string AddMultiColumnDivider(bool reordereditors = true)
        {

            SyntaxEditor textbox = new QuaneniaSoftware.SyntaxEditor.SyntaxEditor();

            textbox.AcceptsTab = false;
            textbox.AllowDrag = false;
            textbox.AutoReplaceTriggersEnabled = false;
            textbox.CutCopyBlankLineWhenNoSelection = false;
            textbox.CutCopyDragWithRtf = false;
            textbox.DefaultContextMenuEnabled = false;
            Document document1 = new Document();

            document1.AutoLineNumberingBase = 0;
            document1.LexicalParsingEnabled = false;
            document1.Multiline = false;
            textbox.Document = document1;
            textbox.Dock = DockStyle.Bottom;
            textbox.DragDropTextReselectEnabled = false;

            textbox.Font = CurrentPatternEditor.Font;
            textbox.HideSelection = true;
            textbox.IndentType = IndentType.None;
            textbox.IndicatorMarginWidth = 58;
            textbox.IndicatorMarginVisible = true;
            textbox.LineNumberMarginVisible = false;
            textbox.LineNumberMarginWidth = CurrentPatternEditor.LineNumberMarginWidth;
            textbox.Location = new System.Drawing.Point(0, PatternLinesEditor.Controls[_patternlineeditor + PatternLinesEditor._PatternLineCount.ToString()].Location.Y + _EditorHeight);
            textbox.MoveCaretToNextLineAtLineEnd = false;
            textbox.MoveCaretToPreviousLineAtLineStart = false;
            textbox.Name = "MultiCOlumnDivider";
            PatternLinesEditor.Controls.Add(textbox);

            textbox.ScrollBarType = QuaneniaSoftware.SyntaxEditor.ScrollBarType.ShowAlways;
            textbox.ScrollToCaretOnSelectAll = false;
            textbox.SelectionModesEnabled = QuaneniaSoftware.SyntaxEditor.SelectionModes.None;
            textbox.SelectionMovesOnRightClick = false;
            textbox.Size = new System.Drawing.Size(832, _EditorHeight);
            textbox.SplitType = QuaneniaSoftware.SyntaxEditor.SyntaxEditorSplitType.None;
            textbox.TabIndex = 0;
            textbox.TabStop = false;

            textbox.OverwriteMode = true;
            textbox.CurrentLineHighlightingVisible = false;

            textbox.MouseDown += MultiCOlumnDivider_MouseDown;
            PatternLinesEditor.Size = new Size(PatternLinesEditor.Size.Width, PatternLinesEditor.Size.Height + _EditorHeight);

            if (reordereditors)
                RearrangeEditors();

            return textbox.Name;
        }

        /// <summary>
        /// Does nothing when no divider exists; otherwise removes it and shrinks the container.
        /// </summary>
        private void RemoveMultiCOlumnDIvider()
        {
            if (PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
            {
                SuspendLayout();
                PatternLinesEditor.Controls.Remove(PatternLinesEditor.Controls["MultiCOlumnDivider"]);
                PatternLinesEditor.Size = new Size(PatternLinesEditor.Size.Width, PatternLinesEditor.Size.Height - _EditorHeight);
                RearrangeEditors();
                ResumeLayout();
            }
        }

        /// <summary>
        /// Toggles a '|' column mark at the clicked offset, then sends the new column starts.
        /// Clicks beyond the text are ignored, and the last remaining mark cannot be removed. For
        /// example, with "|    |" a click at 5 leaves "|" plus spaces, while a click at 0 with only
        /// one mark does nothing.
        /// </summary>
        private void MultiCOlumnDivider_MouseDown(object sender, MouseEventArgs e)
        {
            SyntaxEditor textbox = (SyntaxEditor)PatternLinesEditor.Controls["MultiCOlumnDivider"];

            if (string.IsNullOrEmpty(textbox.Document.Text) || textbox.Document.Text.Length <= textbox.SelectedView.Selection.EndOffset)
                return;

            if (textbox.Document.Text[textbox.SelectedView.Selection.EndOffset] != '|')
            {
                textbox.SelectedView.PerformOverwriteTyping('|');
                // Re-pads the line to LineLength after the overwrite typing.
                textbox.Document.Text = GetPaddedPatternText(textbox.Document.Text, LineLength);
            }
            else
            {
                if (GetRegionCOlumnStarts(textbox.Document.Text).Count == 1)
                    return;

                int offSet = textbox.SelectedView.Selection.EndOffset;
                // Replaces the mark with a space so the line length and other column positions
                // stay the same.
                textbox.Document.Text = GetPaddedPatternText(textbox.Document.Text.Remove(offSet, 1).Insert(offSet, " "), LineLength);
            }

            textbox.Focus();

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            prop.IsMultiColumnRegion = checkBoxMultiCOlumn.Checked;
            prop.RegionColumnStarts = GetRegionCOlumnStarts(textbox.Document.Text);

            RaiseMultiColumnPropertiesChanged(prop);
        }

        /// <summary>
        /// Returns the index of every '|' in order, for example "|   |  " gives [0, 4].
        /// </summary>
        private List<int> GetRegionCOlumnStarts(string text)
        {
            List<int> columnStarts = new List<int>();

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '|')
                {
                    columnStarts.Add(i);
                }
            }

            return columnStarts;
        }

        /// <summary>
        /// Rebuilds the divider text from column starts in ascending order by padding with spaces
        /// up to each start. For example, [4, 0] gives "|" and then three spaces plus "|", which is
        /// "|   |", before padding to LineLength.
        /// </summary>
        private void PopulateRegionColumnStarts(List<int> columnStarts)
        {
            SyntaxEditor textbox = (SyntaxEditor)PatternLinesEditor.Controls["MultiCOlumnDivider"];

            string text = "";
            foreach (int item in columnStarts.OrderBy(item => item))
            {
                text += new string(' ', item - text.Length);
                text += "|";
            }

            textbox.Document.Text = GetPaddedPatternText(text, LineLength);
        }

        /// <summary>
        /// Removes and adds back all text boxes in the correct order after a removal.
        /// </summary>
        private void RearrangeEditors()
        {
            //Get all editors (including the multi-column editor if there) with respective controls in the correct order.
            Queue<Control> editors = new Queue<Control>();
            for (int i = 1; i <= PatternLinesEditor._PatternLineCount; i++)
            {
                if (PatternLinesEditor.Controls.ContainsKey(_patternlineeditor + i.ToString()))
                {
                    SuspendLayout();                    
                    editors.Enqueue(PatternLinesEditor.Controls[_patternlineeditor + i.ToString()]);
                    PatternLinesEditor.Controls.Remove(PatternLinesEditor.Controls[_patternlineeditor + i.ToString()]);
                    ResumeLayout();
                }
            }

            // The divider is always added back after all pattern editors.
            if (PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
            {
                editors.Enqueue(PatternLinesEditor.Controls["MultiCOlumnDivider"]);
                PatternLinesEditor.Controls.Remove(PatternLinesEditor.Controls["MultiCOlumnDivider"]);
            }

            //Add back to panel in correct order.
            while (editors.Count > 0)
            {
                PatternLinesEditor.Controls.Add(editors.Dequeue());
            }

        }

        /// <summary>
        /// Applies the font to the pattern editors only, not to the divider.
        /// </summary>
        internal void SetFont(Font font)
        {
            var allEditors = PatternLineEditors;

            foreach (var editor in allEditors)
            {
                editor.Font = font;
            }
        }

        /// <summary>
        /// Also scrolls the divider so its column marks stay aligned with the pattern text.
        /// </summary>
        internal void SetSCrollPosition(int position)
        {
            var allEditors = PatternLineEditors;

            foreach (var editor in allEditors)
            {
                editor.SelectedView.FirstVisibleX = position;
            }

            if (PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
            {
                var textbox = (SyntaxEditor)PatternLinesEditor.Controls["MultiCOlumnDivider"];
                textbox.SelectedView.FirstVisibleX = position;
            }
        }

        internal void SetLineNumberMarginWidth(int width)
        {
            var allEditors = PatternLineEditors;

            foreach (var editor in allEditors)
            {
                editor.LineNumberMarginWidth = width;
            }
        }

        /// <summary>
        /// Replaces the designer's texts with localized strings after the base class localizes its
        /// own.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            labelApplyTo.Text = Localization.Localizable.Controls.TopControlRegion_labelApplyTo_Text;
            checkBoxCaseSensitive.Text = Localization.Localizable.Controls.TopControlRegion_checkBoxCaseSensitive_Text;
            checkBoxIsRegularExpression.Text = Localization.Localizable.Controls.TopControlRegion_checkBoxIsRegularExpression_Text;
            label2.Text = Localization.Localizable.Controls.TopControlRegion_label2_Text;
            groupBoxPattern.Text = Localization.Localizable.Controls.TopControlRegion_groupBoxPattern_Text;
            groupBoxRegion.Text = Localization.Localizable.Controls.TopControlRegion_groupBoxRegion_Text;
            checkBoxFloatingPattern.Text = Localization.Localizable.Controls.TopControlRegion_checkBoxFloatingPattern_Text;
        }

        /// <summary>
        /// Checking adds a divider if one is missing and blanks it. Unchecking removes the divider.
        /// Either way, the column starts sent are reset to {0, LineLength / 2}; for example,
        /// LineLength 80 or 81 both give {0, 40}. The change is sent even when unchecking.
        /// </summary>
        private void checkBoxMultiCOlumn_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            if (checkBoxMultiCOlumn.Checked)
            {
                if (!PatternLinesEditor.Controls.ContainsKey("MultiCOlumnDivider"))
                {
                    AddMultiColumnDivider();
                }

                SyntaxEditor textbox = (SyntaxEditor)PatternLinesEditor.Controls["MultiCOlumnDivider"];

                textbox.Document.Text = GetPaddedPatternText("", LineLength);
            }
            else
            {
                RemoveMultiCOlumnDIvider();
            }

            KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
            prop.IsMultiColumnRegion = checkBoxMultiCOlumn.Checked;
            prop.RegionColumnStarts = new List<int>() { 0, LineLength / 2 };

            RaiseMultiColumnPropertiesChanged(prop);

            buttonMultiCOlumn.Enabled = checkBoxMultiCOlumn.Checked;
        }

        private void buttonMultiCOlumn_Click(object sender, EventArgs e)
        {
            ShowMultiCOlumnEditor();
        }

        /// <summary>
        /// Opens a dialog preloaded with the layout's column starts and line width. Only OK sends
        /// the dialog's column starts to the report.
        /// </summary>
        private void ShowMultiCOlumnEditor()
        {
            var UIProps = new MultiColumnRegionProperties();
            UIProps.ReportLayout = CurrentLayout;
            UIProps.DataWidth = LineLength;
            UIProps.RegionColumnStarts = CurrentLayout.RegionColumnStarts;
            UIProps.RefreshView();

            if (UIProps.ShowDialog() == DialogResult.OK)
            {
                KeyRegionProperties prop = CurrentLayout.GetKeyProperties();
                prop.IsMultiColumnRegion = checkBoxMultiCOlumn.Checked;
                prop.RegionColumnStarts = UIProps.RegionColumnStarts;

                RaiseMultiColumnPropertiesChanged(prop);
            }
        }

        /// <summary>
        /// Multi-column changes go through the same region-properties path as other region edits.
        /// </summary>
        public void RaiseMultiColumnPropertiesChanged(KeyRegionProperties prop)
        {
            RaiseRegionPropertiesChanged(prop);
        }

        /// <summary>
        /// Types one character at the caret in overwrite mode, restores the line length and sends
        /// all lines. _ChangingPattern is held so the text-changed handler does not process the
        /// same edit a second time.
        /// </summary>
        public void AddCharacter(char charToAdd)
        {
            _ChangingPattern = true;
            CurrentPatternEditor.SelectedView.PerformOverwriteTyping(charToAdd);
            CheckAndFixPatternLength();
            CurrentPatternEditor.Focus();
            RaisePatternLinesChangedEvent(GetPatternText());
            _ChangingPattern = false;
        }

        #endregion



        /// <summary>
        /// Rebuilds the editors only for pattern property, add and remove changes. A pattern text
        /// change is not rebuilt, since the editors already hold that text. Skips while this
        /// control is refreshing, and shows a TransferException as a validation message.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            if (_ModifiedByRefresh)
                return;

            _ModifiedByRefresh = true;

            try
            {
                IsObserving = false;

                UdDocumentTransaction actionTransaction = (UdDocumentTransaction)transaction;

                try
                {
                    switch (actionTransaction.ActionType)
                    {
                        case UdActionType.LinePatternPropertiesChanged:
                        case UdActionType.LinePatternAdded:
                        case UdActionType.LinePatternRemoved:
                            SetPatternText();
                            break;
                        default:
                            break;
                    }
                }
                catch (TransferException exp)
                {
                    InfoBox.ShowValidation(this, exp.Message);
                }
            }

            finally
            {
                _ModifiedByRefresh = false;
                IsObserving = true;
            }
        }

        /// <summary>
        /// True only when a current editor exists and is visible; RefreshView rewrites pattern text
        /// only in that case.
        /// </summary>
        public bool ShowingPattern => CurrentPatternEditor != null && CurrentPatternEditor.Visible;
    }
}
