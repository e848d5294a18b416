// Stand-in for QuaneniaSoftware.Text (parsing and lexing), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
    public interface ITextBufferReader
    {
        int Offset { get; set; }
        int Length { get; }
        bool IsAtEnd { get; }
        bool IsAtStart { get; }
        char Peek();
        char Peek(int distance);
        char PeekReverse();
        char Read();
        char ReadReverse();
        string GetSubstring(int offset, int length);
    }

    public interface ITextSnapshotReader
    {
        ITextSnapshot Snapshot { get; }
        ITextBufferReader BufferReader { get; }
        int Offset { get; set; }
        int Length { get; }
        ITextSnapshotLine SnapshotLine { get; }
        TextPosition Position { get; }
        bool IsAtSnapshotStart { get; }
        bool IsAtSnapshotEnd { get; }
        bool IsAtSnapshotLineStart { get; }
        char Character { get; }
        char Peek();
        char PeekReverse();
        char Read();
        char ReadReverse();
        char ReadCharacter();
        char ReadCharacterReverse();
        string GetSubstring(int offset, int length);
        IToken Token { get; }
        string TokenText { get; }
        bool IsAtTokenStart { get; }
        IToken PeekToken();
        IToken PeekTokenReverse();
        IToken ReadToken();
        IToken ReadTokenReverse();
        bool GoToNextToken();
        bool GoToPreviousToken();
        bool GoToNextToken(int count);
        bool GoToPreviousToken(int count);
        bool GoToPreviousTokenWithId(params int[] tokenIds);
        bool GoToNextToken(Func<IToken, bool> predicate);
        bool GoToPreviousToken(Func<IToken, bool> predicate);
        bool GoToPreviousMatchingTokenById(int openingTokenId, int closingTokenId);
        bool GoToNextMatchingTokenById(int openingTokenId, int closingTokenId);
        void GoToSnapshotStart();
        void GoToSnapshotEnd();
    }
}

namespace QuaneniaSoftware.Text.Implementation
{
    public class StringTextBufferReader : ITextBufferReader
    {
        readonly string text;
        public StringTextBufferReader(string text) { this.text = text ?? string.Empty; }
        public int Offset { get; set; }
        public int Length => text.Length;
        public bool IsAtEnd => Offset >= text.Length;
        public bool IsAtStart => Offset <= 0;
        public char Peek() => Peek(1);
        public char Peek(int distance) { int i = Offset + distance - 1; return i >= 0 && i < text.Length ? text[i] : '\0'; }
        public char PeekReverse() => IsAtStart ? '\0' : text[Offset - 1];
        public char Read() => IsAtEnd ? '\0' : text[Offset++];
        public char ReadReverse() => IsAtStart ? '\0' : text[--Offset];
        public string GetSubstring(int offset, int length) => text.Substring(offset, length);
    }
}

