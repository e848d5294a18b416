/*
 * Splits the text of an interpolated string into tokens. Text runs become InterpolationText
 * tokens, whose StringLiteral keeps the raw backslashes while the builder text holds the unescaped
 * characters. A single { hands the characters up to } to a regular Lexer and queues its tokens in
 * PendingTokens, and } becomes CloseBracket. A double quote ends the string only when EndToken is
 * InterpolatedEnd.
 */
using System.IO;
using System.Text;

namespace Selmerel.Parser
{
	public class InterpolatedLexer : LexerBase
	{
		/// <summary>
		/// This is the only setting that changes behaviour: InterpolatedEnd makes a double quote
		/// end a run and become escapable. The TextReader constructor leaves the field at the
		/// enum's default value.
		/// </summary>
		private readonly LexerTokenKind EndToken;

		public InterpolatedLexer(TextReader reader) : base(reader)
		{
		}

		public InterpolatedLexer(LexerReader lreader, LexerTokenKind endToken) : base(lreader)
		{
			EndToken = endToken;
		}

        protected override void OnRead(LexerToken token, StringBuilder sb)
        {
            char c = LReader.Read();
            if (LReader.Eof)
            {
                SetEofToken();
                return;
            }

            MarkTokenPosition(token);
            sb.Append(c);

            if (c == '{')
            {
                // For {{ the second brace is consumed but never appended, so the text run starts
                // with a single {.
                if (LReader.Peek() == '{') // {{
                {
                    LReader.Read(); 
                    ReadStringOutsideBrackets(sb);
                }
                else // { 
                {
                    ReadExpression();
                    // This is set only after ReadExpression has queued the expression's tokens.
                    Token.Kind = LexerTokenKind.OpenBracket;
                }
            }
            else if (c == '}') // } 
            {
                token.Kind = LexerTokenKind.CloseBracket;
			}
			else if (EndToken == LexerTokenKind.InterpolatedEnd && c == '\"') // "
			{
				token.Kind = LexerTokenKind.InterpolatedEnd;						
			}
			else
			{
				var n = LReader.Peek();
				// A backslash followed by a character that cannot be escaped is kept as ordinary
				// text.
				var escaped = c == '\\' && IsEscapable(n);
				if (escaped)
				{
					sb.Append(LReader.Read());
				}
				ReadStringOutsideBrackets(sb);			
				// As for an escape later in the run, the text keeps only the escaped character.
				if (escaped)
				{
					// Example: input \{x gives sb "\{x" before this line and "{x" after it, while
					// StringLiteral, copied earlier, stays "\{x".
					sb.Remove(0, 1);
				}
			}
        }

        /// <summary>
        /// This uses the reader-only constructor, so the returned lexer treats a double quote as
        /// plain text.
        /// </summary>
        protected override LexerBase GetLexerForSpecificText(string tokenText)
        {
            return new InterpolatedLexer(new StringReader(tokenText));
        }

        // A backslash escapes a backslash, a brace, or the closing quote of an interpolated string.
        private bool IsEscapable(char ch) => ch == '\\' || ch == '{' || ch == '}' || EndToken == LexerTokenKind.InterpolatedEnd && ch == '\"';

        /// <summary>
        /// This keeps two copies of the run: stringBuilder holds the raw characters for
        /// StringLiteral, and sb gets only the unescaped ones. The run stops at {, at Eof, or at a
        /// closing quote, and on an invalid escape it marks the token InvalidEscapeCharacter and
        /// returns without setting StringLiteral.
        /// </summary>
        private void ReadStringOutsideBrackets(StringBuilder sb)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(sb);
            Token.Kind = LexerTokenKind.InterpolationText;
            while (true) // keep reading until we encounter any bracket; otherwise we will end up with '{' error condition
            {
                var p = LReader.Peek();
                if (LReader.Eof)
                    break;
                if (p == '\\')
                {
                    stringBuilder.Append(p);
                    LReader.Read();
                    var p2 = LReader.Peek();
                    stringBuilder.Append(p2);
                    if (IsEscapable(p2))
                    {
                        // For \} the raw copy holds both characters while sb gets only }.
                        sb.Append(LReader.Read());
                        continue;
                    }
                    else
                    {
                        Token.Kind = LexerTokenKind.InvalidEscapeCharacter;
                        return;
                    }
                }
                
                if (p == '{')
                {
                    break;
                }

                if (p == '\"' && EndToken == LexerTokenKind.InterpolatedEnd)
                {
                    break;
                }
                
                
                p = LReader.Read();
                stringBuilder.Append(p);
                sb.Append(p);
            }

            Token.StringLiteral = stringBuilder.ToString();
        }

        /// <summary>
        /// The Lexer shares LReader and treats } as its end character. Its Eof tokens are skipped,
        /// so only the tokens of the expression reach PendingTokens, where InterpolatedLiteralLexer
        /// later drains them.
        /// </summary>
        private void ReadExpression()
        {
	        var lexer = new Lexer(LReader);
	        lexer.EofChar = '}';
	        foreach (var token in lexer.Tokens)
	        {
		        if (token.Kind == LexerTokenKind.Eof)
		        {
			        continue;
		        }

		        PendingTokens.Enqueue(token);
	        }
		}		
	}
}
