// Stand-in for QuaneniaSoftware SyntaxEditor for WPF (editor control, views, document), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation
{
    public class TextViewDrawContext
    {
        public TextViewDrawContext(DrawingContext drawingContext, Rect bounds, Rect textAreaBounds) { DrawingContext = drawingContext; Bounds = bounds; TextAreaBounds = textAreaBounds; }
        public DrawingContext DrawingContext { get; }
        public Rect Bounds { get; }
        public Rect TextAreaBounds { get; }
        static Pen P(Color color, double thickness) => new Pen(new SolidColorBrush(color), thickness);
        public void DrawRectangle(Rect bounds, Color color) => DrawRectangle(bounds, color, LineKind.Solid, 1);
        public void DrawRectangle(Rect bounds, Color color, LineKind kind, double thickness) => DrawingContext?.DrawRectangle(null, P(color, thickness), bounds);
        public void FillRectangle(Rect bounds, Color color) => FillRectangle(bounds, new SolidColorBrush(color));
        public void FillRectangle(Rect bounds, Brush brush) => DrawingContext?.DrawRectangle(brush, null, bounds);
        public void DrawRoundedRectangle(Rect bounds, double radius, Pen pen) => DrawingContext?.DrawRoundedRectangle(null, pen, bounds, radius, radius);
        public void DrawRoundedRectangle(Rect bounds, double radius, Color color, LineKind kind, double thickness) => DrawingContext?.DrawRoundedRectangle(null, P(color, thickness), bounds, radius, radius);
        public void FillRoundedRectangle(Rect bounds, double radius, Color color) => DrawingContext?.DrawRoundedRectangle(new SolidColorBrush(color), null, bounds, radius, radius);
        public void DrawImage(ImageSource image, Rect bounds) => DrawingContext?.DrawImage(image, bounds);
        public void DrawImage(Point location, ImageSource image) => DrawingContext?.DrawImage(image, new Rect(location, new Size(image.Width, image.Height)));
        public void DrawLine(Point start, Point end, Color color, LineKind kind, double thickness) => DrawingContext?.DrawLine(P(color, thickness), start, end);
    }
}

namespace QuaneniaSoftware.Text.Implementation
{
    using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
    using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;

    public class EditorDocument : CodeDocument, IEditorDocument
    {
        public EditorDocument() { IndicatorManager = new IndicatorManager(this); }
        public IndicatorManager IndicatorManager { get; }
        public OutliningManager Outlining { get; } = new OutliningManager();
        public OutliningMode OutliningMode { get => Outlining.Mode; set => Outlining.Mode = value; }
        public int LineNumberOrigin { get; set; } = 1;
        public string Text { get => CurrentSnapshot.Text; set => SetText(value); }
        public string HeaderText { get; private set; }
        public void SetHeaderAndFooterText(string header, string footer) => HeaderText = header;
        public void LoadFile(System.IO.Stream stream, System.Text.Encoding encoding)
        {
            using var r = new System.IO.StreamReader(stream, encoding ?? System.Text.Encoding.UTF8, true, 4096, true);
            SetText(r.ReadToEnd());
            IsModified = false;
        }
        public void SaveFile(System.IO.Stream stream, System.Text.Encoding encoding) => SaveFile(stream, encoding, LineTerminator.Unchanged);
        public void SaveFile(System.IO.Stream stream, System.Text.Encoding encoding, LineTerminator lineTerminator)
        {
            using var w = new System.IO.StreamWriter(stream, encoding ?? System.Text.Encoding.UTF8, 4096, true);
            w.Write(CurrentSnapshot.GetText(lineTerminator));
            IsModified = false;
        }
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor
{
    public enum LineKind { Solid, Dash, DashDot, Dot, SimpleThick }
    public enum WordWrapMode { None, Word, WordWrap = Word, Character }
    public enum CaretKind { Thin, Underline, Block }
    public enum TextViewVerticalAnchorPlacement { Top, Center, Bottom, TextStart }
    public enum HitTestResultType { Unknown, IndicatorMargin, ViewTextAreaOverCharacter }
    public enum IndentMode { None, Block, Smart }
    [Flags] public enum SelectionModes { None = 0, ContinuousStream = 1, Stream = 1, Block = 2, All = 3 }
    [Flags] public enum ZoomModes { None = 0, All = 3 }

    public interface IEditorDocumentTextChangeEventSink
    {
        void NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e);
        void NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e);
    }