namespace QuaneniaSoftware.Text
{
    public class TextSnapshotReader : ITextSnapshotReader
    {
        readonly Implementation.StringTextBufferReader buffer;
        public TextSnapshotReader(ITextSnapshot snapshot, int offset)
        {
            Snapshot = snapshot; buffer = new Implementation.StringTextBufferReader(snapshot.Text) { Offset = offset };
        }
        public ITextSnapshot Snapshot { get; }
        public ITextBufferReader BufferReader => buffer;
        public int Offset { get => buffer.Offset; set => buffer.Offset = Math.Max(0, Math.Min(value, Snapshot.Length)); }
        public int Length => Snapshot.Length;
        public ITextSnapshotLine SnapshotLine => Snapshot.Lines[Position.Line];
        public TextPosition Position => Snapshot.OffsetToPosition(Offset);
        public bool IsAtSnapshotStart => Offset <= 0;
        public bool IsAtSnapshotEnd => Offset >= Snapshot.Length;
        public bool IsAtSnapshotLineStart => Offset == SnapshotLine.StartOffset;
        public char Character => IsAtSnapshotEnd ? '\0' : Snapshot[Offset];
        public char Peek() => Character;
        public char PeekReverse() => IsAtSnapshotStart ? '\0' : Snapshot[Offset - 1];
        public char Read() => buffer.Read();
        public char ReadReverse() => buffer.ReadReverse();
        public char ReadCharacter() => buffer.Read();
        public char ReadCharacterReverse() => buffer.ReadReverse();
        public string GetSubstring(int offset, int length) => Snapshot.GetSubstring(offset, length);
        List<IToken> tokens;
        List<IToken> Tokens => tokens ??= Lexing.TokenList.Lex(Snapshot);
        int TokenIndex => Tokens.FindIndex(t => t.StartOffset <= Offset && Offset < t.EndOffset);
        public IToken Token { get { int i = TokenIndex; return i >= 0 ? Tokens[i] : null; } }
        public string TokenText => Token is IToken t ? Snapshot.GetSubstring(t.TextRange) : null;
        public bool IsAtTokenStart => Token?.StartOffset == Offset;
        public IToken PeekToken() => Tokens.FirstOrDefault(t => t.StartOffset >= (Token?.EndOffset ?? Offset + 1));
        public IToken PeekTokenReverse() => Tokens.LastOrDefault(t => t.EndOffset <= (Token?.StartOffset ?? Offset));
        public IToken ReadToken() { var t = Token; if (t != null) Offset = t.EndOffset; return t; }
        public IToken ReadTokenReverse() { var t = PeekTokenReverse(); if (t != null) Offset = t.StartOffset; return t; }
        public bool GoToNextToken() { var t = PeekToken(); if (t == null) return false; Offset = t.StartOffset; return true; }
        public bool GoToPreviousToken() { var t = PeekTokenReverse(); if (t == null) return false; Offset = t.StartOffset; return true; }
        public bool GoToNextToken(int count) { bool ok = true; while (ok && count-- > 0) ok = GoToNextToken(); return ok; }
        public bool GoToPreviousToken(int count) { bool ok = true; while (ok && count-- > 0) ok = GoToPreviousToken(); return ok; }
        public bool GoToNextToken(Func<IToken, bool> predicate)
        {
            int start = Offset;
            while (GoToNextToken())
                if (predicate == null || predicate(Token)) return true;
            Offset = start; return false;
        }
        public bool GoToPreviousToken(Func<IToken, bool> predicate)
        {
            int start = Offset;
            while (GoToPreviousToken())
                if (predicate == null || predicate(Token)) return true;
            Offset = start; return false;
        }
        public bool GoToPreviousTokenWithId(params int[] tokenIds)
        {
            int start = Offset;
            while (GoToPreviousToken())
                if (tokenIds != null && Array.IndexOf(tokenIds, Token.Id) != -1) return true;
            Offset = start; return false;
        }
        public bool GoToPreviousMatchingTokenById(int openingTokenId, int closingTokenId)
        {
            int depth = 0, start = Offset;
            while (GoToPreviousToken())
            {
                if (Token.Id == closingTokenId) depth++;
                else if (Token.Id == openingTokenId && depth-- == 0) return true;
            }
            Offset = start; return false;
        }
        public bool GoToNextMatchingTokenById(int openingTokenId, int closingTokenId)
        {
            int depth = 0, start = Offset;
            while (GoToNextToken())
            {
                if (Token.Id == openingTokenId) depth++;
                else if (Token.Id == closingTokenId && depth-- == 0) return true;
            }
            Offset = start; return false;
        }
        public void GoToSnapshotStart() => Offset = 0;
        public void GoToSnapshotEnd() => Offset = Snapshot.Length;
    }
}

