// Stand-in for QuaneniaSoftware.Text (text document and snapshot model), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
    public struct TextRange : IEquatable<TextRange>
    {
        public TextRange(int offset) : this(offset, offset) { }
        public TextRange(int startOffset, int endOffset) { StartOffset = startOffset; EndOffset = endOffset; }
        public static readonly TextRange Deleted = new TextRange(-1, -1);
        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
        public int FirstOffset => Math.Min(StartOffset, EndOffset);
        public int LastOffset => Math.Max(StartOffset, EndOffset);
        public TextRange NormalizedTextRange => new TextRange(FirstOffset, LastOffset);
        public int Length => LastOffset - FirstOffset;
        public bool IsZeroLength => StartOffset == EndOffset;
        public bool IsDeleted => StartOffset < 0;
        public bool Contains(int offset) => offset >= FirstOffset && offset < LastOffset;
        public bool Contains(TextRange range) => range.FirstOffset >= FirstOffset && range.LastOffset <= LastOffset;
        public bool IntersectsWith(TextRange range) => range.FirstOffset <= LastOffset && range.LastOffset >= FirstOffset;
        public bool OverlapsWith(TextRange range) => range.FirstOffset < LastOffset && range.LastOffset > FirstOffset;
        public bool Equals(TextRange other) => StartOffset == other.StartOffset && EndOffset == other.EndOffset;
        public override bool Equals(object obj) => obj is TextRange r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(StartOffset, EndOffset);
        public static bool operator ==(TextRange a, TextRange b) => a.Equals(b);
        public static bool operator !=(TextRange a, TextRange b) => !a.Equals(b);
        public override string ToString() => $"{StartOffset}-{EndOffset}";
    }

    public struct TextPosition : IEquatable<TextPosition>, IComparable<TextPosition>
    {
        public TextPosition(int line, int character) { Line = line; Character = character; }
        public TextPosition(int line, int character, bool isVirtual) : this(line, character) { }
        public static readonly TextPosition Empty = new TextPosition(-1, -1);
        public int Line { get; set; }
        public int Character { get; set; }
        public bool IsEmpty => Line < 0;
        public int DisplayLine => Line + 1;
        public int CompareTo(TextPosition other) => Line != other.Line ? Line.CompareTo(other.Line) : Character.CompareTo(other.Character);
        public bool Equals(TextPosition other) => Line == other.Line && Character == other.Character;
        public override bool Equals(object obj) => obj is TextPosition p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(Line, Character);
        public static bool operator ==(TextPosition a, TextPosition b) => a.Equals(b);
        public static bool operator !=(TextPosition a, TextPosition b) => !a.Equals(b);
        public static bool operator <(TextPosition a, TextPosition b) => a.CompareTo(b) < 0;
        public static bool operator >(TextPosition a, TextPosition b) => a.CompareTo(b) > 0;
        public static bool operator <=(TextPosition a, TextPosition b) => a.CompareTo(b) <= 0;
        public static bool operator >=(TextPosition a, TextPosition b) => a.CompareTo(b) >= 0;
        public override string ToString() => $"({Line},{Character})";
    }

    public struct TextPositionRange : IEquatable<TextPositionRange>
    {
        public TextPositionRange(TextPosition position) : this(position, position) { }
        public TextPositionRange(TextPosition startPosition, TextPosition endPosition) { StartPosition = startPosition; EndPosition = endPosition; }
        public TextPositionRange(int startLine, int startCharacter, int endLine, int endCharacter) : this(new TextPosition(startLine, startCharacter), new TextPosition(endLine, endCharacter)) { }
        public TextPosition StartPosition { get; set; }
        public TextPosition EndPosition { get; set; }
        public TextPosition FirstPosition => StartPosition <= EndPosition ? StartPosition : EndPosition;
        public TextPosition LastPosition => StartPosition <= EndPosition ? EndPosition : StartPosition;
        public bool IsZeroLength => StartPosition == EndPosition;
        public bool IsMultiLine => StartPosition.Line != EndPosition.Line;
        public bool Contains(TextPosition position) => position >= FirstPosition && position < LastPosition;
        public bool Equals(TextPositionRange other) => StartPosition == other.StartPosition && EndPosition == other.EndPosition;
        public override bool Equals(object obj) => obj is TextPositionRange r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(StartPosition, EndPosition);
        public static ITextPositionRangeCollection CreateCollection(TextPositionRange range, bool reversed) =>
            new TextPositionRangeCollection { reversed ? new TextPositionRange(range.EndPosition, range.StartPosition) : range };
        public static bool operator ==(TextPositionRange a, TextPositionRange b) => a.Equals(b);
        public static bool operator !=(TextPositionRange a, TextPositionRange b) => !a.Equals(b);
    }

    public interface ITextPositionRangeCollection : IList<TextPositionRange>
    {
        TextPositionRange Primary { get; }
    }

    public enum LineTerminator { CarriageReturnNewline, Newline, CarriageReturn, Unchanged }

    public interface ITextVersion
    {
        ITextDocument Document { get; }
        int Number { get; }
        ITextVersion Next { get; }
        ITextChange Change { get; }
        ITextVersionRange CreateRange(TextRange textRange, TextRangeTrackingModes trackingModes);
    }

    [Flags]
    public enum TextRangeTrackingModes { Default = 0, ExpandFirstEdge = 1, ExpandLastEdge = 2, ExpandBothEdges = 3, DeleteWhenZeroLength = 4 }

    public interface ITextVersionRange
    {
        ITextVersion Version { get; }
        TextRange TextRange { get; }
        TextRangeTrackingModes TrackingModes { get; }
        TextRange Translate(ITextSnapshot snapshot);
        TextSnapshotRange TranslateTo(ITextSnapshot snapshot);
    }

    public interface ITextSnapshotLine
    {
        ITextSnapshot Snapshot { get; }
        int Index { get; }
        int StartOffset { get; }
        int EndOffset { get; }
        int Length { get; }
        string Text { get; }
        TextRange TextRange { get; }
        TextRange TextRangeIncludingLineTerminator { get; }
        TextSnapshotRange SnapshotRange { get; }
        TextSnapshotOffset EndSnapshotOffset { get; }
        TextPosition StartPosition { get; }
        TextPosition EndPosition { get; }
        ITextSnapshotLine PreviousLine { get; }
        bool IsEmpty { get; }
        int IndentAmount { get; }
        int FirstNonWhitespaceCharacterOffset { get; }
    }

    public interface ITextSnapshotLineCollection : IReadOnlyList<ITextSnapshotLine> { }

    public interface ITextSnapshot
    {
        ITextDocument Document { get; }
        ITextVersion Version { get; }
        string Text { get; }
        int Length { get; }
        int LineCount { get; }
        ITextSnapshotLineCollection Lines { get; }
        char this[int offset] { get; }
        string GetText(LineTerminator lineTerminator);
        string GetText() => Text;
        bool HasContent => Length > 0;
        string GetSubstring(int offset, int length);
        string GetSubstring(TextRange textRange);
        string GetSubstring(TextRange textRange, LineTerminator lineTerminator);
        int PositionToOffset(TextPosition position);
        TextPosition OffsetToPosition(int offset);
        TextRange PositionRangeToTextRange(TextPositionRange positionRange);
        TextPositionRange TextRangeToPositionRange(TextRange textRange);
        ITextSnapshotReader GetReader(int offset);
        TextSnapshotRange SnapshotRange { get; }
        ITextVersionRange CreateRange(TextRange textRange, TextRangeTrackingModes trackingModes);
    }

    public struct TextSnapshotOffset : IEquatable<TextSnapshotOffset>
    {
        public TextSnapshotOffset(ITextSnapshot snapshot, int offset) { Snapshot = snapshot; Offset = offset; }
        public static readonly TextSnapshotOffset Deleted = new TextSnapshotOffset(null, -1);
        public ITextSnapshot Snapshot { get; }
        public int Offset { get; }
        public bool IsDeleted => Snapshot == null;
        public TextPosition Position => Snapshot.OffsetToPosition(Offset);
        public ITextSnapshotLine Line => Snapshot.Lines[Position.Line];
        public int Column => Position.Character;
        public char Character => Offset < Snapshot.Length ? Snapshot[Offset] : '\0';
        public ITextSnapshotReader GetReader() => Snapshot.GetReader(Offset);
        public bool Equals(TextSnapshotOffset other) => Snapshot == other.Snapshot && Offset == other.Offset;
        public override bool Equals(object obj) => obj is TextSnapshotOffset o && Equals(o);
        public override int GetHashCode() => Offset;
        public static bool operator ==(TextSnapshotOffset a, TextSnapshotOffset b) => a.Equals(b);
        public static bool operator !=(TextSnapshotOffset a, TextSnapshotOffset b) => !a.Equals(b);
    }


    public struct TextSnapshotRange : IEquatable<TextSnapshotRange>
    {
        public TextSnapshotRange(ITextSnapshot snapshot, int offset) : this(snapshot, offset, offset) { }
        public TextSnapshotRange(ITextSnapshot snapshot, int startOffset, int endOffset) : this(snapshot, new TextRange(startOffset, endOffset)) { }
        public TextSnapshotRange(ITextSnapshot snapshot, TextRange textRange) { Snapshot = snapshot; TextRange = textRange; }
        public TextSnapshotRange(TextSnapshotOffset snapshotOffset) : this(snapshotOffset.Snapshot, snapshotOffset.Offset) { }
        public TextSnapshotRange(TextSnapshotOffset start, TextSnapshotOffset end) : this(start.Snapshot, start.Offset, end.Offset) { }
        public static readonly TextSnapshotRange Deleted = new TextSnapshotRange(null, TextRange.Deleted);
        public static TextSnapshotRange FromSpan(ITextSnapshot snapshot, int offset, int length) => new TextSnapshotRange(snapshot, offset, offset + length);
        public ITextSnapshot Snapshot { get; }
        public TextRange TextRange { get; }
        public int StartOffset => TextRange.StartOffset;
        public int EndOffset => TextRange.EndOffset;
        public int Length => TextRange.Length;
        public bool IsZeroLength => TextRange.IsZeroLength;
        public bool IsDeleted => Snapshot == null;
        public bool IsMultiLine => PositionRange.IsMultiLine;
        public string Text => Snapshot.GetSubstring(TextRange);
        public TextSnapshotOffset EndSnapshotOffset => new TextSnapshotOffset(Snapshot, EndOffset);
        public TextPosition StartPosition => Snapshot.OffsetToPosition(StartOffset);
        public TextPosition EndPosition => Snapshot.OffsetToPosition(EndOffset);
        public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);
        public ITextSnapshotLine StartLine => Snapshot.Lines[StartPosition.Line];
        public ITextSnapshotLine EndLine => Snapshot.Lines[EndPosition.Line];
        public string GetText(LineTerminator lineTerminator) => Snapshot.GetSubstring(TextRange, lineTerminator);
        public bool Contains(int offset) => TextRange.Contains(offset);
        public bool Contains(TextSnapshotOffset offset) => TextRange.Contains(offset.Offset);
        public bool IntersectsWith(TextSnapshotRange range) => TextRange.IntersectsWith(range.TextRange);
        public bool OverlapsWith(TextSnapshotRange range) => TextRange.OverlapsWith(range.TextRange);
        public ITextVersionRange ToVersionRange(TextRangeTrackingModes trackingModes) => Snapshot.CreateRange(TextRange, trackingModes);
        public bool Equals(TextSnapshotRange other) => Snapshot == other.Snapshot && TextRange == other.TextRange;
        public override bool Equals(object obj) => obj is TextSnapshotRange r && Equals(r);
        public override int GetHashCode() => TextRange.GetHashCode();
        public static bool operator ==(TextSnapshotRange a, TextSnapshotRange b) => a.Equals(b);
        public static bool operator !=(TextSnapshotRange a, TextSnapshotRange b) => !a.Equals(b);
        public override string ToString() => TextRange.ToString();
    }

    public interface ITextChangeType
    {
        string Key { get; }
        string Description { get; }
    }

    public static class TextChangeTypes
    {
        static ITextChangeType T(string key) => new TextChangeType(key, key);
        public static readonly ITextChangeType AutoComplete = T(nameof(AutoComplete)), AutoFormat = T(nameof(AutoFormat)),
            Backspace = T(nameof(Backspace)), CommentLines = T(nameof(CommentLines)), Custom = T(nameof(Custom)),
            Cut = T(nameof(Cut)), Delete = T(nameof(Delete)), Drop = T(nameof(Drop)), Enter = T(nameof(Enter)),
            Indent = T(nameof(Indent)), Outdent = T(nameof(Outdent)), ReplaceAll = T(nameof(ReplaceAll)),
            Paste = T(nameof(Paste)), Redo = T(nameof(Redo)), Replace = T(nameof(Replace)),
            SetText = T(nameof(SetText)), TextReplacement = T(nameof(TextReplacement)), Typing = T(nameof(Typing)),
            Undo = T(nameof(Undo)), UncommentLines = T(nameof(UncommentLines));
    }

    public interface ITextChangeOperation
    {
        int StartOffset { get; }
        int DeletionLength { get; }
        int InsertionLength { get; }
        string DeletedText { get; }
        string InsertedText { get; }
    }

    public interface ITextChangeRangedOperation : ITextChangeOperation
    {
        bool HasDeletion { get; }
        bool HasInsertion { get; }
        int InsertionEndOffset { get; }
        int DeletionEndOffset { get; }
        TextPosition StartPosition { get; }
        TextPosition InsertionEndPosition { get; }
        TextPosition DeletionEndPosition { get; }
    }

    public class TextChangeOptions
    {
        public bool CanMergeIntoPreviousChange { get; set; }
        public int? OffsetDelta { get; set; }
        public bool RetainSelection { get; set; }
        public object CustomData { get; set; }
    }

    public interface ITextChange
    {
        ITextDocument Document { get; }
        ITextChangeType Type { get; }
        object Source { get; }
        bool IsUndo { get; }
        bool IsRedo { get; }
        bool IsApplied { get; }
        object CustomData { get; set; }
        ITextSnapshot Snapshot { get; }
        IList<ITextChangeOperation> Operations { get; }
        int? OffsetDelta { get; set; }
        ITextPositionRangeCollection PostSelectionPositionRanges { get; set; }
        bool InsertText(int offset, string text);
        bool DeleteText(int offset, int length);
        bool DeleteText(TextRange textRange);
        bool ReplaceText(int offset, int length, string text);
        bool ReplaceText(TextRange textRange, string text);
        bool SetText(string text);
        bool Apply();
    }

    public class TextSnapshotChangingEventArgs : EventArgs
    {
        public TextSnapshotChangingEventArgs(ITextSnapshot oldSnapshot, ITextChange textChange) { OldSnapshot = oldSnapshot; TextChange = textChange; }
        public ITextSnapshot OldSnapshot { get; }
        public ITextChange TextChange { get; }
        public bool Cancel { get; set; }
    }

    public class TextSnapshotChangedEventArgs : EventArgs
    {
        public TextSnapshotChangedEventArgs(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot, ITextChange textChange) { OldSnapshot = oldSnapshot; NewSnapshot = newSnapshot; TextChange = textChange; }
        public ITextSnapshot OldSnapshot { get; }
        public ITextSnapshot NewSnapshot { get; }
        public ITextChange TextChange { get; }
        public bool IsTypedWordStart { get; set; }
        public string TypedText => TextChange.Operations.Count == 1 && TextChange.Operations[0].DeletionLength == 0 ? TextChange.Operations[0].InsertedText : null;
    }

    public interface IUndoHistory
    {
        bool CanUndo { get; }
        bool CanRedo { get; }
        bool IsUndoing { get; }
        bool IsRedoing { get; }
        bool Undo();
        bool Undo(int count);
        bool Redo();
        bool Redo(int count);
        void Clear();
    }

    public interface IPropertyDictionary : IDictionary<object, object>
    {
        bool TryGetValue<T>(object key, out T value);
        T GetOrCreateSingleton<T>(object key, PropertyDictionary.Creator<T> creator) where T : class;
    }

    public interface ITextDocument
    {
        ITextSnapshot CurrentSnapshot { get; }
        string FileName { get; set; }
        bool IsModified { get; set; }
        bool IsReadOnly { get; set; }
        int TabSize { get; set; }
        bool AutoConvertTabsToSpaces { get; set; }
        IPropertyDictionary Properties { get; }
        IUndoHistory UndoHistory { get; }
        event EventHandler<TextSnapshotChangingEventArgs> TextChanging;
        event EventHandler<TextSnapshotChangedEventArgs> TextChanged;
        ITextChange CreateTextChange(ITextChangeType type);
        ITextChange CreateTextChange(ITextChangeType type, TextChangeOptions options);
        bool SetText(string text);
        bool SetText(ITextChangeType type, string text);
        bool AppendText(ITextChangeType type, string text);
        bool InsertText(ITextChangeType type, int offset, string text);
        bool DeleteText(ITextChangeType type, int offset, int length);
        bool DeleteText(ITextChangeType type, TextRange textRange);
        bool ReplaceText(ITextChangeType type, int offset, int length, string text);
        bool ReplaceText(ITextChangeType type, TextRange textRange, string text);
        bool LoadFile(string path);
        void SaveFile(string path, LineTerminator lineTerminator);
    }

    public interface ICodeDocument : ITextDocument
    {
        ISyntaxLanguage Language { get; set; }
        IParseData ParseData { get; set; }
        object LanguageData { get; set; }
        string Uri { get; }
        Guid UniqueId { get; }
        event EventHandler<ParseDataPropertyChangedEventArgs> ParseDataChanged;
    }

    public interface ISyntaxLanguage
    {
        string Key { get; }
        T GetService<T>() where T : class;
        object GetService(Type serviceType);
        T GetService<T>(object key) where T : class;
        IEnumerable<T> GetServices<T>() where T : class;
        void RegisterService<T>(T service) where T : class;
        void RegisterService<T>(object key, T service) where T : class;
        void UnregisterService<T>() where T : class;
        void UnregisterService<T>(object key) where T : class;
        bool IsServiceRegistered<T>() where T : class;
    }

    public interface IClassificationType : IKeyedObject
    {
        string Description { get; }
    }

    public static class ClassificationTypes
    {
        static IClassificationType C(string key) => new ClassificationType(key, key);
        public static readonly IClassificationType Comment = C(nameof(Comment)), CompilerError = C(nameof(CompilerError)),
            Identifier = C(nameof(Identifier)), Keyword = C(nameof(Keyword)), Number = C(nameof(Number)), String = C(nameof(String)),
            SyntaxError = C(nameof(SyntaxError)), Warning = C(nameof(Warning)), Type = C(nameof(Type)),
            CompilerWarning = C(nameof(CompilerWarning)), Delimiter = C(nameof(Delimiter)), Operator = C(nameof(Operator)),
            Punctuation = C(nameof(Punctuation)), PlainText = C(nameof(PlainText));
    }

    public static class SyntaxLanguageExtensions
    {
        public static void UnregisterLexer(this ISyntaxLanguage language) => language.UnregisterService<Lexing.ILexer>();
        public static void RegisterLexer(this ISyntaxLanguage language, Lexing.ILexer lexer) => language.RegisterService(lexer);
        public static void RegisterParser(this ISyntaxLanguage language, IParser parser) => language.RegisterService(parser);
        public static void UnregisterParser(this ISyntaxLanguage language) => language.UnregisterService<IParser>();
    }
}
