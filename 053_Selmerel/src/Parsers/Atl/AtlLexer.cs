using System;
using System.IO;
using System.Text;
using Selmerel.Parser;

namespace Selmerel.Parsers.Atl
{
    public class AtlLexer : Lexer
    {
        public AtlLexer(TextReader reader) : base(reader)
        {
            IsQuery = false;
        }

        public AtlLexer(LexerBase lexer) : base(lexer)
        { }

        /// <summary>
        /// Nested text is lexed by a fresh ATL lexer so the same keyword and comment rules apply.
        /// </summary>
        protected override Lexer GetLexerForSpecificText(string tokenText)
        {
            return new AtlLexer(new StringReader(tokenText));
        }

        #region Token Kinds

        protected override LexerTokenKind GetTokenKind(string str)
        {
            if (LexerHelpers.Keywords.TryGetValue(str, out var kind) || LexerHelpers.AtlKeywords.TryGetValue(str, out kind))
            {
                return kind;
            }

            return LexerTokenKind.Identifier;
        }

        protected override LexerTokenKind ReadComment(StringBuilder sb)
        {
            LexerTokenKind ReadSingleLineComment()
            {
                // Stops before the newline and leaves it for the caller.
                while (!IsEof && LReader.Peek() != '\n')
                {
                    sb.Append(LReader.Read());
                }

                return LexerTokenKind.Comment;
            }

            LexerTokenKind ReadMultiLineComment()
            {
                var foundEnd = false;
                while (!IsEof && !foundEnd)
                {
                    var currentChar = LReader.Read();

                    sb.Append(currentChar);

                    // Ends on a star followed by a slash, and the slash is consumed below; an
                    // unterminated comment runs to the end of input.
                    foundEnd = currentChar == '*' && LReader.Peek() == '/';
                }

                if (foundEnd)
                {
                    sb.Append(LReader.Read());
                }

                return LexerTokenKind.Comment;
            }

            var next = LReader.Peek();

            // None tells the caller this is not a comment: either the buffer does not start with a
            // slash, or the next character is neither / nor *.
            if (!sb.ToString().StartsWith("/"))
            {
                return LexerTokenKind.None;
            }

            switch (next)
            {
                case '*':
                case '/':
                    break;

                default:
                    return LexerTokenKind.None;
            }

            return next switch
            {
                '/' => ReadSingleLineComment(),
                _ => ReadMultiLineComment(),
            };
        }

        #endregion
    }
}