namespace QuaneniaSoftware.Text.Lexing
{
    public interface ILexicalState : IKeyedObject { int Id { get; } }
    public interface IToken
    {
        int Id { get; }
        string Key { get; }
        int StartOffset { get; }
        int EndOffset { get; }
        int Length { get; }
        TextRange TextRange { get; }
        TextPosition StartPosition { get; }
        TextPosition EndPosition { get; }
        TextPositionRange PositionRange { get; }
        ILexicalState LexicalState { get; }
        int LexicalStateId => LexicalState?.Id ?? 0;
        bool IsZeroLength { get; }
        bool Contains(int offset);
    }
    public interface ILexer : IKeyedObject { }

    internal static class TokenList
    {
        internal static List<IToken> Lex(ITextSnapshot snapshot)
        {
            var doc = snapshot.Document as ICodeDocument;
            var lexer = doc?.Language?.GetService<ILexer>() as ITokenSource;
            return lexer?.GetTokens(snapshot).ToList() ?? new List<IToken>();
        }
    }

    internal interface ITokenSource { IEnumerable<IToken> GetTokens(ITextSnapshot snapshot); }
}

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
    public interface ITokenReader
    {
        IToken Token { get; }
        IToken LookAheadToken { get; }
        bool IsAtEnd { get; }
        IToken Peek();
        IToken Read();
        IToken Advance();
        bool AdvanceTo(params int[] tokenIds);
        string GetTokenText(IToken token);
        void Push();
        bool Pop();
    }
}

namespace QuaneniaSoftware.Text.Parsing
{
    public enum ParseErrorLevel { Information, Warning, Error }
    public interface IParseError
    {
        ParseErrorLevel Level { get; }
        string Description { get; }
        TextRange TextRange { get; }
        TextPositionRange PositionRange { get; }
    }
    public interface IParseData { }
    public interface IParseErrorProvider { IEnumerable<IParseError> Errors { get; } ITextSnapshot Snapshot { get; } }
    public interface IParser : IKeyedObject { IParseData Parse(IParseRequest request); }
    public interface IParseRequest
    {
        string Uri { get; }
        ITextBufferReader TextBufferReader { get; }
        ISyntaxLanguage Language { get; }
        ICodeDocument Document { get; }
        ITextSnapshot Snapshot { get; }
        object Tag { get; set; }
    }
    public class ParseRequest : IParseRequest
    {
        public ParseRequest(string uri, ITextBufferReader textBufferReader, ISyntaxLanguage language, ICodeDocument document)
        {
            Uri = uri; TextBufferReader = textBufferReader; Language = language; Document = document;
        }
        public ParseRequest(string uri, ITextBufferReader textBufferReader, IParser parser, ICodeDocument document)
        {
            Uri = uri; TextBufferReader = textBufferReader; Parser = parser; Document = document;
        }
        public IParser Parser { get; }
        public int Priority { get; set; }
        public int RepeatedRequestPause { get; set; }
        public string Uri { get; }
        public ITextBufferReader TextBufferReader { get; }
        public ISyntaxLanguage Language { get; }
        public ICodeDocument Document { get; }
        public ITextSnapshot Snapshot { get; set; }
        public object Tag { get; set; }
    }
    public class ParseDataPropertyChangedEventArgs : EventArgs
    {
        public ParseDataPropertyChangedEventArgs(IParseData oldValue, IParseData newValue) { OldValue = oldValue; NewValue = newValue; }
        public IParseData OldValue { get; }
        public IParseData NewValue { get; }
    }
    public class ParseError : IParseError
    {
        public ParseError(ParseErrorLevel level, string description, TextRange textRange) { Level = level; Description = description; TextRange = textRange; }
        public ParseError(ParseErrorLevel level, string description, TextPositionRange positionRange) { Level = level; Description = description; PositionRange = positionRange; }
        public ParseErrorLevel Level { get; }
        public string Description { get; }
        public TextRange TextRange { get; set; }
        public TextPositionRange PositionRange { get; set; }
        public override string ToString() => Description;
    }
}
