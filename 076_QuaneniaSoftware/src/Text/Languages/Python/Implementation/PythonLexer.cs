/*
 * Splits Python source text into tokens, one per call to GetNextToken, which reads through an
 * ITextBufferReader and returns a token id for the single default lexical state. GetNextToken
 * reads one character and dispatches on it. Identifier start characters go to
 * LexIdentifierStartCharacter, which also detects string prefixes, dunder names and keywords.
 * Digits, and a dot before a digit, go to LexNumericLiteral; quotes go to LexStringLiteral; '#'
 * goes to LexComment; other punctuation is matched inline with one or two characters of lookahead.
 * Each helper leaves the reader just past the token's last character, and LookAheadEx either
 * consumes a whole expected sequence or restores the reader, while a static keyword table shared
 * by every instance is filled once by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using QuaneniaSoftware.Properties;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.RegularExpressions;
using System.Linq;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation
{
	/// <summary>
	/// Implements an <see cref="ILexer"/> that supports Python.
	/// </summary>
	[
		SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lexer")
	]
	public class PythonLexer : MergableLexerBase
	{
		/// <summary>
		/// Maps each keyword's description text to its token id. Because it is static, every
		/// PythonLexer instance shares one table, filled by the first constructor that runs.
		/// Lookups compare the exact, case-sensitive scanned word.
		/// </summary>
		private static Dictionary<string, int> keywords = new Dictionary<string, int>();

		/// <summary>
		/// Built in the constructor, exposed through LexicalStates and queried for transitions.
		/// </summary>
		private LexicalStateCollection lexicalStates;

		/// <summary>
		/// Characters treated as line ends by the whitespace, comment and string scanning and by
		/// the newline case in GetNextToken. '\r' is not in the list, so in CR LF input '\r' is
		/// lexed as whitespace and '\n' then becomes the LineTerminator.
		/// </summary>
		private char[] newLineCharacters;

		/// <summary>
		/// Initializes a new instance of the PythonLexer class.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.String.ToLower")]
		[SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		public PythonLexer()
		{
			this.newLineCharacters = new char[] { '\n', '\u0085', '\u2028', '\u2029' };

			this.KeyCore = LexicalKeyConstants.Python;

			// Configure TokenType
			this.TokenIdProviderCore = new PythonTokenId();

			// Initialize keywords collection
			lock (keywords)
			{
				// The count test sits inside the lock so that two constructors running at once
				// fill the table only once. The token id provider set above must already exist,
				// because the loop reads its id range and descriptions.
				if (keywords.Count == 0)
				{
					for (int i = this.TokenIdProviderCore.MinId; i <= this.TokenIdProviderCore.MaxId; i++)
					{
						// Only ids classified as keywords are added, keyed by their description
						// string.
						if (PythonTokenId.IsKeywordClassificationType(i))
							keywords[this.TokenIdProviderCore.GetDescription(i)] = i;
					}
				}
			}

			// Configure LexicalStateId
			this.LexicalStateIdProviderCore = new PythonLexicalStateId();

			// Configure LexicalStates
			this.lexicalStates = new LexicalStateCollection(this);

			// Create the default state
			var stateDefault = new ProgrammaticLexicalState(PythonLexicalStateId.Default, this.LexicalStateIdProviderCore.GetKey(PythonLexicalStateId.Default));
			// The default state is both registered and made the starting state, and GetNextToken
			// lexes only in this state, so any other state yields no match.
			this.LexicalStates.Add(stateDefault);
			this.DefaultLexicalStateCore = stateDefault;
		}

		/// <include file="Documentation/CodeComments.xml" path="CodeComments/Members/Member[@name='M:Text.Lexing.ILexer.GetAllLexicalStateTransitions']/*" />
		public override IEnumerable<ILexicalStateTransition> GetAllLexicalStateTransitions()
		{
			// Delegates to the collection built in the constructor.
			return lexicalStates.GetAllLexicalStateTransitions();
		}

		/// <include file="Documentation/CodeComments.xml" path="CodeComments/Members/Member[@name='M:Text.Lexing.Implementation.MergableLexerBase.GetNextToken(ITextBufferReader, ILexicalState)']/*" />
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
		public override MergableLexerResult GetNextToken(ITextBufferReader reader, ILexicalState lexicalState)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");
			if (lexicalState == null)
				throw new ArgumentNullException("lexicalState");

			// -2 means no token yet. Any branch that leaves it at -2 makes the method return
			// NoMatch after undoing the first read.
			int matchedTokenId = -2;

			// The first character is always consumed here, so every helper below starts scanning
			// at the character after it.
			char ch = reader.Read();
			if (lexicalState.Id == PythonLexicalStateId.Default)
			{
				// Identifier start covers letters, '_' and the fixed extra code points, so string
				// prefixes such as b or f also enter here and are sorted out by
				// LexIdentifierStartCharacter.
				if (IsIdentifierStartCharacter(ch))
				{
					matchedTokenId = LexIdentifierStartCharacter(reader, ch);
				}
				else if (Array.IndexOf<char>(newLineCharacters, ch) == -1 && Char.IsWhiteSpace(ch))
				{
					// A whitespace run is merged into one token but stops before any newline
					// character, so line terminators always form tokens of their own.
					while ((Array.IndexOf<char>(newLineCharacters, reader.Peek()) == -1) && Char.IsWhiteSpace(reader.Peek()))
						reader.Read();

					matchedTokenId = PythonTokenId.Whitespace;
				}
				else
				{
					matchedTokenId = -2;

					switch (ch)
					{
						case '.':
							// A dot starts a real number only when a digit follows. For example,
							// ".5" lexes as one real literal, while "a.b" gives a Dot.
							char next = reader.Peek();
							if (next >= '0' && next <= '9')
								matchedTokenId = LexNumericLiteral(reader, ch);
							else
								matchedTokenId = PythonTokenId.Dot;
							break;
						case ',':
							matchedTokenId = PythonTokenId.Comma;
							break;
						case '(':
							matchedTokenId = PythonTokenId.OpenParenthesis;
							break;
						case ')':
							matchedTokenId = PythonTokenId.CloseParenthesis;
							break;
						case ';':
							matchedTokenId = PythonTokenId.SemiColon;
							break;
						case '\n':
						case '\u0085':
						case '\u2028':
						case '\u2029':
							matchedTokenId = PythonTokenId.LineTerminator;
							break;
						case '{':
							matchedTokenId = PythonTokenId.OpenCurlyBrace;
							break;
						case '}':
							matchedTokenId = PythonTokenId.CloseCurlyBrace;
							break;
						case '[':
							matchedTokenId = PythonTokenId.OpenSquareBrace;
							break;
						case ']':
							matchedTokenId = PythonTokenId.CloseSquareBrace;
							break;
						case '#':
							// LexComment consumes the rest of the line but not its terminator.
							matchedTokenId = LexComment(reader);
							break;
						case '@':
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorMatrixMultiplicationAssignment;
							}
							else
							{
								matchedTokenId = PythonTokenId.OperatorMatrixMultiplication;
							}
							break;
						case '"':
						case '\'':
							// The opening quote is already read. LookAheadEx consumes two more of
							// the same quote only when both are present, which marks a
							// triple-quoted string. For "" followed by x the check fails and
							// rewinds, and LexStringLiteral then reads the second quote as the
							// closing one.
							matchedTokenId = LexStringLiteral(
								reader, 
								ch,
								LookAheadEx(reader, new String(ch, 2)),
								false);
							break;
						case '=':
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorEquality;
							}
							else
							{
								matchedTokenId = PythonTokenId.OperatorAssignment;
							}
							break;
						case '!':
							// A '!' not followed by '=' leaves the id at -2, so the caller gets no
							// match and the '!' is pushed back.
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorInequality;
							}
							break;
						case ':':
							// The single-character token is set first and replaced only when the
							// second character matches. The same pattern serves '+', '-', '<',
							// '>', '*', '/' and '|'.
							matchedTokenId = PythonTokenId.Colon;
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorWalrus;
							}
							break;
						case '+':
							matchedTokenId = PythonTokenId.OperatorAddition;
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorAdditionAssignment;
							}
							break;
						case '-':
							matchedTokenId = PythonTokenId.OperatorSubtraction;
							switch (reader.Peek())
							{ 
								case '=':
									reader.Read();
									matchedTokenId = PythonTokenId.OperatorSubtractionAssignment;
									break;
								case '>':
									reader.Read();
									matchedTokenId = PythonTokenId.RightArrow;
									break;
							}
							break;
						case '<':
							matchedTokenId = PythonTokenId.OperatorLessThan;
							switch (reader.Peek())
							{
								// For "<<=" the first peek consumes the second '<' and the next
								// peek consumes the '=', giving the three-character assignment.
								// "<<" alone stops after two characters.
								case '<':
									reader.Read();
									if (reader.Peek() == '=')
									{ 
										reader.Read();
										matchedTokenId = PythonTokenId.OperatorLeftShiftAssignment;
									}
									else
									{ 
										matchedTokenId = PythonTokenId.OperatorLeftShift;
									}
									break;
								case '=':
									reader.Read();
									matchedTokenId = PythonTokenId.OperatorLessThanOrEqual;
									break;
							}
							break;
						case '>':
							matchedTokenId = PythonTokenId.OperatorGreaterThan;
							switch (reader.Peek())
							{
								case '=':
									reader.Read();
									matchedTokenId = PythonTokenId.OperatorGreaterThanOrEqual;
									break;
								case '>':
									reader.Read();
									if (reader.Peek() == '=')
									{ 
										reader.Read();
										matchedTokenId = PythonTokenId.OperatorRightShiftAssignment;
									}
									else
									{ 
										matchedTokenId = PythonTokenId.OperatorRightShift;
									}
									break;
							}
							break;
						case '*':
							matchedTokenId = PythonTokenId.OperatorMultiplication;
							switch (reader.Peek())
							{
								case '*':
									reader.Read();
									if (reader.Peek() == '=')
									{ 
										reader.Read();
										matchedTokenId = PythonTokenId.OperatorPowerAssignment;
									}
									else
									{ 
										matchedTokenId = PythonTokenId.OperatorPower;
									}
									break;
								case '=':
									reader.Read();
									matchedTokenId = PythonTokenId.OperatorMultiplicationAssignment;
									break;
							}
							break;
						case '/':
							matchedTokenId = PythonTokenId.OperatorDivision;
							switch (reader.Peek())
							{
								case '/':
									reader.Read();
									if (reader.Peek() == '=')
									{ 
										reader.Read();
										matchedTokenId = PythonTokenId.OperatorFloorDivisionAssignment;
									}
									else
									{ 
										matchedTokenId = PythonTokenId.OperatorFloorDivision;
									}
									break;
								case '=':
									reader.Read();
									matchedTokenId = PythonTokenId.OperatorDivisionAssignment;
									break;
							}
							break;
						case '%':
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorModulusAssignment;
							}
							else
							{
								matchedTokenId = PythonTokenId.OperatorModulus;
							}
							break;
						case '&':
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorBitwiseAndAssignment;
							}
							else
							{
								matchedTokenId = PythonTokenId.OperatorBitwiseAnd;
							}
							break;
						case '|':
							matchedTokenId = PythonTokenId.OperatorBitwiseOr;
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorBitwiseOrAssignment;
							}
							break;
						case '^':
							if (reader.Peek() == '=')
							{
								reader.Read();
								matchedTokenId = PythonTokenId.OperatorExclusiveOrAssignment;
							}
							else
							{
								matchedTokenId = PythonTokenId.OperatorExclusiveOr;
							}
							break;
						case '~':
							matchedTokenId = PythonTokenId.OperatorOnesComplement;
							break;
						case '\\':
							// A backslash counts only when a newline character follows it
							// directly. Both are consumed as one LineContinuation; otherwise the
							// id stays -2 and nothing matches.
							switch (reader.Peek())
							{ 
								case '\n':
								case '\u0085':
								case '\u2028':
								case '\u2029':
									reader.Read();
									matchedTokenId = PythonTokenId.LineContinuation;
									break;
							}
							break;
					}

					// Digits have no case in the switch above, so this check after it routes them
					// to the numeric scanner and overrides the -2.
					if (ch >= '0' && ch <= '9')
						matchedTokenId = LexNumericLiteral(reader, ch);
				}
			}

			// Return the matched token information (if available)
			if (matchedTokenId != -2)
				return new MergableLexerResult(MatchType.ExactMatch, new LexicalStateTokenData(lexicalState, matchedTokenId));
			
			// Undoes the Read at the start so that, when no token matched, the reader is back
			// where the call began.
			reader.ReadReverse();

			return MergableLexerResult.NoMatch;
		}

		/// <summary>
		/// Indicates whether the specified char is a valid identifier part char as defined by the Python specification.
		/// </summary>
		/// <param name="ch">The char to check.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="ch"/> is a valid identifier part char; otherwise, <c>false</c>.
		/// </returns>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ch")]
		public static bool IsIdentifierPartCharacter(char ch)
		{
			// Letters, combining marks, decimal digits, letter numbers and connector punctuation
			// are accepted by category. Any other character must be in the fixed code point list
			// below.
			UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(ch);
			switch (cat)
			{
				case UnicodeCategory.UppercaseLetter:
				case UnicodeCategory.LowercaseLetter:
				case UnicodeCategory.TitlecaseLetter:
				case UnicodeCategory.ModifierLetter:
				case UnicodeCategory.OtherLetter:
				case UnicodeCategory.NonSpacingMark:
				case UnicodeCategory.SpacingCombiningMark:
				case UnicodeCategory.DecimalDigitNumber:
				case UnicodeCategory.LetterNumber:
				case UnicodeCategory.ConnectorPunctuation:
					return true;
			}

			if (ch == '_' || ch == 183 || ch == 903
				|| ch == 4969 || ch == 4976 || ch == 4977
				|| ch == 6277 || ch == 6278 || ch == 6618
				|| ch == 8472 || ch == 8494
				|| ch == 12443 || ch == 12444)
				return true;

			return false;
		}

		/// <summary>
		/// Indicates whether the specified char is a valid identifier start char as defined by the Python specification.
		/// </summary>
		/// <param name="ch">The char to check.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="ch"/> is a valid identifier start char; otherwise, <c>false</c>.
		/// </returns>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ch")]
		public static bool IsIdentifierStartCharacter(char ch)
		{
			// Unlike part characters, marks, digits and connector punctuation are not accepted by
			// category here, so an identifier cannot begin with a digit. '_' is admitted through
			// the explicit list.
			UnicodeCategory cat = CharUnicodeInfo.GetUnicodeCategory(ch);
			switch (cat)
			{
				case UnicodeCategory.UppercaseLetter:
				case UnicodeCategory.LowercaseLetter:
				case UnicodeCategory.TitlecaseLetter:
				case UnicodeCategory.ModifierLetter:
				case UnicodeCategory.OtherLetter:
				case UnicodeCategory.LetterNumber:
					return true;
			}

			if (ch == '_'
				|| ch == 6277 || ch == 6278
				|| ch == 8472 || ch == 8494
				|| ch == 12443 || ch == 12444)
				return true;

			return false;
		}

		/// <summary>
		/// Indicates whether the specified text string is a valid identifier as defined by the Python specification.
		/// </summary>
		/// <param name="text">The text to evaluate.</param>
		/// <returns>
		/// <c>true</c> if <paramref name="text"/> is a valid identifier; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsValidIdentifier(string text)
		{
			// Only character classes are checked, so a keyword such as "for" still returns true.
			if (String.IsNullOrEmpty(text))
				return false;

			if (!IsIdentifierStartCharacter(text[0]))
				return false;

			for (int i = 1; i < text.Length; i++)
			{
				if (!IsIdentifierPartCharacter(text[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the collection of lexical states supported by the lexer.
		/// </summary>
		/// <value>A <see cref="ILexicalStateCollection"/> that contains the lexical states.</value>
		/// <remarks>Lexical states determine which token kinds can be generated and make for more efficient lexical analysis.</remarks>
		public ILexicalStateCollection LexicalStates
		{
			get { return this.lexicalStates; }
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.Char.ToLower(System.Char)")]
		private int LexIdentifierStartCharacter(ITextBufferReader reader, char ch)
		{
			// GetNextToken already read the first character, so the token begins one position
			// before the current offset.
			int start = reader.Offset - 1;
			int tokenId;

			bool isStringLiteral = false;
			bool isRawString = false;
			bool isBytesLiteral = false;
			// Recognizes string prefixes in either case. A two-letter prefix is kept only when a
			// quote follows; otherwise the second letter is pushed back and the text is lexed as
			// an ordinary identifier, so "rbx" ends up as an identifier.
			switch (ch)
			{
				case 'F':
				case 'f': //fstring literal
					// An f prefix, alone or followed by r, sets isRawString. That flag turns on
					// the brace tracking mode of LexStringLiteral, so quotes inside replacement
					// fields do not close the string.
					switch (reader.Peek())
					{
						case 'R':
						case 'r':
							reader.Read();
							char quoteChar = reader.Peek();
							if (quoteChar == '"' || quoteChar == '\'')
							{
								isStringLiteral = true;
								isRawString = true;
							}
							else
							{
								reader.ReadReverse();
							}
							break;
						case '"':
						case '\'':
							isStringLiteral = true;
							isRawString = true;
							break;
					}
					break;
				case 'R':
				case 'r': //raw string literal
					// "rb" marks a bytes literal and "rf" switches on brace tracking. A plain r
					// prefix only marks a string, which is then scanned in the normal mode.
					switch (reader.Peek())
					{
						case 'B':
						case 'b':
							reader.Read();
							char quoteChar = reader.Peek();
							if (quoteChar == '"' || quoteChar == '\'')
							{
								isBytesLiteral = true;
							}
							else
							{
								reader.ReadReverse();
							}
							break;
						case 'F':
						case 'f': //fstring literal
							reader.Read();
							char quoteChar1 = reader.Peek();
							if (quoteChar1 == '"' || quoteChar1 == '\'')
							{
								isStringLiteral = true;
								isRawString = true;
							}
							else
							{
								reader.ReadReverse();
							}
							break;
						case '"':
						case '\'':
							isStringLiteral = true;
							break;
					}
					break;
				case 'B': //bytes literal
				case 'U':
				case 'b': //bytes literal
				case 'u':
					// For b or u with an optional r, the first letter alone decides between bytes
					// and string. For example, "Br'x'" is bytes and "ur'x'" is a string.
					switch (reader.Peek())
					{
						case 'R':
						case 'r':
							reader.Read();
							char quoteChar = reader.Peek();
							if (quoteChar == '"' || quoteChar == '\'')
							{
								if (char.ToUpperInvariant(ch) == 'B')
									isBytesLiteral = true;
								else
									isStringLiteral = true;
							}
							else
							{
								reader.ReadReverse();
							}
							break;
						case '"':
						case '\'':
							if (char.ToUpperInvariant(ch) == 'B')
								isBytesLiteral = true;
							else
								isStringLiteral = true;
							break;
					}
					break;
			}

			// Check for string literal
			if (isStringLiteral | isBytesLiteral)
			{
				// Reads the opening quote that the prefix checks only peeked at, then tests for a
				// triple quote the same way GetNextToken does.
				char quoteChar = reader.Read();
				tokenId = LexStringLiteral(reader, quoteChar, LookAheadEx(reader, String.Concat(quoteChar, quoteChar)), isRawString);
				// A bytes literal always reports LiteralBytes, whatever quote form the scanner
				// returned.
				if (isBytesLiteral)
					return PythonTokenId.LiteralBytes;
				return tokenId;
			}

			// Check to see if it's a dunder, which could be possibly a reserved WordReserved
			bool isDunder = ch == '_' && reader.Peek() == '_';

			// Find the end of the keyword (e.g. "foreach", "int", etc)
			while (!reader.IsAtEnd)
			{
				// If the character is not a letter, we've reached the end of the identifier
				if (!IsIdentifierPartCharacter(reader.Read()))
				{
					// Go back one space since we went too far
					reader.ReadReverse();
					// Leaves the reader right after the last identifier character. At end of text
					// the loop exits without any push-back.
					break;
				}
			}

			// If it's a dunder, check the end of it
			if (isDunder && reader.PeekReverse() == '_')
			{
				// For a name that began with two underscores, the last two characters are examined
				// by stepping back one, peeking, then re-reading so the offset is unchanged.
				// "__init__" thus becomes a SystemIdentifier, while "__x" continues as a normal
				// name.
				reader.ReadReverse();
				bool isFinalAndEnd = reader.PeekReverse() == '_';
				reader.Read();
				if (isFinalAndEnd)
					return PythonTokenId.SystemIdentifier;
			}

			// Check to see if word is a keyword
			if ((ch >= 'a') && (ch <= 'z'))
			{
				int keywordId;

				// Keyword lookup runs only for words starting with a lowercase ASCII letter and
				// compares the whole scanned word, so "iff" stays an identifier.
				if (keywords.TryGetValue(reader.GetSubstring(start, reader.Offset - start), out keywordId))
				{
					// A word mapped to KeywordTrue or KeywordFalse that directly follows a '.' in
					// the buffer is reported as an identifier instead.
					if ((keywordId == PythonTokenId.KeywordTrue || keywordId == PythonTokenId.KeywordFalse) && start > 0 && reader.GetSubstring(start - 1, 1) == ".")
						return PythonTokenId.Identifier;

					return keywordId;
				}
			}

			// If it wasn't a keyword, return an id token
			return PythonTokenId.Identifier;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.Char.ToLower(System.Char)")]
		private int LexNumericLiteral(ITextBufferReader reader, char ch)
		{
			// Assumes decimal until a 0b, 0o or 0x prefix is found. The prefix letter is compared
			// after ToUpperInvariant, so either case works, and the prefix is consumed even if no
			// digits follow.
			int tokenId = PythonTokenId.LiteralDecimalInteger;
			if (ch == '0')
			{
				char? next = char.ToUpperInvariant(reader.Peek());
				switch (next)
				{
					case 'B':
						reader.Read();
						// An underscore is taken only when a digit of the same base follows it;
						// otherwise it is pushed back and the literal ends before it, so "0b1_"
						// stops after "0b1". The octal, hex and decimal loops follow the same
						// rule.
						while ("01_".IndexOf(reader.Peek()) != -1)
						{
							next = reader.Read();
							if (next == '_' && "01".IndexOf(reader.Peek()) == -1)
							{
								reader.ReadReverse();
								break;
							}
						}

						tokenId = PythonTokenId.LiteralBinaryInteger;
						break;
					case 'O':
						reader.Read();
						while ("01234567_".IndexOf(reader.Peek()) != -1)
						{
							next = reader.Read();
							if (next == '_' && "01234567".IndexOf(reader.Peek()) == -1)
							{
								reader.ReadReverse();
								break;
							}
						}
						tokenId = PythonTokenId.LiteralOctalInteger;
						break;
					// A run of leading zeros such as "007" is consumed here, and the decimal
					// integer part below reads the remaining digits.
					case '0':
						while (reader.Peek() == '0')
						{
							reader.Read();
						}
						break;
					case 'X':
						reader.Read();
						while ("0123456789abcdefABCDEF_".IndexOf(reader.Peek()) != -1)
						{
							next = reader.Read();
							if (next == '_' && "0123456789abcdefABCDEF".IndexOf(reader.Peek()) == -1)
							{
								reader.ReadReverse();
								break;
							}
						}
						tokenId = PythonTokenId.LiteralHexadecimalInteger;
						break;
				}
			}

			// Prefixed integers skip the fractional, exponent and imaginary handling.
			if (tokenId == PythonTokenId.LiteralDecimalInteger)
			{
				// Integer part
				if (ch != '.')
					while ("0123456789_".IndexOf(reader.Peek()) != -1)
					{
						if (reader.Read() == '_' && "0123456789".IndexOf(reader.Peek()) == -1)
						{
							reader.ReadReverse();
							break;
						}
					}

				// Fractional part
				if (ch == '.' || reader.Peek() == '.')
				{
					// A dot after the integer part makes a real even without fraction digits, so
					// "1." is one real literal. When the literal started at a dot, that dot is
					// already consumed, hence the guard on the read.
					tokenId = PythonTokenId.LiteralReal;

					if (ch != '.')
						reader.Read();
					if (Char.IsNumber(reader.Peek()))
					{
						reader.Read();
						while ("0123456789_".IndexOf(reader.Peek()) != -1)
						{
							if (reader.Read() == '_' && "0123456789".IndexOf(reader.Peek()) == -1)
							{
								reader.ReadReverse();
								break;
							}
						}
					}
				}

				// Exponential part
				if (Char.ToUpperInvariant(reader.Peek()) == 'E')
				{
					tokenId = PythonTokenId.LiteralReal;

					reader.Read();
					// The E is kept only when a sign or digit follows; otherwise it is pushed
					// back. For example, "3.14e-2j" reads 3, the dot, 14, e, the minus sign and 2,
					// then takes the j.
					if ("+-0123456789".IndexOf(reader.Peek()) != -1)
					{
						if ("+-".IndexOf(reader.Peek()) != -1)
							reader.Read();
						if (Char.IsNumber(reader.Peek()))
						{
							reader.Read();
							while ("0123456789_".IndexOf(reader.Peek()) != -1)
							{
								if (reader.Read() == '_' && "0123456789".IndexOf(reader.Peek()) == -1)
								{
									reader.ReadReverse();
									break;
								}
							}
						}
					}
					else
						reader.ReadReverse();
				}
			}

			// Literal suffix
			if (tokenId == PythonTokenId.LiteralDecimalInteger || tokenId == PythonTokenId.LiteralReal)
			{
				// Only decimal and real literals may take a J suffix, which turns them into an
				// imaginary literal.
				if (("Jj").IndexOf(reader.Peek()) != -1)
				{
					reader.Read();
					tokenId = PythonTokenId.LiteralImaginary;
				}
			}
			return tokenId;
		}

		private int LexComment(ITextBufferReader reader)
		{
			while (true)
			{
				// Stops at end of text or before a newline character, leaving the terminator for
				// GetNextToken. A '\r' before '\n' stays inside the comment.
				if (reader.IsAtEnd)
					return PythonTokenId.CommentSingleLine;

				if (Array.IndexOf<char>(newLineCharacters, reader.Peek()) != -1)
					return PythonTokenId.CommentSingleLine;

				reader.Read();
			}
		}

		private static bool LookAheadEx(ITextBufferReader reader, string text)
		{
			// Look ahead for the specified text
			int charsMatched = 0;
			// Each expected character is consumed only if it matches the next one. Success leaves
			// the reader after the whole sequence, and failure rewinds by the number consumed. For
			// example, text "''" over input "'x" consumes one quote, fails on x, steps back one
			// and returns false.
			for (int i = 0; i < text.Length; i++)
			{
				if (reader.Peek() == text[i])
				{
					charsMatched++;
					reader.Read();
				}
			}

			if (charsMatched == text.Length)
				return true;

			// If it didn't match, reset the reader
			while (charsMatched-- > 0)
				reader.ReadReverse();

			return false;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static int LexStringLiteral(ITextBufferReader reader, char quoteChar, bool tripleQuote, bool rawString)
		{
			bool terminated = false;

			// In brace tracking mode the count holds the depth of open replacement fields, and a
			// quote ends the string only at depth zero.
			if (rawString)
			{
				int curlyBraceCount = 0;

				while (reader.Offset < reader.Length)
				{
					switch (reader.Read())
					{
						// A backslash always consumes the following character, so an escaped quote
						// or newline never ends the literal.
						case '\\':
							// Skip the next character
							reader.Read();
							break;
						case '"':
							// At depth zero only the opening quote kind ends the string. For a
							// triple-quoted literal two further identical quotes must follow,
							// otherwise scanning goes on.
							if (curlyBraceCount == 0)
							{
								terminated = quoteChar == '"';
								if (terminated)
								{
									if (tripleQuote)
									{
										if (!LookAheadEx(reader, String.Concat(quoteChar, quoteChar)))
											terminated = false;
									}
								}
							}
							else if (LookAheadEx(reader, "\"\"\""))
							{
								while (reader.Offset < reader.Length)
								{
									if (reader.Read() == '"' && LookAheadEx(reader, "\"\"\""))
									{
										break;
									}
								}
							}
							else
							{
								while (reader.Offset < reader.Length)
								{
									if (reader.Read() == '"')
										break;
								}
							}
							break;
						case '\'':
							if (curlyBraceCount == 0)
							{
								terminated = quoteChar == '\'';
								if (terminated)
								{
									if (tripleQuote)
									{
										if (!LookAheadEx(reader, String.Concat(quoteChar, quoteChar)))
											terminated = false;
									}
								}
							}
							else if (LookAheadEx(reader, "'''"))
							{
								while (reader.Offset < reader.Length)
								{
									if (reader.Read() == '\'' && LookAheadEx(reader, "'''"))
									{
										break;
									}
								}
							}
							else
							{
								while (reader.Offset < reader.Length)
								{
									if (reader.Read() == '\'')
										break;
								}
							}
							break;
						case '\n':
						case '\u0085':
						case '\u2028':
						case '\u2029':
							// A single-line literal that reaches a newline is cut just before it
							// and treated as closed, so the newline still becomes its own
							// LineTerminator token. Triple-quoted literals keep going across
							// lines.
							if (!tripleQuote)
							{
								// NOTE: We don't have access to the next character so just step back one char to indicate the terminator (the char before next line is expected to be a '\' so we don't know if there is another '\r')
								reader.ReadReverse();
								terminated = true;
							}
							break;
						case '{':
							// At depth zero "{{" and "}}" are literal braces and are consumed as a
							// pair. Other braces change the depth, which never drops below zero.
							if (curlyBraceCount == 0 && reader.Peek() == '{') //escaped curly brace
							{
								reader.Read();
							}
							else
							{
								curlyBraceCount++;
							}
							break;
						case '}':
							if (curlyBraceCount == 0 && reader.Peek() == '}') //escaped curly brace
							{
								reader.Read();
							}
							else
							{
								curlyBraceCount = Math.Max(0, curlyBraceCount - 1);
							}
							break;
					}


					if (terminated)
						break;
				}
			}
			else
			{
				// Normal mode applies the same quote, escape and newline rules without brace
				// tracking. If the text ends first, the loop stops and the literal is still
				// returned as a token.
				while (reader.Offset < reader.Length)
				{
					switch (reader.Read())
					{
						case '\\':
							// Skip the next character
							reader.Read();
							break;
						case '"':
							// A quote of the other kind sets terminated to false and scanning
							// continues, so 'a"b' is one literal.
							terminated = quoteChar == '"';
							if (terminated)
							{
								if (tripleQuote)
								{
									if (!LookAheadEx(reader, String.Concat(quoteChar, quoteChar)))
										terminated = false;
								}
							}
							break;
						case '\'':
							terminated = quoteChar == '\'';
							if (terminated)
							{
								if (tripleQuote)
								{
									if (!LookAheadEx(reader, String.Concat(quoteChar, quoteChar)))
										terminated = false;
								}
							}
							break;
						case '\n':
						case '\u0085':
						case '\u2028':
						case '\u2029':
							if (!tripleQuote)
							{
								// NOTE: We don't have access to the next character so just step back one char to indicate the terminator (the char before next line is expected to be a '\' so we don't know if there is another '\r')
								reader.ReadReverse();
								terminated = true;
							}
							break;
					}

					if (terminated)
						break;
				}
			}

			// The id depends only on the quote character and the triple flag, not on any prefix or
			// on whether a closing quote was found.
			if (tripleQuote)
				return quoteChar == '"' ? PythonTokenId.LiteralDoubleQuoteLongString : PythonTokenId.LiteralSingleQuoteLongString;

			return quoteChar == '"' ? PythonTokenId.LiteralDoubleQuoteString : PythonTokenId.LiteralSingleQuoteString;
		}
	}
}
