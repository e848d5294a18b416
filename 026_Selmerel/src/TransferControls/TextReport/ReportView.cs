/*
 * Shows a report text file in a read-only syntax editor and overlays the current layout's regions,
 * fields, field errors and page breaks as span indicators, plus column guides for a pattern
 * position and multi-column starts. Report must be set before FilePath, because the FilePath
 * setter reads Report.Options and either reads the file at once or starts an asynchronous OCR run
 * whose completion event reads the converted file. Every read, scroll, resize, split or field
 * change ends in RefreshSpans, which clears all indicator layers and rebuilds them only for layout
 * ranges that touch a visible part of some editor view. Scroll positions are saved to
 * DefaultManager on user scrolls and put back after each rebuild, with _ModifiedByRefresh keeping
 * that restore from saving and refreshing again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.IDE;
using DockStyle = System.Windows.Forms.DockStyle;
using CaretStyle = QuaneniaSoftware.SyntaxEditor.CaretStyle;
using IndentType = QuaneniaSoftware.SyntaxEditor.IndentType;
using WordWrapType = QuaneniaSoftware.SyntaxEditor.WordWrapType;
using System.Collections;
using QuaneniaSoftware.ComponentModel;
using Selmerel.Localization;
using Range = Selmerel.Transfer.Range;

namespace Selmerel.TransferControls.TextReport
{
    /// <summary>
    /// Wraps a SyntaxEditor (Editor) and a hidden progress panel that is shown only while OCR runs.
    /// </summary>
    public class ReportView : BaseUserControl
    {
        /// <summary>
        /// Lets ReadFile be marshalled to the UI thread with Invoke when the OCR progress event
        /// arrives on another thread.
        /// </summary>
        private delegate void ReadFileDelegate(string filepath, string exceptionMessage);
        /// <summary>
        /// Layer priorities: region and page-break layers use 1000, field layers 2000 and error
        /// layers 4000, so error highlighting is drawn above field highlighting, which is drawn
        /// above regions.
        /// </summary>
        private const int RegionPriority = 1000;
        private const int FieldPriority = 2000;
        private const int ErrorPriority = 4000;
        /// <summary>
        /// Keys under which DefaultManager stores the first visible line and the horizontal pixel
        /// offset, so a rebuild of the spans can put the view back where the user left it.
        /// </summary>
        private const string HorizontalScrollPos = "ReportsEditorHorizontalScrollPos";
        private const string VerticalScrollPos = "ReportsEditorVerticalScrollPos";
        /// <summary>
        /// Fixed layer names shared by all region indicators and all page-break indicators; field
        /// layers are named after the field instead.
        /// </summary>
        private const string _RegionLayer = "--regionLayer";
        private const string _PageBreakLayer = "--pageBreakLayer";

        /// <summary>
        /// Despite its name, this caches every span indicator layer created since the last
        /// InitializeSpanLayers, keyed by layer name, so GetLayer reuses one layer per name.
        /// </summary>
        private readonly Dictionary<string, SpanIndicatorLayer> ErrorLayers = new Dictionary<string, SpanIndicatorLayer>();

        /// <summary>
        /// Windows message sent when a context menu is requested; WndProc intercepts it.
        /// </summary>
        private const int WM_CONTEXTMENU = 0x007B;

        private ReportLayoutField _CurrentField;

        private int _CurrentPatternPosition;
        private string _FilePath;
        private int _MaxLineLength;
        private bool _ModifiedByRefresh;
        private UdDocument _Report;

        private IContainer components;
        /// <summary>
        /// -1 means no occurrence of CurrentField has been drawn yet, a column value means every
        /// drawn occurrence starts at that column, and -2 means occurrences start at different
        /// columns; AddFieldIndicator maintains it and the CurrentField setter reads it.
        /// </summary>
        private int CurrentFieldStartCol = -1;
        /// <summary>
        /// True while ReportFileReader is reading; ReadFile resets it in its finally block, so it
        /// is false after both success and failure.
        /// </summary>
        internal bool ReadingFile = true;
        private Panel panelProgress;
        private ProgressBar progressBar;
        private Label labelProgressText;

        /// <summary>
        /// Nothing beyond InitializeComponent runs in the designer; at run time every layout and
        /// scroll event of the editor is routed to RefreshSpans so the indicators follow what is on
        /// screen.
        /// </summary>
        public ReportView()
        {
            InitializeComponent();

            if (DesignMode)
            {
                return;
            }

            Editor.UnicodeEnabled = true;
            SetPerformanceImprovementProperties();
            Editor.SelectionChanged += editor_SelectionChanged;
            Editor.ViewMouseHover += editor_ViewMouseHover;
            Editor.SizeChanged += editor_SizeChanged;
            Editor.LocationChanged += editor_LocationChanged;
            Editor.ViewHorizontalScroll += editor_ViewHorizontalScroll;
            Editor.ViewVerticalScroll += editor_ViewVerticalScroll;
            Editor.ViewSplitAdded += editor_ViewSplitChange;
            Editor.ViewSplitRemoved += editor_ViewSplitChange;
            Editor.ViewSplitMoved += editor_ViewSplitChange;
            RefreshColors();
        }

        public Font EditorFont
        {
            get => Editor.Font;
            set => Editor.Font = value;
        }

        /// <summary>
        /// Setting a new value redraws the solid column guide; setting the same value does nothing.
        /// </summary>
        public int CurrentPatternPosition
        {
            get => _CurrentPatternPosition;
            set
            {
                if (_CurrentPatternPosition == value)
                    return;
                _CurrentPatternPosition = value;
                ShowPositionSpanIndicator();
            }
        }

        public SyntaxEditor Editor { get; private set; }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FilePath
        {
            get { return _FilePath; }
            // Also gives the editor document the file name; an empty or null path stops there
            // without reading anything.
            set
            {
                _FilePath = value;
                Editor.Document.Filename = value;

                if (!string.IsNullOrEmpty(FilePath))
                {
                    // When OCR is needed the text is loaded later by OcrManager_OcrProgress, so
                    // this returns before ReadFile and RefreshSpans.
                    if (Report.Options.PdfOptions.NeedsOCR)
                    {
                        RunOcrIfNeeded();
                        return;
                    }

                    ReadFile(FilePath, null);

                    RefreshSpans();

                }
            }
        }

        public int LineNumberMarginWidth
        {
            get { return Editor.LineNumberMarginWidth; }
        }

        public string SelectedText => Editor.SelectedView.SelectedText ?? string.Empty;

        public TextRange Selection => Editor.SelectedView.Selection.TextRange.NormalizedTextRange;

        public int SelectionLines =>
                Editor.SelectedView.Selection.LastEditPosition.Line -
                Editor.SelectedView.Selection.FirstEditPosition.Line + 1;

        /// <summary>
        /// Difference of the character columns of the last and first edit positions, regardless of
        /// line; a selection from (2, 4) to (2, 10) gives 6.
        /// </summary>
        public int SelectionWidthInCharacters =>
                Editor.SelectedView.Selection.LastEditPosition.Character -
                Editor.SelectedView.Selection.FirstEditPosition.Character;

        public int SelectionStartLine => Editor.SelectedView.Selection.FirstEditPosition.Line;

        public int SelectionStartCharacter => Editor.SelectedView.Selection.FirstEditPosition.Character;

        public int SelectionEndLine => Editor.SelectedView.Selection.LastEditPosition.Line;

        public int SelectionEndCharacter => Editor.SelectedView.Selection.LastEditPosition.Character;

        public Document document => Editor.Document;

        public ReportLine[] Lines { get; private set; }

        /// <summary>
        /// The setter copies the value into Report.MaxLineLength too, so Report must already be set
        /// when a file is read.
        /// </summary>
        public int MaxLineLength
        {
            get { return _MaxLineLength; }
            private set
            {
                _MaxLineLength = value;
                Report.MaxLineLength = value;
            }
        }

        public ReportLayoutField FieldAtSelection => (RangeForFieldAtSelection as FieldRange)?.Field;

        public Range SelectionRange => GetRange(Editor.SelectedView.Selection.StartOffset, Editor.SelectedView.Selection.EndOffset);

        /// <summary>
        /// Finds the field indicator whose range touches the current selection; returns the first
        /// match or null when the selection is outside every field.
        /// </summary>
        public Range RangeForFieldAtSelection
        {
            get
            {
                Range selected = SelectionRange;       

                TextRange text = Selection;
                if (text.IsZeroLength && text.EndOffset + 1 < Editor.Document.Length)
                {
                    //Extend the text to the right break position so that we can allow the selection to be "on the right break position"
                    text = new TextRange(text.StartOffset, text.EndOffset + 1);
                }

                // The indicator lookup is by offsets, then Touches checks the line/column range
                // built from the real selection, so a match must satisfy both.
                foreach (var span in document.SpanIndicatorLayers.GetIndicatorsForTextRange(text, true))
                {
                    FieldSpanIndicator fieldIndicator = span as FieldSpanIndicator;
                    if (fieldIndicator != null && fieldIndicator.FieldRange.Touches(selected))
                    {
                        return fieldIndicator.FieldRange;
                    }
                }

                return null;
            }
        }

        public ReportLayout LayoutAtSelection => (RangeForLayoutAtSelection as LayoutRange)?.Layout;

        /// <summary>
        /// Takes the first region indicator under the normalized selection, or null; with several
        /// overlapping regions the first one the layer collection returns wins.
        /// </summary>
        public Range RangeForLayoutAtSelection
        {
            get
            {
                return document.SpanIndicatorLayers
                    .GetIndicatorsForTextRange(Selection.NormalizedTextRange, true)
                    .OfType<RegionSpanIndicator>()
                    .Select(indicator => indicator.LayoutRange)
                    .FirstOrDefault();
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UdDocument Report
        {
            get { return _Report; }
            // The document's tab size comes from the report options; value must not be null, since
            // its Options are read here.
            set
            {
                _Report = value;
                Editor.Document.TabSize = value.Options.TabSize;
            }
        }

        public ReportLayoutField CurrentField
        {
            get { return _CurrentField; }
            // Resets the column tracker before RefreshSpans so AddFieldIndicator records only
            // occurrences of the new field.
            set
            {
                _CurrentField = value;
                CurrentFieldStartCol = -1;
                RefreshSpans();

                // Scrolls only when all drawn occurrences share one start column; the position
                // keeps the current first visible line, so this mainly brings that column into
                // view horizontally. For example, occurrences at column 40 on several lines scroll
                // to column 40, while occurrences at columns 40 and 60 leave the tracker at -2 and
                // the view unchanged.
                if (CurrentFieldStartCol >= 0)
                {
                    int offset = Editor.SelectedView.PositionToOffset(new EditPosition(Editor.SelectedView.FirstVisibleDisplayLineIndex, CurrentFieldStartCol));
                    Editor.SelectedView.EnsureVisible(offset, false);
                }
            }
        }

        public ReportLayout CurrentLayout { get; set; }

        /// <summary>
        /// Turns the editor into a plain read-only viewer with no parsing, outlining or
        /// modification marks, since the text is only displayed and highlighted by spans.
        /// </summary>
        private void SetPerformanceImprovementProperties()
        {
            Editor.Document.ReadOnly = true;
            Editor.Document.LexicalParsingEnabled = false;
            Editor.Document.SemanticParsingEnabled = false;
            Editor.Document.Outlining.Mode = OutliningMode.None;
            // With word wrap off, display lines stay one to one with document lines, which
            // GetVisibleRanges and the CurrentField setter rely on when they treat display line
            // indexes as line numbers.
            Editor.WordWrap = WordWrapType.None;
            Editor.ContentDividersVisible = false;
            Editor.Document.SemanticParsingEnabled = false;
            Editor.Document.LineModificationMarkingEnabled = false;
        }

        private void editor_ViewSplitChange(object sender, SyntaxEditorSplitEventArgs e)
        {
            RefreshSpans();
        }

        /// <summary>
        /// Saves the first visible line as a string and rebuilds the spans for the newly visible
        /// text, unless the scroll came from SetScrollbarPositions.
        /// </summary>
        private void editor_ViewVerticalScroll(object sender, EditorViewEventArgs e)
        {
            // Skipping here stops a position restore from saving itself again and recursing into
            // RefreshSpans.
            if (_ModifiedByRefresh)
            {
                return;
            }

            DefaultManager.SetDefault(VerticalScrollPos, e.View.FirstVisibleDisplayLineIndex.ToString());

            RefreshSpans();
        }

        private void editor_ViewHorizontalScroll(object sender, EditorViewEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            DefaultManager.SetDefault(HorizontalScrollPos, e.View.FirstVisibleX.ToString());

            RefreshSpans();
        }

        private void editor_LocationChanged(object sender, EventArgs e)
        {
            RefreshSpans();
        }

        private void editor_SizeChanged(object sender, EventArgs e)
        {
            RefreshSpans();
        }

        /// <summary>
        /// Shows a tooltip only when the mouse is over text and a field or field-error indicator
        /// lies at that offset; a field with error text shows the error, otherwise the name, type
        /// and length.
        /// </summary>
        private void editor_ViewMouseHover(object sender, EditorViewMouseEventArgs e)
        {
            if (e.HitTestResult.Target == SyntaxEditorHitTestTarget.Text && e.HitTestResult.Offset != -1)
            {
                FieldRange range = GetRangeForFieldAtPosition(e.HitTestResult.Offset, e.HitTestResult.Offset);
                if (range == null)
                {
                    return;
                }

                e.ToolTipTargetOffset = e.HitTestResult.Offset;
                e.ToolTipText = string.IsNullOrEmpty(range.Field.ErrorText) ? GetFieldTooltip(range.Field) : range.Field.ErrorText;
            }
        }

        /// <summary>
        /// Returns markup with bold labels, e.g. "&lt;b&gt;Field=&lt;/b&gt;Amount; &lt;b&gt;Data
        /// type=&lt;/b&gt;…; &lt;b&gt;Length=&lt;/b&gt;10" for a field named Amount with length 10;
        /// the labels are not localized.
        /// </summary>
        public string GetFieldTooltip(ReportLayoutField field)
        {
            string Field = "Field";
            string DataType = "Data type";
            string Length = "Length";

            string text = string.Format("<b>{0}=</b>{1}; <b>{2}=</b>{3}; <b>{4}=</b>{5}", 
                Field, field.Name, DataType, field.DataType.GetDescription(), Length, field.Length);
            return text;
        }

        /// <summary>
        /// Re-applies the selection's own range with SelectionModes.Fixed on every selection
        /// change.
        /// </summary>
        private void editor_SelectionChanged(object sender, SelectionEventArgs e)
        {
            e.Selection.SelectRange(e.Selection.TextRange, SelectionModes.Fixed);
           
        }

        /// <summary>
        /// Does nothing until a file has been read and Lines set; otherwise asks the report for the
        /// layout ranges over the lines, rebuilds region, field and error spans, then adds the
        /// page-break spans.
        /// </summary>
        public void RefreshSpans()
        {
            if (Lines == null)
            {
                return;
            }
            LayoutRange[] ranges = Report.GetRanges(Lines, true, false);
            UpdateSpans(ranges);
            UpdatePageBreakSpans();
        }

        /// <summary>
        /// Converts a line/column range to document offsets: an end line past the document is
        /// clamped to the last line, and a negative end column means lineLength - 1.
        /// </summary>
        public TextRange GetTextRange(Range range, Document document, int lineLength)
        {
            var start = new DocumentPosition(range.Start.Line, range.Start.Column);
            var end = new DocumentPosition(range.End.Line >= document.Lines.Count ? document.Lines.Count - 1 : range.End.Line, range.End.Column < 0 ? lineLength - 1 : range.End.Column);

            var startOffset = document.PositionToOffset(start);
            var endOffset = document.PositionToOffset(end);

            return new TextRange(startOffset, endOffset);
        }

        /// <summary>
        /// Page-break spans are added after UpdateSpans has cleared the layers, and they are not
        /// limited to the visible ranges.
        /// </summary>
        private void UpdatePageBreakSpans()
        {
            foreach (PageBreakRange pageBreakRange in Report.GetPageBreakRanges(Lines))
            {
                TextRange textRange = CreateTextRange(pageBreakRange.Start.Line, pageBreakRange.Start.Column, pageBreakRange.End.Line, pageBreakRange.End.Column);
                GetLayer(_PageBreakLayer, RegionPriority).Add(new PageBreakSpanIndicator(pageBreakRange), textRange);
            }
        }

        /// <summary>
        /// Throws a TransferException when the license lacks OCR or the file does not exist;
        /// otherwise shows the progress panel and starts the asynchronous OCR run, whose progress
        /// and completion arrive through OcrManager_OcrProgress.
        /// </summary>
        private void RunOcrIfNeeded()
        {
            if (!JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("OCR"))
            {
                throw new TransferException(Localizable.Messages.OCRFeatureIsNotSupportedOnThisLicense.Text);
            }

            OcrManager manager = new OcrManager();
            // Removing before adding keeps the handler from being attached twice to the same
            // manager.
            manager.OcrProgress -= OcrManager_OcrProgress;
            manager.OcrProgress += OcrManager_OcrProgress;
            // Centers the label horizontally over the progress bar before the panel is shown.
            labelProgressText.Location = new Point(progressBar.Location.X + progressBar.Width / 2 - labelProgressText.Width / 2, labelProgressText.Location.Y);
            if (FilePath.FileExists())
            {
                panelProgress.Visible = true;
                manager.GetOcredFileAsync(FilePath, Report.Options.PdfOptions.OCRScaleFactor, Report.Options.PdfOptions.MinPPI, false);
                Report.Options.PdfOptions.RefreshOnNextRun = false;
            }
            else
            {
                throw new TransferException(string.Format(Localizable.Messages.FileP0DoesNotExist.Text, FilePath));
            }
            
        }

        private void ShowProgress(int value)
        {
            progressBar.Value = value;
            labelProgressText.Text = string.Format(Localizable.Strings.RunningOCRP0Completed, value);
        }

        private delegate void ShhowProgressDelegate(int value);

        /// <summary>
        /// On completion, loads the converted file and rebuilds the spans, marshalling both calls
        /// to the UI thread when needed; any other progress event updates the bar through Invoke.
        /// </summary>
        private void OcrManager_OcrProgress(object sender, ReadProgressEventArgs e)
        {
            if (e.Completed)
            {
                if (InvokeRequired)
                {
                    // Only this cross-thread path passes the collected OCR exception messages on
                    // to ReadFile, which shows them before reading.
                    Invoke(new ReadFileDelegate(ReadFile), e.ConvertedFile, GetExceptionMessages(e.Exceptions));
                    Invoke(new MethodInvoker(RefreshSpans));
                }
                else
                {
                    ReadFile(e.ConvertedFile, null);
                    RefreshSpans();
                }
            }
            else
            {
                // Progress updates always go through Invoke, so this event must come while the
                // control's handle exists.
                Invoke(new ShhowProgressDelegate(ShowProgress), e.PercentageComplated);
            }
        }

        /// <summary>
        /// Returns null for an empty list, so ReadFile shows nothing; otherwise a localized heading
        /// followed by one message per line, with the trailing line break trimmed.
        /// </summary>
        public static string GetExceptionMessages(List<TransferException> exceptions)
        {
            if (exceptions.Count == 0)
            {
                return null;
            }

            string exceptionMessages = Localizable.Messages.ErrorsOccurredDuringTheOCRProcess_PagesWithErrorWillBeSkkipped.Text +
                "\r\n";

            foreach (var item in exceptions)
            {
                exceptionMessages += item.Message + "\r\n";
            }

            return exceptionMessages.TrimEnd();
        }

        /// <summary>
        /// Shows any OCR error text first, then reads and formats the file through
        /// ReportFileReader, replaces the editor text and puts the caret at the start; read errors
        /// go to an error box, and the progress panel is hidden in every case.
        /// </summary>
        private void ReadFile(string filepath, string exceptionMessage)
        {
            if (exceptionMessage != null)
            {
                InfoBox.ShowError(this, exceptionMessage);
            }

            try
            {
                ReadingFile = true;
                FileDisplayInfo info = ReportFileReader.ReadFile(filepath, Report);
                Lines = info.Lines;

                // Lines and MaxLineLength change before the new text is set; MaxLineLength also
                // updates Report, and GetTextRanges uses it for open-ended ranges.
                Editor.Document.Text = string.Empty;
                MaxLineLength = info.MaxLineLength;
                Editor.Document.Text = info.FileDisplayText;
                Editor.SelectedView.Selection.StartOffset = 0;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
            finally
            {
                ReadingFile = false;
                panelProgress.Visible = false;
            }
        }

        public event EventHandler<EventArgs> ShowPopupMenu;

        /// <summary>
        /// The context menu message is handled only here and never reaches the base control;
        /// outside an IdeForm it is dropped.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CONTEXTMENU)
            {
                if (!(FindForm() is IdeForm))
                {
                    return;
                }

                ShowPopupMenu?.Invoke(this, EventArgs.Empty);
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Expands the selection to the full range of the field under the caret; does nothing when
        /// no field is there.
        /// </summary>
        public void SelectFieldText()
        {
            Range fieldRange = RangeForFieldAtSelection;
            if (fieldRange == null)
            {
                return;
            }

            int start = Editor.Document.PositionToOffset(new DocumentPosition(
                fieldRange.Start.Line, fieldRange.Start.Column));
            int end = Editor.Document.PositionToOffset(new DocumentPosition(
                fieldRange.End.Line, fieldRange.End.Column));
            Editor.SelectedView.Selection.TextRange = new TextRange(start, end);
        }

        /// <summary>
        /// Converts two editor offsets into a FieldRange holding only line/column positions, used
        /// for Touches checks against indicator ranges.
        /// </summary>
        private Range GetRange(int startOffset, int endOffset)
        {
            EditPosition start = Editor.SelectedView.OffsetToPosition(startOffset);
            EditPosition end = Editor.SelectedView.OffsetToPosition(endOffset);
            FieldRange fieldRange = new FieldRange();
            fieldRange.Start = new TextPosition(start.Line, start.Character);
            fieldRange.End = new TextPosition(end.Line, end.Character);
            return fieldRange;
        }

        /// <summary>
        /// Like RangeForFieldAtSelection but for explicit offsets, and it also matches field-error
        /// indicators, so fields drawn as errors still get a tooltip.
        /// </summary>
        public FieldRange GetRangeForFieldAtPosition(int startOffset, int endOffset)
        {
            var posRange = GetRange(startOffset, endOffset);
            var text = new TextRange(startOffset, endOffset);

            foreach (var span in document.SpanIndicatorLayers.GetIndicatorsForTextRange(text, true))
            {
                var fieldIndicator = span as FieldSpanIndicator;
                if (fieldIndicator != null && fieldIndicator.FieldRange.Touches(posRange))
                {
                    return fieldIndicator.FieldRange;
                }

                var errorIndicator = span as FieldErrorSpanIndicator;
                if (errorIndicator != null && errorIndicator.FieldRange.Touches(posRange))
                {
                    return errorIndicator.FieldRange;
                }
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Every layer is cleared first, so without a CurrentLayout the view keeps no region or
        /// field spans.
        /// </summary>
        internal void UpdateSpans(LayoutRange[] ranges)
        {
            InitializeSpanLayers();

            if (CurrentLayout == null)
            {
                return;
            }

            // Only layout ranges touching some view's visible range get indicators, which keeps
            // the work in proportion to what is on screen.
            LayoutRange[] visible = GetVisibleRanges();

            // Error info is set before the field ranges are walked, because each field's ErrorText
            // decides whether it is drawn as a field or as an error.
            CurrentLayout.SetErrorInfo();

            foreach (LayoutRange range in ranges.Where(layoutRange => visible.Any(item => item.Touches(layoutRange))))
            {
                AddRegionIndicator(range);
                foreach (FieldRange fieldRange in range.FieldRanges)
                {
                    AddFieldOrErrorIndicator(fieldRange);
                }
            }

            // Clearing and re-adding layers can move the view, so the saved scroll position is
            // restored after every rebuild.
            SetScrollbarPositions();
        }

        /// <summary>
        /// Restores the stored first line and horizontal offset with the scroll handlers muted; a
        /// stored value that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        private void SetScrollbarPositions()
        {
            _ModifiedByRefresh = true;

            string verticalScrollPos = DefaultManager.GetDefault(VerticalScrollPos);
            if (!string.IsNullOrEmpty(verticalScrollPos))
            {
                Editor.SelectedView.FirstVisibleDisplayLineIndex = Convert.ToInt32(verticalScrollPos);
            }
            string horizontalScrollPos = DefaultManager.GetDefault(HorizontalScrollPos);
            if (!string.IsNullOrEmpty(horizontalScrollPos))
            {
                Editor.SelectedView.FirstVisibleX = Convert.ToInt32(horizontalScrollPos);
            }

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// A field with non-empty ErrorText gets an error indicator instead of a normal or
        /// current-field indicator, never both.
        /// </summary>
        private void AddFieldOrErrorIndicator(FieldRange range)
        {
            if (string.IsNullOrEmpty(range.Field.ErrorText))
            {
                AddFieldIndicator(range);
            }
            else
            {
                AddFieldErrorIndicator(range);
            }
        }

        /// <summary>
        /// Clears the editor's layers and the cache together, so GetLayer never returns a layer
        /// that is no longer attached to the document.
        /// </summary>
        private void InitializeSpanLayers()
        {
            Editor.Document.SpanIndicatorLayers.Clear();
            ErrorLayers.Clear();
        }

        /// <summary>
        /// Returns the cached layer of that name, or creates it with the given priority, caches it
        /// and attaches it to the document; the priority applies only at creation.
        /// </summary>
        private SpanIndicatorLayer GetLayer(string fieldName, int priority)
        {
            string name = fieldName;
            SpanIndicatorLayer layer;
            if (ErrorLayers.TryGetValue(name, out layer))
            {
                return layer;
            }

            layer = new SpanIndicatorLayer(name, priority);
            ErrorLayers.Add(name, layer);
            document.SpanIndicatorLayers.Add(layer);
            return layer;
        }

        /// <summary>
        /// Yields one text range per line of the range, stopping at the end of the document and
        /// skipping header/footer rows of layout ranges.
        /// </summary>
        private IEnumerable<TextRange> GetTextRanges(Range range)
        {
            for (int i = 0; i < range.LineCount && range.Start.Line + i < document.Lines.Count; i++)
            {
                var layoutRange = range as LayoutRange;
                if (layoutRange != null && layoutRange.IsHeaderFooterRow(i))
                {
                    continue;
                }

                int end = range.End.Column;

                // A negative end column means the range runs to the end of the line, taken as
                // MaxLineLength. For example, start (5, 10), end column -1 and LineCount 2 give
                // (5, 10)-(5, Max) and (6, 10)-(6, Max).
                if (end < 0)
                {
                    end = MaxLineLength;
                }

                TextRange textRange = CreateTextRange(range.Start.Line + i, range.Start.Column, range.Start.Line + i, end);
                yield return textRange;
            }
        }

        /// <summary>
        /// Converts line/column pairs to offsets through the document, giving a text range on which
        /// indicators can be placed.
        /// </summary>
        private TextRange CreateTextRange(int startLine, int startColumn, int endLine, int endColumn)
        {
            var start = new DocumentPosition(startLine, startColumn);
            var end = new DocumentPosition(endLine, endColumn);

            int startOffset = document.PositionToOffset(start);
            int endOffset = document.PositionToOffset(end);

            return new TextRange(startOffset, endOffset);
        }

        /// <summary>
        /// All error occurrences of a field share one layer named after the field, at error
        /// priority; zero-length pieces are skipped.
        /// </summary>
        private void AddFieldErrorIndicator(FieldRange range)
        {
            var layer = GetLayer(range.Field.Name, ErrorPriority);
            foreach (var textRange in GetTextRanges(range).Where(textRange => !textRange.IsZeroLength))
            {
                layer.Add(new FieldErrorSpanIndicator(range), textRange);
            }
        }

        /// <summary>
        /// Normal field layers are named by field name plus start position, so each occurrence gets
        /// its own layer.
        /// </summary>
        private void AddFieldIndicator(FieldRange fieldRange)
        {
            var layer = GetLayer(fieldRange.Field.Name + fieldRange.StartPos, FieldPriority);

            foreach (TextRange textRange in GetTextRanges(fieldRange).Where(textRange => !textRange.IsZeroLength))
            {
                if (IsCurrentField(fieldRange))
                {
                    layer.Add(new CurrentFieldSpanIndicator(fieldRange), textRange);

                    // First occurrence records its start column; a later one at a different column
                    // sets -2, which then stays until the CurrentField setter resets it.
                    if (CurrentFieldStartCol == -1)
                    {
                        CurrentFieldStartCol = fieldRange.Start.Column;
                    }
                    else if (CurrentFieldStartCol != -2 && CurrentFieldStartCol != fieldRange.Start.Column)
                    {
                        CurrentFieldStartCol = -2;
                    }
                }
                else
                {
                    layer.Add(new FieldSpanIndicator(fieldRange), textRange);
                }
            }
        }

        /// <summary>
        /// Compares by reference, and false whenever either side is null.
        /// </summary>
        private bool IsCurrentField(FieldRange fieldRange)
        {
            return fieldRange.Field != null && CurrentField != null && CurrentField == fieldRange.Field;
        }

        /// <summary>
        /// Every region piece goes into the single shared region layer.
        /// </summary>
        private void AddRegionIndicator(Range range)
        {
            foreach (var textRange in GetTextRanges(range).Where(textRange => !textRange.IsZeroLength))
            {
                GetLayer(_RegionLayer, RegionPriority).Add(new RegionSpanIndicator(range), textRange);
            }
        }

        /// <summary>
        /// Builds one range per editor view (split), from the start of its first visible display
        /// line to the end of its last display line; an empty document yields none, so no layout
        /// range is drawn.
        /// </summary>
        private LayoutRange[] GetVisibleRanges()
        {
            // visible text range
            List<LayoutRange> ranges = new List<LayoutRange>();
            if (Editor.Document.Length == 0)
            {
                return ranges.ToArray();
            }

            // A view whose last display line has no document line (negative index) adds no range.
            foreach (EditorView view in Editor.Views)
            {
                DisplayLine lastDisplayLine = view.DisplayLines[view.DisplayLines.Count - 1];
                int startDisplayLine = view.FirstVisibleDisplayLineIndex;
                int startVisibleOffset = view.PositionToOffset(new EditPosition(startDisplayLine, 0));
                int lastDocumentLine = lastDisplayLine.DocumentLineIndex;
                if (lastDocumentLine < 0)
                {
                    continue;
                }

                int endVisibleOffset =
                    view.PositionToOffset(new EditPosition(lastDocumentLine,
                        view.CurrentDisplayLine.EndOffset));
                EditPosition startpos = view.OffsetToPosition(startVisibleOffset);
                EditPosition endpos = view.OffsetToPosition(endVisibleOffset);
                ranges.Add(new LayoutRange(startpos.Line, startpos.Character, endpos.Line, endpos.Character));
            }

            return ranges.ToArray();
        }

        /// <summary>
        /// Solid guides mark the pattern position; any old ones are removed first, and no guide is
        /// drawn for a negative position, an empty document or a position at or past MaxLineLength.
        /// </summary>
        internal void ShowPositionSpanIndicator()
        {
            ClearPositionGuides();

            if (CurrentPatternPosition < 0 || Editor.Document.Length == 0 || CurrentPatternPosition >= MaxLineLength)
            {
                return;
            }

            Editor.ColumnGuides.Add(new ColumnGuide(ColumnGuideValueType.Offset, CurrentPatternPosition, SystemColors.HotTrack, DashStyle.Solid));
        }

        /// <summary>
        /// Dash-dot guides mark column starts and are replaced as a set; an empty list returns
        /// before CurrentLayout is read, so CurrentLayout must be set only when positions are
        /// given.
        /// </summary>
        internal void ShowMultiColumnGuide(List<int> startPositions)
        {
            ClearMultiColumnGuidelines();

            if (startPositions.Count == 0 || !CurrentLayout.IsMultiColumnRegion)
            {
                return;
            }

            foreach (var startPosition in startPositions)
            {
                Editor.ColumnGuides.Add(new ColumnGuide(ColumnGuideValueType.Offset, startPosition,
                    Color.DarkOliveGreen, DashStyle.DashDot));
            }
        }

        /// <summary>
        /// Multi-column and position guides are told apart only by dash style, so a guide of any
        /// other style is left untouched by both clear methods.
        /// </summary>
        private void ClearMultiColumnGuidelines()
        {
            var multiColumnGuides = Editor.ColumnGuides.Cast<ColumnGuide>()
                                          .Where(item => item.DashStyle == DashStyle.DashDot).ToList();
            foreach (var item in multiColumnGuides)
            {
                Editor.ColumnGuides.Remove(item);
            }
        }

        private void ClearPositionGuides()
        {
            var guides = Editor.ColumnGuides.Cast<ColumnGuide>().Where(item => item.DashStyle == DashStyle.Solid).ToList();
            foreach (var item in guides)
            {
                Editor.ColumnGuides.Remove(item);
            }
        }

        internal void CopyToClipboard()
        {
            Editor.SelectedView.CopyToClipboard();
        }

        /// <summary>
        /// Copying is possible only when the selection is not zero length.
        /// </summary>
        internal bool CanCopy()
        {
            return !Editor.SelectedView.Selection.IsZeroLength;
        }

        /// <summary>
        /// Applies the text-report font only when the new color scheme is enabled; otherwise the
        /// current font stays.
        /// </summary>
        public void RefreshColors()
        {
            if (FlowColors.USE_NEW_COLORS_RM)
            {
                var colors = FlowColors.Instance.FlowColorsTextReport;
                EditorFont = new Font(colors.FontName, colors.FontSize);
            }
        }

        /// <summary>
        /// Builds the editor filling the control and the hidden OCR progress panel; the panel is
        /// added before the editor, so it sits above it when made visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.Editor = new QuaneniaSoftware.SyntaxEditor.SyntaxEditor();
            Document document1 = new Document();
            this.panelProgress = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelProgressText = new System.Windows.Forms.Label();
            this.panelProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // Editor
            // 
            this.Editor.Caret.InsertStyle = QuaneniaSoftware.SyntaxEditor.CaretStyle.Thin;
            this.Editor.DefaultContextMenuEnabled = false;
            this.Editor.Dock = System.Windows.Forms.DockStyle.Fill;
            document1.SemanticParsingEnabled = false;
            this.Editor.Document = document1;
            this.Editor.IndentationGuidesVisible = false;
            this.Editor.IndentType = QuaneniaSoftware.SyntaxEditor.IndentType.None;
            this.Editor.LineNumberMarginVisible = true;
            this.Editor.Location = new System.Drawing.Point(0, 0);
            this.Editor.Name = "Editor";
            this.Editor.Size = new System.Drawing.Size(807, 834);
            this.Editor.TabIndex = 0;
            // 
            // panelProgress
            // 
            this.panelProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProgress.BackColor = System.Drawing.SystemColors.Window;
            this.panelProgress.Controls.Add(this.progressBar);
            this.panelProgress.Controls.Add(this.labelProgressText);
            this.panelProgress.Location = new System.Drawing.Point(257, 241);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = new System.Drawing.Size(254, 57);
            this.panelProgress.TabIndex = 1;
            this.panelProgress.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.BackColor = System.Drawing.SystemColors.Window;
            this.progressBar.Location = new System.Drawing.Point(0, 15);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(254, 42);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
            this.progressBar.TabIndex = 1;
            // 
            // labelProgressText
            // 
            this.labelProgressText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProgressText.AutoSize = true;
            this.labelProgressText.BackColor = System.Drawing.SystemColors.Window;
            this.labelProgressText.Font = new System.Drawing.Font(this.labelProgressText.Font, System.Drawing.FontStyle.Bold);
            this.labelProgressText.Location = new System.Drawing.Point(80, 0);
            this.labelProgressText.Name = "labelProgressText";
            this.labelProgressText.Size = new System.Drawing.Size(73, 13);
            this.labelProgressText.TabIndex = 0;
            this.labelProgressText.Text = "Running OCR";
            // 
            // ReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelProgress);
            this.Controls.Add(this.Editor);
            this.Name = "ReportView";
            this.Size = new System.Drawing.Size(807, 834);
            this.panelProgress.ResumeLayout(false);
            this.panelProgress.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
