namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	
	using System;
	using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Lexing;
	using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
	using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Provides per-line indentation for Python.
	/// </summary>
	public class PythonIndentProvider : DelimiterIndentProvider {

		private const int WhitespaceId = 14000;
		private const int NewLineId = 14001;
		private const int CommentId = 14002;
		private const int LeftParenthesisId = 14003;
		private const int RightParenthesisId = 14004;
		private const int LeftSquareBraceId = 14005;
		private const int RightSquareBraceId = 14006;
		private const int LeftCurlyBraceId = 14007;
		private const int RightCurlyBraceId = 14008;
		private const int CommaId = 14009;
		private const int ColonId = 14010;
		private const int IdentifierId = 14015;
		private const int FirstLiteralId = 14051;
		private const int LastLiteralId = 14062;
		private const int DefKeywordId = 14072;

		/// <summary>
		/// Initializes a new instance of the <see cref="PythonIndentProvider"/> class.
		/// </summary>
		public PythonIndentProvider() {
			this.CanAutoIndentSquareBraces = true;
			this.CloseCurlyBraceTokenId = RightCurlyBraceId;
			this.CloseDelimiterIndentLevel = 1;
			this.CloseSquareBraceTokenId = RightSquareBraceId;
			this.OpenCurlyBraceTokenId = LeftCurlyBraceId;
			this.OpenSquareBraceTokenId = LeftSquareBraceId;
		}

		/// <summary>
		/// Determines whether the token before the reader, ignoring whitespace and comments, is a right parenthesis.
		/// </summary>
		/// <param name="reader">An <see cref="ITextSnapshotReader"/> to read tokens with.</param>
		/// <returns>
		/// <c>true</c> if the preceding token is a right parenthesis; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsPrecededByRightParenthesis(ITextSnapshotReader reader) {
			// Returns false when nothing precedes the reader; whitespace and comments are
			// consumed, so the reader is moved.
			if (reader.IsAtSnapshotStart)
				return false;

			IToken currentToken = reader.PeekTokenReverse();
			while (currentToken != null) {
				switch (currentToken.Id) {
					case WhitespaceId:
					case CommentId:
						reader.GoToPreviousToken();
						currentToken = reader.PeekTokenReverse();
						break;
					case RightParenthesisId:
						return true;
					default:
						return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the reader is within the entries of a dictionary literal and, if so, moves it just after the open curly brace.
		/// </summary>
		/// <param name="reader">An <see cref="ITextSnapshotReader"/> to read tokens with.</param>
		/// <returns>
		/// <c>true</c> if the reader is within the entries of a dictionary literal; otherwise, <c>false</c>.
		/// </returns>
		private static bool TryGoToDictionaryStart(ITextSnapshotReader reader) {
			if (reader.IsAtSnapshotStart) 
				return false;

			// Walking backward, entries must alternate as key, colon, value, comma; two commas or
			// a colon without a comma after it means this is not a dictionary.
			bool commaSeen = false;
			IToken token = reader.PeekTokenReverse();

			while (token != null) {
				int tokenId = token.Id;
				switch (tokenId) {
					case WhitespaceId:
					case CommentId:
					case IdentifierId:
						break;
					case LeftCurlyBraceId:
						// On success the reader is left just after the brace so the caller can
						// take its column.
						reader.Offset = token.EndOffset;
						return true;
					case CommaId:
						if (commaSeen)
							return false;
						commaSeen = true;
						break;
					case ColonId:
						if (!commaSeen)
							return false;
						commaSeen = false;
						break;
					default:
						if ((tokenId >= FirstLiteralId) && (tokenId <= LastLiteralId))
							break;
						return false;
				}

				reader.GoToPreviousToken();
				token = reader.PeekTokenReverse();
			}

			return false;
		}

		/// <summary>
		/// Determines whether the given token type is one of the keywords that ends a block.
		/// </summary>
		/// <param name="tokenTypeId">The token type ID to evaluate.</param>
		/// <returns>
		/// <c>true</c> if the given token type is one of the keywords that ends a block; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsBlockExitKeyword(int tokenTypeId) {
			switch (tokenTypeId) {
				case 14069:
				case 14071:
				case 14091:
				case 14092:
				case 14093:
				case 14098:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Determines whether a keyword that ends a block precedes the reader on the current line.
		/// </summary>
		/// <param name="reader">An <see cref="ITextSnapshotReader"/> to read tokens with.</param>
		/// <returns>
		/// <c>true</c> if a keyword that ends a block precedes the reader on the current line; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsAfterBlockExitKeyword(ITextSnapshotReader reader) {
			// Stops at the line start, so only the current line is searched for block-ending
			// keywords.
			while (!reader.IsAtSnapshotLineStart) {
				IToken token = reader.PeekTokenReverse();
				if (token == null)
					return false;
				if (IsBlockExitKeyword(token.Id))
					return true;
				reader.ReadTokenReverse();
			}

			return false;
		}

		/// <summary>
		/// Iterates backwards through tokens on the current snapshot line until the specified predicate returns <c>true</c>.
		/// </summary>
		/// <param name="reader">An <see cref="ITextSnapshotReader"/> to read tokens with.</param>
		/// <param name="predicate">A predicate to evaluate.</param>
		/// <returns>
		/// <c>true</c> if the predicate matched a token on the line; otherwise, <c>false</c>.
		/// </returns>
		private static bool IterateToNextReverseToken(ITextSnapshotReader reader, Func<IToken, bool> predicate) {
			// First, move to the previous token
			if (!reader.GoToPreviousToken()) 
				return false;
			
			// Iterate over tokens backwards
			for (IToken token = reader.Token; token != null; token = reader.ReadTokenReverse()) {
				// Stop if a new line was found
				if (token.Id == NewLineId) 
					return false;

				// Invoke the predicate
				if (predicate(token)) 
					return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether an unclosed open delimiter precedes the specified offset on its line.
		/// </summary>
		/// <param name="reader">An <see cref="ITextSnapshotReader"/> whose snapshot is examined.</param>
		/// <param name="offset">The offset to search back from.</param>
		/// <returns>
		/// <c>true</c> if an unclosed open delimiter precedes the offset on its line; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsWithinOpenBracket(ITextSnapshotReader reader, int offset) {
			ITextSnapshotReader lineReader = reader.Snapshot.GetReader(offset);
			if (lineReader == null)
				return false;

			int depth = 0;
			return IterateToNextReverseToken(lineReader, token => {
				switch (token.Id) {
					case RightCurlyBraceId:
					case RightParenthesisId:
					case RightSquareBraceId:
						depth++;
						return false;
					case LeftCurlyBraceId:
					case LeftParenthesisId:
					case LeftSquareBraceId:
						return depth-- == 0;
					default:
						return false;
				}
			});
		}

		/// <summary>
		/// Gets the indent amount for the specified document offset based on the subclassed provider's mode.
		/// </summary>
		/// <param name="snapshotOffset">A <see cref="TextSnapshotOffset"/> specifying the document offset being indented.</param>
		/// <param name="defaultAmount">The default indent amount.</param>
		/// <returns>The indent amount for the document offset.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public override int GetIndentAmount(TextSnapshotOffset snapshotOffset, int defaultAmount) {
			if (snapshotOffset.IsDeleted)
				return defaultAmount;

			ICodeDocument codeDocument = snapshotOffset.Snapshot.Document as ICodeDocument;
			if (codeDocument == null)
				return defaultAmount;

			ITextSnapshotReader reader = snapshotOffset.Snapshot.GetReader(snapshotOffset.Offset);
			if (reader == null)
				return defaultAmount;

			// Go to the previous token of the same line
			if (!reader.GoToPreviousToken())
				return defaultAmount;

			// When the caret sits right at the end of an identifier, that identifier is the word
			// being typed, so it is skipped and does not count as a trailing token.
			IToken token = reader.Token;
			if ((token != null) && (token.Id == IdentifierId) && (token.EndOffset == snapshotOffset.Offset))
				token = reader.ReadTokenReverse();

			bool indentAfterColon = false;
			bool hasTrailingTokens = false;
			bool hasTrailingLiteral = false;
			int openCurlyBraceStack = 0;
			int openParenthesisStack = 0;
			int openSquareBraceStack = 0;

			// Scans backward, keeping counts of unmatched closing delimiters; an opening delimiter
			// with a zero count is the one enclosing the offset.
			for (; token != null; token = reader.ReadTokenReverse()) {
				switch (token.Id) {

					case WhitespaceId:
					case CommentId:
						continue;

					case NewLineId:
						// A line break inside an open bracket pair is a continuation, so scanning
						// goes on to earlier lines; outside brackets the line start ends the
						// search.
						if ((openCurlyBraceStack != 0) ||
							(openParenthesisStack != 0) ||
							(openSquareBraceStack != 0)) {
							continue;
						}
						return defaultAmount;

					// Only the last literal ID sets this flag; other literal IDs fall through to
					// count as ordinary trailing tokens.
					case LastLiteralId:
						hasTrailingLiteral = true;
						continue;

					case RightCurlyBraceId:
						openCurlyBraceStack++;
						continue;

					case RightParenthesisId:
						openParenthesisStack++;
						continue;

					case RightSquareBraceId:
						openSquareBraceStack++;
						continue;

					// Open brace or parenthesis token
					case LeftCurlyBraceId:
						if (openCurlyBraceStack == 0) {
							// Text after the brace on its line means the new line aligns under
							// that text; a bare brace instead indents one tab past the default.
							if (hasTrailingLiteral || hasTrailingTokens) {
								// Align with the position after the open delimiter
								TextSnapshotOffset currentPosition = new TextSnapshotOffset(reader.Snapshot, token.EndOffset);
								return currentPosition.Column;
							}
							else
								return defaultAmount + codeDocument.TabSize;
						}

						// Clamped so stray extra closing delimiters can never drive the count
						// negative.
						openCurlyBraceStack = Math.Max(0, openCurlyBraceStack - 1);
						if ((openCurlyBraceStack != 0) ||
							(openParenthesisStack != 0) ||
							(openSquareBraceStack != 0)) {
							continue;
						}

						// A balanced group on a line that holds a block-ending keyword means the
						// next line drops one tab, never below zero.
						if (IsAfterBlockExitKeyword(reader))
							return Math.Max(0, reader.SnapshotLine.IndentAmount - codeDocument.TabSize);

						return reader.SnapshotLine.IndentAmount;

					case LeftParenthesisId:
						if (openParenthesisStack == 0) {
							// An open parenthesis preceded on its line by def gets a double
							// indent, so parameter continuations stand apart from the function
							// body.
							if (IterateToNextReverseToken(reader, t => t.Id == DefKeywordId)) {
								// Continuation of a function definition
								return defaultAmount + (2 * codeDocument.TabSize);
							}
							else {
								if (hasTrailingLiteral || hasTrailingTokens) {
									// Align with the position after the open delimiter
									TextSnapshotOffset currentPosition = new TextSnapshotOffset(reader.Snapshot, token.EndOffset);
									return currentPosition.Column;
								}
								else
									return defaultAmount + codeDocument.TabSize;
							}
						}

						openParenthesisStack = Math.Max(0, openParenthesisStack - 1);
						if ((openCurlyBraceStack != 0) ||
							(openParenthesisStack != 0) ||
							(openSquareBraceStack != 0)) {
							continue;
						}

						if (IsAfterBlockExitKeyword(reader))
							return Math.Max(0, reader.SnapshotLine.IndentAmount - codeDocument.TabSize);

						// Only the parenthesis case adds the colon indent, for a balanced call or
						// signature such as def f(a): followed by a new line.
						return reader.SnapshotLine.IndentAmount + (indentAfterColon ? codeDocument.TabSize : 0);

					case LeftSquareBraceId:
						if (openSquareBraceStack == 0) {
							if (hasTrailingLiteral || hasTrailingTokens) {
								// Align with the position after the open delimiter
								TextSnapshotOffset currentPosition = new TextSnapshotOffset(reader.Snapshot, token.EndOffset);
								return currentPosition.Column;
							}
							else
								return defaultAmount + codeDocument.TabSize;
						}

						openSquareBraceStack = Math.Max(0, openSquareBraceStack - 1);
						if ((openCurlyBraceStack != 0) ||
							(openParenthesisStack != 0) ||
							(openSquareBraceStack != 0)) {
							continue;
						}

						if (IsAfterBlockExitKeyword(reader))
							return Math.Max(0, reader.SnapshotLine.IndentAmount - codeDocument.TabSize);

						return reader.SnapshotLine.IndentAmount;

					case ColonId:
						if ((openCurlyBraceStack != 0) ||
							(openParenthesisStack != 0) ||
							(openSquareBraceStack != 0)) {
							continue;
						}

						// A colon inside a still-open bracket is an ordinary token; the enclosing
						// open delimiter decides the indent.
						if (IsWithinOpenBracket(reader, token.StartOffset)) {
							hasTrailingTokens = true;
							continue;
						}

						// A colon with tokens after it, as in if x: return, is a one-line block,
						// so no extra indent follows.
						indentAfterColon = true;
						if (hasTrailingLiteral || hasTrailingTokens)
							indentAfterColon = false;

						// For a colon after a closing parenthesis, the decision is left to the
						// matching open parenthesis, which applies indentAfterColon.
						if (IsPrecededByRightParenthesis(reader)) {
							// Keep scanning back to the matching open parenthesis
							continue;
						}

						// A colon in a dictionary entry aligns the new line with the first entry
						// instead of opening a block.
						if (TryGoToDictionaryStart(reader)) {
							// Align with the position after the dictionary's open curly brace
							TextSnapshotOffset currentPosition = new TextSnapshotOffset(reader.Snapshot, reader.Offset);
							return currentPosition.Column;
						}

						return defaultAmount + (indentAfterColon ? codeDocument.TabSize : 0);
				}

				// A block-ending keyword found outside brackets before any colon dedents by one
				// tab, clamped at zero.
				if (IsBlockExitKeyword(token.Id))
					return Math.Max(0, defaultAmount - codeDocument.TabSize);

				hasTrailingTokens = true;
			}

			return defaultAmount;
		}

		/// <summary>
		/// Gets a value indicating the <see cref="IndentMode"/>.
		/// </summary>
		/// <value>The <see cref="IndentMode"/>.</value>
		public override IndentMode Mode { get { return IndentMode.Smart; } }

	}

}