    public interface IEditorViewSelectionChangeEventSink
    {
        void NotifySelectionChanged(IEditorView view, EditorViewSelectionEventArgs e);
    }

    public interface IEditorDocument : ICodeDocument
    {
        IndicatorManager IndicatorManager { get; }
        OutliningManager Outlining { get; }
        OutliningMode OutliningMode { get; set; }
        int LineNumberOrigin { get; set; }
        string Text { get; set; }
        void SetHeaderAndFooterText(string header, string footer);
        void LoadFile(System.IO.Stream stream, System.Text.Encoding encoding);
        void SaveFile(System.IO.Stream stream, System.Text.Encoding encoding);
        void SaveFile(System.IO.Stream stream, System.Text.Encoding encoding, LineTerminator lineTerminator);
    }


    public class IndicatorManager
    {
        readonly ICodeDocument document;
        readonly Dictionary<Type, object> taggers = new Dictionary<Type, object>();
        public IndicatorManager(ICodeDocument document) { this.document = document; }
        TTagger Tagger<TTagger>() where TTagger : class
        {
            if (!taggers.TryGetValue(typeof(TTagger), out var t)) taggers[typeof(TTagger)] = t = Activator.CreateInstance(typeof(TTagger), document);
            return (TTagger)t;
        }
        public TagVersionRange<TTag> Add<TTagger, TTag>(TextSnapshotRange snapshotRange, TTag tag) where TTagger : IndicatorClassificationTaggerBase<TTag> where TTag : IIndicatorTag
            => Tagger<TTagger>().Add(snapshotRange, tag);
        public int Remove<TTagger, TTag>(TTag tag) where TTagger : IndicatorClassificationTaggerBase<TTag> where TTag : IIndicatorTag
            => Tagger<TTagger>().RemoveAll(r => Equals(r.Tag, tag));
        public IEnumerable<TagSnapshotRange<TTag>> GetInstances<TTagger, TTag>(TextSnapshotRange? snapshotRange = null) where TTagger : IndicatorClassificationTaggerBase<TTag> where TTag : IIndicatorTag
        {
            var snapshot = snapshotRange?.Snapshot ?? document.CurrentSnapshot;
            foreach (var r in Tagger<TTagger>().ToList())
            {
                var range = r.VersionRange.TranslateTo(snapshot);
                if (snapshotRange == null || (range.StartOffset <= snapshotRange.Value.EndOffset && snapshotRange.Value.StartOffset <= range.EndOffset))
                    yield return new TagSnapshotRange<TTag>(range, r.Tag);
            }
        }
        public void Clear<TTagger, TTag>() where TTagger : IndicatorClassificationTaggerBase<TTag> where TTag : IIndicatorTag => Tagger<TTagger>().Clear();
    }

    public class EditorSnapshotChangedEventArgs : TextSnapshotChangedEventArgs
    {
        public EditorSnapshotChangedEventArgs(TextSnapshotChangedEventArgs e) : base(e.OldSnapshot, e.NewSnapshot, e.TextChange) { }
        public bool Handled { get; set; }
    }

    public class EditorSnapshotChangingEventArgs : TextSnapshotChangingEventArgs
    {
        public EditorSnapshotChangingEventArgs(TextSnapshotChangingEventArgs e) : base(e.OldSnapshot, e.TextChange) { }
    }

    public class EditorViewSelectionEventArgs : EventArgs
    {
        public EditorViewSelectionEventArgs(IEditorView view) { View = view; }
        public IEditorView View { get; }
        public TextPosition CaretPosition => View.Selection.CaretPosition;
        public int CaretCharacterColumn => CaretPosition.Character + 1;
    }

    public class EditorViewEventArgs : EventArgs
    {
        public EditorViewEventArgs(IEditorView view) { View = view; }
        public IEditorView View { get; }
    }

