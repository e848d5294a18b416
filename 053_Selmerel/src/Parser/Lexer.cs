/*
 * Turns characters from a LexerReader into LexerTokens, one token per OnRead call that
 * LexerBase.Read makes. Leading whitespace is skipped, the token's position is taken at its first
 * character, and that character is put in the text buffer. That first character then picks a
 * scanner: identifier or keyword, number, comment, single-character operator, or the explicit
 * cases for comparison operators, verbatim, interpolated and escaped strings, and bracketed
 * identifiers. Numbers, identifiers and escaped strings have length limits, and going over them
 * gives a distinct "too long" token kind instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Selmerel.Parser
{
    [DebuggerDisplay("{Token}")]
    public class Lexer : LexerBase
    {
        /// <summary>
        /// Checked before each further character is added, so a numeric token may hold 101
        /// characters before NumericLiteralTooLong is returned.
        /// </summary>
        private const int MaxNumericTokenSize = 100;
        private const int MaxStringLiteralTokenSize = 10000;
        private const int MaxIdentifierSize = 256;

        /// <summary>
        /// Replays a prepared token list with no reader: Read drains PendingTokens first, and once
        /// it is empty the null LReader makes Read yield Eof.
        /// </summary>
        public Lexer(IEnumerable<LexerToken> tokens)
        {
            foreach (var token in tokens)
            {
                PendingTokens.Enqueue(token);
            }
        }

        public Lexer(TextReader reader) : base(reader)
        {
        }

        public Lexer(LexerReader lreader) : base(lreader)
        {
        }

        public Lexer(LexerBase lexer) : base(lexer)
        {
        }

        public bool IsQuery { get; set; }

        /// <summary>
        /// The token passed in is LexerBase.Token, and sb becomes its Text once this returns, so
        /// every branch only sets Kind and appends characters.
        /// </summary>
        protected override void OnRead(LexerToken token, StringBuilder sb)
        {
            var c = LReader.Read();
            while (!IsEof && char.IsWhiteSpace(c))
            {
                c = LReader.Read();
            }

            if (IsEof)
            {
                SetEofToken();
                return;
            }

            // Runs after the first character has been consumed, which is why MarkTokenPosition
            // subtracts one from the reader's column and position.
            MarkTokenPosition(token);

            sb.Append(c);
            // A prefix character from LexerHelpers starts an identifier only when a letter, digit
            // or underscore follows it.
            if (char.IsLetter(c) || c == '_' || IsSupportedIdentifierPrefix(c))
            {
                token.Kind = ReadIdentifierOrKeyword(sb);
                return;
            }
            
            // A leading dot counts as a number only when a digit follows it; the 0 marks the dot
            // as already seen, so ".5" scans as Real.
            if (char.IsDigit(c) || (c == '.' && char.IsDigit(LReader.Peek())))
            {
                token.Kind = ReadIntegerOrReal(sb, c == '.' ? 0 : -1);
                return;
            }

            // ReadComment returns None in this class, so comments are only recognised when a
            // derived lexer overrides it.
            if (IsComment(sb))
            {
                token.Kind = LexerTokenKind.Comment;
                return;
            }

            // A character found in LexerHelpers.Operators is classified there and never reaches
            // the switch below.
            var operatorKind = IsOperator(c);
            if (operatorKind != LexerTokenKind.None)
            {
                token.Kind = operatorKind;
                return;
            }

            if (IsEof)
            {
                // The Eof token replaces the current one only when no text was collected.
                if (sb.Length == 0)
                    SetEofToken();
                return;
            }

            switch (c)
            {
                case '!':
                    if (LReader.Peek() == '=')
                    {
                        sb.Append(LReader.Read());
                        token.Kind = LexerTokenKind.NotEqual;
                        return;
                    }
                    
                    token.Kind = LexerTokenKind.NotOp;
                    return;

                // Both "<=" and "<>" are two-character tokens; "<>" is another spelling of
                // NotEqual.
                case '<':
                    if (LReader.Peek() == '=')
                    {
                        sb.Append(LReader.Read());
                        token.Kind = LexerTokenKind.LessThanOrEqual;
                    }
                    else if (LReader.Peek() == '>')
                    {
                        sb.Append(LReader.Read());
                        token.Kind = LexerTokenKind.NotEqual;
                    }
                    else
                    {
                        token.Kind = LexerTokenKind.LessThan;
                    }
                    return;

                case '>':
                    if (LReader.Peek() == '=')
                    {
                        sb.Append(LReader.Read());
                        token.Kind = LexerTokenKind.GreaterThanOrEqual;
                    }
                    else
                    {
                        token.Kind = LexerTokenKind.GreaterThan;
                    }
                    return;

                case '@':
                    var atChar = LReader.Peek();
                    if (atChar == '"' || atChar == '\'')
                    {
                        sb.Append(LReader.Read());
                        // The verbatim scanner is given the quote that followed '@', so @'...'
                        // ends at a single quote and @"..." at a double quote.
                        var (atKind, escapeCount) = VerbatimString(sb, atChar);
                        token.Kind = atKind;
                        token.EscapeCharCount = escapeCount;
                        return;
                    }
                    break;

                case '$':
                    var dollarChar = LReader.Peek();
                    if (dollarChar == '"')
                    {
                        sb.Append(LReader.Read());
                        // The tokens inside the interpolated string are queued into PendingTokens,
                        // so this call returns InterpolatedStart first and Read hands out the
                        // queued tokens after it.
                        ReadInterpolated();
                        token.Kind = LexerTokenKind.InterpolatedStart;
                        return;
                    }
                    token.Kind = LexerTokenKind.InvalidCharacter;
                    return;

                case '"':
                case '\'':
                    var (intLeter, dotCount) = ReadStringLiteral(sb, c);
                    token.Kind = intLeter;
                    token.EscapeCharCount = dotCount;
                    return;

                case '[':
                    token.Kind = ReadEnclosedIdentifier(sb);
                    return;

                case ']':
                    token.Kind = LexerTokenKind.CloseBracketWithNoMatchingOpenBrace;
                    return;

                default:
                    token.Kind = LexerTokenKind.InvalidCharacter;
                    return;
            }
        }

        /// <summary>
        /// Peek does not consume, so the character after the prefix is still scanned by
        /// ReadIdentifierOrKeyword.
        /// </summary>
        private bool IsSupportedIdentifierPrefix(char c)
        {
            return LexerHelpers.IsCharacterPrefixSupportedForIdentifier(c)
                   && (char.IsLetterOrDigit(LReader.Peek()) || LReader.Peek() == '_');
        }

        /// <summary>
        /// Used by LexerBase.ResetLexer to classify a single token's text with a new Lexer of this
        /// type.
        /// </summary>
        protected override Lexer GetLexerForSpecificText(string tokenText)
        {
            return new Lexer(new StringReader(tokenText));
        }

        private bool IsComment(StringBuilder sb)
        {
            return ReadComment(sb) == LexerTokenKind.Comment;
        }

        /// <summary>
        /// The text keeps both brackets, e.g. "[my col]". A second '[' or end of input gives
        /// IdentifierWithMissingCloseBrace, and "[]" gives EmptyBraces because sb then holds only
        /// the '['.
        /// </summary>
        private LexerTokenKind ReadEnclosedIdentifier(StringBuilder sb)
        {
            while (!IsEof)
            {
                var c = LReader.Read();
                if (IsEof || c == '[') return LexerTokenKind.IdentifierWithMissingCloseBrace;
                if (c == ']')
                {
                    if (sb.Length == 1) return LexerTokenKind.EmptyBraces;
                    sb.Append(c);
                    return LexerTokenKind.Identifier;
                }

                sb.Append(c);
            }

            return LexerTokenKind.Identifier;
        }

        /// <summary>
        /// dotFound is -1 while no dot has been seen; otherwise it holds the count of digits peeked
        /// after the first one when the dot came, e.g. 1 for "12.3". Only its sign decides Integer
        /// or Real. A second dot, a letter or an underscore makes the token InvalidToken, so
        /// "1.2.3" and "1a" are both invalid but are still read whole.
        /// </summary>
        private LexerTokenKind ReadIntegerOrReal(StringBuilder sb, int dotFound)
        {
            var digitCounter = 0;
            var letterFound = false;
            while (!IsEof)
            {
                if (sb.Length > MaxNumericTokenSize)
                {
                    DiscardRestOfTheToken();
                    return LexerTokenKind.NumericLiteralTooLong;
                }
                var c = LReader.Peek();
                if (c == '.')
                {
                    if (dotFound == -1)
                    {
                        dotFound = digitCounter;
                        sb.Append(LReader.Read());
                        continue;
                    }

                    sb.Append(LReader.Read());
                    letterFound = true;
                    continue;
                }

                if (!char.IsDigit(c))
                {
                    if (char.IsLetter(c) || c == '_')
                    {
                        letterFound = true;
                        sb.Append(LReader.Read());
                        continue;
                    }
                    break;
                }
                sb.Append(LReader.Read());
                digitCounter++;
            }

            if (letterFound) return LexerTokenKind.InvalidToken;

            return dotFound < 0 ? LexerTokenKind.Integer : LexerTokenKind.Real;
        }

        /// <summary>
        /// Only digits are skipped, so after an over-long number any trailing dot or letter is left
        /// for the next token.
        /// </summary>
        private void DiscardRestOfTheToken()
        {
            do
            {
                if (!char.IsDigit(LReader.Peek()))
                {
                    break;
                }
                LReader.Read();
            } while (!IsEof);
        }

        /// <summary>
        /// sb gets the value with each doubled quote written once, while input keeps the raw text
        /// with both quotes. For @"a""b", sb ends as @"a"b", input as @"a""b" and the count is 1.
        /// </summary>
        private (LexerTokenKind kind, int charCount) VerbatimString(StringBuilder sb, char startChar = '"')
        {
            var input = new StringBuilder(sb.ToString());
            var charCount = 0;

            while (true)
            {
                var c = LReader.Read();
                if (IsEof) return (LexerTokenKind.UnterminatedStringLiteral, charCount);
               
                sb.Append(c);
                input.Append(c);
                
                if (c == startChar)
                {
                    if (LReader.Peek() != startChar) break;
                    input.Append(LReader.Read());
                    charCount++;
                }
            }

            Token.StringLiteral = input.ToString();
            return (LexerTokenKind.StringLiteral, charCount);
        }

        /// <summary>
        /// sb already holds the opening quote from OnRead and gets the decoded value, so "\n" puts
        /// a real newline in Text. input keeps the raw source text with its backslashes and becomes
        /// Token.StringLiteral. The returned count is the number of backslash escapes.
        /// </summary>
        private (LexerTokenKind kind, int escapeCharCount) ReadStringLiteral(StringBuilder sb, char startChar = '"')
        {
            var input = new StringBuilder();
            input.Append(startChar);

            var charCount = 0;

            while (true)
            {
                // The limit is on sb, which holds decoded characters, so escapes count once each
                // toward it.
                if (sb.Length > MaxStringLiteralTokenSize)
                    return (LexerTokenKind.StringLiteralTooLong, charCount);

                var c = LReader.Read();
                if (IsEof) return (LexerTokenKind.UnterminatedStringLiteral, charCount);
                if (c == '\\')
                {
                    input.Append(c);
                    charCount++;
                    c = LReader.Read();

                    input.Append(c);
                    switch (c)
                    {
                        case '\\':
                            sb.Append(c);
                            break;
                        case '"':
                        case '\'':
                            sb.Append(c);
                            // An escaped quote is accepted only when it matches the delimiter:
                            // inside "..." the sequence \' is rejected.
                            if (c != startChar) return (LexerTokenKind.InvalidEscapeCharacter, charCount);
                            break;
                        case 'n': sb.Append('\n'); break;
                        case 't': sb.Append('\t'); break;
                        case 'r': sb.Append('\r'); break;
                        case 'f':
                            sb.Append('\f');
                            break;
                        case '0':
                            sb.Append('\0');
                            break;
                        case 'b':
                            sb.Append('\b');
                            break;
                        default:
                            sb.Append(c);
                            return (LexerTokenKind.InvalidEscapeCharacter, charCount);
                    }
                }
                else
                {
                    sb.Append(c);
                    input.Append(c);

                    // The closing quote is appended to both buffers before the loop ends.
                    if (c == startChar) break;
                }
            }

            Token.StringLiteral = input.ToString();
            return (LexerTokenKind.StringLiteral, charCount);
        }
        
        private LexerTokenKind IsOperator(int c)
        {
            return !LexerHelpers.Operators.TryGetValue(c, out var kind) ? LexerTokenKind.None : kind;
        }

        private LexerTokenKind ReadIdentifierOrKeyword(StringBuilder sb)
        {
            while (true)
            {
                // Checked before each character, so up to 257 characters are read before
                // IdentifierTooLong is returned and the rest is skipped.
                if (sb.Length > MaxIdentifierSize)
                {
                    DiscardRestOfTheIdentifier();
                    return LexerTokenKind.IdentifierTooLong;
                }
                var c = LReader.Peek();
                if (IsEof) break;
                // '$' is allowed after the first character, though it does not start an
                // identifier.
                if (!(char.IsLetterOrDigit(c) || c == '$'  || c == '_')) break;

                sb.Append(LReader.Read());
            }

            var str = sb.ToString();
            return GetTokenKind(str);
        }

        protected virtual LexerTokenKind ReadComment(StringBuilder sb)
        {
            return LexerTokenKind.None;
        }

        /// <summary>
        /// Any text not found in LexerHelpers.Keywords becomes a plain Identifier; derived lexers
        /// can replace this lookup.
        /// </summary>
        protected virtual LexerTokenKind GetTokenKind(string str)
        {
            return LexerHelpers.Keywords.TryGetValue(str, out var kind) ? kind : LexerTokenKind.Identifier;
        }

        private void DiscardRestOfTheIdentifier()
        {
            do
            {
                var c = LReader.Peek();
                if (!(char.IsLetterOrDigit(c) || c == '_')) break;
                LReader.Read();
            } while (!IsEof);
        }
    }
}
