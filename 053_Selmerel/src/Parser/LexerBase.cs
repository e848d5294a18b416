/*
 * Gives derived lexers a pull model: Read makes one current Token, from a pending Peek, from the
 * PendingTokens queue, or from OnRead working on the shared LexerReader. Each token is linked to
 * the one before it through Previous, and Peek reads ahead and then restores Token and
 * PreviousToken so the current position stays the same. Tokens and TokensWithEditorInfo run Read
 * until Eof, and the second also sets a display style and a forward link on each token. ResetLexer
 * lets a new lexer continue from another one's reader, token and queued tokens.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Selmerel.Parser
{
    [DebuggerDisplay("{Token}")]
    public abstract class LexerBase 
    {
        private LexerToken _EofToken;
        private bool _isEmbedded;
        private bool _IsEof;
        protected LexerToken _Peeked;
        private LexerToken _Token;

        /// <summary>
        /// When set to a non-default character, Read stops with Eof on seeing it, without consuming
        /// it.
        /// </summary>
        public char EofChar;
        protected LexerReader LReader;

        protected readonly Queue<LexerToken> EmbeddedTokens = new Queue<LexerToken>();

        protected readonly Queue<LexerToken> PendingTokens = new Queue<LexerToken>();
        public LexerToken PreviousToken { get; private set; } = new LexerToken();

        protected LexerBase()
        {
        }

        protected LexerBase(TextReader reader)
        {
            LReader = new LexerReader(reader);
        }

        protected LexerBase(LexerReader lreader)
        {
            LReader = lreader;
        }

        protected LexerBase(LexerBase lexer)
        {
            ResetLexer(lexer);
        }

        public int Line => LReader.Line;

        public int Column => LReader.Column;

        public int Position => LReader.Position;

        public bool IsEof
        {
            get { return _IsEof || LReader.Eof; }
        }

        /// <summary>
        /// The setter moves the old token into PreviousToken and links it as the new token's
        /// Previous. Code that assigns _Token directly skips that bookkeeping.
        /// </summary>
        public LexerToken Token
        {
            get => _Token;
            protected set
            {
                if (_Token != null)
                {
                    PreviousToken = _Token;
                    value.Previous ??= PreviousToken;
                }
                _Token = value;
            }
        }

        public IEnumerable<LexerToken> Tokens
        {
            get
            {
                do
                {
                    Read();
                    yield return Token;
                } while (Token.Kind != LexerTokenKind.Eof);
            }
        }

        public LexerTokenKind TokenKind => Token?.Kind ?? LexerTokenKind.None;

        /// <summary>
        /// GetTokenStyle calls Peek for identifiers; the peeked token is what the next Read inside
        /// Tokens returns, so the lookahead drops no tokens.
        /// </summary>
        public IEnumerable<LexerToken> TokensWithEditorInfo
        {
            get
            {               
                LexerToken prev = null;
                foreach (var token in Tokens)
                {
                    token.EditorInfo = new TokenEditorInfo() { Style = GetTokenStyle(token) };

                    if (prev != null)
                        prev.EditorInfo.Next = token;
                    prev = token;

                    yield return token;
                }
            }
        }

        protected abstract void OnRead(LexerToken token, StringBuilder sb);

        /// <summary>
        /// Override to create the correct derived lexer type. The new lexer
        /// must take in the text as the reader.
        /// 
        /// MUST be overridden!
        /// </summary>
        /// <returns></returns>
        protected abstract LexerBase GetLexerForSpecificText(string tokenText);

        public void Read()
        {
            // Assigned through the setter, so PreviousToken becomes the token being replaced even
            // when a peeked or queued token then takes the fresh token's place.
            Token = new LexerToken();

            if (_Peeked != null)
            {
                _Token = _Peeked;
                _Peeked = null;
                return;
            }

            if (PendingTokens.Count > 0)
            {
                _Token = PendingTokens.Dequeue();
                _Token.Previous ??= PreviousToken;
                return;
            }

            if (LReader == null)
            {
                _IsEof = true;
                Token.Kind = LexerTokenKind.Eof;
                return;
            }

            // EofChar is only peeked, so it stays in the reader for whoever reads next.
            if (EofChar != default && LReader.Peek() == EofChar)
            {
                _IsEof = true;
                Token.Kind = LexerTokenKind.Eof;
                return;
            }

            if (IsEof)
            {
                SetEofToken();
                return;
            }

            var sb = new StringBuilder();
            try
            {
                OnRead(Token, sb);
            }
            finally
            {
                // Runs even if OnRead throws, so the token keeps whatever text was scanned.
                Token.Text = sb.ToString();
            }

            if (_isEmbedded) EmbeddedTokens.Enqueue(Token);
        }

        /// <summary>
        /// Only one token is buffered; repeated Peek calls return the same token until Read
        /// consumes it.
        /// </summary>
        public LexerToken Peek()
        {
            if (_Peeked == null)
            {
                var temp = Token;
                var tempPrevious = PreviousToken;
                Read();
                _Peeked = Token;
                _Peeked.Previous ??= temp;
                _Token = temp;
                PreviousToken = tempPrevious;
            }

            return _Peeked;
        }

        /// <summary>
        /// The nested lexer shares this reader, so its reading moves this lexer past the
        /// interpolated text too. Tokens up to and including InterpolatedEnd are queued, and its
        /// Eof token is left out.
        /// </summary>
        protected void ReadInterpolated()
        {
            var interpolatedLexer = new InterpolatedLexer(LReader, LexerTokenKind.InterpolatedEnd);

            foreach (var item in interpolatedLexer.Tokens)
            {
                if (item.Kind != LexerTokenKind.Eof) PendingTokens.Enqueue(item);

                if (item.Kind == LexerTokenKind.InterpolatedEnd) return;
            }
        }

        protected void MarkTokenPosition(LexerToken token)
        {
            token.Line = LReader.Line;
            token.Column = LReader.Column - 1;
            token.Position = LReader.Position - 1;
        }

        protected void SetEofToken()
        {
            // The Eof token is made once and reused, so reading again at the end gives back the
            // same object.
            var tok = _EofToken ?? (_EofToken = new LexerToken
                {Kind = LexerTokenKind.Eof});

            _Token = tok;
            tok.Previous ??= PreviousToken;
            MarkTokenPosition(Token);
        }

        private TokenStyle GetTokenStyle(LexerToken token)
        {
            switch (token.Kind)
            {
                case LexerTokenKind.Identifier:
                    // An identifier directly followed by '(' is styled as a function call.
                    return Peek().Kind != LexerTokenKind.OpenParen ? TokenStyle.Identifier : TokenStyle.Function;

                default:
                    return LexerHelpers.KindToStyleMap.TryGetValue(token.Kind, out var style) ? style : TokenStyle.Default;
            }
        }

        private LexerTokenKind GetTokenKindFromText(string tokenText)
        {
            var lex = GetLexerForSpecificText(tokenText);
            lex.Read();

            return lex.Token.Kind;
        }
        

        /// <summary>
        /// Shares the source lexer's reader, so both read from the same position. Its current token
        /// object is shared as well, so setting Kind here changes the source's token. Queued tokens
        /// are moved here and the source's queue is left empty. Embedded mode is the opposite of
        /// the source's, and in that mode every token made by OnRead is also added to
        /// EmbeddedTokens.
        /// </summary>
        public void ResetLexer(LexerBase lexer)
        {
            LReader = lexer.LReader;
            Token = lexer.Token;
            Token.Kind = GetTokenKindFromText(lexer.Token.StringLiteral ?? lexer.Token.Text);
            PreviousToken = lexer.PreviousToken;
            _isEmbedded = !lexer._isEmbedded;
            _Peeked = lexer._Peeked;

            while (lexer.PendingTokens.Any())
            {
                PendingTokens.Enqueue(lexer.PendingTokens.Dequeue());
            }
        }
    }
}
