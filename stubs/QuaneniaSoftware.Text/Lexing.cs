// Stand-in for QuaneniaSoftware.Text (mergable lexers and token readers, character classes), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;

namespace QuaneniaSoftware.Text.RegularExpressions
{
    public class CharClass
    {
        readonly string characters;
        public CharClass(string characters) { this.characters = characters ?? string.Empty; }
        public bool Contains(char ch) => characters.IndexOf(ch) >= 0;
        public override string ToString() => characters;
    }
}

namespace QuaneniaSoftware.Text.Lexing
{
    public static class LexicalKeyConstants
    {
        public const string Python = "Python";
    }
    public interface ILexicalStateTransition { ILexicalState LexicalState { get; } }
    public interface ILexicalStateCollection : IList<ILexicalState> { }
    public interface IMergableLexer : ILexer
    {
        ILexicalState DefaultLexicalState { get; }
        MergableLexerResult GetNextToken(ITextBufferReader reader, ILexicalState lexicalState);
        IEnumerable<ILexicalStateTransition> GetAllLexicalStateTransitions();
    }
    public interface IMergableToken : IToken
    {
        MergableLexerFlags Flags { get; }
    }
    [Flags] public enum MergableLexerFlags { None = 0 }
    public enum MatchType { NoMatch, ExactMatch }
    public class LexicalStateTokenData
    {
        public LexicalStateTokenData(ILexicalState lexicalState, int id) { LexicalState = lexicalState; Id = id; }
        public ILexicalState LexicalState { get; }
        public int Id { get; }
    }
    public class MergableLexerResult
    {
        public static readonly MergableLexerResult NoMatch = new MergableLexerResult(MatchType.NoMatch, null);
        public MergableLexerResult(MatchType matchType, LexicalStateTokenData tokenData) { MatchType = matchType; TokenData = tokenData; }
        public MatchType MatchType { get; }
        public LexicalStateTokenData TokenData { get; }
    }
}

namespace QuaneniaSoftware.Text.Lexing.Implementation
{
    public class ProgrammaticLexicalState : ILexicalState
    {
        public ProgrammaticLexicalState(int id, string key) { Id = id; Key = key; }
        public int Id { get; }
        public string Key { get; }
    }

    public class LexicalStateCollection : List<ILexicalState>, ILexicalStateCollection
    {
        public LexicalStateCollection(ILexer owner) { Owner = owner; }
        public ILexer Owner { get; }
        public IEnumerable<ILexicalStateTransition> GetAllLexicalStateTransitions() => Enumerable.Empty<ILexicalStateTransition>();
    }

    public class MergableToken : IMergableToken
    {
        public MergableToken(int startOffset, int length, TextPosition startPosition, TextPosition endPosition, MergableLexerFlags flags, ILexicalState lexicalState, LexicalStateTokenData tokenData)
        {
            StartOffset = startOffset; Length = length; StartPosition = startPosition; EndPosition = endPosition; Flags = flags; LexicalState = lexicalState; Id = tokenData?.Id ?? -1;
        }
        public int Id { get; }
        public string Key => Id.ToString();
        public int StartOffset { get; }
        public int Length { get; }
        public int EndOffset => StartOffset + Length;
        public TextRange TextRange => new TextRange(StartOffset, EndOffset);
        public TextPosition StartPosition { get; }
        public TextPosition EndPosition { get; }
        public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);
        public ILexicalState LexicalState { get; }
        public MergableLexerFlags Flags { get; }
        public bool IsZeroLength => Length == 0;
        public bool Contains(int offset) => offset >= StartOffset && offset < EndOffset;
    }

    public abstract class MergableLexerBase : IMergableLexer, ITokenSource
    {
        protected string KeyCore { get; set; }
        protected TokenIdProviderBase TokenIdProviderCore { get; set; }
        protected LexicalStateIdProviderBase LexicalStateIdProviderCore { get; set; }
        protected ILexicalState DefaultLexicalStateCore { get; set; }
        public string Key => KeyCore;
        public ILexicalState DefaultLexicalState => DefaultLexicalStateCore;
        public abstract MergableLexerResult GetNextToken(ITextBufferReader reader, ILexicalState lexicalState);
        public abstract IEnumerable<ILexicalStateTransition> GetAllLexicalStateTransitions();
        IEnumerable<IToken> ITokenSource.GetTokens(ITextSnapshot snapshot)
        {
            var reader = new Parsing.LLParser.Implementation.MergableTokenReader(new Text.Implementation.StringTextBufferReader(snapshot.Text), this);
            for (var t = reader.Read(); t != null; t = reader.Read()) yield return t;
        }
    }

}

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
    public class MergableTokenReader : ITokenReader
    {
        readonly ITextBufferReader reader;
        readonly IMergableLexer lexer;
        readonly Stack<(int offset, IToken token, IToken peeked)> saved = new();
        TextSnapshot lines;
        IToken peeked;
        public MergableTokenReader(ITextBufferReader reader, IMergableLexer rootLexer) { this.reader = reader; lexer = rootLexer; }
        public IToken Token { get; private set; }
        public bool IsAtEnd => peeked == null && reader.IsAtEnd;
        public IToken Peek() => peeked ??= GetNextToken();
        public IToken Read() { var t = Peek(); peeked = null; Token = t; return t; }
        public IToken LookAheadToken => Peek();
        public IToken Advance() => Read();
        public bool AdvanceTo(params int[] tokenIds)
        {
            for (var t = Peek(); t != null; t = Peek())
            {
                if (tokenIds != null && Array.IndexOf(tokenIds, t.Id) != -1) return true;
                Read();
            }
            return false;
        }
        public string GetTokenText(IToken token) => token == null ? null : reader.GetSubstring(token.StartOffset, token.Length);
        public virtual void Push() => saved.Push((reader.Offset, Token, peeked));
        public virtual bool Pop()
        {
            if (saved.Count == 0) return false;
            var s = saved.Pop(); reader.Offset = s.offset; Token = s.token; peeked = s.peeked; return true;
        }
        TextPosition PositionAt(int offset) => (lines ??= new TextSnapshot(null, null, reader.GetSubstring(0, reader.Length))).OffsetToPosition(offset);
        protected virtual IToken GetNextToken()
        {
            if (reader.IsAtEnd) return null;
            int start = reader.Offset;
            var state = lexer.DefaultLexicalState;
            var result = lexer.GetNextToken(reader, state);
            LexicalStateTokenData data = result.TokenData;
            if (result.MatchType == MatchType.NoMatch || reader.Offset == start)
            {
                reader.Offset = start; reader.Read();
                data = new LexicalStateTokenData(state, -1);
            }
            return new MergableToken(start, reader.Offset - start, PositionAt(start), PositionAt(reader.Offset), MergableLexerFlags.None, data.LexicalState ?? state, data);
        }
    }
}
