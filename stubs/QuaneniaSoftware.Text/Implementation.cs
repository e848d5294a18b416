// Stand-in for QuaneniaSoftware.Text (text document and snapshot implementation), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
    public class TextSnapshot : ITextSnapshot
    {
        readonly int[] lineStarts;
        public TextSnapshot(ITextDocument document, ITextVersion version, string text)
        {
            Document = document; Version = version; Text = text ?? string.Empty;
            var starts = new List<int> { 0 };
            for (int i = 0; i < Text.Length; i++)
                if (Text[i] == '\n' || (Text[i] == '\r' && (i + 1 >= Text.Length || Text[i + 1] != '\n'))) starts.Add(i + 1);
            lineStarts = starts.ToArray();
            Lines = new LineCollection(Enumerable.Range(0, lineStarts.Length).Select(i => (ITextSnapshotLine)new Line(this, i)).ToList());
        }
        public ITextDocument Document { get; }
        public ITextVersion Version { get; }
        public string Text { get; }
        public int Length => Text.Length;
        public int LineCount => lineStarts.Length;
        public ITextSnapshotLineCollection Lines { get; }
        public char this[int offset] => Text[offset];
        public TextSnapshotRange SnapshotRange => new TextSnapshotRange(this, 0, Length);
        internal int LineStart(int i) => lineStarts[i];
        internal int LineEndWithTerminator(int i) => i + 1 < lineStarts.Length ? lineStarts[i + 1] : Text.Length;
        internal int LineEnd(int i)
        {
            int e = LineEndWithTerminator(i);
            if (e > lineStarts[i] && Text[e - 1] == '\n') e--;
            if (e > lineStarts[i] && Text[e - 1] == '\r') e--;
            return e;
        }
        public string GetText(LineTerminator lineTerminator) => Convert(Text, lineTerminator);
        public string GetSubstring(int offset, int length) => Text.Substring(offset, length);
        public string GetSubstring(TextRange textRange) => Text.Substring(textRange.FirstOffset, textRange.Length);
        public string GetSubstring(TextRange textRange, LineTerminator lineTerminator) => Convert(GetSubstring(textRange), lineTerminator);
        static string Convert(string text, LineTerminator t)
        {
            if (t == LineTerminator.Unchanged) return text;
            var n = text.Replace("\r\n", "\n").Replace('\r', '\n');
            return t == LineTerminator.Newline ? n : n.Replace("\n", t == LineTerminator.CarriageReturn ? "\r" : "\r\n");
        }
        public int PositionToOffset(TextPosition position)
        {
            if (position.Line < 0) return 0;
            if (position.Line >= lineStarts.Length) return Length;
            return Math.Min(lineStarts[position.Line] + Math.Max(0, position.Character), LineEnd(position.Line));
        }
        public TextPosition OffsetToPosition(int offset)
        {
            offset = Math.Max(0, Math.Min(offset, Length));
            int line = Array.BinarySearch(lineStarts, offset);
            if (line < 0) line = ~line - 1;
            return new TextPosition(line, offset - lineStarts[line]);
        }
        public TextRange PositionRangeToTextRange(TextPositionRange r) => new TextRange(PositionToOffset(r.StartPosition), PositionToOffset(r.EndPosition));
        public TextPositionRange TextRangeToPositionRange(TextRange r) => new TextPositionRange(OffsetToPosition(r.StartOffset), OffsetToPosition(r.EndOffset));
        public ITextSnapshotReader GetReader(int offset) => new TextSnapshotReader(this, offset);
        public ITextVersionRange CreateRange(TextRange textRange, TextRangeTrackingModes trackingModes) => new TextVersionRange(this, textRange, trackingModes);
        public override string ToString() => Text;

        internal static IEnumerable<ITextChange> ChangesBetween(ITextSnapshot from, ITextSnapshot to)
        {
            if (from == null || to == null || from.Version == null || to.Version == null) yield break;
            for (var v = from.Version; v != null && v.Number < to.Version.Number; v = v.Next)
                if (v.Change != null) yield return v.Change;
        }
        internal static int TranslateOffset(ITextSnapshot from, ITextSnapshot to, int offset, bool positive)
        {
            foreach (var change in ChangesBetween(from, to))
                foreach (var op in change.Operations)
                {
                    int delEnd = op.StartOffset + op.DeletionLength;
                    if (offset > delEnd || (offset == delEnd && op.DeletionLength > 0 && offset > op.StartOffset)) offset += op.InsertionLength - op.DeletionLength;
                    else if (offset > op.StartOffset) offset = op.StartOffset + (positive ? op.InsertionLength : 0);
                    else if (offset == op.StartOffset && positive) offset += op.InsertionLength;
                }
            return Math.Max(0, Math.Min(offset, to.Length));
        }
        class LineCollection : System.Collections.ObjectModel.ReadOnlyCollection<ITextSnapshotLine>, ITextSnapshotLineCollection
        {
            public LineCollection(IList<ITextSnapshotLine> lines) : base(lines) { }
        }

        class Line : ITextSnapshotLine
        {
            readonly TextSnapshot s;
            public Line(TextSnapshot snapshot, int index) { s = snapshot; Index = index; }
            public ITextSnapshot Snapshot => s;
            public int Index { get; }
            public int StartOffset => s.LineStart(Index);
            public int EndOffset => s.LineEnd(Index);
            public int Length => EndOffset - StartOffset;
            public string Text => s.Text.Substring(StartOffset, Length);
            public TextRange TextRange => new TextRange(StartOffset, EndOffset);
            public TextRange TextRangeIncludingLineTerminator => new TextRange(StartOffset, Index + 1 < s.Lines.Count ? s.LineStart(Index + 1) : EndOffset);
            public TextSnapshotRange SnapshotRange => new TextSnapshotRange(s, TextRange);
            public TextSnapshotOffset EndSnapshotOffset => new TextSnapshotOffset(s, EndOffset);
            public TextPosition StartPosition => new TextPosition(Index, 0);
            public TextPosition EndPosition => new TextPosition(Index, Length);
            public ITextSnapshotLine PreviousLine => Index > 0 ? s.Lines[Index - 1] : null;
            public bool IsEmpty => Length == 0;
            public int IndentAmount => Text.Length - Text.TrimStart(' ', '\t').Length;
            public int FirstNonWhitespaceCharacterOffset => StartOffset + Text.Length - Text.TrimStart().Length;
            public override string ToString() => Text;
        }
    }

    class TextVersion : ITextVersion
    {
        public TextVersion(ITextDocument document, int number) { Document = document; Number = number; }
        public ITextDocument Document { get; }
        public int Number { get; }
        public ITextVersion Next { get; set; }
        public ITextChange Change { get; set; }
        internal ITextSnapshot Snapshot { get; set; }
        public ITextVersionRange CreateRange(TextRange textRange, TextRangeTrackingModes trackingModes) => new TextVersionRange(Snapshot, textRange, trackingModes);
    }

    class TextVersionRange : ITextVersionRange
    {
        readonly ITextSnapshot snapshot;
        public TextVersionRange(ITextSnapshot snapshot, TextRange textRange, TextRangeTrackingModes trackingModes) { this.snapshot = snapshot; TextRange = textRange; TrackingModes = trackingModes; }
        public ITextVersion Version => snapshot.Version;
        public TextRange TextRange { get; }
        public TextRangeTrackingModes TrackingModes { get; }
        public TextRange Translate(ITextSnapshot target)
        {
            if (target == null || target == snapshot) return TextRange;
            bool first = (TrackingModes & TextRangeTrackingModes.ExpandFirstEdge) != 0, last = (TrackingModes & TextRangeTrackingModes.ExpandLastEdge) != 0;
            int s = TextSnapshot.TranslateOffset(snapshot, target, TextRange.StartOffset, !first);
            int e = TextSnapshot.TranslateOffset(snapshot, target, TextRange.EndOffset, last);
            return new TextRange(s, Math.Max(s, e));
        }
        public TextSnapshotRange TranslateTo(ITextSnapshot target) => new TextSnapshotRange(target, Translate(target));
    }

    public class TextDocument : ITextDocument
    {
        TextVersion version;
        public TextDocument() : this(string.Empty) { }
        public TextDocument(string text)
        {
            version = new TextVersion(this, 0);
            CurrentSnapshot = version.Snapshot = new TextSnapshot(this, version, text);
            UndoHistory = new UndoHistory(this);
        }
        public ITextSnapshot CurrentSnapshot { get; private set; }
        string fileName;
        public string FileName { get => fileName; set { var old = fileName; fileName = value; if (old != value) OnFileNameChanged(new StringPropertyChangedEventArgs(old, value)); } }
        protected virtual void OnFileNameChanged(StringPropertyChangedEventArgs e) { }
        public bool IsModified { get; set; }
        public bool IsReadOnly { get; set; }
        public int TabSize { get; set; } = 4;
        public bool AutoConvertTabsToSpaces { get; set; }
        public IPropertyDictionary Properties { get; } = new Utility.PropertyDictionary();
        public IUndoHistory UndoHistory { get; }
        public event EventHandler<TextSnapshotChangingEventArgs> TextChanging;
        public event EventHandler<TextSnapshotChangedEventArgs> TextChanged;
        public ITextChange CreateTextChange(ITextChangeType type) => CreateTextChange(type, null);
        public virtual ITextChange CreateTextChange(ITextChangeType type, TextChangeOptions options) => new TextChange(this, type, null) { OffsetDelta = options?.OffsetDelta, CustomData = options?.CustomData };
        public bool SetText(string text) => SetText(TextChangeTypes.SetText, text);
        public bool SetText(ITextChangeType type, string text) { var c = CreateTextChange(type); c.SetText(text); return c.Apply(); }
        public bool AppendText(ITextChangeType type, string text) => InsertText(type, CurrentSnapshot.Length, text);
        public bool InsertText(ITextChangeType type, int offset, string text) { var c = CreateTextChange(type); c.InsertText(offset, text); return c.Apply(); }
        public bool DeleteText(ITextChangeType type, int offset, int length) { var c = CreateTextChange(type); c.DeleteText(offset, length); return c.Apply(); }
        public bool DeleteText(ITextChangeType type, TextRange textRange) => DeleteText(type, textRange.FirstOffset, textRange.Length);
        public bool ReplaceText(ITextChangeType type, int offset, int length, string text) { var c = CreateTextChange(type); c.ReplaceText(offset, length, text); return c.Apply(); }
        public bool ReplaceText(ITextChangeType type, TextRange textRange, string text) => ReplaceText(type, textRange.FirstOffset, textRange.Length, text);
        public bool LoadFile(string path) { FileName = path; var ok = SetText(File.ReadAllText(path)); UndoHistory.Clear(); IsModified = false; return ok; }
        public void SaveFile(string path, LineTerminator lineTerminator) { File.WriteAllText(path, CurrentSnapshot.GetText(lineTerminator)); FileName = path; IsModified = false; }

        internal bool Apply(TextChange change)
        {
            var old = CurrentSnapshot;
            var changing = new TextSnapshotChangingEventArgs(old, change);
            OnTextChanging(changing);
            if (changing.Cancel) return false;
            var text = old.Text;
            foreach (var op in change.Operations) text = text.Remove(op.StartOffset, op.DeletionLength).Insert(op.StartOffset, op.InsertedText);
            var next = new TextVersion(this, version.Number + 1);
            version.Change = change; version.Next = next; version = next;
            CurrentSnapshot = next.Snapshot = new TextSnapshot(this, next, text);
            IsModified = true;
            ((UndoHistory)UndoHistory).Record(change);
            OnTextChanged(new TextSnapshotChangedEventArgs(old, CurrentSnapshot, change));
            return true;
        }
        protected virtual void OnTextChanging(TextSnapshotChangingEventArgs e) => TextChanging?.Invoke(this, e);
        protected virtual void OnTextChanged(TextSnapshotChangedEventArgs e) => TextChanged?.Invoke(this, e);
    }

    public class CodeDocument : TextDocument, ICodeDocument
    {
        ISyntaxLanguage language;
        IParseData parseData;
        public CodeDocument() { Language = null; }
        public ISyntaxLanguage Language
        {
            get => language;
            set
            {
                if (language != null)
                {
                    foreach (var sink in Sinks<ICodeDocumentLifecycleEventSink>()) sink.NotifyDocumentDetached(this);
                    (language as SyntaxLanguage)?.Detach(this);
                    foreach (var releaser in language.GetServices<ITaggerReleaser>()) releaser.Release(this);
                }
                language = value ?? new SyntaxLanguage("PlainText");
                (language as SyntaxLanguage)?.Attach(this);
                foreach (var sink in Sinks<ICodeDocumentLifecycleEventSink>()) sink.NotifyDocumentAttached(this);
                foreach (var provider in language.GetServices<ICodeDocumentTaggerProvider>()) provider.GetTagger(this);
            }
        }
        public IParseData ParseData
        {
            get => parseData;
            set
            {
                var old = parseData; parseData = value;
                var e = new ParseDataPropertyChangedEventArgs(old, value);
                foreach (var sink in Sinks<ICodeDocumentPropertyChangeEventSink>()) sink.NotifyParseDataChanged(this, e);
                ParseDataChanged?.Invoke(this, e);
            }
        }
        IEnumerable<T> Sinks<T>() where T : class => (language is T self ? new[] { self } : Enumerable.Empty<T>()).Concat(language.GetServices<T>()).Distinct().ToList();
        protected override void OnFileNameChanged(StringPropertyChangedEventArgs e)
        {
            foreach (var sink in Sinks<ICodeDocumentPropertyChangeEventSink>()) sink.NotifyFileNameChanged(this, e);
        }
        public Guid UniqueId { get; } = Guid.NewGuid();
        public object LanguageData { get; set; }
        public string Uri => FileName;
        public event EventHandler<ParseDataPropertyChangedEventArgs> ParseDataChanged;
        protected override void OnTextChanged(TextSnapshotChangedEventArgs e)
        {
            base.OnTextChanged(e);
            var parser = language.GetService<IParser>();
            if (parser != null) ParseData = parser.Parse(new ParseRequest(Uri, new StringTextBufferReader(CurrentSnapshot.Text), language, this) { Snapshot = CurrentSnapshot });
        }
    }

    class TextChangeOperation : ITextChangeRangedOperation
    {
        public int StartOffset { get; set; }
        public string DeletedText { get; set; } = string.Empty;
        public string InsertedText { get; set; } = string.Empty;
        public ITextSnapshot Snapshot { get; set; }
        public int DeletionLength => DeletedText.Length;
        public int InsertionLength => InsertedText.Length;
        public bool HasDeletion => DeletionLength > 0;
        public bool HasInsertion => InsertionLength > 0;
        public int InsertionEndOffset => StartOffset + InsertionLength;
        public int DeletionEndOffset => StartOffset + DeletionLength;
        public TextPosition StartPosition => Snapshot.OffsetToPosition(StartOffset);
        public TextPosition InsertionEndPosition => Snapshot.Document.CurrentSnapshot.OffsetToPosition(InsertionEndOffset);
        public TextPosition DeletionEndPosition => Snapshot.OffsetToPosition(DeletionEndOffset);
    }

    public class TextChange : ITextChange
    {
        readonly TextDocument document;
        string working;
        public TextChange(TextDocument document, ITextChangeType type, object source)
        {
            this.document = document; Type = type; Source = source; Snapshot = document.CurrentSnapshot; working = Snapshot.Text;
        }
        public ITextDocument Document => document;
        public ITextChangeType Type { get; }
        public object Source { get; set; }
        public bool IsUndo { get; internal set; }
        public bool IsRedo { get; internal set; }
        public bool IsApplied { get; private set; }
        public object CustomData { get; set; }
        public int? OffsetDelta { get; set; }
        public ITextPositionRangeCollection PostSelectionPositionRanges { get; set; }
        public ITextSnapshot Snapshot { get; }
        public IList<ITextChangeOperation> Operations { get; } = new List<ITextChangeOperation>();
        public bool ReplaceText(int offset, int length, string text)
        {
            if (offset < 0 || length < 0 || offset + length > working.Length) return false;
            var op = new TextChangeOperation { StartOffset = offset, DeletedText = working.Substring(offset, length), InsertedText = text ?? string.Empty, Snapshot = Snapshot };
            if (op.DeletionLength == 0 && op.InsertionLength == 0) return false;
            Operations.Add(op);
            working = working.Remove(offset, length).Insert(offset, op.InsertedText);
            return true;
        }
        public bool InsertText(int offset, string text) => ReplaceText(offset, 0, text);
        public bool DeleteText(int offset, int length) => ReplaceText(offset, length, null);
        public bool DeleteText(TextRange textRange) => DeleteText(textRange.FirstOffset, textRange.Length);
        public bool ReplaceText(TextRange textRange, string text) => ReplaceText(textRange.FirstOffset, textRange.Length, text);
        public bool SetText(string text) => ReplaceText(0, working.Length, text);
        public bool Apply()
        {
            if (IsApplied || Operations.Count == 0 || document.CurrentSnapshot != Snapshot) return false;
            return IsApplied = document.Apply(this);
        }
    }

    class UndoHistory : IUndoHistory
    {
        readonly TextDocument document;
        readonly Stack<ITextChange> undo = new(), redo = new();
        public UndoHistory(TextDocument document) { this.document = document; }
        public bool CanUndo => undo.Count > 0;
        public bool CanRedo => redo.Count > 0;
        public bool IsUndoing { get; private set; }
        public bool IsRedoing { get; private set; }
        internal void Record(ITextChange change)
        {
            if (IsUndoing) redo.Push(change);
            else { undo.Push(change); if (!IsRedoing) redo.Clear(); }
        }
        bool Revert(ITextChange change, bool isUndo)
        {
            var c = new TextChange(document, isUndo ? TextChangeTypes.Undo : TextChangeTypes.Redo, this) { IsUndo = isUndo, IsRedo = !isUndo };
            foreach (var op in change.Operations.Reverse()) c.ReplaceText(op.StartOffset, op.InsertionLength, op.DeletedText);
            return c.Apply();
        }
        public bool Undo() => Undo(1);
        public bool Redo() => Redo(1);
        public bool Undo(int count)
        {
            bool any = false; IsUndoing = true;
            try { while (count-- > 0 && undo.Count > 0) any |= Revert(undo.Pop(), true); } finally { IsUndoing = false; }
            return any;
        }
        public bool Redo(int count)
        {
            bool any = false; IsRedoing = true;
            try { while (count-- > 0 && redo.Count > 0) any |= Revert(redo.Pop(), false); } finally { IsRedoing = false; }
            return any;
        }
        public void Clear() { undo.Clear(); redo.Clear(); }
    }

}

