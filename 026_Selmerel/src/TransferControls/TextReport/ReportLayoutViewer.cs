/*
 * Shows a sample report file in a syntax editor and lets the user define report regions, fields
 * and region patterns on it, with the current region's pattern lines docked in a panel above the
 * text. Clicks, Tab keys and selection changes in the editor are turned into a current field or
 * layout on the document via Report.CurrentField or SetCurrentLayoutAndBroadcast. The document's
 * CurrentItemSelectionChanged event then feeds them back through
 * _Report_CurrentItemSelectionChanged into CurrentLayout and CurrentField, which redraw the top
 * panel and toolbar. Document transactions arrive through DocumentModified and are dispatched by
 * RefreshItems. The flags _ModifiedByRefresh and _Scrolling are shared by these paths to stop
 * handlers from re-entering each other, and SetReport must run before the document-driven paths do
 * anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls.Utilities;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using QuaneniaSoftware.ComponentModel;
using QuaneniaSoftware.SyntaxEditor;
using QuaneniaSoftware.UIStudio.Bar;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls.TextReport
{
    public class ReportLayoutViewer : BaseViewer, IDocumentObserver, ISupportsUndoRedo, ISupportsPrintAndPreview, ISupportsPrint, ISupportsCopy, ISupportsFind
    {
        /// <summary>
        /// Key under which Find restores, and the find form's closing handler stores, the user's
        /// find/replace options in the user context.
        /// </summary>
        private const string _FindReplaceOptions = "FindReplaceOptions";
        /// <summary>
        /// Default key that LoadFile resets to "0" when a different sample file is loaded.
        /// </summary>
        private const string VerticalScrollPos = "ReportsEditorVerticalScrollPos";
        /// <summary>
        /// Names of the bookmark line indicators placed from the indicator margin; GetPositiveLines
        /// and GetNegativeLines select lines by these exact names to build the region pattern.
        /// </summary>
        private const string PositiveLineMarker = "Positive";
        private const string NegativeLineMarker = "Negative";

        private ReportLayoutField _CurrentField;
        private ReportLayout _CurrentLayout;
        /// <summary>
        /// True while ShowCurrentRegion or SetCurrentSelection runs; it blocks scroll syncing and
        /// keeps the selection-changed handler from calling the CurrentLayout setter, which would
        /// redraw the region again mid-refresh.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// Set while one editor's horizontal position is copied to the other, so the second
        /// editor's scroll event does not copy it back.
        /// </summary>
        private bool _Scrolling;
        /// <summary>
        /// Cleared for the duration of DocumentModified and restored in its finally block.
        /// </summary>
        public bool IsObserving { get; set; } = true;
        /// <summary>
        /// Region command links appended by BuildToolBar; UpdateToolbar enables or disables only
        /// these.
        /// </summary>
        private BarCommandLink[] RegionLinks;
        public DocumentWindowReportMining ReportWindow;
        private IContainer components;
        private SelmerelToolbar toolBarTextReport;
        public PatternPropertiesEditor patternControl;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabelLineLabel;
        private ToolStripStatusLabel toolStripStatusLabelLine;
        private ToolStripStatusLabel toolStripStatusLabelColumnLabel;
        private ToolStripStatusLabel toolStripStatusLabelColumn;
        private ToolStripStatusLabel toolStripStatusLabelFileName;
        private ToolStripStatusLabel toolStripStatusLabelCurrentSelection;
        private Panel panelTop;
        private Panel panelViewer;
        private ToolStripStatusLabel toolStripStatusLabelSelectionLength;
        private ToolStripStatusLabel toolStripStatusLabelSelectionLengthLabel;
        /// <summary>
        /// Starts true and is only ever set true by ShowCurrentRegion; while true,
        /// SetCurrentSelection republishes the field under the caret even when it is already
        /// current.
        /// </summary>
        private bool _ShowingRegionInTopControl = true;

        /// <summary>
        /// Hooks pattern-control and editor events to this viewer. The base class's Timer is
        /// started here and drives Timer_Tick.
        /// </summary>
        public ReportLayoutViewer()
        {
            InitializeComponent();
            if (DesignMode) return;
            BuildToolBar();
            ReportViewer.ShowPopupMenu += reportView_ShowPopupMenu;
            patternControl.PatternLinesEditor.VisibleChanged += SideControlRegion_VisibleChanged;
            patternControl.PatternLinesEditor.SizeChanged += SideControlRegion_SizeChanged;
            patternControl.PatternMouseClicked += TopControlRegion_PatternMouseClicked;
            patternControl.PatternFocusChanged += SideControlRegion_PatternFocusChanged;
            patternControl.PatternLinesEditor.GotFocus += SideControlRegion_PatternFocusChanged;
            patternControl.PatternLinesEditor.LostFocus += SideControlRegion_PatternFocusChanged;
            patternControl.CurrentPatternEditor.ViewHorizontalScroll += PatternEditor_ViewHorizontalScroll;
            patternControl.TextPositionChanged += SideControlRegion_TextPositionChanged;
            patternControl.CurrentPatternLineChanged += PatternControl_CurrentPatternLineChanged;
            ReportViewer.Editor.ViewMouseDown += Editor_ViewMouseDown;
            ReportViewer.Editor.SelectionChanged += Editor_SelectionChanged;
            ReportViewer.Editor.ViewVerticalScroll += Editor_ViewVerticalScroll;
            ReportViewer.Editor.SizeChanged += Editor_SizeChanged;
            ReportViewer.Editor.MouseClick += Editor_MouseClick;
            ReportViewer.Editor.MouseDoubleClick += Editor_MouseDoubleClick;
            ReportViewer.Editor.KeyTyping += Editor_KeyTyping;
            ReportViewer.Editor.ViewHorizontalScroll += Editor_ViewHorizontalScroll;
            Timer.Start();
            Timer.Tick += Timer_Tick;
            // Initialises the viewer's pattern position; the pattern has no focus yet, so this
            // normally gives -1.
            SetCurrentPosition();
        }

        private void PatternControl_CurrentPatternLineChanged(object sender, CurrentPatternLineEventArgs e)
        {
            // ReportWindow has to be assigned before the pattern control raises this event.
            ReportWindow.CurrentPatternLine = e.Current;
        }

        private void TopControlRegion_PatternMouseClicked(object? sender, EventArgs e)
        {
            ReportWindow.CurrentSideControlViewType = SideControlViewType.Pattern;
        }
        
        public ReportView ReportViewer { get; private set; }
        /// <summary>
        /// Assignment goes through SetCurrentLayout with a refresh, so it redraws the top region.
        /// Code that must avoid that redraw writes _CurrentLayout directly.
        /// </summary>
        protected ReportLayout CurrentLayout
        {
            get => _CurrentLayout;
            set => SetCurrentLayout(value);
        }
        
        [Browsable(false)]
        protected ReportLayoutField CurrentField
        {
            get => _CurrentField;
            // Pushes the field into the viewer and updates the toolbar only; it does not publish
            // to the document, which is done through Report.CurrentField.
            set
            {
                _CurrentField = value;
                ReportViewer.CurrentField = value;
                UpdateToolbar();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportLine[] Lines => ReportViewer.Lines;

        /// <summary>
        /// Exposes the pattern editor hosted in panelTop to the base viewer.
        /// </summary>
        public override IPatternControl PatternControl => patternControl;

        /// <summary>
        /// A single left click in the indicator margin cycles a line's marker: positive becomes
        /// negative, negative is removed, and an unmarked line gets negative if the current pattern
        /// already matches it, otherwise positive. Example: an unmatched line outside the region
        /// turns green, a second click turns it red, and a third clears it.
        /// </summary>
        private void Editor_ViewMouseDown(object? sender, EditorViewMouseEventArgs e)
        {
            if (e.Clicks == 1 && e.Button == MouseButtons.Left && e.HitTestResult.Target == SyntaxEditorHitTestTarget.IndicatorMargin)
            {
                // The display line index from the hit test is also used as the index into Lines by
                // the helper checks below.
                var line = ReportViewer.Editor.SelectedView.DisplayLines[e.HitTestResult.DisplayLineIndex].DocumentLine;

                if (line.LineIndicators.Contains(PositiveLineMarker))
                {
                    line.LineIndicators.Clear(PositiveLineMarker);
                    // Clear followed by Add swaps the green marker for a red one on the same
                    // document line.
                    ReportViewer.Editor.Document.LineIndicators.Add(new BookmarkLineIndicator(NegativeLineMarker, default, Color.Red, Color.LightPink), line.Index);
                }
                else if (line.LineIndicators.Contains(NegativeLineMarker))
                {
                    line.LineIndicators.Clear(NegativeLineMarker);
                }
                else
                {
                    // Blank lines, and lines already inside a region that the pattern does not
                    // match, cannot be marked.
                    if (string.IsNullOrWhiteSpace(line.Text) || (IsInsideCurrentRegion(e.HitTestResult.DisplayLineIndex) && !IsPatternMatchingLine(e.HitTestResult.DisplayLineIndex)))
                        return;

                    // A line the pattern already matches can only be excluded, so it gets a
                    // negative marker; any other line gets a positive one.
                    if (IsPatternMatchingLine(e.HitTestResult.DisplayLineIndex))
                        ReportViewer.Editor.Document.LineIndicators.Add(new BookmarkLineIndicator(NegativeLineMarker, default, Color.Red, Color.LightPink), line.Index);
                    else
                        ReportViewer.Editor.Document.LineIndicators.Add(new BookmarkLineIndicator(PositiveLineMarker, default, Color.Green, Color.LightGreen), line.Index);
                }

                // Every marker change rebuilds the region pattern from the full set of markers.
                HandleLineSelectionChanged();
                ReportViewer.Editor.Focus();
            }
        }

        private bool IsPatternMatchingLine(int index)
            => Report.GetRanges(new[] { Lines[index] }, true, true).Length > 0;

        private bool IsInsideCurrentRegion(int index)
            => Report.GetRanges(Lines, false, true) is { } ranges && ranges.Any(range => index >= range.Start.Line && index <= range.End.Line);

        private void HandleLineSelectionChanged()
        {
            // Fewer than two indicators means no user marker remains, so the pattern is left
            // unchanged.
            if (ReportViewer.Editor.Document.LineIndicators.Count < 2) return; // one is marker width indicator. 
            
            // When the first marker is placed while the current layout is top-level (no parent), a
            // data region is added before any pattern is written.
            if (ReportViewer.Editor.Document.LineIndicators.Count == 2 && CurrentLayout.Parent is null)
            {
                AddDataRegion(displayLayoutAfter: false, hideLayoutBefore: false);
            }

            var props = CurrentLayout.GetKeyProperties();
            // Replaces every pattern line of the layout with a single pattern built from all green
            // and all red lines together.
            props.SetPatternLines(new [] { Report.CreateRegionPattern(GetPositiveLines(), GetNegativeLines()) });

            // Recorded as an Update action; RefreshItems handles Update by rebinding the pattern
            // control and refreshing spans.
            Report.ChangePattern(props, UdActionType.Update);
            Report.SetCurrentLayoutAndBroadcast(CurrentLayout);
        }

        public void ClearIndicators()
        {
            // Removes every indicator in the document, not only the positive and negative markers.
            ReportViewer.Editor.Document.LineIndicators.Clear();            
        }

        public bool HasIndicators()
        {
            // Counts all indicators, so per the note in HandleLineSelectionChanged it can be true
            // with no user marker.
            return ReportViewer.Editor.Document.LineIndicators.Count > 0;
        }

        private ReportLine[] GetPositiveLines()
        {
            // Maps each green indicator's document line index to the matching ReportLine, in the
            // collection's order.
            return ReportViewer.Editor.Document.LineIndicators.Cast<LineIndicator>()
                .Where(indicator => indicator.Name ==  PositiveLineMarker)
                .Select(indicator => Lines[indicator.DocumentLineIndex])
                .ToArray();
        }

        private ReportLine[] GetNegativeLines()
        {
            // Same mapping as GetPositiveLines, for red indicators.
            return ReportViewer.Editor.Document.LineIndicators.Cast<LineIndicator>()
                .Where(indicator => indicator.Name ==  NegativeLineMarker)
                .Select(indicator => Lines[indicator.DocumentLineIndex])
                .ToArray();
        }
        

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stopping the timer and unhooking Tick keeps the toolbar refresh from running on
                // a disposed control.
                Timer.Stop();
                Timer.Tick -= Timer_Tick;
                // ReSharper disable once UseNullPropagation
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void PatternEditor_ViewHorizontalScroll(object? sender, EditorViewEventArgs e)
        {
            // Copies the pattern editor's horizontal offset into the report editor so both columns
            // stay aligned.
            if (_ModifiedByRefresh || _Scrolling) return;
            _Scrolling = true;
            ReportViewer.Editor.SelectedView.FirstVisibleX = e.View.FirstVisibleX;
            _Scrolling = false;
        }

        private void Editor_ViewHorizontalScroll(object? sender, EditorViewEventArgs e)
        {
            // Mirror of the pattern-editor handler, in the other direction; the same two flags
            // stop the echo.
            if (_ModifiedByRefresh || _Scrolling) return;
            _Scrolling = true;
            patternControl.SetSCrollPosition(e.View.FirstVisibleX);
            _Scrolling = false;
        }

        private void Editor_KeyTyping(object sender, KeyTypingEventArgs e)
        {
            // Tab and Shift+Tab move between fields; setting Cancel stops the editor from
            // inserting a tab.
            if (e.KeyCode == Keys.Tab)
            {
                if (e.KeyData.HasFlag(Keys.Shift))
                {
                    MoveToPreviousField();
                    e.Cancel = true;
                    return;
                }
                MoveToNextField();
                e.Cancel = true;
            }
        }

        private void MoveToNextField()
        {
            MoveToField(1);
        }

        private void MoveToPreviousField()
        {
            MoveToField(-1);
        }

        private void MoveToField(int offset)
        {
            // Starts from the current field, then the field under the selection, then the first
            // field of the layout.
            var current = CurrentField ?? ReportViewer.FieldAtSelection;

            if (CurrentLayout is null || CurrentLayout.Fields.Count == 0) return;

            if (current is null)
            {
                current = CurrentLayout.Fields[0] as ReportLayoutField;
            }

            if (current is null) return;

            // Fields are looked up by name. A name that is not found gives -1, so +1 lands on the
            // first field and -1 wraps to the last.
            var index = CurrentLayout.Fields.IndexOf(current.Name);
            index += offset;

            // Wraps both ways. Example: with three fields, index 2 plus 1 becomes 0 and index 0
            // minus 1 becomes 2.
            if (index < 0)
            {
                index = CurrentLayout.Fields.Count - 1;
            }
            else if (index >= CurrentLayout.Fields.Count)
            {
                index = 0;
            }

            // Set on the document rather than the local property, so the document's current item
            // is what changes.
            Report.CurrentField = (ReportLayoutField)CurrentLayout.Fields[index];
        }

        private void Editor_MouseDoubleClick(object? sender, MouseEventArgs e)
        {
            // The caret position is published first so that CurrentField reflects the
            // double-clicked field before it is edited.
            SetCurrentSelection();
            if (ReportViewer.FieldAtSelection is null) return;
            if (CurrentField is not null)
            {
                EditField(CurrentField);
            }
        }

        private void SetCurrentSelection()
        {
            // Keeps the resulting selection broadcast from running the CurrentLayout setter and
            // redrawing the region while the click is handled.
            _ModifiedByRefresh = true;
            try
            {
                if (ReportViewer.FieldAtSelection is not null)
                {
                    // Republished when it differs from the current field, or whenever the region
                    // flag is set.
                    if (CurrentField != ReportViewer.FieldAtSelection || _ShowingRegionInTopControl)
                    {
                        Report.CurrentField = ReportViewer.FieldAtSelection;
                    }
                }

                // A layout is published only when no field lies under the caret, so a field takes
                // priority over its layout.
                if (ReportViewer.LayoutAtSelection is not null && ReportViewer.FieldAtSelection is null)
                {
                    Report.SetCurrentLayoutAndBroadcast(ReportViewer.LayoutAtSelection);
                }
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        private void Editor_MouseClick(object? sender, MouseEventArgs e)
        {
            SetCurrentSelection();
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            // Polls command state on each timer tick so that toolbar buttons follow the current
            // selection and document state.
            IdeManager.Instance.RefreshEnabledDisabled(toolBarTextReport.CommandLinks);
        }

        private void SideControlRegion_PatternFocusChanged(object sender, EventArgs e)
        {
            SetCurrentPosition();
        }

        private void Editor_ViewVerticalScroll(object? sender, EditorViewEventArgs e)
        {
            SetCurrentPosition();
        }

        private void Editor_SizeChanged(object? sender, EventArgs e)
        {
            SetCurrentPosition();
        }

        private void SideControlRegion_VisibleChanged(object? sender, EventArgs e)
        {
            SetCurrentPosition();
        }

        private void SetCurrentPosition()
        {
            // -1 is passed whenever the pattern panel is hidden or unfocused; otherwise the
            // pattern's caret column is passed.
            ReportViewer.CurrentPatternPosition = patternControl.Visible && patternControl.PatternHasFocus
                ? patternControl.CurrentPatternPosition : -1;
        }

        private void SideControlRegion_SizeChanged(object? sender, EventArgs e)
        {
            // Keeps the top panel exactly as tall as the pattern editor it hosts.
            panelTop.Height = patternControl.PatternLinesEditor.Height;
        }
        
        //This handler is needed for refreshing the red vertical line in regions with pattern
        private void SideControlRegion_TextPositionChanged(object? sender, TextPositionChangedEventArgs e)
        {
            SetCurrentPosition();
        }

        private void Editor_SelectionChanged(object? sender, SelectionEventArgs e)
        {
            var line = e.Selection.EndDocumentPosition.Line + 1;
            var character = e.Selection.EndDocumentPosition.Character + 1;

            toolStripStatusLabelLine.Text = line.ToString();
            toolStripStatusLabelColumn.Text = character.ToString();
            toolStripStatusLabelSelectionLength.Text = e.Selection.Length.ToString();

            if (ReportViewer.LayoutAtSelection is not null)
            {
                // The status path is the selected layout's path from the root layout, with the
                // field name appended when a field is under the caret.
                var path = ObjectPath.GetPathForObject(Report.ReportLayout, ReportViewer.LayoutAtSelection);
                if (ReportViewer.FieldAtSelection is not null)
                    path.AddElement(ReportViewer.FieldAtSelection.Name);

                if (path != null)
                {
                    toolStripStatusLabelCurrentSelection.Text = path.ToString();
                    return;
                }
            }
            else
            {
                // With no layout under the selection, the path label is cleared.
                toolStripStatusLabelCurrentSelection.Text = string.Empty;
            }
        }

        private void reportView_ShowPopupMenu(object? sender, EventArgs e)
        {
            ShowSelectedTextPopupMenu();
        }

        private void ShowSelectedTextPopupMenu()
        {
            // The caret item is published before the menu is built, so menu commands act on the
            // clicked field or layout.
            SetCurrentSelection();
            var builder = new ReportMiningToolbarBuilder(null);
            var field = ReportViewer.FieldAtSelection;
            var layout = ReportViewer.LayoutAtSelection;

            // The flag passed to the menu builder is true whenever the normalized selection is
            // non-empty.
            bool isMultiWord = (ReportViewer.Selection.NormalizedTextRange is { } textRange
                                && textRange.Length >= 1);

            var menu = builder.BuildPopupMenu(field, layout, isMultiWord);
            menu.Show(this, true);
        }

        private void BuildToolBar() 
        {
            // The builder first fills the standard report commands and then appends the region
            // commands, which are kept in RegionLinks for UpdateToolbar.
            var barManager = toolBarTextReport.BarManager = new BarManager();
            var builder = new ReportMiningToolbarBuilder(barManager);
            builder.buildReportToolbar(toolBarTextReport.CommandLinks, this, true);
            RegionLinks = builder.GetRegionCommands(this, barManager);
            toolBarTextReport.CommandLinks.AddRange(RegionLinks);

            UpdateToolbar();
        }

        private void UpdateToolbar()
        {
            var fieldIsSelected = !_ShowingRegionInTopControl && panelTop.Visible && CurrentField is not null;
            // A region counts as selected only when the top panel is visible, a layout is current
            // and the region flag is set; only regionIsSelected affects the links.
            var regionIsSelected = _ShowingRegionInTopControl && panelTop.Visible && CurrentLayout is not null;

            foreach (var link in RegionLinks)
            {
                link.Enabled = regionIsSelected
                                ? DefaultableBoolean.True
                                : DefaultableBoolean.False;
            }
        }

        private void SetCurrentLayout(ReportLayout value, bool refresh = true)
        {
            // Markers belong to a nested layout, so they are cleared when switching away from a
            // layout that has a parent. Switching away from the root layout keeps them.
            if (_CurrentLayout != value)
            {
                if (_CurrentLayout != null && _CurrentLayout.Parent != null)
                {
                    ClearIndicators();
                }
            }
            
            _CurrentLayout = value;
            // The viewer receives the new layout before ShowCurrentRegion reads it.
            ReportViewer.CurrentLayout = CurrentLayout;
            if (refresh)
                ShowCurrentRegion();
            UpdateToolbar();
        }

        public override ReportLayout CreateRegion(RegionType regionType)
        {
            var layout = new ReportLayout();

            // Header and footer names are made unique within the root layout, and other regions
            // within the current layout using the localized base name.
            if (regionType == RegionType.PageFooter || regionType == RegionType.PageHeader)
            {
                layout.Name = Report.ReportLayout.Meta.GetUniqueName(regionType == RegionType.PageHeader ? "Header" : "Footer");
            }
            else
            {
                layout.Name = Report.CurrentLayout.Meta.GetUniqueName(Localizable.Strings.Data);
            }
            // The region height comes from the number of selected lines, and it starts with an
            // empty line pattern.
            layout.LineCount = ReportViewer.SelectionLines;
            layout.RegionType = regionType;
            layout.Pattern = new LinePattern();
            return layout;
        }

        protected override void SetReport(UdDocument value)
        {
            base.SetReport(value);
            // The viewer needs the document before MaxLineLength can be read for the pattern
            // control.
            ReportViewer.Report = value;
            patternControl.LineLength = ReportViewer.MaxLineLength;

            // Unsubscribing first keeps a repeated SetReport from attaching the handler twice.
            _Report.CurrentItemSelectionChanged -= _Report_CurrentItemSelectionChanged;
            _Report.CurrentItemSelectionChanged += _Report_CurrentItemSelectionChanged;
            // Removes any earlier observer of this viewer type before adding this one, so the
            // document notifies only one such viewer.
            _Report.RemoveObserverType(typeof(ReportLayoutViewer));
            _Report.AddObserver(this);
            // Starts on the data layout when one exists, otherwise on the root layout.
            _Report.SetCurrentLayoutAndBroadcast(Report.DataLayout ?? Report.ReportLayout);
        }


        /// <summary>
        /// Applies the document's current item. A new layout with no field and no refresh in
        /// progress goes through the full setter and redraws. During a refresh, or when a field is
        /// also given, only the backing field changes. Selecting the current layout with no field
        /// clears the field.
        /// </summary>
        void _Report_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
        {
            if (e.Layout != null && e.Layout!=CurrentLayout)
            {
                if (e.Field == null && !_ModifiedByRefresh)
                {
                    // Full assignment: clears markers if needed, redraws the region and updates
                    // the toolbar.
                    CurrentLayout = e.Layout;
                }
                else
                {
                    // Only the backing field changes: no redraw and no marker clearing.
                    _CurrentLayout = e.Layout;
                }
            }

            if (e.Layout != null && e.Layout == CurrentLayout && e.Field == null)
            {
                if (!_ModifiedByRefresh)
                {
                    // Reassigning the same layout redraws the region, which refreshes it after the
                    // layout itself was clicked.
                    CurrentLayout = e.Layout;
                }
                CurrentField = null;
            }

            if (e.Field != null)
            {
                // A field that comes with the event becomes current after any layout change above.
                CurrentField = e.Field;
            }
        }

        protected override void LoadFile()
        {
            try
            {
                SetFont();
                // The horizontal offset is reset to 0 while the file loads and restored
                // afterwards, so the reload starts from the left edge.
                var firstVisibleX = ReportViewer.Editor.SelectedView.FirstVisibleX;
                ReportViewer.Editor.SelectedView.FirstVisibleX = 0;

                // Load the file into the viewer
                ReportViewer.FilePath = Report.Options.SampleFilePath.UncPath;

                // The label text from before the load tells whether a different file is now shown.
                var current = toolStripStatusLabelFileName.Text;
                toolStripStatusLabelFileName.Text = Selmerel.Core.FilePath.GetFileName(Report.Options.SampleFilePath.UncPath);
                toolStripStatusLabelFileName.ToolTipText = Report.Options.SampleFilePath.UncPath;
                patternControl.SetLineNumberMarginWidth(ReportViewer.LineNumberMarginWidth);

                patternControl.LineLength = ReportViewer.MaxLineLength;
                patternControl.SetPatternText();

                ReportViewer.Editor.SelectedView.FirstVisibleX = firstVisibleX;
                // On a different file, the saved vertical position and the first visible line are
                // reset to the top.
                if (!current.Equals(toolStripStatusLabelFileName.Text))
                {
                    DefaultManager.SetDefault(VerticalScrollPos, "0");
                    ReportViewer.Editor.SelectedView.FirstVisibleDisplayLineIndex = 0;
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        internal void MoveMarkers(int chars)
        {
            try
            {
                // Does nothing without a current layout. Validation failures from the document are
                // shown as messages instead of being thrown.
                if (CurrentLayout == null) return;
                Report.MoveRegionMarkers(CurrentLayout, chars);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowValidation(this, ex.Message);
            }
        }

        internal void MoveFieldMarkers(int chars)
        {
            // Same pattern as MoveMarkers, applied to the current field.
            if (CurrentField == null) return;
            try
            {
                Report.MoveFieldMarkers(CurrentField, chars);
            }
            catch (TransferException ex)
            {
                InfoBox.ShowValidation(this, ex.Message);
            }
        }

        private void SetFont()
        {
            // Colours are applied even when no usable font is configured.
            FlowColors.Instance.FlowColorsTextReport.SetColors(Report.Options.ReportStyle);

            // Font settings apply only with a non-blank name and a positive size.
            if (string.IsNullOrWhiteSpace(Report.Options.FontName) || !(Report.Options.FontSize > 0))
                return;

            // The tolerance of 1e-06 avoids rebuilding fonts when the float sizes differ only by
            // rounding.
            if (Report.Options.FontName != ReportViewer.EditorFont.Name ||
                Math.Abs(Report.Options.FontSize - ReportViewer.EditorFont.Size) > 1e-06)
            {
                ReportViewer.EditorFont = new Font(Report.Options.FontName, Report.Options.FontSize);
                // The pattern control gets its own Font instance instead of sharing the viewer's.
                patternControl.SetFont(new Font(Report.Options.FontName, Report.Options.FontSize));
            }
        }

        public override ReportLayoutField CreateField()
        {
            var layoutRange = new LayoutRange(0, 0, CurrentLayout.LineCount - 1, -1) { Layout = Report.ReportLayout };

            ReportLayoutField field = new ReportLayoutField();
            field.Length = ReportViewer.SelectionWidthInCharacters;
            field.LineCount = ReportViewer.SelectionLines;
            // Numbered from the current field count. Example: a layout with three fields names the
            // new one FIELD_4.
            field.Name = string.Format("FIELD_{0}", CurrentLayout.Fields.Count + 1);
            // In a multi-column region, the start column is relative to its column. Example: a
            // selection starting at 45 with a column offset of 40 gives 5.
            field.StartColumn = CurrentLayout.IsInMultiColumnRegion ? ReportViewer.SelectionStartCharacter - CurrentLayout.GetColumnOffset(ReportViewer.SelectionStartCharacter) : ReportViewer.SelectionStartCharacter;
            // Overrides the width set above with the difference between selection end and start.
            field.Length = ReportViewer.SelectionEndCharacter - ReportViewer.SelectionStartCharacter;
            // The start line is relative to the region range at the selection and is clamped at 0.
            field.StartLine = Math.Max(0, ReportViewer.SelectionStartLine - ReportViewer.RangeForLayoutAtSelection.Start.Line);

            var fieldRanges = Report.CurrentLayout.GetFieldRanges(new ReportArrayReader(ReportViewer.Lines, 0), layoutRange);
            // ComputeRangeEnd sets the end of layoutRange, which limits the line count below.
            Report.CurrentLayout.ComputeRangeEnd(new ReportArrayReader(ReportViewer.Lines, 0), Report, layoutRange, fieldRanges);
            field.LineCount = Math.Max(1, Math.Min(field.LineCount, (layoutRange.End.Line - layoutRange.Start.Line) + 1));

            // The data type is guessed from the selected values, and String is used when the guess
            // is unknown.
            FileLayoutBuilder.GuessFieldDataType(field, Report.GetValues(ReportViewer.Lines, field.GetRange(), false));
            if (field.IsDataTypeUnknown)
                field.DataType = DataType.String;
            return field;
        }

        public override void RefreshViewer()
        {
            ReportViewer.RefreshSpans();
        }

        private void ShowCurrentRegion()
        {
            // Flag set so the scroll and selection handlers triggered by this redraw do nothing.
            _ModifiedByRefresh = true;
            try
            {
                // The pattern panel is shown only for nested layouts; for the root layout only the
                // text spans are refreshed.
                panelTop.Visible = CurrentLayout != null && Report != null && CurrentLayout != Report.ReportLayout;
                if (Report == null || CurrentLayout == null)
                    return;

                if (!panelTop.Visible)
                {
                    if (CurrentLayout != null)
                    {
                        ReportViewer.RefreshSpans();
                    }
                    return;
                }

                if (!_ShowingRegionInTopControl)
                {
                    panelTop.SuspendLayout();
                    panelTop.Controls.Clear();
                }
                // Moves the shared pattern editor into the top panel and rebinds it to the current
                // document and layout.
                panelTop.Controls.Add(patternControl.PatternLinesEditor);
                // A zero line length from the viewer keeps the pattern control's previous value.
                if (ReportViewer.MaxLineLength != 0)
                {
                    patternControl.LineLength = ReportViewer.MaxLineLength;
                }
                patternControl.Report = Report;
                patternControl.CurrentLayout = CurrentLayout;
                panelTop.ResumeLayout();

                if (CurrentLayout != null && CurrentLayout != Report.ReportLayout)
                {
                    toolStripStatusLabelCurrentSelection.Text = ObjectPath.GetPathForObject(Report.ReportLayout, CurrentLayout).ToString();
                }
                ReportViewer.RefreshSpans();
                // The pattern editor is aligned to the report editor's offset with _Scrolling set,
                // so its scroll handler does not copy the offset back.
                _Scrolling = true;
                patternControl.CurrentPatternEditor.SelectedView.FirstVisibleX = ReportViewer.Editor.SelectedView.FirstVisibleX;
                _Scrolling = false;
                _ShowingRegionInTopControl = true;
                // Draws the column guides from the layout's region column starts, and does so
                // after the spans are refreshed.
                ReportViewer.ShowMultiColumnGuide(CurrentLayout.RegionColumnStarts);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        public override void AutoCreateFields(ReportLayout reportMiningLayout)
        {
            try
            {
                // Only regions whose end type is a fixed line count can have fields created
                // automatically; other types get a message and no change.
                if (reportMiningLayout.EndType != RegionEndType.LineCount)
                {
                    InfoBox.ShowMessage(this, "Auto create is supported only for layouts with fixed line count.");
                    return;
                }

                Report.AutoCreateFields(Lines, CurrentLayout);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        public override void AutoDetermineFieldNames(ReportLayout reportMiningLayout)
        {
            try
            {
                Report.AutoDetermineFieldNames(Lines, CurrentLayout);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        internal void AutoDetermineFieldSize()
        {
            // Needs a current layout, field and loaded lines; otherwise it does nothing.
            if (CurrentLayout == null || CurrentField == null || Lines == null)
                return;

            try
            {
                Report.AutoDetermineFieldLength(Lines, CurrentLayout, CurrentField);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        public void Find()
        {
            // Reuses the stored options, or defaults when none are stored, and any selected text
            // becomes the search text.
            var options = ((FindReplaceOptions) Selmerel.Core.JaldaLinContext.UserContext.
                               RetrieveAndDeserialize(_FindReplaceOptions, typeof (FindReplaceOptions))) ??
                          new FindReplaceOptions();

            options.ChangeSelection = true;

            string selection = ReportViewer.Editor.SelectedView.SelectedText;
            if (!string.IsNullOrEmpty(selection))
                options.FindText = selection;

            // Opened modeless and owned by the containing form; the options are saved when it
            // closes.
            var form = new FindReplaceForm(ReportViewer.Editor, options);
            form.Show(FindForm());
            form.FormClosing += searchReplaceForm_FormClosing;
        }

        void searchReplaceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var form = (FindReplaceForm) sender;
            // The handler unhooks itself before storing the form's options for the next Find.
            form.FormClosing -= searchReplaceForm_FormClosing;
            Selmerel.Core.JaldaLinContext.UserContext.SerializeAndDeposit(_FindReplaceOptions, form.Options);
        }

        internal void ChangeFieldLength(int count)
        {
            Report.ChangeFieldLength(count);
        }

        private void RefreshItems(UdDocumentTransaction rdt)
        {
            // Reacts to each document change by its action type; action types not listed here are
            // ignored.
            ReportLayoutField field = rdt.Current.Field;
            switch (rdt.ActionType)
            {
                case UdActionType.AddRegion:
                    ReportViewer.RefreshSpans();
                    break;
                case UdActionType.AddField:
                    // A newly added field becomes the current field of this viewer.
                    CurrentField = field;
                    break;
                case UdActionType.DeleteField:
                    ReportViewer.RefreshSpans();
                    break;
                case UdActionType.AutoCreateFields:
                    ReportViewer.RefreshSpans();
                    break;
                case UdActionType.AutoDetermineFieldNames:
                // Actions that can change pattern lines rebind the pattern control before the
                // spans are refreshed.
                case UdActionType.Initialize:
                    patternControl.Report = Report;
                    patternControl.CurrentLayout = CurrentLayout;
                    ReportViewer.RefreshSpans();
                    break;
                case UdActionType.AddMultiColumn:
                    patternControl.Report = Report;
                    patternControl.CurrentLayout = CurrentLayout;
                    ReportViewer.RefreshSpans();
                    // Multi-column changes also redraw the column guides.
                    ReportViewer.ShowMultiColumnGuide(CurrentLayout.RegionColumnStarts);

                    break;
                case UdActionType.Update:
                case UdActionType.UpdateRangePatterns:
                    patternControl.Report = Report;
                    patternControl.CurrentLayout = CurrentLayout;
                    ReportViewer.RefreshSpans();
                    break;
                case UdActionType.Load:
                    ReportViewer.RefreshSpans();
                    // Spans are refreshed first and the sample file is reloaded afterwards.
                    LoadFile();
                    break;
            }

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            
            this.toolBarTextReport.Text = Localizable.Controls.ReportLayoutViewer_toolBarTextReport_Text;
            this.statusStrip1.Text = Localizable.Controls.ReportLayoutViewer_statusStrip1_Text;
            this.toolStripStatusLabelSelectionLengthLabel.Text = Localizable.Controls.ReportLayoutViewer_toolStripStatusLabelSelectionLengthLabel_Text;
            this.toolStripStatusLabelLineLabel.Text = Localizable.Controls.ReportLayoutViewer_toolStripStatusLabelLineLabel_Text;
            this.toolStripStatusLabelColumnLabel.Text = Localizable.Controls.ReportLayoutViewer_toolStripStatusLabelColumnLabel_Text;
        }

        #region Observer
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            try
            {
                // The finally block restores observing even when a refresh throws; the transaction
                // is expected to be a UdDocumentTransaction.
                IsObserving = false;
                var transaction1 = (UdDocumentTransaction) transaction;
                RefreshItems(transaction1);
            }
            finally
            {
                IsObserving = true;
            }
        }
        #endregion

        #region Edit Actions

        public bool CanCopy => ReportViewer.CanCopy();

        public void Copy()
        {
            ReportViewer.CopyToClipboard();
        }

        #endregion

        public void PrintPreview()
        {
            try
            {
                ReportViewer.Editor.PrintPreview();
            }
            catch (Exception e)
            {
                InfoBox.ShowError(this, e);
            }
        }

        public void PageSetup()
        {
            try
            {
                ReportViewer.Editor.ShowPageSetupForm(this);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        public void Print(bool showDialog)
        {
            try
            {
                ReportViewer.Editor.Print(showDialog);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }
        
        #region ISupportsUndoRedo

        /// <summary>
        /// Undo and redo go to the document's undo manager, so they cover document changes, not
        /// editor text edits.
        /// </summary>
        public bool CanUndo => Report.UndoManager.CanUndo;

        public bool CanRedo => Report.UndoManager.CanRedo;

        public void Undo(int commandCount = 1)
        {
            Report.UndoManager.Undo(commandCount);
        }

        public void Redo(int commandCount = 1)
        {
            Report.UndoManager.Redo(commandCount);
        }

        #endregion

        /// <summary>
        /// Designer layout: toolbar docked at the top, panelTop below it for the pattern editor,
        /// the report view filling panelViewer, and the status strip at the bottom. The order of
        /// Controls.Add sets the docking order, with the control added last docked first.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolBarTextReport = new SelmerelToolbar();
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabelCurrentSelection = new ToolStripStatusLabel();
            this.toolStripStatusLabelFileName = new ToolStripStatusLabel();
            this.toolStripStatusLabelSelectionLengthLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabelSelectionLength = new ToolStripStatusLabel();
            this.toolStripStatusLabelLineLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabelLine = new ToolStripStatusLabel();
            this.toolStripStatusLabelColumnLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabelColumn = new ToolStripStatusLabel();
            this.panelTop = new Panel();
            this.panelViewer = new Panel();
            this.ReportViewer = new ReportView();
            this.patternControl = new PatternPropertiesEditor();
            this.statusStrip1.SuspendLayout();
            this.panelViewer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBarTextReport
            // 
            this.toolBarTextReport.BackColor = SystemColors.Window;
            this.toolBarTextReport.Dock = DockStyle.Top;
            this.toolBarTextReport.Location = new Point(0, 0);
            this.toolBarTextReport.Name = "toolBarTextReport";
            this.toolBarTextReport.Size = new Size(829, 23);
            this.toolBarTextReport.TabIndex = 14;
            this.toolBarTextReport.Text = "toolBar1";
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = SystemColors.Window;
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
                this.toolStripStatusLabelCurrentSelection,
                this.toolStripStatusLabelFileName,
                this.toolStripStatusLabelSelectionLengthLabel,
                this.toolStripStatusLabelSelectionLength,
                this.toolStripStatusLabelLineLabel,
                this.toolStripStatusLabelLine,
                this.toolStripStatusLabelColumnLabel,
                this.toolStripStatusLabelColumn});
            this.statusStrip1.Location = new Point(0, 793);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.ShowItemToolTips = true;
            this.statusStrip1.Size = new Size(829, 24);
            this.statusStrip1.TabIndex = 18;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelCurrentSelection
            // 
            this.toolStripStatusLabelCurrentSelection.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelCurrentSelection.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelCurrentSelection.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelCurrentSelection.ForeColor = Color.Blue;
            this.toolStripStatusLabelCurrentSelection.ImageAlign = ContentAlignment.MiddleLeft;
            this.toolStripStatusLabelCurrentSelection.Name = "toolStripStatusLabelCurrentSelection";
            this.toolStripStatusLabelCurrentSelection.Size = new Size(657, 19);
            this.toolStripStatusLabelCurrentSelection.Spring = true;
            this.toolStripStatusLabelCurrentSelection.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelFileName
            // 
            this.toolStripStatusLabelFileName.AutoToolTip = true;
            this.toolStripStatusLabelFileName.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelFileName.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelFileName.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelFileName.ForeColor = Color.Blue;
            this.toolStripStatusLabelFileName.Name = "toolStripStatusLabelFileName";
            this.toolStripStatusLabelFileName.Size = new Size(4, 19);
            this.toolStripStatusLabelFileName.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelSelectionLengthLabel
            // 
            this.toolStripStatusLabelSelectionLengthLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelSelectionLengthLabel.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelSelectionLengthLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelSelectionLengthLabel.Name = "toolStripStatusLabelSelectionLengthLabel";
            this.toolStripStatusLabelSelectionLengthLabel.Size = new Size(48, 19);
            this.toolStripStatusLabelSelectionLengthLabel.Text = "Sel Len";
            // 
            // toolStripStatusLabelSelectionLength
            // 
            this.toolStripStatusLabelSelectionLength.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelSelectionLength.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelSelectionLength.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelSelectionLength.ForeColor = Color.Blue;
            this.toolStripStatusLabelSelectionLength.Name = "toolStripStatusLabelSelectionLength";
            this.toolStripStatusLabelSelectionLength.Size = new Size(4, 19);
            // 
            // toolStripStatusLabelLineLabel
            // 
            this.toolStripStatusLabelLineLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelLineLabel.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelLineLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelLineLabel.Name = "toolStripStatusLabelLineLabel";
            this.toolStripStatusLabelLineLabel.Size = new Size(33, 19);
            this.toolStripStatusLabelLineLabel.Text = "Line";
            this.toolStripStatusLabelLineLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelLine
            // 
            this.toolStripStatusLabelLine.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelLine.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelLine.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelLine.ForeColor = Color.Blue;
            this.toolStripStatusLabelLine.Name = "toolStripStatusLabelLine";
            this.toolStripStatusLabelLine.Size = new Size(4, 19);
            this.toolStripStatusLabelLine.TextAlign = ContentAlignment.MiddleRight;
            // 
            // toolStripStatusLabelColumnLabel
            // 
            this.toolStripStatusLabelColumnLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelColumnLabel.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelColumnLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelColumnLabel.Name = "toolStripStatusLabelColumnLabel";
            this.toolStripStatusLabelColumnLabel.Size = new Size(29, 19);
            this.toolStripStatusLabelColumnLabel.Text = "Col";
            this.toolStripStatusLabelColumnLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelColumn
            // 
            this.toolStripStatusLabelColumn.AutoToolTip = true;
            this.toolStripStatusLabelColumn.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelColumn.BorderStyle = Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelColumn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelColumn.ForeColor = Color.Blue;
            this.toolStripStatusLabelColumn.Name = "toolStripStatusLabelColumn";
            this.toolStripStatusLabelColumn.Size = new Size(4, 19);
            this.toolStripStatusLabelColumn.TextAlign = ContentAlignment.MiddleRight;
            // 
            // panelTop
            // 
            this.panelTop.BackColor = SystemColors.Window;
            this.panelTop.BorderStyle = BorderStyle.None;
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 23);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(829, 45);
            this.panelTop.TabIndex = 20;
            // 
            // panelViewer
            // 
            this.panelViewer.BackColor = SystemColors.Window;
            this.panelViewer.Controls.Add(this.ReportViewer);
            this.panelViewer.Dock = DockStyle.Fill;
            this.panelViewer.Location = new Point(0, 118);
            this.panelViewer.Name = "panelViewer";
            this.panelViewer.Size = new Size(829, 675);
            this.panelViewer.TabIndex = 21;
            // 
            // ReportViewer
            // 
            this.ReportViewer.BackColor = SystemColors.Window;
            this.ReportViewer.CurrentField = null;
            this.ReportViewer.CurrentLayout = null;
            this.ReportViewer.CurrentPatternPosition = 0;
            this.ReportViewer.Dock = DockStyle.Fill;
            this.ReportViewer.EditorFont = new Font("Courier New", 10F);
            this.ReportViewer.Location = new Point(0, 0);
            this.ReportViewer.Name = "ReportViewer";
            this.ReportViewer.Size = new Size(829, 675);
            this.ReportViewer.TabIndex = 13;
            this.ReportViewer.TabStop = false;
            // 
            // patternControl.PatternLinesEditor
            // 
            this.patternControl.PatternLinesEditor.AllowSkinning = true;
            this.patternControl.PatternLinesEditor.BackColor = SystemColors.Window;
            this.patternControl.PatternLinesEditor.Dock = DockStyle.Top;
            this.patternControl.PatternLinesEditor.Location = new Point(0, 0);
            this.patternControl.PatternLinesEditor.Name = "TopControlRegion";
            this.patternControl.PatternLinesEditor.Size = new Size(829, 45);
            this.patternControl.PatternLinesEditor.TabIndex = 17;
            // 
            // ReportLayoutViewer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelViewer);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolBarTextReport);
            this.Name = "ReportLayoutViewer";
            this.Size = new Size(829, 817);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panelViewer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