    public class TextViewTextAreaLayoutEventArgs : EventArgs
    {
        public TextViewTextAreaLayoutEventArgs(ITextView view) { View = view; }
        public ITextView View { get; }
        public bool HadSnapshotChange { get; set; }
        public IList<ITextViewLine> TranslatedViewLines { get; } = new List<ITextViewLine>();
    }

    public sealed class TextViewScrollState
    {
        public TextViewScrollState(TextPosition verticalAnchorTextPosition, double horizontalAmount) : this(verticalAnchorTextPosition, TextViewVerticalAnchorPlacement.Top, 0, horizontalAmount) { }
        public TextViewScrollState(TextPosition verticalAnchorTextPosition, TextViewVerticalAnchorPlacement verticalAnchorPlacement, double verticalAnchorOffset = 0) : this(verticalAnchorTextPosition, verticalAnchorPlacement, verticalAnchorOffset, 0) { }
        public TextViewScrollState(TextPosition verticalAnchorTextPosition, TextViewVerticalAnchorPlacement verticalAnchorPlacement, double verticalAnchorOffset, double horizontalAmount)
        { VerticalAnchorTextPosition = verticalAnchorTextPosition; VerticalAnchorPlacement = verticalAnchorPlacement; VerticalAnchorOffset = verticalAnchorOffset; HorizontalAmount = horizontalAmount; }
        public TextPosition VerticalAnchorTextPosition { get; }
        public TextViewVerticalAnchorPlacement VerticalAnchorPlacement { get; }
        public double VerticalAnchorOffset { get; }
        public double VerticalAmountOffset => VerticalAnchorOffset;
        public double HorizontalAmount { get; }
    }

    public interface IHitTestResult
    {
        HitTestResultType Type { get; }
        int Offset { get; }
        TextPosition Position { get; }
        IEditorView View { get; }
        ITextViewLine ViewLine { get; }
    }

    public interface ITextViewLine
    {
        int StartOffset { get; }
        int EndOffset { get; }
        TextPosition StartPosition { get; }
        TextPosition EndPosition { get; }
        TextRange TextRange { get; }
        TextSnapshotRange SnapshotRange { get; }
        TextSnapshotRange SnapshotRangeIncludingLineTerminator { get; }
        int CharacterCount { get; }
        Rect Bounds { get; }
        double Top { get; }
        double Bottom { get; }
        double Height { get; }
        Rect GetCharacterBounds(int offset);
    }

    public interface ITextViewLineCollection : IReadOnlyList<ITextViewLine>
    {
        TextPosition FirstVisiblePosition { get; }
    }


    public interface ITextView
    {
        ITextSnapshot CurrentSnapshot { get; }
        IEditorDocument Document { get; }
        SyntaxEditor SyntaxEditor { get; }
        ITextViewLineCollection VisibleViewLines { get; }
        Rect TextAreaViewportBounds { get; }
        TextViewScrollState ScrollState { get; }
        event EventHandler<TextViewTextAreaLayoutEventArgs> TextAreaLayout;
    }

    public interface IEditorViewSelection
    {
        int StartOffset { get; set; }
        int EndOffset { get; set; }
        int Length { get; }
        int CaretOffset { get; set; }
        TextPosition CaretPosition { get; set; }
        TextPosition StartPosition { get; }
        TextPosition EndPosition { get; }
        TextPosition FirstPosition { get; }
        TextPosition LastPosition { get; }
        TextRange TextRange { get; set; }
        TextSnapshotOffset EndSnapshotOffset { get; }
        TextSnapshotRange SnapshotRange { get; }
        TextPositionRange PositionRange { get; }
        bool IsZeroLength { get; }
        ITextPositionRangeCollection Ranges { get; }
        void SelectRange(int offset, int length);
        void SelectRange(TextRange textRange);
        void SelectRange(TextPosition startPosition, TextPosition endPosition);
        void SelectRange(TextRange textRange, SelectionModes mode);
        void SelectAll();
        void Collapse();
    }

