// Stand-in for QuaneniaSoftware SyntaxEditor for WinForms (editor control, document, tokens, indicators), written from the calls this product makes; not the vendor's code.
#pragma warning disable WFO1000
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace QuaneniaSoftware.SyntaxEditor
{
    public enum DocumentModificationType { Other, KeyPress, Deletion, DeleteTextSelection, InsertCharOverwriteMode, InsertTabString, Paste, Undo, Redo }
    public enum SyntaxEditorHitTestTarget { None, Text, IndicatorMargin }
    public enum ScrollBarType { None, Horizontal, Vertical, Both, Native, ShowAlways }
    public enum IndentType { None, Block, Smart }
    public enum WordWrapType { None, Word, Character }
    public enum CaretStyle { Line, Thin = Line, Underline, Block }
    public enum ColumnGuideValueType { Column, Offset }
    public enum SyntaxEditorSplitType { None, Horizontal }
    public enum SelectionModes { None, Stream, Block, Fixed }
    public enum LineTerminator { CarriageReturnNewline, Newline, CarriageReturn }

    public struct TextRange
    {
        public TextRange(int offset) : this(offset, offset) { }
        public TextRange(int startOffset, int endOffset) { StartOffset = startOffset; EndOffset = endOffset; }
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
        public int FirstOffset => Math.Min(StartOffset, EndOffset);
        public int LastOffset => Math.Max(StartOffset, EndOffset);
        public int Length => Math.Abs(EndOffset - StartOffset);
        public bool IsZeroLength => StartOffset == EndOffset;
        public TextRange NormalizedTextRange => Normalized;
        public TextRange Normalized => new TextRange(FirstOffset, LastOffset);
        public bool Contains(int offset) => offset >= FirstOffset && offset < LastOffset;
    }

    public struct DocumentPosition
    {
        public DocumentPosition(int line, int character) { Line = line; Character = character; }
        public int Line { get; set; }
        public int Character { get; set; }
    }

    public struct EditPosition
    {
        public EditPosition(int line, int character) { Line = line; Character = character; }
        public int Line { get; set; }
        public int Character { get; set; }
    }

    public class DocumentLine
    {
        readonly Document doc; readonly int index;
        internal DocumentLine(Document doc, int index) { this.doc = doc; this.index = index; }
        public int Index => index;
        public int StartOffset => doc.LineStart(index);
        public int EndOffset => StartOffset + Text.Length;
        public string Text
        {
            get => doc.LineTexts()[index];
            set { var lines = doc.LineTexts(); lines[index] = value; doc.Text = string.Join(Environment.NewLine, lines); }
        }
        public static implicit operator string(DocumentLine line) => line?.Text;
        public DocumentLineIndicators LineIndicators => new DocumentLineIndicators(doc.LineIndicators, index);
    }

    public class DocumentLineIndicators
    {
        readonly LineIndicatorCollection all; readonly int line;
        internal DocumentLineIndicators(LineIndicatorCollection all, int line) { this.all = all; this.line = line; }
        public bool Contains(string name) => all.Any(i => i.LineIndex == line && i.Name == name);
        public void Clear(string name) => all.RemoveAll(i => i.LineIndex == line && i.Name == name);
        public void Clear() => all.RemoveAll(i => i.LineIndex == line);
    }

    public class DocumentLineCollection : IEnumerable<DocumentLine>
    {
        readonly Document doc;
        internal DocumentLineCollection(Document doc) { this.doc = doc; }
        public int Count => doc.LineTexts().Length;
        public DocumentLine this[int index] => new DocumentLine(doc, index);
        public IEnumerator<DocumentLine> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IToken
    {
        int StartOffset { get; }
        int EndOffset { get; }
        int Length { get; }
        bool IsDocumentEnd { get; }
        ILexicalState LexicalState { get; }
        string Key { get; }
    }

    public interface ILexicalState { string Key { get; } }

    public class LexicalStateCollection : List<ILexicalState>
    {
        public ILexicalState this[string key] => this.FirstOrDefault(s => s.Key == key);
    }

    public interface IOutliningNodeParseData
    {
        bool IndicatorVisible { get; set; }
        bool IsLanguageTransition { get; set; }
        string Key { get; set; }
        bool IsUnused { get; set; }
    }

    public class OutliningNode
    {
        public OutliningNode(Document document, int startOffset) { Document = document; StartOffset = startOffset; }
        public Document Document { get; }
        public int StartOffset { get; }
        public string CollapsedText { get; set; }
    }

    public class TokenCollection : List<IToken>
    {
        public Document Document { get; internal set; }
        public IToken GetTokenAtOffset(int offset) => this.LastOrDefault(t => t.StartOffset <= offset) ?? this.FirstOrDefault();
        public int IndexOf(int offset) => FindIndex(t => t.StartOffset <= offset && offset < Math.Max(t.EndOffset, t.StartOffset + 1));
    }

    public class TokenStream
    {
        readonly TokenCollection tokens; int index;
        public TokenStream(TokenCollection tokens, int index) { this.tokens = tokens; this.index = index; }
        public int Position { get => index; set => index = value; }
        public IToken Peek() => index < tokens.Count ? tokens[index] : null;
        public IToken Read() => index < tokens.Count ? tokens[index++] : null;
        public void Close() { }
    }

    public class SyntaxLanguage
    {
        public SyntaxLanguage() { }
        public SyntaxLanguage(string key, bool secure) { Key = key; Secure = secure; }
        public string Key { get; set; }
        public bool Secure { get; set; }
        public LexicalStateCollection LexicalStates { get; } = new LexicalStateCollection();
        public virtual void FormatDocument(Document document) { }
        public virtual bool IntelliPromptCodeSnippetsSupported => false;
    }

    public class UndoRedoManager
    {
        readonly Document doc;
        readonly Stack<string> undo = new Stack<string>(), redo = new Stack<string>();
        internal UndoRedoManager(Document doc) { this.doc = doc; }
        public bool CanUndo => undo.Count > 0;
        public bool CanRedo => redo.Count > 0;
        internal void Push(string oldText) { undo.Push(oldText); redo.Clear(); }
        public void Undo() { if (!CanUndo) return; redo.Push(doc.Text); doc.SetTextRaw(undo.Pop()); }
        public void Redo() { if (!CanRedo) return; undo.Push(doc.Text); doc.SetTextRaw(redo.Pop()); }
        public void StartGroup(DocumentModificationType type) { }
        public void EndGroup() { }
    }

    public class Document
    {
        string text = string.Empty;
        public Document() { Lines = new DocumentLineCollection(this); UndoRedo = new UndoRedoManager(this); Tokens = new TokenCollection { Document = this }; }
        public string Text { get => text; set { if (value == text) return; UndoRedo.Push(text); SetTextRaw(value); } }
        internal void SetTextRaw(string value)
        {
            text = value ?? string.Empty;
            Modified = true;
            TextChanged?.Invoke(this, new DocumentModificationEventArgs(DocumentModificationType.Other));
        }
        internal string[] LineTexts() => text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        internal int LineStart(int index)
        {
            int off = 0;
            for (int i = 0; i < index && off <= text.Length; i++)
            {
                int n = text.IndexOf('\n', off);
                if (n < 0) return text.Length;
                off = n + 1;
            }
            return off;
        }
        public int Length => text.Length;
        public bool HasContent => text.Length > 0;
        public bool Modified { get; set; }
        public bool ReadOnly { get; set; }
        public bool Multiline { get; set; } = true;
        public bool LexicalParsingEnabled { get; set; } = true;
        public bool SemanticParsingEnabled { get; set; } = true;
        public int AutoLineNumberingBase { get; set; } = 1;
        public int TabSize { get; set; } = 4;
        public bool LineModificationMarkingEnabled { get; set; }
        public string GetText(LineTerminator terminator) => string.Join(terminator == LineTerminator.Newline ? "\n" : terminator == LineTerminator.CarriageReturn ? "\r" : "\r\n", LineTexts());
        public string Filename { get; set; }
        public SyntaxLanguage Language { get; set; } = new SyntaxLanguage("PlainText", false);
        public object LanguageData { get; set; }
        public DocumentLineCollection Lines { get; }
        public TokenCollection Tokens { get; }
        public UndoRedoManager UndoRedo { get; }
        public UndoRedoManager UndoHistory => UndoRedo;
        public SpanIndicatorLayerCollection SpanIndicatorLayers { get; } = new SpanIndicatorLayerCollection();
        public LineIndicatorCollection LineIndicators { get; } = new LineIndicatorCollection();
        public OutliningManager Outlining { get; } = new OutliningManager();
        public event EventHandler<DocumentModificationEventArgs> TextChanged;
        public void AppendText(string value) => Text = text + value;
        public void InsertText(DocumentModificationType type, int offset, string value) => Text = text.Insert(Math.Min(offset, text.Length), value ?? string.Empty);
        public void DeleteText(DocumentModificationType type, int offset, int length) => Text = text.Remove(offset, Math.Min(length, text.Length - offset));
        public void ReplaceText(DocumentModificationType type, TextRange range, string value) { var r = range.Normalized; Text = text.Remove(r.StartOffset, r.Length).Insert(r.StartOffset, value ?? string.Empty); }
        public string GetSubstring(int offset, int length) => text.Substring(offset, Math.Min(length, text.Length - offset));
        public string GetSubstring(TextRange range) { var r = range.Normalized; return GetSubstring(r.StartOffset, r.Length); }
        public string GetTokenText(IToken token) => token == null ? string.Empty : GetSubstring(token.StartOffset, token.Length);
        public TokenStream GetTokenStream(IToken token) => new TokenStream(Tokens, Math.Max(0, Tokens.IndexOf(token)));
        public TokenStream GetTokenStream(int index) => new TokenStream(Tokens, index);
        public int PositionToOffset(DocumentPosition position) => Math.Min(text.Length, LineStart(position.Line) + position.Character);
        public DocumentPosition OffsetToPosition(int offset)
        {
            int line = 0, start = 0;
            for (int i = 0; i < offset && i < text.Length; i++) if (text[i] == '\n') { line++; start = i + 1; }
            return new DocumentPosition(line, offset - start);
        }
        public void LoadFile(Stream stream, Encoding encoding) { using var r = new StreamReader(stream, encoding ?? Encoding.Default, true, 4096, true); SetTextRaw(r.ReadToEnd()); Modified = false; }
        public void LoadFile(string path) { SetTextRaw(File.ReadAllText(path)); Filename = path; Modified = false; }
        public void SaveFile(Stream stream, Encoding encoding, LineTerminator terminator)
        {
            using var w = new StreamWriter(stream, encoding ?? Encoding.Default, 4096, true);
            w.Write(string.Join(terminator == LineTerminator.Newline ? "\n" : terminator == LineTerminator.CarriageReturn ? "\r" : "\r\n", LineTexts()));
            Modified = false;
        }
        public void SaveFile(string path, LineTerminator terminator) { using var f = File.Create(path); SaveFile(f, Encoding.UTF8, terminator); }
        public void LoadLanguageFromXml(Stream stream, int encryptionKey) { }
        public void LoadLanguageFromXml(string path, int encryptionKey) { }
    }

    public class OutliningManager { public OutliningMode Mode { get; set; } }
    public enum OutliningMode { None, Manual, Automatic }

    public class DocumentModificationEventArgs : EventArgs
    {
        public DocumentModificationEventArgs(DocumentModificationType type) { Modification = new DocumentModification(type); }
        public DocumentModification Modification { get; }
    }

    public class DocumentModification
    {
        public DocumentModification(DocumentModificationType type) { Type = type; }
        public DocumentModificationType Type { get; }
    }

    public class Selection
    {
        readonly EditorView view; int anchor, caret;
        internal Selection(EditorView view) { this.view = view; }
        Document Doc => view.Editor.Document;
        public int StartOffset { get => anchor; set { anchor = value; view.Editor.OnSelectionChanged(); } }
        public int EndOffset { get => caret; set { caret = value; view.Editor.OnSelectionChanged(); } }
        public int Length => Math.Abs(caret - anchor);
        public bool IsZeroLength => anchor == caret;
        public TextRange TextRange { get => new TextRange(anchor, caret); set => SelectRange(value); }
        public TextRange NormalizedTextRange => TextRange.Normalized;
        public int FirstOffset => Math.Min(anchor, caret);
        public int LastOffset => Math.Max(anchor, caret);
        EditPosition P(int o) { var p = Doc.OffsetToPosition(o); return new EditPosition(p.Line, p.Character); }
        public EditPosition StartEditPosition => P(anchor);
        public EditPosition EndEditPosition => P(caret);
        public EditPosition FirstEditPosition => P(FirstOffset);
        public EditPosition LastEditPosition => P(LastOffset);
        public DocumentPosition EndDocumentPosition => Doc.OffsetToPosition(caret);
        public void SelectRange(int offset, int length) { anchor = offset; caret = offset + length; view.Editor.OnSelectionChanged(); }
        public void SelectRange(TextRange range) => SelectRange(range.StartOffset, range.EndOffset - range.StartOffset);
        public void SelectRange(TextRange range, SelectionModes mode) => SelectRange(range);
        public void SelectAll() => SelectRange(0, Doc.Length);
    }

    public class Caret
    {
        readonly SyntaxEditor editor;
        internal Caret(SyntaxEditor editor) { this.editor = editor; }
        public int Offset { get => editor.SelectedView.Selection.EndOffset; set => editor.SelectedView.Selection.SelectRange(value, 0); }
        public DocumentPosition DocumentPosition => editor.Document.OffsetToPosition(Offset);
        public CaretStyle InsertStyle { get; set; }
    }

    public class DisplayLine
    {
        public DocumentLine DocumentLine { get; set; }
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
        public int DocumentLineIndex { get; set; }
    }

    public class DisplayLineCollection : List<DisplayLine> { }

    public class EditorView
    {
        internal EditorView(SyntaxEditor editor) { Editor = editor; Selection = new Selection(this); }
        public SyntaxEditor Editor { get; }
        public SyntaxEditor SyntaxEditor => Editor;
        public Selection Selection { get; }
        public int FirstVisibleX { get; set; }
        public int FirstVisibleDisplayLineIndex { get; set; }
        public DisplayLineCollection DisplayLines { get; } = new DisplayLineCollection();
        public DisplayLine CurrentDisplayLine => DisplayLines.FirstOrDefault();
        public DocumentLine CurrentDocumentLine => Editor.Document.Lines[Editor.Document.OffsetToPosition(Selection.EndOffset).Line];
        public string SelectedText => Length0 ? string.Empty : Editor.Document.GetSubstring(Selection.NormalizedTextRange);
        bool Length0 => Selection.Length == 0;
        public bool CanPaste => Clipboard.ContainsText() && !Editor.Document.ReadOnly;
        public EditPosition OffsetToPosition(int offset) { var p = Editor.Document.OffsetToPosition(offset); return new EditPosition(p.Line, p.Character); }
        public int PositionToOffset(EditPosition position) => Editor.Document.PositionToOffset(new DocumentPosition(position.Line, position.Character));
        public void ReplaceSelectedText(DocumentModificationType type, string text)
        {
            var r = Selection.NormalizedTextRange;
            Editor.Document.ReplaceText(type, r, text);
            Selection.SelectRange(r.StartOffset + (text?.Length ?? 0), 0);
        }
        public void InsertText(string text) => ReplaceSelectedText(DocumentModificationType.KeyPress, text);
        public void PerformOverwriteTyping(string text) => ReplaceSelectedText(DocumentModificationType.InsertCharOverwriteMode, text);
        public void DeleteSelectedText(DocumentModificationType type) => ReplaceSelectedText(type, string.Empty);
        public void CopyToClipboard() { if (!Length0) Clipboard.SetText(SelectedText); }
        public void CutToClipboard() { CopyToClipboard(); DeleteSelectedText(DocumentModificationType.DeleteTextSelection); }
        public void PasteFromClipboard() { if (Clipboard.ContainsText()) ReplaceSelectedText(DocumentModificationType.Paste, Clipboard.GetText()); }
        public void Indent() { }
        public void Outdent() { }
        public void ScrollToCaret() { }
        public void EnsureVisible(int offset) { }
    }

    public class EditorViewCollection : List<EditorView> { }

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(Selection selection) { Selection = selection; }
        public Selection Selection { get; }
    }

    public class KeyTypingEventArgs : KeyEventArgs
    {
        public KeyTypingEventArgs(Keys keyData) : base(keyData) { }
        public bool Cancel { get; set; }
        public char KeyChar { get; set; }
    }

    public class KeyTypedEventArgs : KeyEventArgs
    {
        public KeyTypedEventArgs(Keys keyData, char keyChar) : base(keyData) { KeyChar = keyChar; }
        public char KeyChar { get; }
    }

    public class SyntaxEditorHitTestResult
    {
        public SyntaxEditorHitTestTarget Target { get; set; }
        public int Offset { get; set; } = -1;
        public int DisplayLineIndex { get; set; } = -1;
        public IToken Token { get; set; }
        public EditorView View { get; set; }
        public DisplayLine DisplayLine { get; set; }
    }

    public class EditorViewEventArgs : EventArgs
    {
        public EditorViewEventArgs(EditorView view) { View = view; }
        public EditorView View { get; }
    }

    public class EditorViewMouseEventArgs : MouseEventArgs
    {
        public EditorViewMouseEventArgs(EditorView view, MouseButtons button, int clicks, int x, int y, SyntaxEditorHitTestResult hitTestResult) : base(button, clicks, x, y, 0) { View = view; HitTestResult = hitTestResult; }
        public EditorView View { get; }
        public SyntaxEditorHitTestResult HitTestResult { get; }
        public string ToolTipText { get; set; }
        public int ToolTipTargetOffset { get; set; } = -1;
    }

    public class SyntaxEditorSplitEventArgs : EventArgs
    {
        public SyntaxEditorSplitEventArgs(EditorView view) { View = view; }
        public EditorView View { get; }
    }

    public class EditorViewButtonCommand
    {
        public string Name { get; set; }
        public string ToolTipText { get; set; }
        public Image Image { get; set; }
        public bool IsPopupButton { get; set; }
    }

    public class EditorViewButtonLink
    {
        public EditorViewButtonLink(EditorViewButtonCommand command) { Command = command; }
        public EditorViewButtonCommand Command { get; }
    }

    public class EditorViewButtonLinkEventArgs : EventArgs
    {
        public EditorViewButtonLinkEventArgs(EditorView view, EditorViewButtonLink link) { View = view; Link = link; }
        public EditorView View { get; }
        public EditorViewButtonLink Link { get; }
    }

    public abstract class SpanIndicator
    {
        protected SpanIndicator() { }
        protected SpanIndicator(string name) { Name = name; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public SpanIndicatorLayer Layer { get; internal set; }
        public TextRange TextRange { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }

    public class HighlightingStyleSpanIndicator : SpanIndicator
    {
        public HighlightingStyleSpanIndicator() { }
        public HighlightingStyleSpanIndicator(string name) : base(name) { }
    }

    public class WaveLineSpanIndicator : SpanIndicator
    {
        public WaveLineSpanIndicator() { }
        public WaveLineSpanIndicator(Color color) { ForeColor = color; }
        public WaveLineSpanIndicator(string name, Color color) : base(name) { ForeColor = color; }
    }

    public class SyntaxErrorSpanIndicator : WaveLineSpanIndicator { public SyntaxErrorSpanIndicator() : base(Color.Red) { } }
    public class CompilerErrorSpanIndicator : WaveLineSpanIndicator { public CompilerErrorSpanIndicator() : base(Color.Blue) { } }

    public class SpanIndicatorLayer : List<SpanIndicator>
    {
        public SpanIndicatorLayer(string key, int displayPriority) { Key = key; DisplayPriority = displayPriority; }
        public string Key { get; }
        public int DisplayPriority { get; }
        public void Add(SpanIndicator indicator, TextRange range) { indicator.TextRange = range; indicator.Layer = this; Add(indicator); }
        public SpanIndicator[] GetIndicatorsForTextRange(TextRange range) => this.Where(i => i.TextRange.FirstOffset < range.LastOffset && range.FirstOffset < Math.Max(i.TextRange.LastOffset, i.TextRange.FirstOffset + 1)).ToArray();
    }

    public class SpanIndicatorLayerCollection : List<SpanIndicatorLayer>
    {
        public SpanIndicatorLayer this[string key] => this.FirstOrDefault(l => l.Key == key);
        public SpanIndicator[] GetIndicatorsForTextRange(TextRange range, bool includeAll) => this.SelectMany(l => l.GetIndicatorsForTextRange(range)).ToArray();
    }

    public class LineIndicator
    {
        public LineIndicator() { }
        public LineIndicator(string name, int displayPriority) { Name = name; DisplayPriority = displayPriority; }
        public string Name { get; set; }
        public int DisplayPriority { get; set; }
        public int LineIndex { get; set; }
        public int DocumentLineIndex => LineIndex;
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }

    public class BookmarkLineIndicator : LineIndicator
    {
        public BookmarkLineIndicator() { }
        public BookmarkLineIndicator(string name, int displayPriority, Color foreColor, Color backColor) : base(name, displayPriority) { ForeColor = foreColor; BackColor = backColor; }
    }

    public class LineIndicatorCollection : List<LineIndicator>
    {
        public void Add(LineIndicator indicator, int lineIndex) { indicator.LineIndex = lineIndex; Add(indicator); }
    }

    public class SyntaxError
    {
        public SyntaxError(TextRange textRange, string message) { TextRange = textRange; Message = message; }
        public TextRange TextRange { get; }
        public string Message { get; }
    }

    public class CodeSnippetDeclaration
    {
        public string ID { get; set; }
        public string Default { get; set; }
        public string ToolTip { get; set; }
    }

    public class CodeSnippetLiteral : CodeSnippetDeclaration
    {
        public CodeSnippetLiteral() { }
        public CodeSnippetLiteral(string id, string defaultText, string toolTip) { ID = id; Default = defaultText; ToolTip = toolTip; }
    }

    public class CodeSnippet
    {
        public CodeSnippet() { }
        public CodeSnippet(string title, string author, string description) { Title = title; Author = author; Description = description; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string Shortcut { get; set; }
        public string CodeLanguage { get; set; }
        public string CodeText { get; set; }
        public object Tag { get; set; }
        public List<CodeSnippetDeclaration> Declarations { get; } = new List<CodeSnippetDeclaration>();
    }

    public class CodeSnippetManager
    {
        readonly SyntaxEditor editor;
        internal CodeSnippetManager(SyntaxEditor editor) { this.editor = editor; }
        public void Activate(CodeSnippet snippet)
        {
            var text = snippet?.CodeText ?? string.Empty;
            foreach (var d in snippet?.Declarations ?? new List<CodeSnippetDeclaration>()) text = text.Replace("$" + d.ID + "$", d.Default);
            editor.SelectedView.ReplaceSelectedText(DocumentModificationType.Other, text.Replace("$end$", string.Empty).Replace("$selected$", string.Empty));
        }
        public void Cancel() { }
    }

    public class IntelliPromptMemberListItem
    {
        public IntelliPromptMemberListItem(string text, int imageIndex) { Text = text; ImageIndex = imageIndex; }
        public IntelliPromptMemberListItem(string text, int imageIndex, string description) : this(text, imageIndex) { Description = description; }
        public IntelliPromptMemberListItem(string text, int imageIndex, string description, string autoCompletePreText, string autoCompletePostText) : this(text, imageIndex, description) { AutoCompletePreText = autoCompletePreText; AutoCompletePostText = autoCompletePostText; }
        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public string Description { get; set; }
        public string AutoCompletePreText { get; set; }
        public string AutoCompletePostText { get; set; }
        public object Tag { get; set; }
    }

    public class IntelliPromptMemberList : List<IntelliPromptMemberListItem>
    {
        public bool Visible { get; private set; }
        public bool MatchBasedOnItemPreText { get; set; }
        public bool CaseSensitiveMatch { get; set; }
        public bool CompleteOnSingleClickEnabled { get; set; }
        public ImageList ImageList { get; set; }
        public bool Show() { Visible = Count > 0; return Visible; }
        public bool Show(int offset, int length) => Show();
        public void Abort() => Visible = false;
    }

    public class IntelliPrompt
    {
        internal IntelliPrompt(SyntaxEditor editor) { CodeSnippets = new CodeSnippetManager(editor); }
        public IntelliPromptMemberList MemberList { get; } = new IntelliPromptMemberList();
        public CodeSnippetManager CodeSnippets { get; }
    }

    public class ColumnGuide
    {
        public ColumnGuide() { }
        public ColumnGuide(int column) { Column = column; }
        public ColumnGuide(ColumnGuideValueType valueType, int value, Color color, System.Drawing.Drawing2D.DashStyle dashStyle) { ValueType = valueType; Column = value; Color = color; DashStyle = dashStyle; }
        public ColumnGuideValueType ValueType { get; set; }
        public int Column { get; set; }
        public Color Color { get; set; }
        public System.Drawing.Drawing2D.DashStyle DashStyle { get; set; }
    }

    public class FindReplaceOptions
    {
        public string FindText { get; set; }
        public string ReplaceText { get; set; }
        public bool ChangeSelection { get; set; }
    }

    public class FontDropDownList : ComboBox
    {
        public FontDropDownList() { foreach (var f in FontFamily.Families) Items.Add(f.Name); }
        public bool ExcludeVariableWidthFonts { get; set; }
    }

    public class TextStylePreview : Control { }

    public static class SemanticParserService
    {
        public static void Stop() { }
    }

    public class FindReplaceForm : Form
    {
        public FindReplaceForm(SyntaxEditor editor, FindReplaceOptions options) { SyntaxEditor = editor; Options = options; }
        public SyntaxEditor SyntaxEditor { get; }
        public FindReplaceOptions Options { get; }
    }

    public class SyntaxEditor : ScrollableControl
    {
        Document document;
        public SyntaxEditor()
        {
            Document = new Document();
            var view = new EditorView(this);
            Views.Add(view);
            Caret = new Caret(this);
            IntelliPrompt = new IntelliPrompt(this);
        }
        public Document Document
        {
            get => document;
            set
            {
                if (document != null) document.TextChanged -= OnDocumentTextChanged;
                document = value ?? new Document();
                document.TextChanged += OnDocumentTextChanged;
            }
        }
        void OnDocumentTextChanged(object sender, DocumentModificationEventArgs e) { DocumentTextChanged?.Invoke(this, e); OnTextChanged(EventArgs.Empty); }
        public override string Text { get => Document.Text; set => Document.Text = value; }
        public EditorViewCollection Views { get; } = new EditorViewCollection();
        public EditorView SelectedView => Views[0];
        public Caret Caret { get; }
        public IntelliPrompt IntelliPrompt { get; }
        public List<ColumnGuide> ColumnGuides { get; } = new List<ColumnGuide>();
        public List<EditorViewButtonCommand> ScrollBarLeftButtons { get; } = new List<EditorViewButtonCommand>();
        public bool AcceptsTab { get; set; } = true;
        public bool BracketHighlightingVisible { get; set; }
        public bool BracketHighlightingInclusive { get; set; }
        public bool ContentDividersVisible { get; set; }
        public bool CurrentLineHighlightingVisible { get; set; }
        public bool DefaultContextMenuEnabled { get; set; } = true;
        public bool IndentationGuidesVisible { get; set; }
        public bool IndicatorMarginVisible { get; set; }
        public int IndicatorMarginWidth { get; set; }
        public bool LineNumberMarginVisible { get; set; }
        public int LineNumberMarginWidth { get; set; }
        public bool UnicodeEnabled { get; set; } = true;
        public WordWrapType WordWrap { get; set; }
        public WordWrapType WordWrapType { get => WordWrap; set => WordWrap = value; }
        public bool AllowDrag { get; set; } = true;
        public bool AutoReplaceTriggersEnabled { get; set; }
        public bool CutCopyBlankLineWhenNoSelection { get; set; }
        public bool CutCopyDragWithRtf { get; set; }
        public bool DragDropTextReselectEnabled { get; set; }
        public bool HideSelection { get; set; }
        public bool MoveCaretToNextLineAtLineEnd { get; set; } = true;
        public bool MoveCaretToPreviousLineAtLineStart { get; set; } = true;
        public bool ScrollToCaretOnSelectAll { get; set; }
        public SelectionModes SelectionModesEnabled { get; set; } = SelectionModes.Stream;
        public bool SelectionMovesOnRightClick { get; set; }
        public bool OverwriteMode { get; set; }
        public IndentType IndentType { get; set; } = IndentType.Block;
        public ScrollBarType ScrollBarType { get; set; } = ScrollBarType.Both;
        public SyntaxEditorSplitType SplitType { get; set; }
        public bool IsDirty => Document.Modified;
        public bool CanUndo => Document.UndoRedo.CanUndo;
        public bool CanRedo => Document.UndoRedo.CanRedo;
        public event EventHandler<SelectionEventArgs> SelectionChanged;
        public event EventHandler<KeyTypingEventArgs> KeyTyping;
        public event EventHandler<KeyTypedEventArgs> KeyTyped;
        public event EventHandler<DocumentModificationEventArgs> DocumentTextChanged;
        public event EventHandler<EditorViewMouseEventArgs> ViewMouseDown;
        public event EventHandler<EditorViewMouseEventArgs> ViewMouseHover;
        public event EventHandler<EditorViewEventArgs> ViewVerticalScroll;
        public event EventHandler<EditorViewEventArgs> ViewHorizontalScroll;
        public event EventHandler<SyntaxEditorSplitEventArgs> ViewSplitAdded;
        public event EventHandler<SyntaxEditorSplitEventArgs> ViewSplitRemoved;
        public event EventHandler<SyntaxEditorSplitEventArgs> ViewSplitMoved;
        public event EventHandler<EditorViewButtonLinkEventArgs> ViewButtonLinkClicked;
        internal void OnSelectionChanged() => SelectionChanged?.Invoke(this, new SelectionEventArgs(SelectedView.Selection));
        public SyntaxEditorHitTestResult HitTest(Point location) => new SyntaxEditorHitTestResult { View = SelectedView };
        public void SelectAll() => SelectedView.Selection.SelectAll();
        public void Undo() => Document.UndoRedo.Undo();
        public void Redo() => Document.UndoRedo.Redo();
        public void Copy() => SelectedView.CopyToClipboard();
        public void Cut() => SelectedView.CutToClipboard();
        public void Paste() => SelectedView.PasteFromClipboard();
        public void DeleteSelected() => SelectedView.DeleteSelectedText(DocumentModificationType.DeleteTextSelection);
        public void GoToLine(int lineIndex) => SelectedView.Selection.SelectRange(Document.PositionToOffset(new DocumentPosition(lineIndex, 0)), 0);
        public void Replace() { }
        public void Print() { }
        public void Print(bool showDialog) { }
        public void PrintPreview() { }
        public void ShowPageSetupForm() { }
        public void ShowPageSetupForm(IWin32Window owner) { }
        public void ShowGoToLineForm() { }
        public void ShowGoToLineForm(IWin32Window owner) { }
    }
}

namespace QuaneniaSoftware.SyntaxEditor.Addons.Dynamic
{
    public enum DynamicSyntaxLanguageOutliningMode { None, ManualTagBased, Automatic }
    public enum OutliningNodeAction { None, Start, End }

    public class DynamicSyntaxLanguage : SyntaxLanguage
    {
        public DynamicSyntaxLanguage() { }
        public DynamicSyntaxLanguage(string key, bool secure) : base(key, secure) { }
    }

    public class DynamicOutliningSyntaxLanguage : DynamicSyntaxLanguage
    {
        public virtual void SetOutliningNodeCollapsedText(OutliningNode node) { }
        public virtual void GetTokenOutliningAction(TokenStream tokenStream, ref string outliningKey, ref OutliningNodeAction tokenAction) { }
        public DynamicOutliningSyntaxLanguage() { }
        public DynamicOutliningSyntaxLanguage(string key, bool secure) : base(key, secure) { }
        public DynamicOutliningSyntaxLanguage(System.Reflection.Assembly assembly, string resourcePath, DynamicSyntaxLanguageOutliningMode outliningMode) { OutliningMode = outliningMode; }
        public DynamicSyntaxLanguageOutliningMode OutliningMode { get; set; }
    }
}

namespace QuaneniaSoftware.SyntaxEditor.Addons.Xml
{
    public class XmlSyntaxLanguage : SyntaxLanguage
    {
        public XmlSyntaxLanguage() : base("XML", false) { }
    }

    public class XmlSchemaResolver
    {
        public System.Xml.Schema.XmlSchemaSet SchemaSet { get; } = new System.Xml.Schema.XmlSchemaSet();
        public void AddSchema(System.Xml.Schema.XmlSchema schema) => SchemaSet.Add(schema);
        public void LoadSchema(System.Xml.Schema.XmlSchema schema) { ClearSchemas(); AddSchema(schema); }
        public void LoadSchema(string schemaText)
        {
            using var reader = new StringReader(schemaText ?? string.Empty);
            LoadSchema(System.Xml.Schema.XmlSchema.Read(reader, null));
        }
        public void ClearSchemas()
        {
            foreach (System.Xml.Schema.XmlSchema s in SchemaSet.Schemas().Cast<System.Xml.Schema.XmlSchema>().ToList()) SchemaSet.Remove(s);
        }
    }
}
