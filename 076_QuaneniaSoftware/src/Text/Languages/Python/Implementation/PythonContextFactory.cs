/*
 * Builds a Python context for a caret position by scanning tokens around it, classifying where the
 * caret sits, and parsing a short piece of text as the target expression. CreateContext makes the
 * context and, for containing invocations, first walks back to the call's argument list;
 * ApplyLocationFromTokenReverse then inspects the token at the caret, finds where a dotted name or
 * call starts, and hands that text to one of the parse helpers. ApplyAstNode shifts the parsed
 * node's offsets from substring positions into snapshot positions and links it under the
 * containing AST node from the document's parse data. Offsets are translated to the parse data's
 * snapshot whenever it differs from the caret's, so lookups line up with the last parse. Most
 * helpers move one shared ITextSnapshotReader, so the order of calls decides which token each step
 * sees.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	/// <summary>Represents a class that can create <see cref="IPythonContext"/> objects for a specified document.</summary>
	public partial class PythonContextFactory {

		#region Private/Internal Static Members

		/// <summary>Adjusts the start and end offsets of the specified node and all of its children.</summary>
		/// <param name="node">An <see cref="IAstNode"/>.</param>
		/// <param name="adjustment">An offset that should be applied (positive numbers move forward in the snapshot).</param>
		private static void AdjustNodeSnapshotOffsets(IAstNode? node, int adjustment) {
			// A null node ends the recursion, so any child list can be passed through.
			if (node == null)
				return;

			// Nodes without offsets keep null; a node spanning 0 to 3 in parsed text with an
			// adjustment of 120 becomes 120 to 123.
			if (node.StartOffset != null) node.StartOffset += adjustment;
			if (node.EndOffset != null) node.EndOffset += adjustment;

			// Children get the same shift, so the whole subtree moves together and keeps its
			// relative positions.
			if (node.HasChildren) {
				foreach (IAstNode childNode in node.Children)
					AdjustNodeSnapshotOffsets(childNode, adjustment);
			}
		}

		/// <summary>
		/// Walks backward from the caret to the open parenthesis or square brace of the enclosing
		/// invocation, counting commas to set ArgumentIndex and recording where the current
		/// argument and the argument list start. Closed bracket groups are jumped over whole,
		/// expression tokens are passed over, and one statement keyword is tolerated. Returns true
		/// only when the token before the opening bracket is an identifier or string literal,
		/// leaving the reader on it; for `f(a, b|` one comma gives index 1 and the reader ends on
		/// `f`.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static bool AdjustTargetInvocationInfo(PythonContext context, ITextSnapshotReader reader) {
			// Kept to measure how far the reverse scan has gone for the 500 character limit.
			int invocationStartOffset = reader.Offset;

			IToken? token = reader.ReadTokenReverse();
			// Counts tokens that IsExpressionTokenId rejects but that are keywords, such as the
			// `for` in `f(x for x in y`; one is allowed and a second ends the search.
			int keywordCount = 0;
			while (token != null) {
				// Backed up more than 500 characters without finding an argument - bail
				if ((context.ArgumentIndex == null) && (invocationStartOffset - reader.Offset > 500))
					return false;

				switch (token.Id) {
					case PythonTokenId.OpenParenthesis:
					case PythonTokenId.OpenSquareBrace:
						// The argument list starts just after the bracket; if no comma was seen,
						// the caret is in the first argument, which starts there too.
						context.ArgumentListSnapshotOffset = new TextSnapshotOffset(reader.Snapshot, token.EndOffset);
						if (context.ArgumentIndex == null) {
							context.ArgumentIndex = 0;
							context.ArgumentSnapshotOffset = context.ArgumentListSnapshotOffset;
						}

						// The invocation target must precede the argument list
						reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
						// The reader now sits on the first significant token before the bracket;
						// null means nothing precedes it.
						token = reader.Token;
						if (token == null)
							return false;

						// Only a name or string literal counts as a target, so a bare tuple `(a,
						// |` or list `[a, |` returns false after the argument info was already
						// filled in.
						switch (token.Id) {
							case PythonTokenId.LiteralDoubleQuoteString:
							case PythonTokenId.LiteralDoubleQuoteLongString:
							case PythonTokenId.LiteralSingleQuoteString:
							case PythonTokenId.LiteralSingleQuoteLongString:
							case PythonTokenId.LiteralBytes:
							case PythonTokenId.Identifier:
								return true;
							default:
								return false;
						}

					// A closed group between the caret and the argument list is skipped as a unit,
					// so its inner commas are not counted; if no matching opener is found the
					// search fails.
					case PythonTokenId.CloseParenthesis:
						if (reader.GoToPreviousMatchingTokenById(PythonTokenId.CloseParenthesis, PythonTokenId.OpenParenthesis))
							break;
						return false;

					case PythonTokenId.CloseSquareBrace:
						if (reader.GoToPreviousMatchingTokenById(PythonTokenId.CloseSquareBrace, PythonTokenId.OpenSquareBrace))
							break;
						return false;

					case PythonTokenId.CloseCurlyBrace:
						if (reader.GoToPreviousMatchingTokenById(PythonTokenId.CloseCurlyBrace, PythonTokenId.OpenCurlyBrace))
							break;
						return false;

					// The first comma met is the one nearest the caret, so it fixes where the
					// current argument starts, and later commas only raise the index; for `f(a, b,
					// c|` the two commas give index 2.
					case PythonTokenId.Comma:
						if (context.ArgumentIndex == null) {
							context.ArgumentIndex = 1;
							context.ArgumentSnapshotOffset = new TextSnapshotOffset(reader.Snapshot, token.EndOffset);
						} else {
							context.ArgumentIndex++;
						}
						break;

					default:
						// Names, operators, literals and brackets are passed over; a statement
						// token is allowed only if it is a keyword and only once, so a semicolon
						// ends the search at once.
						if (!PythonContextFactory.IsExpressionTokenId(token.Id)) {
							// Allow at most one keyword within the invocation
							if (!PythonTokenId.IsKeywordClassificationType(token.Id) || (++keywordCount > 1))
								return false;
						}
						break;
				}

				token = reader.ReadTokenReverse();
			}

			// Reaching the snapshot start without an opening bracket means the caret is not inside
			// an argument list.
			return false;
		}

		/// <summary>Finds the first child node that intersects with the specified offset.</summary>
		/// <param name="node">An <see cref="IAstNode"/>.</param>
		/// <param name="offset">An absolute offset in a snapshot.</param>
		public static IAstNode? FindIntersectingChildNode(IAstNode? node, int offset) {
			// Remembers a child that ends exactly at the offset, used when no child contains it; a
			// later such child replaces an earlier one.
			IAstNode? defaultNode = null;

			if (node != null) {
				foreach (IAstNode childNode in node.Children) {
					if (childNode != null) {
						// Is this the best match?
						if (childNode.ContainsOffset(offset))
							return childNode;

						// Default to the last node if a node that ends exactly at the intersecting offset is found
						if ((childNode.EndOffset != null) && (childNode.EndOffset.Value == offset))
							defaultNode = childNode;
					}
				}
			}

			// Null when the node is null or none of its children contains or ends at the offset.
			return defaultNode;
		}

		/// <summary>Finds the first descendant node that intersects with the specified offset.</summary>
		/// <param name="node">An <see cref="IAstNode"/>.</param>
		/// <param name="offset">An absolute offset in a snapshot.</param>
		public static IAstNode? FindIntersectingDescendantNode(IAstNode? node, int offset) {
			// Descends one level at a time and returns the deepest match, falling back to the
			// current level when its child has no intersecting child of its own.
			IAstNode? parentNode = PythonContextFactory.FindIntersectingChildNode(node, offset);
			if (parentNode != null)
				return PythonContextFactory.FindIntersectingDescendantNode(parentNode, offset) ?? parentNode;

			return null;
		}

		/// <summary>
		/// Steps back over the dot before the caret to the token that starts the object expression,
		/// skipping trailing call and index groups with GoToPreviousMatchingBrace. For `items[0].`
		/// it returns the `items` token and sets invocationOffset to the dot's start; for `(a +
		/// b).` it returns the opening parenthesis, because an operator or delimiter precedes it.
		/// With no dot it returns null, except for the real-literal case below. The reader is left
		/// on the returned token.
		/// </summary>
		private static IToken? FindMemberInvocationName(ITextSnapshotReader reader, out int invocationOffset) {
			// Defaults to the caret so callers still get an end offset when no dot is found.
			invocationOffset = reader.Offset;
			reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
			IToken? token = reader.Token;
			if (token != null) {
				// A real literal whose text ends with the checked suffix is returned as the target
				// itself, with invocationOffset still at the caret.
				if ((token.Id == PythonTokenId.LiteralReal) &&
					reader.TokenText.EndsWith(CryptoHelper.DecodeResourceString(65462), StringComparison.Ordinal))
					return token;

				// Member access
				if (token.Id == PythonTokenId.Dot) {
					// The object expression ends where the dot begins, so callers parse only up to
					// here.
					invocationOffset = token.StartOffset;
					reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
					token = reader.Token;

					// Each pass strips one trailing call or index group, so `a(1)[2].` loops twice
					// before returning `a`.
					while (token != null) {
						if ((token.Id != PythonTokenId.CloseParenthesis) && (token.Id != PythonTokenId.CloseSquareBrace))
							return token;

						// Balance the right parenthesis or square brace with a matching token
						if (!PythonContextFactory.GoToPreviousMatchingBrace(reader, false))
							return null;

						IToken? openToken = reader.Token;
						reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
						token = reader.Token;

						// Only a parenthesis can open a plain grouping; when the token before it
						// is a delimiter, operator or indent change, the group is an expression of
						// its own and its opener is returned.
						if (openToken.Id == PythonTokenId.OpenParenthesis) {
							switch (token.Id) {
								case PythonTokenId.Whitespace:
								case PythonTokenId.LineTerminator:
								case PythonTokenId.LineContinuation:
								case PythonTokenId.OpenParenthesis:
								case PythonTokenId.OpenSquareBrace:
								case PythonTokenId.OpenCurlyBrace:
								case PythonTokenId.Comma:
								case PythonTokenId.Colon:
								case PythonTokenId.SemiColon:
								case PythonTokenId.OperatorAddition:
								case PythonTokenId.OperatorSubtraction:
								case PythonTokenId.OperatorMultiplication:
								case PythonTokenId.OperatorDivision:
								case PythonTokenId.OperatorFloorDivision:
								case PythonTokenId.OperatorModulus:
								case PythonTokenId.OperatorPower:
								case PythonTokenId.OperatorMatrixMultiplication:
								case PythonTokenId.OperatorBitwiseAnd:
								case PythonTokenId.OperatorBitwiseOr:
								case PythonTokenId.OperatorExclusiveOr:
								case PythonTokenId.OperatorLeftShift:
								case PythonTokenId.OperatorRightShift:
								case PythonTokenId.OperatorLessThan:
								case PythonTokenId.OperatorGreaterThan:
								case PythonTokenId.OperatorLessThanOrEqual:
								case PythonTokenId.OperatorGreaterThanOrEqual:
								case PythonTokenId.OperatorEquality:
								case PythonTokenId.OperatorInequality:
								case PythonTokenId.OperatorAssignment:
								case PythonTokenId.OperatorAdditionAssignment:
								case PythonTokenId.OperatorSubtractionAssignment:
								case PythonTokenId.OperatorMultiplicationAssignment:
								case PythonTokenId.OperatorDivisionAssignment:
								case PythonTokenId.OperatorFloorDivisionAssignment:
								case PythonTokenId.OperatorModulusAssignment:
								case PythonTokenId.OperatorPowerAssignment:
								case PythonTokenId.OperatorBitwiseAndAssignment:
								case PythonTokenId.OperatorBitwiseOrAssignment:
								case PythonTokenId.OperatorExclusiveOrAssignment:
								case PythonTokenId.Indent:
								case PythonTokenId.Dedent:
									// A parenthesized expression that is not an invocation
									return openToken;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Translates an offset to the snapshot that the parse data was built from, so it lines up with AST offsets.
		/// </summary>
		private TextSnapshotOffset TranslateToParseDataSnapshot(IPythonParseData parseData, TextSnapshotOffset snapshotOffset) {
			// Returns the offset unchanged when either snapshot is unknown or both are the same
			// one.
			if ((parseData?.Snapshot == null) || (snapshotOffset.Snapshot == null) || (parseData.Snapshot == snapshotOffset.Snapshot))
				return snapshotOffset;
			// A zero-length range at the offset is tracked with default modes into the parse
			// data's snapshot, and its start becomes the new offset.
			TextRange range = snapshotOffset.Snapshot.CreateRange(new TextRange(snapshotOffset.Offset, snapshotOffset.Offset), TextRangeTrackingModes.Default).Translate(parseData.Snapshot);
			return new TextSnapshotOffset(parseData.Snapshot, range.StartOffset);
		}

		/// <summary>
		/// Picks the AST node that contains a position. With text before the caret on its line, the
		/// deepest node at the translated offset is used. With the caret in leading whitespace, the
		/// position moves back to the last non-whitespace character, and ancestors of the node
		/// found there are climbed until one starts on a line indented less than the caret's line,
		/// so a blank indented line resolves to its enclosing block. The whole AST is the fallback.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ast")]
		private IAstNode? GetAstNode(IPythonParseData? parseData, TextSnapshotOffset snapshotOffset) {
			if ((parseData == null) || (parseData.Ast == null))
				return null;

			// Text before the caret on this line means the caret is inside a statement, so a
			// direct lookup is enough.
			if (snapshotOffset.Line.FirstNonWhitespaceCharacterOffset < snapshotOffset.Offset) {
				TextSnapshotOffset checkSnapshotOffset = this.TranslateToParseDataSnapshot(parseData, snapshotOffset);
				IAstNode? currentAstNode = PythonContextFactory.FindIntersectingDescendantNode(parseData.Ast, checkSnapshotOffset.Offset);
				return currentAstNode ?? parseData.Ast;
			}

			// Taken before snapshotOffset moves, because the climb below compares against the
			// caret's own line.
			int indentAmount = snapshotOffset.Line.IndentAmount;
			ITextBufferReader reader = snapshotOffset.Snapshot.GetReader(snapshotOffset.Offset).BufferReader;

			// Get the first non-whitespace character offset before the position
			while (!reader.IsAtStart) {
				// Stops on the first non-whitespace character behind the caret; if there is none,
				// snapshotOffset stays at the caret.
				if (!char.IsWhiteSpace(reader.PeekReverse())) {
					snapshotOffset = new TextSnapshotOffset(snapshotOffset.Snapshot, reader.Offset);
					break;
				}

				reader.ReadReverse();
			}

			TextSnapshotOffset parseDataSnapshotOffset = this.TranslateToParseDataSnapshot(parseData, snapshotOffset);

			IAstNode? astNode = PythonContextFactory.FindIntersectingDescendantNode(parseData.Ast, parseDataSnapshotOffset.Offset);

			// Find the ancestor that starts on a line with less indentation
			while (astNode != null) {
				// The compilation unit and nodes without a start are not tested; when no ancestor
				// qualifies, the loop runs past the root and the whole AST is returned.
				if ((astNode.Id != PythonAstNodeId.CompilationUnit) && (astNode.StartOffset.HasValue)) {
					// For a caret line indented 8 columns, an ancestor on a line indented 4 ends
					// the climb, while one at 8 or more is passed over.
					snapshotOffset = new TextSnapshotOffset(snapshotOffset.Snapshot, astNode.StartOffset.Value);
					if (snapshotOffset.Line.IndentAmount < indentAmount)
						break;
				}

				astNode = astNode.Parent;
			}

			return astNode ?? parseData.Ast;
		}

		/// <summary>
		/// Decides which tokens reader navigation stops on: whitespace, line continuations,
		/// comments and indent changes are skipped, while line terminators stay significant; a null
		/// token counts as significant so navigation halts at the snapshot edge.
		/// </summary>
		private static bool IsSignificantToken(IToken? token) {
			if (token == null)
				return true;

			switch (token.Id) {
				case PythonTokenId.Whitespace:
				case PythonTokenId.LineContinuation:
				case PythonTokenId.CommentSingleLine:
				case PythonTokenId.Indent:
				case PythonTokenId.Dedent:
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// Separates statement-level tokens, the semicolon and statement keywords, from those that
		/// may appear inside an expression; every other id returns true.
		/// </summary>
		private static bool IsExpressionTokenId(int tokenId) {
			switch (tokenId) {
				case PythonTokenId.SemiColon:
				case PythonTokenId.KeywordAs:
				case PythonTokenId.KeywordAssert:
				case PythonTokenId.KeywordBreak:
				case PythonTokenId.KeywordClass:
				case PythonTokenId.KeywordContinue:
				case PythonTokenId.KeywordDef:
				case PythonTokenId.KeywordDel:
				case PythonTokenId.KeywordElIf:
				case PythonTokenId.KeywordElse:
				case PythonTokenId.KeywordExcept:
				case PythonTokenId.KeywordFinally:
				case PythonTokenId.KeywordFor:
				case PythonTokenId.KeywordGlobal:
				case PythonTokenId.KeywordIf:
				case PythonTokenId.KeywordImport:
				case PythonTokenId.KeywordNonLocal:
				case PythonTokenId.KeywordPass:
				case PythonTokenId.KeywordRaise:
				case PythonTokenId.KeywordReturn:
				case PythonTokenId.KeywordTry:
				case PythonTokenId.KeywordWhile:
				case PythonTokenId.KeywordWith:
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// The parse is kept only when the node ends exactly at the text length; for `a.b` a node
		/// ending at 3 is accepted, and one that stops short, as with trailing text, gives null.
		/// Offsets are relative to textSource.
		/// </summary>
		private static Expression? ParseToExpression(string textSource) {
			// Parse with the expression root
			IPythonParseData? expressionParseData = PythonParser.ParseExpression(textSource);

			// Check if expression ended correctly and does not have trailing characters
			Expression? result = expressionParseData?.Ast as Expression;
			if ((result != null) && (result.EndOffset == textSource.Length))
				return result;

			return null;
		}

		/// <summary>
		/// Parses a dotted module name by wrapping it as a `from ... import *` statement and
		/// returning the module name of the first statement; null when parsing fails, gives no
		/// statements, or the first statement is not a from-import.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Implementation.StringTextBufferReader.#ctor(System.String)")]
		private static BoundName? ParseToBoundName(string textSource) {
			PythonParser parser = new PythonParser();

			ITextBufferReader outerReader = new StringTextBufferReader("from " + textSource + " import *\r\n");
			// A fresh GUID gives each throwaway parse request its own key.
			Guid id = Guid.NewGuid();
			ParseRequest parseRequest = new ParseRequest(id.ToString(), outerReader, parser, null);
			IPythonParseData? parseData = parser.Parse(parseRequest) as IPythonParseData;

			CompilationUnit? compilationUnit = parseData?.Ast as CompilationUnit;
			if (compilationUnit?.HasStatements == true) {
				// Inspect the first statement
				if (compilationUnit.Statements.FirstOrDefault() is FromImportStatement fromImportNode)
					return fromImportNode.ModuleName;
			}

			return null;
		}

		/// <summary>
		/// Parses text as the names of an `import` statement and returns only the first module
		/// name, so `os.path, sys` yields the bound name for `os.path`.
		/// </summary>
		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Implementation.StringTextBufferReader.#ctor(System.String)")]
		private static BoundName? ParseToBoundNameList(string textSource) {
			PythonParser parser = new PythonParser();

			// Unlike the from-import wrapper, no line terminator is appended here.
			ITextBufferReader reader = new StringTextBufferReader("import " + textSource);
			Guid id = Guid.NewGuid();
			ParseRequest parseRequest = new ParseRequest(id.ToString(), reader, parser, null);
			IPythonParseData? parseData = parser.Parse(parseRequest) as IPythonParseData;

			CompilationUnit? compilationUnit = parseData?.Ast as CompilationUnit;
			if (compilationUnit?.HasStatements == true) {
				// Inspect the first statement
				if (compilationUnit.Statements.FirstOrDefault() is ImportStatement importNode) {
					if (importNode.HasModuleNames) {
						return importNode.ModuleNames.FirstOrDefault();
					}
				}
			}

			return null;
		}

		/// <summary>
		/// With the reader on a closing parenthesis or square brace, walks back over significant
		/// tokens, counting nested brackets of all three kinds, until an opener at depth zero
		/// appears. Returns true when that opener matches the starting kind, leaving the reader on
		/// it, or on the token before it when movePastBrace is set. For `f(a[1])`, starting on the
		/// outer `)` skips `]` and `[` as a pair and stops on `(` with true.
		/// </summary>
		private static bool GoToPreviousMatchingBrace(ITextSnapshotReader reader, bool movePastBrace) {
			IToken? token = reader.Token;
			int curlyBraceLevel = 0;
			int squareBraceLevel = 0;
			int parenthesisLevel = 0;
			// Only parenthesis versus other is recorded, so a `)` start expects `(` and a `]`
			// start expects `[`; the wrong opener at depth zero returns false.
			bool isParenthesis = (token.Id == PythonTokenId.CloseParenthesis);
			reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
			token = reader.Token;
			int count = 0;
			while (token != null) {
				switch (token.Id) {
					case PythonTokenId.CloseCurlyBrace:
						++curlyBraceLevel;
						break;

					case PythonTokenId.CloseParenthesis:
						++parenthesisLevel;
						break;

					case PythonTokenId.CloseSquareBrace:
						++squareBraceLevel;
						break;

					// A `{` with no `}` after it means the start lies inside a dict or set, which
					// ends the search.
					case PythonTokenId.OpenCurlyBrace:
						if (--curlyBraceLevel < 0)
							return false;
						break;

					case PythonTokenId.OpenParenthesis:
						if (--parenthesisLevel < 0) {
							// Stepping past the opener lets the caller see the token before the
							// group, such as a function name.
							if (movePastBrace)
								reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
							return isParenthesis;
						}
						break;

					case PythonTokenId.OpenSquareBrace:
						if (--squareBraceLevel < 0) {
							if (movePastBrace)
								reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
							return !isParenthesis;
						}
						break;
				}

				// The snapshot-start check and the 200 token cap keep the scan bounded on long or
				// unbalanced text, both returning false.
				if (reader.IsAtSnapshotStart)
					break;
				if (++count > 200)
					return false;

				reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
				token = reader.Token;
			}

			return false;
		}

		/// <summary>
		/// Forward counterpart of GoToPreviousMatchingBrace: from an opening parenthesis or square
		/// brace it walks to the matching closer and, on success, reads past it and returns true.
		/// On failure it puts the reader at the end of the last complete top-level argument, which
		/// starts as the end of the opener, and returns false. For `f(a, b` with no `)` the reader
		/// ends just after the comma.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static bool SkipMatchingIndexer(ITextSnapshotReader reader) {
			IToken? token = reader.Token;
			int curlyBraceLevel = 0;
			int squareBraceLevel = 0;
			int parenthesisLevel = 0;
			bool isParenthesis = (token.Id == PythonTokenId.OpenParenthesis);
			// Fallback position, moved past each top-level comma so a failed match still ends
			// after whole arguments.
			int offset = token.EndOffset;

			reader.GoToNextToken(static t => PythonContextFactory.IsSignificantToken(t));
			token = reader.Token;
			int count = 0;
			// Reaching the snapshot end before a closer also fails, leaving the reader at the
			// fallback.
			while ((token != null) && !reader.IsAtSnapshotEnd) {
				switch (token.Id) {
					case PythonTokenId.OpenParenthesis:
						++parenthesisLevel;
						break;

					case PythonTokenId.CloseParenthesis:
						// A closer at depth zero belongs to the starting opener: `)` succeeds only
						// for a `(` start and `]` only for a `[` start.
						if (--parenthesisLevel < 0) {
							if (isParenthesis) {
								// ReadToken moves past the closer, so the reader's offset marks
								// the end of the whole call.
								reader.ReadToken();
								return true;
							}

							reader.Offset = offset;
							return false;
						}
						break;

					case PythonTokenId.OpenSquareBrace:
						++squareBraceLevel;
						break;

					case PythonTokenId.CloseSquareBrace:
						if (--squareBraceLevel < 0) {
							if (isParenthesis) {
								reader.Offset = offset;
								return false;
							}

							reader.ReadToken();
							return true;
						}
						break;

					case PythonTokenId.OpenCurlyBrace:
						++curlyBraceLevel;
						break;

					case PythonTokenId.CloseCurlyBrace:
						if (--curlyBraceLevel < 0) {
							reader.Offset = offset;
							return false;
						}
						break;

					case PythonTokenId.Comma:
						// Remember the end of the last complete argument
						if ((isParenthesis ? parenthesisLevel : squareBraceLevel) == 0)
							offset = token.EndOffset;
						break;

					default:
						// A statement keyword or semicolon at depth zero means the group was never
						// closed, as when `f(a` is followed by `return`; nested tokens are not
						// checked.
						if (((isParenthesis ? parenthesisLevel : squareBraceLevel) == 0) && !PythonContextFactory.IsExpressionTokenId(token.Id)) {
							reader.Offset = offset;
							return false;
						}
						break;
				}

				if (++count > 200) {
					reader.Offset = offset;
					return false;
				}

				reader.GoToNextToken(static t => PythonContextFactory.IsSignificantToken(t));
				token = reader.Token;
			}

			reader.Offset = offset;
			return false;
		}

		/// <summary>
		/// Stores the parsed target expression on the context and looks up the containing AST node
		/// from the document's parse data. When there is a target, it is parented under that node
		/// and its offsets, relative to the parsed text, are shifted by the target position in the
		/// parse data's snapshot. A null target still sets ContainingAstNode when parse data
		/// exists, which is how CreateContext fills it when nothing was parsed.
		/// </summary>
		private void ApplyAstNode(PythonContext context, Expression? intersectingNode, TextSnapshotOffset snapshotOffset) {
			context.TargetExpression = intersectingNode;
			TextSnapshotOffset targetSnapshotOffset = snapshotOffset;

			if ((snapshotOffset.Snapshot.Document is ICodeDocument codeDocument) && (codeDocument.ParseData is IPythonParseData parseData)) {
				context.ContainingAstNode = this.GetAstNode(parseData, snapshotOffset);
				if (intersectingNode != null) {
					// Setting Parent lets code that climbs from the target reach the document's
					// statement nodes.
					intersectingNode.Parent = context.ContainingAstNode;
					targetSnapshotOffset = this.TranslateToParseDataSnapshot(parseData, snapshotOffset);
				}
			}

			if (intersectingNode == null)
				return;

			// Only set when a node exists, so a value from ApplyLexicalIntersectResults survives a
			// null target; a node at 0 to 5 parsed from text starting at snapshot offset 200 then
			// ends up at 200 to 205.
			context.TargetSnapshotOffset = targetSnapshotOffset;

			// Move the node offsets from the parsed text into the snapshot
			if (targetSnapshotOffset.Offset != 0)
				PythonContextFactory.AdjustNodeSnapshotOffsets(intersectingNode, targetSnapshotOffset.Offset);
		}

		/// <summary>
		/// Records the span of the caret's token as the initialization range and sets the target
		/// offset to its start. Identifiers, keywords and numbers are taken whole, so a caret
		/// inside `pri|nt` spans the full word; any other token gives an empty range at the
		/// reader's offset.
		/// </summary>
		private void ApplyLexicalIntersectResults(PythonContext context, ITextSnapshotReader reader, IToken intersectingToken) {
			bool ignoreToken = false;
			int currentId = intersectingToken.Id;
			switch (currentId) {
				case PythonTokenId.Identifier:
					ignoreToken = true;
					break;

				default: {
						if (PythonTokenId.IsKeywordClassificationType(intersectingToken.Id) ||
							PythonTokenId.IsNumberClassificationType(intersectingToken.Id)) {
							ignoreToken = true;
							break;
						}

						break;
					}
			}

			context.InitializationSnapshotRange = new TextSnapshotRange(reader.Snapshot,
				ignoreToken ? intersectingToken.TextRange : new TextRange(reader.Offset));
			context.TargetSnapshotOffset = new TextSnapshotOffset(reader.Snapshot, context.InitializationSnapshotRange.Value.StartOffset);
			if (reader.Snapshot.Document is ICodeDocument codeDocument) {
				if (codeDocument.ParseData is IPythonParseData parseData) {
					// Translation keeps the target offset comparable with AST offsets from the
					// last parse.
					context.TargetSnapshotOffset = TranslateToParseDataSnapshot(parseData, context.TargetSnapshotOffset.Value);
				}
			}
		}

		/// <summary>
		/// Sets Location from the token the reader sits on after earlier scanning. A trailing comma
		/// first walks back over a list like `a.b as c, d,` to the token before it. Then `as` gives
		/// BoundName, `from` gives FromImportName, and `import` gives ImportName, or
		/// FromImportIdentifier when `from` precedes the module name, as in `from os import |`;
		/// `from` and `import` leave any location already set.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private static void ApplyLocationFromToken(PythonContext context, ITextSnapshotReader reader) {
			IToken? token = reader.Token;
			if (token != null) {
				// Skip back over a list of names
				if (token.Id == PythonTokenId.Comma) {
					// Names, dots, `as` and commas all belong to an import list, so the walk stops
					// on the first other token, such as `import`; if navigation fails, the last
					// token read is kept.
					while (reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t))) {
						token = reader.Token;
						switch (token.Id) {
							case PythonTokenId.Comma:
								continue;
							case PythonTokenId.Dot:
								continue;
							case PythonTokenId.Identifier:
								continue;
							case PythonTokenId.KeywordAs:
								continue;
						}

						break;
					}
				}

				switch (token.Id) {
					case PythonTokenId.Dot:
						// A member access clears a SelfAndSiblings location unless an earlier step
						// already marked it as a from-import name.
						if ((context.Kind == PythonContextKind.SelfAndSiblings) && context.Location != PythonContextLocations.FromImportName) {
							context.Location = PythonContextLocations.Unknown;
						}

						break;

					case PythonTokenId.KeywordAs:
						context.Location = PythonContextLocations.BoundName;
						break;

					case PythonTokenId.KeywordFrom:
						if (context.Location == null)
							context.Location = PythonContextLocations.FromImportName;

						break;

					case PythonTokenId.KeywordImport: {
							if (context.Location == null) {
								context.Location = PythonContextLocations.ImportName;
								// The predicate skips the dotted module name and whitespace, so
								// `from a.b import` lands on `from`.
								if (reader.GoToPreviousToken(static t => (t != null) && (t.Id != PythonTokenId.Identifier) && (t.Id != PythonTokenId.Identifier) &&
										(t.Id != PythonTokenId.Dot) && (t.Id != PythonTokenId.Whitespace) && (t.Id != PythonTokenId.LineContinuation)) &&
									reader.Token != null && reader.Token.Id == PythonTokenId.KeywordFrom)
									context.Location = PythonContextLocations.FromImportIdentifier;
							}

							break;
						}
				}
			}
		}

		/// <summary>
		/// Classifies comment and string positions first, then, for SelfAndSiblings at a token
		/// boundary, looks at the token before the caret, handling runs of dots after `from` and
		/// stepping back one character onto a preceding identifier. It then records the lexical
		/// range, finds the object before a member dot when SelfAndSiblings, and parses the target
		/// text as a grouped expression, string or name chain. The location from import tokens is
		/// applied last unless the name-chain path already did it.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void ApplyLocationFromTokenReverse(PythonContext context, ITextSnapshotReader reader) {
			IToken? intersectingToken = reader.Token;
			if (intersectingToken == null)
				return;

			// Special cases for comments and strings
			if (intersectingToken.LexicalStateId == PythonLexicalStateId.Default) {
				// Only tokens lexed in the default state reach these checks; a caret inside a
				// comment or string, not at its start, sets that location and ends the analysis.
				switch (intersectingToken.Id) {
					// An end-of-line or unknown token preceded by a comment means the caret is at
					// the end of a comment line, as in `x = 1  # note|`.
					case -1:
					case PythonTokenId.LineTerminator: {
							// Peek
							IToken? intersectingPreviousToken = reader.PeekTokenReverse();
							if ((intersectingPreviousToken != null) && (intersectingPreviousToken.Id == PythonTokenId.CommentSingleLine)) {
								context.Location = PythonContextLocations.Comment;
								return;
							}

							break;
						}
					case PythonTokenId.CommentSingleLine:
						// At the start of a comment token the caret is still in the code before
						// it, so analysis continues.
						if (!reader.IsAtTokenStart) {
							context.Location = PythonContextLocations.Comment;
							return;
						}
						break;

					case PythonTokenId.LiteralDoubleQuoteString:
					case PythonTokenId.LiteralDoubleQuoteLongString:
					case PythonTokenId.LiteralSingleQuoteString:
					case PythonTokenId.LiteralSingleQuoteLongString:
					case PythonTokenId.LiteralBytes:
						if (!reader.IsAtTokenStart) {
							context.Location = PythonContextLocations.LiteralString;
							return;
						}
						break;
				}
			}

			// At a boundary the caret's token is often a delimiter after what was typed, as in
			// `obj.|)`, so the token before it is examined instead.
			if ((context.Kind == PythonContextKind.SelfAndSiblings) && (reader.IsAtTokenStart || reader.IsAtSnapshotEnd)) {
				switch (intersectingToken.Id) {
					case -1:
					case PythonTokenId.Whitespace:
					case PythonTokenId.LineTerminator:
					case PythonTokenId.LineContinuation:
					case PythonTokenId.OpenParenthesis:
					case PythonTokenId.CloseParenthesis:
					case PythonTokenId.OpenSquareBrace:
					case PythonTokenId.CloseSquareBrace:
					case PythonTokenId.OpenCurlyBrace:
					case PythonTokenId.CloseCurlyBrace:
					case PythonTokenId.Comma:
					case PythonTokenId.Colon:
					case PythonTokenId.Dot:
					case PythonTokenId.SemiColon:
					case PythonTokenId.CommentSingleLine:
					case PythonTokenId.OperatorAddition:
					case PythonTokenId.OperatorSubtraction:
					case PythonTokenId.OperatorMultiplication:
					case PythonTokenId.OperatorDivision:
					case PythonTokenId.OperatorFloorDivision:
					case PythonTokenId.OperatorModulus:
					case PythonTokenId.OperatorPower:
					case PythonTokenId.OperatorMatrixMultiplication:
					case PythonTokenId.OperatorBitwiseAnd:
					case PythonTokenId.OperatorBitwiseOr:
					case PythonTokenId.OperatorExclusiveOr:
					case PythonTokenId.OperatorLeftShift:
					case PythonTokenId.OperatorRightShift:
					case PythonTokenId.OperatorLessThan:
					case PythonTokenId.OperatorGreaterThan:
					case PythonTokenId.OperatorLessThanOrEqual:
					case PythonTokenId.OperatorGreaterThanOrEqual:
					case PythonTokenId.OperatorEquality:
					case PythonTokenId.OperatorInequality:
					case PythonTokenId.OperatorAssignment:
					case PythonTokenId.OperatorAdditionAssignment:
					case PythonTokenId.OperatorSubtractionAssignment:
					case PythonTokenId.OperatorMultiplicationAssignment:
					case PythonTokenId.OperatorDivisionAssignment:
					case PythonTokenId.OperatorFloorDivisionAssignment:
					case PythonTokenId.OperatorModulusAssignment:
					case PythonTokenId.OperatorPowerAssignment:
					case PythonTokenId.OperatorBitwiseAndAssignment:
					case PythonTokenId.OperatorBitwiseOrAssignment:
					case PythonTokenId.OperatorExclusiveOrAssignment:
					case PythonTokenId.LiteralBinaryInteger:
					case PythonTokenId.LiteralHexadecimalInteger:
					case PythonTokenId.LiteralOctalInteger:
					case PythonTokenId.LiteralDoubleQuoteString:
					case PythonTokenId.LiteralDoubleQuoteLongString:
					case PythonTokenId.LiteralSingleQuoteString:
					case PythonTokenId.LiteralSingleQuoteLongString:
					case PythonTokenId.LiteralImaginary:
					case PythonTokenId.LiteralDecimalInteger:
					case PythonTokenId.LiteralReal:
					case PythonTokenId.LiteralBytes:
					case PythonTokenId.Indent:
					case PythonTokenId.Dedent: {
							// Peek
							IToken? interceptingPreviousToken = reader.PeekTokenReverse();
							if (interceptingPreviousToken != null) {
								// A dot before the caret may be part of a relative module in a
								// from-import, so the run of dots is walked back to see whether
								// `from` comes first.
								if (interceptingPreviousToken.Id == PythonTokenId.Dot) {
									// From keyword states
									int currentOffset = reader.Offset;
									reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
									IToken? fromImportPreviousToken = reader.Token;
									while (fromImportPreviousToken?.Id == PythonTokenId.Dot) {
										if (reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t))) {
											fromImportPreviousToken = reader.Token;
										} else {
											break;
										}
									}

									// Restored so later steps start from the caret again.
									reader.Offset = currentOffset;

									// Make context specific
									if (fromImportPreviousToken?.Id == PythonTokenId.KeywordFrom) {
										// Only a run of dots right after `from`, as in `from ..|`,
										// reaches here; the dots, trimmed to `..`, are parsed as
										// the module name and set as the target at the caret.
										context.Location = PythonContextLocations.FromImportName;
										string typeName = reader.Snapshot.GetSubstring(new TextRange(fromImportPreviousToken.EndOffset, interceptingPreviousToken.EndOffset)).Trim();
										BoundName? boundNameIdentifier = PythonContextFactory.ParseToBoundName(typeName);

										this.ApplyAstNode(context, boundNameIdentifier, new TextSnapshotOffset(reader.Snapshot, currentOffset));
									}
								} else if ((interceptingPreviousToken.Id == PythonTokenId.Identifier) || (interceptingPreviousToken.Id == PythonTokenId.Identifier)) {
									// Push down one level
									intersectingToken = interceptingPreviousToken;
									// Stepping back one character puts the reader inside the
									// identifier ending at the caret, so `name|)` is handled as if
									// the caret were on `name`.
									reader.ReadCharacterReverse();
								} else if (TokenRangeHelper.IsStringTokenId(intersectingToken.Id)) {
									// Push down one level
									intersectingToken = interceptingPreviousToken;
									// When the caret's token is a string, the token before it
									// becomes the intersecting token in the same way.
									reader.ReadCharacterReverse();
								}
							}

							break;
						}
				}
			}

			// Runs before FindMemberInvocationName moves the reader, since it reads the caret-side
			// offset.
			this.ApplyLexicalIntersectResults(context, reader, intersectingToken);

			// End of the name-chain text: the end of the intersecting token, or the caret when
			// there is none.
			int offset = intersectingToken?.EndOffset ?? reader.Offset;

			// For member lookups the target is the object before the dot, and offset becomes the
			// dot's start so the parsed text stops before it.
			if (context.Kind == PythonContextKind.SelfAndSiblings)
				intersectingToken = PythonContextFactory.FindMemberInvocationName(reader, out offset);

			if (intersectingToken != null) {
				switch (intersectingToken.Id) {
					// A `(` here comes from FindMemberInvocationName for a grouped expression, so
					// `(a + b)` up to the dot is parsed.
					case PythonTokenId.OpenParenthesis:
						if (context.Kind == PythonContextKind.SelfAndSiblings) {
							this.ApplyAstNode(context, PythonContextFactory.ParseToExpression(reader.Snapshot.GetSubstring(new TextRange(intersectingToken.StartOffset, offset))), new TextSnapshotOffset(reader.Snapshot, intersectingToken.StartOffset));
						}
						break;

					case PythonTokenId.Identifier:
						// ApplyNameExpressionNodes applies the location itself, so the final
						// location step is skipped.
						this.ApplyNameExpressionNodes(context, reader, offset);
						return;

					default:
						// A string literal before the dot, as in `'abc'.`, is parsed from its
						// start up to the dot.
						if (TokenRangeHelper.IsStringTokenId(intersectingToken.Id)) {
							this.ApplyAstNode(context, PythonContextFactory.ParseToExpression(reader.Snapshot.GetSubstring(new TextRange(intersectingToken.StartOffset, offset))), new TextSnapshotOffset(reader.Snapshot, intersectingToken.StartOffset));
						}
						break;
				}
			}

			// Apply location
			PythonContextFactory.ApplyLocationFromToken(context, reader);
		}

		/// <summary>
		/// Builds the target around an identifier: a call right after it is included up to its
		/// closing parenthesis, and the chain is extended leftward across single dots, names,
		/// strings and call groups. A `from` before a dot run switches to FromImportName. The text
		/// from the chain start to endOffset is parsed as a bound name, an import name or an
		/// expression, with an unclosed call padded with a closing suffix or, failing that, cut
		/// back to an empty call.
		/// </summary>
		private void ApplyNameExpressionNodes(PythonContext context, ITextSnapshotReader reader, int endOffset) {
			IToken? targetNameToken = reader.Token;
			if (targetNameToken == null)
				return;

			TextRange tokenRange = targetNameToken.TextRange;
			int tokenStartOffset = targetNameToken.StartOffset;
			// Looks at the token after the name to see whether an argument list follows.
			reader.GoToNextToken(static t => PythonContextFactory.IsSignificantToken(t));

			int? argumentListOffset = null;
			string suffix = string.Empty;
			if (reader.Token is IToken argumentListToken) {
				if (argumentListToken.Id == PythonTokenId.OpenParenthesis) {
					argumentListOffset = argumentListToken.StartOffset;
					// When the call is not closed, suffix marks that the text needs closing;
					// otherwise the reader sits after the `)`.
					if (!PythonContextFactory.SkipMatchingIndexer(reader))
						suffix = ")";

					// Extends the parsed text to the call's end, or to the last complete argument
					// when it was left open.
					endOffset = Math.Max(endOffset, reader.Offset);
				}
			}

			// Back to the name's start before walking left through the chain.
			reader.Offset = tokenRange.StartOffset;

			while (!reader.IsAtSnapshotStart) {
				reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
				targetNameToken = reader.Token;
				if ((targetNameToken == null) || (targetNameToken.Id != PythonTokenId.Dot))
					break;

				// Dots are counted: a run of more than one is only taken after `from`, as in `from
				// ..pkg`, and otherwise ends the chain.
				int dotCount = 1;
				IToken dotToken = targetNameToken;
				reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
				targetNameToken = reader.Token;
				if (targetNameToken == null)
					break;

				while ((targetNameToken != null) && (targetNameToken.Id == PythonTokenId.Dot)) {
					++dotCount;
					dotToken = targetNameToken;
					reader.GoToPreviousToken(static t => PythonContextFactory.IsSignificantToken(t));
					targetNameToken = reader.Token;
				}

				if (targetNameToken == null)
					break;

				// Starting at the first dot keeps the relative prefix, so `from ..pkg` yields
				// `..pkg`.
				if (targetNameToken.Id == PythonTokenId.KeywordFrom) {
					tokenStartOffset = dotToken.StartOffset;
					context.Location = PythonContextLocations.FromImportName;
					break;
				}

				if (dotCount > 1)
					break;

				// A name before a single dot extends the chain, so `os.path.join` starts at `os`.
				if ((targetNameToken.Id == PythonTokenId.Identifier) ||
					(targetNameToken.Id == PythonTokenId.Identifier)) {
					tokenStartOffset = targetNameToken.StartOffset;
					continue;
				}

				// A string literal can head a chain, as in `'x'.join`, but nothing before it is
				// taken.
				if (TokenRangeHelper.IsStringTokenId(targetNameToken.Id)) {
					tokenStartOffset = targetNameToken.StartOffset;
					break;
				}

				// A call group before the dot is stepped over with the reader landing on the token
				// before its `(`; any other token ends the chain.
				if ((targetNameToken.Id != PythonTokenId.CloseParenthesis) || !PythonContextFactory.GoToPreviousMatchingBrace(reader, true))
					break;

				targetNameToken = reader.Token;
				if (targetNameToken == null)
					break;

				// A name before the group makes `f(x).y` part of the chain and the walk goes on.
				if (targetNameToken.Id == PythonTokenId.Identifier) {
					tokenStartOffset = targetNameToken.StartOffset;
					continue;
				}

				// A group after an operator or delimiter, as in `= (a).b`, starts just after that
				// token, so the `(` is included.
				switch (targetNameToken.Id) {
					case PythonTokenId.OpenParenthesis:
					case PythonTokenId.OpenSquareBrace:
					case PythonTokenId.OpenCurlyBrace:
					case PythonTokenId.Comma:
					case PythonTokenId.Colon:
					case PythonTokenId.SemiColon:
					case PythonTokenId.OperatorAddition:
					case PythonTokenId.OperatorSubtraction:
					case PythonTokenId.OperatorMultiplication:
					case PythonTokenId.OperatorDivision:
					case PythonTokenId.OperatorFloorDivision:
					case PythonTokenId.OperatorModulus:
					case PythonTokenId.OperatorPower:
					case PythonTokenId.OperatorMatrixMultiplication:
					case PythonTokenId.OperatorBitwiseAnd:
					case PythonTokenId.OperatorBitwiseOr:
					case PythonTokenId.OperatorExclusiveOr:
					case PythonTokenId.OperatorLeftShift:
					case PythonTokenId.OperatorRightShift:
					case PythonTokenId.OperatorLessThan:
					case PythonTokenId.OperatorGreaterThan:
					case PythonTokenId.OperatorLessThanOrEqual:
					case PythonTokenId.OperatorGreaterThanOrEqual:
					case PythonTokenId.OperatorEquality:
					case PythonTokenId.OperatorInequality:
					case PythonTokenId.OperatorAssignment:
					case PythonTokenId.OperatorAdditionAssignment:
					case PythonTokenId.OperatorSubtractionAssignment:
					case PythonTokenId.OperatorMultiplicationAssignment:
					case PythonTokenId.OperatorDivisionAssignment:
					case PythonTokenId.OperatorFloorDivisionAssignment:
					case PythonTokenId.OperatorModulusAssignment:
					case PythonTokenId.OperatorPowerAssignment:
					case PythonTokenId.OperatorBitwiseAndAssignment:
					case PythonTokenId.OperatorBitwiseOrAssignment:
					case PythonTokenId.OperatorExclusiveOrAssignment:
						// A parenthesized expression follows an operator or delimiter
						tokenStartOffset = targetNameToken.EndOffset;
						break;
				}

				// Any other token leaves tokenStartOffset at the last accepted part.
				break;
			}

			// The reader now sits on the token before the chain, where import keywords and `as`
			// are looked for.
			PythonContextFactory.ApplyLocationFromToken(context, reader);

			// Trimmed because tokenStartOffset can fall on an operator's end and pull in spaces.
			string expressionSource = reader.Snapshot.GetSubstring(new TextRange(tokenStartOffset, endOffset)).Trim();

			// Close an unterminated argument list
			string completedSource = expressionSource;
			// An open call gets a closing suffix chosen by how the text ends, so the parser sees a
			// finished expression.
			if (suffix == ")") {
				if (completedSource.EndsWith(CryptoHelper.DecodeResourceString(65502), StringComparison.Ordinal))
					completedSource += CryptoHelper.DecodeResourceString(65508);
				else if (!completedSource.EndsWith(CryptoHelper.DecodeResourceString(65522), StringComparison.Ordinal))
					completedSource += CryptoHelper.DecodeResourceString(65522);
			}

			Expression? expressionNode;
			// Import locations use the dotted-name parsers on the unpadded text, since it is a
			// module path rather than an expression.
			if (context.Location == PythonContextLocations.FromImportName) {
				expressionNode = PythonContextFactory.ParseToBoundName(expressionSource);
			} else if (context.Location == PythonContextLocations.ImportName) {
				expressionNode = PythonContextFactory.ParseToBoundNameList(expressionSource);
			} else {
				expressionNode = PythonContextFactory.ParseToExpression(completedSource);
				// If the padded text still fails, the arguments are dropped: for `foo(a, ` with
				// the chain starting at `foo`, the retry parses `foo()`.
				if ((expressionNode == null) && argumentListOffset.HasValue && !string.IsNullOrEmpty(suffix)) {
					// Retry with the argument list removed
					expressionSource = expressionSource.Substring(0, Math.Max(0, argumentListOffset.Value - tokenStartOffset)) + "(" + suffix;
					expressionNode = PythonContextFactory.ParseToExpression(expressionSource);
				}
			}

			// The node's offsets are relative to the chain's start, which ApplyAstNode shifts into
			// the snapshot.
			this.ApplyAstNode(context, expressionNode, new TextSnapshotOffset(reader.Snapshot, tokenStartOffset));
		}

		/// <summary>
		/// Climbs from the containing AST node to the nearest statement, declaration or similar
		/// boundary. If a BoundName or Parameter is met first, the caret is on a name being bound
		/// rather than used, and the target expression is cleared; otherwise, and when there is no
		/// containing node, the target is kept.
		/// </summary>
		internal static void ResetNonTargetContext(PythonContext context) {
			bool keepTarget = true;
			IAstNode? node = context.ContainingAstNode;
			while (node != null) {
				switch (node.Id) {
					case PythonAstNodeId.AssertStatement:
					case PythonAstNodeId.AssignmentStatement:
					case PythonAstNodeId.BreakStatement:
					case PythonAstNodeId.ClassDeclaration:
					case PythonAstNodeId.CompilationUnit:
					case PythonAstNodeId.Decorator:
					case PythonAstNodeId.DeleteStatement:
					case PythonAstNodeId.ExpressionStatement:
					case PythonAstNodeId.ForStatement:
					case PythonAstNodeId.FromImportStatement:
					case PythonAstNodeId.FunctionDeclaration:
					case PythonAstNodeId.GlobalStatement:
					case PythonAstNodeId.IfStatement:
					case PythonAstNodeId.ImportStatement:
					case PythonAstNodeId.LambdaExpression:
					case PythonAstNodeId.ReturnStatement:
					case PythonAstNodeId.TryStatement:
					case PythonAstNodeId.WhileStatement:
					case PythonAstNodeId.WithStatement:
					case PythonAstNodeId.TryStatementExceptClause:
					case PythonAstNodeId.IfStatementCondition:
					case PythonAstNodeId.GeneratorExpression:
					case PythonAstNodeId.BlockStatement:
					case PythonAstNodeId.ExecuteStatement:
						// Reaching a boundary node ends the climb with the target kept.
						node = null;
						break;

					case PythonAstNodeId.BoundName:
					case PythonAstNodeId.Parameter:
						node = null;
						keepTarget = false;
						break;
				}

				// Nodes of other kinds are climbed past toward the root.
				if (node != null)
					node = node.Parent;
			}

			if (!keepTarget)
				context.TargetExpression = null;
		}

		#endregion

		#region Public Members

		/// <summary>Creates an <see cref="IPythonContext"/> for a given position using a default context kind.</summary>
		/// <param name="snapshotOffset">The <see cref="TextSnapshotOffset"/> for which to create the context.</param>
		public IPythonContext? CreateContext(TextSnapshotOffset snapshotOffset) => this.CreateContext(snapshotOffset, PythonContextKind.Self);

		/// <summary>Creates an <see cref="IPythonContext"/> for a given position.</summary>
		/// <param name="snapshotOffset">The <see cref="TextSnapshotOffset"/> for which to create the context.</param>
		/// <param name="kind">The <see cref="PythonContextKind"/> to create.</param>
		public IPythonContext? CreateContext(TextSnapshotOffset snapshotOffset, PythonContextKind kind) {
			// Get the code document from the snapshot
			if (snapshotOffset.Snapshot.Document is not ICodeDocument codeDocument)
				return null;

			// The reader starts at the caret; every later helper moves this same reader.
			ITextSnapshotReader reader = snapshotOffset.Snapshot.GetReader(snapshotOffset.Offset);
			if (reader == null)
				return null;

			// The project service is attached only when the document has a language.
			PythonContext pythonContext = new PythonContext(snapshotOffset, kind);
			if (codeDocument.Language != null)
				pythonContext.Project = codeDocument.Language.GetService<Reflection.IProject>();

			// For containing invocations the reader first moves back to the call's target; if none
			// is found the context is returned with only the argument info gathered so far.
			if ((kind == PythonContextKind.ContainingInvocation) && !PythonContextFactory.AdjustTargetInvocationInfo(pythonContext, reader))
				return pythonContext;

			// Runs from wherever the reader now is: the caret for other kinds, or the invocation's
			// target token for ContainingInvocation.
			this.ApplyLocationFromTokenReverse(pythonContext, reader);

			// Ensure the containing AST node is known when no target expression was found
			if ((pythonContext.TargetExpression == null) && (pythonContext.ContainingAstNode == null))
				this.ApplyAstNode(pythonContext, null, new TextSnapshotOffset(reader.Snapshot, snapshotOffset.Offset));

			// A target whose containing node is a binding name or parameter is dropped.
			if ((kind == PythonContextKind.ContainingInvocation) && (pythonContext.TargetExpression != null))
				PythonContextFactory.ResetNonTargetContext(pythonContext);

			return pythonContext;
		}

		#endregion
	}
}