namespace QuaneniaSoftware.Text.Implementation
{
    public class TextPositionRangeCollection : List<TextPositionRange>, ITextPositionRangeCollection
    {
        public TextPositionRange Primary => Count > 0 ? this[0] : default;
    }

    public class TextChangeType : ITextChangeType
    {
        public TextChangeType(string key, string description) { Key = key; Description = description; }
        public string Key { get; }
        public string Description { get; }
        public override string ToString() => Key;
    }

    public class ClassificationType : IClassificationType
    {
        public ClassificationType(string key) : this(key, key) { }
        public ClassificationType(string key, string description) { Key = key; Description = description; }
        public string Key { get; }
        public string Description { get; set; }
        public override bool Equals(object obj) => obj is IClassificationType c && c.Key == Key;
        public override int GetHashCode() => Key?.GetHashCode() ?? 0;
        public override string ToString() => Key;
    }

    /// <summary>
    /// Reads a language definition. The stand-in has no lexer to build from it, so the language it gives is plain
    /// (no colouring).
    /// </summary>
    public class SyntaxLanguageDefinitionSerializer
    {
        public ISyntaxLanguage LoadFromStream(System.IO.Stream stream)
        {
            using (var reader = new System.IO.StreamReader(stream ?? throw new ArgumentNullException(nameof(stream))))
                reader.ReadToEnd();
            return new SyntaxLanguage("PlainText");
        }
    }