    public interface ITextViewScroller
    {
        void ScrollTo(TextViewScrollState state);
        void ScrollTo(TextPosition position, TextViewVerticalAnchorPlacement placement);
        void ScrollToCaret();
        void ScrollIntoView(TextPosition position, bool expandOutlining);
        void ScrollIntoView(TextRange textRange, bool expandOutlining);
    }

    public interface IEditorView : ITextView
    {
        IEditorViewSelection Selection { get; }
        ITextViewScroller Scroller { get; }
        string SelectedText { get; set; }
        double FirstVisibleX { get; set; }
        int FirstVisibleDisplayLineIndex { get; set; }
        TextPosition OffsetToPosition(int offset);
        int PositionToOffset(TextPosition position);
        void ReplaceSelectedText(ITextChangeType type, string text);
        IHitTestResult HitTest(Point location);
        void Focus();
        IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition definition);
        IHighlightingStyleRegistry HighlightingStyleRegistry { get; }
        Color DefaultBackgroundColor { get; }
        double DefaultCharacterWidth { get; }
        ITextViewLine CurrentViewLine { get; }
        ITextSnapshotLine CurrentSnapshotLine { get; }
        TextRange GetCurrentWordTextRange();
        Rect GetCharacterBounds(TextPosition position);
        ITextSnapshotReader GetReader();
        IntelliPromptManager IntelliPrompt { get; }
        event EventHandler<EditorViewSelectionEventArgs> SelectionChanged;
    }

    public class EditorViewSelection : IEditorViewSelection
    {
        readonly EditorView v;
        int anchor, caret;
        public EditorViewSelection(EditorView view) { v = view; }
        ITextSnapshot S => v.CurrentSnapshot;
        int Clamp(int o) => Math.Max(0, Math.Min(o, S?.Length ?? 0));
        public int StartOffset { get => Math.Min(anchor, caret); set => SelectRange(value, Math.Max(0, EndOffset - value)); }
        public int EndOffset { get => Math.Max(anchor, caret); set => SelectRange(StartOffset, Math.Max(0, value - StartOffset)); }
        public int Length => EndOffset - StartOffset;
        public int CaretOffset { get => caret; set { anchor = caret = Clamp(value); v.OnSelectionChanged(); } }
        public TextPosition CaretPosition { get => S.OffsetToPosition(caret); set => CaretOffset = S.PositionToOffset(value); }
        public TextPosition StartPosition => S.OffsetToPosition(anchor);
        public TextPosition EndPosition => S.OffsetToPosition(caret);
        public TextPosition FirstPosition => S.OffsetToPosition(StartOffset);
        public TextPosition LastPosition => S.OffsetToPosition(EndOffset);
        public TextRange TextRange { get => new TextRange(anchor, caret); set => SelectRange(value); }
        public TextSnapshotOffset EndSnapshotOffset => new TextSnapshotOffset(S, caret);
        public TextSnapshotRange SnapshotRange => new TextSnapshotRange(S, TextRange);
        public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);
        public bool IsZeroLength => anchor == caret;
        public ITextPositionRangeCollection Ranges => new PositionRanges { PositionRange };
        public void SelectRange(int offset, int length) { anchor = Clamp(offset); caret = Clamp(offset + length); v.OnSelectionChanged(); }
        public void SelectRange(TextRange textRange) => SelectRange(textRange.StartOffset, textRange.EndOffset - textRange.StartOffset);
        public void SelectRange(TextPosition startPosition, TextPosition endPosition) { int s = S.PositionToOffset(startPosition); SelectRange(s, S.PositionToOffset(endPosition) - s); }
        public void SelectRange(TextRange textRange, SelectionModes mode) => SelectRange(textRange);
        public void SelectAll() => SelectRange(0, S?.Length ?? 0);
        public void Collapse() => CaretOffset = caret;
    }

    class PositionRanges : List<TextPositionRange>, ITextPositionRangeCollection { public TextPositionRange Primary => this[0]; }

    public class EditorViewOverlayPanes : List<object>
    {
        public void AddSearch() { if (this["Search"] == null) Add(new SearchOverlayPane()); }
        public object this[string key] => this.OfType<SearchOverlayPane>().FirstOrDefault(p => p.Key == key);
    }

    /// <summary>The view's find/replace pane: it keeps its settings; nothing is drawn.</summary>
    public class SearchOverlayPane
    {
        public string Key => "Search";
        public bool IsReplaceVisible { get; set; }
        public bool CanToggleReplace { get; set; }
        public EditorSearchOptions SearchOptions { get; set; }
        public void Activate() { }
    }

    public class EditorViewTextChangeActions
    {
        readonly IEditorView view;
        public EditorViewTextChangeActions(IEditorView view) { this.view = view; }
        public void PerformOverwriteTyping(string text)
        {
            var sel = view.Selection;
            if (sel.IsZeroLength && text != null)
            {
                int end = Math.Min(sel.CaretOffset + text.Length, view.CurrentSnapshot.Lines[sel.CaretPosition.Line].EndOffset);
                sel.SelectRange(sel.CaretOffset, Math.Max(0, end - sel.CaretOffset));
            }
            view.ReplaceSelectedText(TextChangeTypes.Typing, text);
        }
    }

    public class PrintSettings
    {
        public System.Windows.Documents.FixedDocument CreateFixedDocument(SyntaxEditor editor) => new System.Windows.Documents.FixedDocument();
    }

    public class EditorSearchOptions
    {
        public string FindText { get; set; }
        public string ReplaceText { get; set; }
    }

    public class PasteDragDropEventArgs : EventArgs
    {
        public PasteDragDropEventArgs(IEditorView view, string text) { View = view; Text = text; }
        public IEditorView View { get; }
        public string Text { get; set; }
        public bool Cancel { get; set; }
    }

    public class TextViewLineCollection : List<ITextViewLine>, ITextViewLineCollection
    {
        public TextPosition FirstVisiblePosition => Count > 0 ? this[0].StartPosition : new TextPosition(0, 0);
    }

    public class SyntaxEditor : Control
    {
        IEditorDocument document;
        public SyntaxEditor()
        {
            Document = new EditorDocument();
            ActiveView = new EditorView(this);
            IntelliPrompt = new IntelliPromptManager(this);
        }

        public IEditorDocument Document
        {
            get => document;
            set
            {
                if (document == value) return;
                if (document != null) { document.TextChanged -= OnDocumentTextChanged; document.TextChanging -= OnDocumentTextChanging; }
                document = value;
                if (document != null) { document.TextChanged += OnDocumentTextChanged; document.TextChanging += OnDocumentTextChanging; }
            }
        }

        public string Text { get => Document?.CurrentSnapshot?.Text; set => Document?.SetText(value); }
        public EditorView ActiveView { get; }
        public IEditorView SelectedView => ActiveView;
        public IntelliPromptManager IntelliPrompt { get; }
        public ColumnGuideCollection ColumnGuides { get; } = new ColumnGuideCollection();
        public bool AreLineModificationMarksVisible { get; set; }
        public bool AreIndentationGuidesVisible { get; set; }
        public bool AreWordWrapGlyphsVisible { get; set; }
        public bool CanSplitHorizontally { get; set; }
        public bool IsCurrentLineHighlightingEnabled { get; set; }
        public bool IsDefaultContextMenuEnabled { get; set; } = true;
        public bool IsDocumentReadOnly { get => Document?.IsReadOnly ?? false; set { if (Document != null) Document.IsReadOnly = value; } }
        public bool IsDragDropTextReselectEnabled { get; set; }
        public bool IsIndicatorMarginVisible { get; set; }
        public bool IsLineNumberMarginVisible { get; set; }
        public bool IsMultiLine { get; set; } = true;
        public bool IsOutliningMarginVisible { get; set; }
        public bool IsOverwriteModeActive { get; set; }
        public bool IsSelectionMarginVisible { get; set; }
        public bool IsWhitespaceVisible { get; set; }
        public bool AcceptsTab { get; set; } = true;
        public bool SelectionCollapsesOnCopy { get; set; }
        public bool SelectionCollapsesToAnchor { get; set; }
        public bool ScrollToCaretOnSelectAll { get; set; }
        public SelectionModes SelectionModesAllowed { get; set; } = SelectionModes.All;
        public WordWrapMode WordWrapMode { get; set; }
        public double WrappedLineIndentAmount { get; set; }
        public double LineNumberMarginWidth { get; set; }
        public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; } = AmbientHighlightingStyleRegistry.Instance;
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; } = ScrollBarVisibility.Auto;
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; } = ScrollBarVisibility.Auto;
        public Brush SelectedTextBackground { get; set; }
        public Brush InactiveSelectedTextBackground { get; set; }
        public bool IsDelimiterHighlightingEnabled { get; set; }
        public bool AllowDrag { get; set; } = true;
        public bool IsCollapsibleRegionHighlightingEnabled { get; set; }
        public bool IsDelimiterAutoCompleteEnabled { get; set; }
        public bool IsAutoCorrectEnabled { get; set; }
        public bool IsWordWrapEnabled { get => WordWrapMode != WordWrapMode.None; set => WordWrapMode = value ? WordWrapMode.Word : WordWrapMode.None; }
        public bool CanMoveCaretToPreviousLineAtLineStart { get; set; } = true;
        public bool CanMoveCaretToNextLineAtLineEnd { get; set; } = true;
        public bool CanCutCopyDragWithRtf { get; set; }
        public bool CanCutCopyBlankLineWhenNoSelection { get; set; }
        public CaretKind CaretInsertKind { get; set; }
        public CaretKind CaretOverwriteKind { get; set; }
        public ZoomModes ZoomModesAllowed { get; set; } = ZoomModes.All;
        public FontFamily LineNumberMarginFontFamily { get; set; }
        public double LineNumberMarginFontSize { get; set; }
        public PrintSettings PrintSettings { get; } = new PrintSettings();
        public EditorSearchOptions SearchOptions { get; } = new EditorSearchOptions();
        public event EventHandler<PasteDragDropEventArgs> PasteDragDrop;
        public void ShowPrintDialog() { }
        public void ShowPrintPreviewDialog() { }

        public event EventHandler<EditorSnapshotChangedEventArgs> DocumentTextChanged;
        public event EventHandler<EditorSnapshotChangingEventArgs> DocumentTextChanging;
        public event EventHandler<EditorViewSelectionEventArgs> ViewSelectionChanged;
        public event EventHandler<EditorViewEventArgs> ViewSplitAdded;
        public event EventHandler<EditorViewEventArgs> ViewSplitRemoved;
        public event EventHandler<EditorViewEventArgs> ViewSplitMoved;

        void OnDocumentTextChanged(object sender, TextSnapshotChangedEventArgs e)
        {
            var args = new EditorSnapshotChangedEventArgs(e);
            DocumentTextChanged?.Invoke(this, args);
            foreach (var sink in Sinks<IEditorDocumentTextChangeEventSink>()) sink.NotifyDocumentTextChanged(this, args);
        }

        void OnDocumentTextChanging(object sender, TextSnapshotChangingEventArgs e)
        {
            var args = new EditorSnapshotChangingEventArgs(e);
            DocumentTextChanging?.Invoke(this, args);
            foreach (var sink in Sinks<IEditorDocumentTextChangeEventSink>()) sink.NotifyDocumentTextChanging(this, args);
            e.Cancel = args.Cancel;
        }

        internal void RaiseViewSelectionChanged(EditorView view)
        {
            var args = new EditorViewSelectionEventArgs(view);
            ViewSelectionChanged?.Invoke(this, args);
            foreach (var sink in Sinks<IEditorViewSelectionChangeEventSink>()) sink.NotifySelectionChanged(view, args);
        }

        IEnumerable<T> Sinks<T>() where T : class => Document?.Language?.GetServices<T>() ?? Enumerable.Empty<T>();

        public void SelectAll() => ActiveView.Selection.SelectAll();
        public void Undo() => Document?.UndoHistory?.Undo();
        public void Redo() => Document?.UndoHistory?.Redo();
        public void Copy() { if (ActiveView.Selection.Length > 0) Clipboard.SetText(ActiveView.SelectedText); }
        public void Cut() { Copy(); ActiveView.SelectedText = string.Empty; }
        public void Paste() { if (Clipboard.ContainsText()) ActiveView.SelectedText = Clipboard.GetText(); }
        public void Delete() => ActiveView.SelectedText = string.Empty;
        public IHitTestResult HitTest(Point location) => ActiveView.HitTest(location);
        public void Print() { }
        public void PrintPreview() { }
    }

    public class NavigableSymbolSelector : Control
    {
        public SyntaxEditor SyntaxEditor { get; set; }
        public bool AreMemberSymbolsSupported { get; set; }
    }

    public class ColumnGuideCollection : ObservableCollection<ColumnGuide>
    {
        public ColumnGuide Add(ColumnGuidePlacement placement, double value, LineKind lineKind, int width, Color color)
        {
            var guide = new ColumnGuide(ColumnGuideValueType.Column, value) { LineKind = lineKind, Color = color };
            Add(guide);
            return guide;
        }
    }

    public class ColumnGuide
    {
        public ColumnGuide() { }
        public ColumnGuide(ColumnGuideValueType valueType, double value) { ValueType = valueType; Value = value; }
        public ColumnGuideValueType ValueType { get; set; }
        public double Value { get; set; }
        public Color Color { get; set; }
        public LineKind LineKind { get; set; }
    }

    public enum ColumnGuideValueType { Column, Offset }
    public enum ColumnGuidePlacement { Behind }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.Primitives
{
    public class EditorView : IEditorView, ITextViewScroller
    {
        readonly Dictionary<AdornmentLayerDefinition, IAdornmentLayer> layers = new Dictionary<AdornmentLayerDefinition, IAdornmentLayer>();
        public EditorView(SyntaxEditor editor) { SyntaxEditor = editor; Selection = new EditorViewSelection(this); }
        public SyntaxEditor SyntaxEditor { get; }
        public IEditorDocument Document => SyntaxEditor.Document;
        public ITextSnapshot CurrentSnapshot => Document?.CurrentSnapshot;
        public IEditorViewSelection Selection { get; }
        public ITextViewScroller Scroller => this;
        public IntelliPrompt.IntelliPromptManager IntelliPrompt => SyntaxEditor.IntelliPrompt;
        public string SelectedText
        {
            get => CurrentSnapshot?.GetSubstring(Selection.StartOffset, Selection.Length) ?? string.Empty;
            set => ReplaceSelectedText(TextChangeTypes.Typing, value);
        }
        public double FirstVisibleX { get; set; }
        public int FirstVisibleDisplayLineIndex { get; set; }
        public ITextViewLineCollection VisibleViewLines { get; } = new TextViewLineCollection();
        public Rect TextAreaViewportBounds => new Rect(0, 0, SyntaxEditor.ActualWidth, SyntaxEditor.ActualHeight);
        public TextViewScrollState ScrollState => new TextViewScrollState(CurrentSnapshot.OffsetToPosition(Selection.CaretOffset), TextViewVerticalAnchorPlacement.Top, 0, FirstVisibleX);
        public event EventHandler<TextViewTextAreaLayoutEventArgs> TextAreaLayout;
        public TextPosition OffsetToPosition(int offset) => CurrentSnapshot.OffsetToPosition(offset);
        public int PositionToOffset(TextPosition position) => CurrentSnapshot.PositionToOffset(position);
        public void ReplaceSelectedText(ITextChangeType type, string text)
        {
            int start = Selection.StartOffset;
            Document.ReplaceText(type, start, Selection.Length, text ?? string.Empty);
            Selection.CaretOffset = start + (text?.Length ?? 0);
        }
        public IHitTestResult HitTest(Point location) => null;
        public void Focus() => SyntaxEditor.Focus();
        public IHighlightingStyleRegistry HighlightingStyleRegistry => SyntaxEditor.HighlightingStyleRegistry;
        public Color DefaultBackgroundColor => (SyntaxEditor.Background as SolidColorBrush)?.Color ?? Colors.White;
        public double DefaultCharacterWidth => 7;
        public ITextViewLine CurrentViewLine => VisibleViewLines.FirstOrDefault(l => l.StartOffset <= Selection.CaretOffset && Selection.CaretOffset <= l.EndOffset);
        public ITextSnapshotLine CurrentSnapshotLine => CurrentSnapshot.Lines[Selection.CaretPosition.Line];
        public TextRange GetCurrentWordTextRange()
        {
            string text = CurrentSnapshot.Text;
            int s = Math.Min(Selection.CaretOffset, text.Length), e = s;
            while (s > 0 && (char.IsLetterOrDigit(text[s - 1]) || text[s - 1] == '_')) s--;
            while (e < text.Length && (char.IsLetterOrDigit(text[e]) || text[e] == '_')) e++;
            return new TextRange(s, e);
        }
        public Rect GetCharacterBounds(TextPosition position) => Rect.Empty;
        public ITextSnapshotReader GetReader() => CurrentSnapshot.GetReader(Selection.CaretOffset);
        public event EventHandler<EditorViewSelectionEventArgs> SelectionChanged;
        public EditorViewOverlayPanes OverlayPanes { get; } = new EditorViewOverlayPanes();
        public EditorViewTextChangeActions TextChangeActions => new EditorViewTextChangeActions(this);
        public void CopyToClipboard() => SyntaxEditor.Copy();
        public void CutToClipboard() => SyntaxEditor.Cut();
        public void PasteFromClipboard() => SyntaxEditor.Paste();
        public void DeleteSelectedText() => ReplaceSelectedText(TextChangeTypes.Delete, string.Empty);
        public void DeleteSelectedText(ITextChangeType type) => ReplaceSelectedText(type, string.Empty);
        public void Indent() => ShiftLines(true);
        public void Outdent() => ShiftLines(false);
        void ShiftLines(bool indent)
        {
            var s = CurrentSnapshot;
            int first = s.OffsetToPosition(Selection.StartOffset).Line, last = s.OffsetToPosition(Selection.EndOffset).Line;
            string tab = new string(' ', Math.Max(1, Document.TabSize));
            for (int i = last; i >= first; i--)
            {
                int start = s.Lines[i].StartOffset;
                if (indent) Document.InsertText(TextChangeTypes.Typing, start, tab);
                else
                {
                    string line = s.Lines[i].Text;
                    int n = 0;
                    while (n < tab.Length && n < line.Length && line[n] == ' ') n++;
                    if (n == 0 && line.StartsWith("\t")) n = 1;
                    if (n > 0) Document.DeleteText(TextChangeTypes.Typing, start, n);
                }
            }
        }
        public IAdornmentLayer GetAdornmentLayer(AdornmentLayerDefinition definition)
        {
            if (!layers.TryGetValue(definition, out var layer)) layers[definition] = layer = new AdornmentLayer(this, definition);
            return layer;
        }
        public void ScrollTo(TextViewScrollState state) { if (state != null) FirstVisibleX = state.HorizontalAmount; }
        public void ScrollTo(TextPosition position, TextViewVerticalAnchorPlacement placement) { }
        public void ScrollToCaret() { }
        public void ScrollIntoView(TextPosition position, bool expandOutlining) { }
        public void ScrollIntoView(TextRange textRange, bool expandOutlining) { }
        internal void OnSelectionChanged() { SelectionChanged?.Invoke(this, new EditorViewSelectionEventArgs(this)); SyntaxEditor.RaiseViewSelectionChanged(this); }
        internal void OnTextAreaLayout() => TextAreaLayout?.Invoke(this, new TextViewTextAreaLayoutEventArgs(this));
    }

}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.EditActions
{
    public abstract class EditActionBase
    {
        public abstract void Execute(IEditorView view);
    }

    public class PasteFromClipboardAction : EditActionBase
    {
        public override void Execute(IEditorView view) => view?.SyntaxEditor.Paste();
    }

    public class FindAction : EditActionBase
    {
        public override void Execute(IEditorView view) => (view as EditorView)?.OverlayPanes.AddSearch();
    }

    public class ReplaceAction : EditActionBase
    {
        public override void Execute(IEditorView view) => (view as EditorView)?.OverlayPanes.AddSearch();
    }
}