    public class SyntaxLanguage : ISyntaxLanguage, Utility.IServiceLocator
    {
        readonly List<(Type type, object key, object service)> services = new();
        public SyntaxLanguage(string key) { Key = key; }
        public string Key { get; }
        public T GetService<T>() where T : class => GetService(typeof(T)) as T;
        public object GetService(Type serviceType) => services.LastOrDefault(s => s.key == null && s.type == serviceType).service ?? services.LastOrDefault(s => s.key == null && serviceType.IsInstanceOfType(s.service)).service;
        public T GetService<T>(object key) where T : class => services.LastOrDefault(s => Equals(s.key, key) && s.service is T).service as T;
        public IEnumerable<T> GetServices<T>() where T : class => services.Select(s => s.service).OfType<T>().ToList();
        public void RegisterService<T>(T service) where T : class { UnregisterService<T>(); if (service != null) Add((typeof(T), null, service)); }
        public void RegisterService<T>(object key, T service) where T : class { UnregisterService<T>(key); if (service != null) Add((typeof(T), key, service)); }
        public void UnregisterService<T>() where T : class => Remove(s => s.key == null && (s.type == typeof(T) || s.service is T));
        public void UnregisterService<T>(object key) where T : class => Remove(s => Equals(s.key, key) && s.service is T);
        readonly List<WeakReference<ICodeDocument>> documents = new();
        IEnumerable<ICodeDocument> Documents => documents.Select(w => w.TryGetTarget(out var d) ? d : null).Where(d => d != null).ToList();
        internal void Attach(ICodeDocument document) => documents.Add(new WeakReference<ICodeDocument>(document));
        internal void Detach(ICodeDocument document) => documents.RemoveAll(w => !w.TryGetTarget(out var d) || d == document);
        void Add((Type type, object key, object service) entry)
        {
            services.Add(entry);
            if (entry.service is ICodeDocumentTaggerProvider provider) foreach (var d in Documents) provider.GetTagger(d);
        }
        void Remove(Predicate<(Type type, object key, object service)> match)
        {
            foreach (var s in services.Where(s => match(s)).ToList())
            {
                services.Remove(s);
                if (s.service is ITaggerReleaser releaser) foreach (var d in Documents) releaser.Release(d);
            }
        }
        public bool IsServiceRegistered<T>() where T : class => GetService<T>() != null;
        public override string ToString() => Key;
    }
}
