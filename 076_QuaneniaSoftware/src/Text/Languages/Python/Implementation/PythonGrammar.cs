/*
 * Extends the LL grammar base with Python-specific parser helpers and tree-construction nodes.
 * Lookahead predicates (CanMatchDictionaryExpression, CanMatchWaypoints, SkipTokens) inspect
 * upcoming tokens; the two that only peek wrap their reads in TokenReader.Push and Pop so the
 * reader returns to where it started. Error handlers skip ahead, either to given token ids or to
 * the first point where a named non-terminal can match, and then return
 * ParserErrorResults.Continue. ProcessFunctionParameters and ProcessString inspect what has just
 * been built or read and report parse errors through state.ReportError. The nested node classes
 * each turn an IAstNodeMatchCollection into one AST node, often by rewiring or re-spanning child
 * nodes built earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

#pragma warning disable 219, 162

namespace QuaneniaSoftware.Text.Languages.Python.Implementation
{

	/// <summary>
	/// Represents the grammar for language.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
	public class PythonGrammar : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.Grammar
	{
		/// <summary>
		/// Decides, without consuming tokens, whether the input at the lookahead token 14007
		/// continues as a dictionary. It returns true when 14008 or 14020 directly follows the
		/// opening token, or when a 14010 turns up at the outer level with no open 14003 or 14005
		/// groups. It returns false on 14001, on a 14009 or 14008 at the outer level, on 14099 or
		/// 14100, or at the end of input. Example: 14007, X, 14010 gives true, because X only
		/// advances the scan and 14010 is then met at braceLevel 1 with both other counters at
		/// zero.
		/// </summary>
		private bool CanMatchDictionaryExpression(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state)
		{
			// Any other lookahead fails at once, before Push, so no reader state has to be
			// restored.
			if ((state.TokenReader.LookAheadToken.Id != 14007)) {
				return false;
			}
			// The finally block pops this saved position on every return path, so callers see the
			// reader exactly where it was.
			state.TokenReader.Push();
			try {
				// Steps past the opening 14007, which braceLevel below already counts as level 1.
				state.TokenReader.Advance();
				if (!state.TokenReader.IsAtEnd) {
					int firstToken = state.TokenReader.LookAheadToken.Id;
					// These two tokens directly after the opening are accepted without scanning
					// any further.
					if (((firstToken == 14008) 
								|| (firstToken == 14020))) {
						return true;
					}
				}
				int braceLevel = 1;
				int bracketLevel = 0;
				int parenthesesLevel = 0;
				while (!state.TokenReader.IsAtEnd) {
					int lookAheadToken = state.TokenReader.LookAheadToken.Id;
					switch (lookAheadToken) {
						case 14007:
							braceLevel = (braceLevel + 1);
							break;
						case 14001:
							return false;
						case 14003:
							parenthesesLevel = (parenthesesLevel + 1);
							break;
						case 14005:
							bracketLevel = (bracketLevel + 1);
							break;
						case 14009:
							// A 14009 counts only at the outer level; inside any nested group the
							// scan goes on.
							if (((braceLevel <= 1) 
										&& ((parenthesesLevel + bracketLevel) == 0))) {
								return false;
							}
							break;
						case 14004:
							// Clamping at zero keeps an unmatched 14004 from pushing the counter
							// negative, which would make a later outer-level 14009 or 14010 look
							// nested.
							parenthesesLevel = System.Math.Max(0, (parenthesesLevel - 1));
							break;
						case 14006:
							bracketLevel = System.Math.Max(0, (bracketLevel - 1));
							break;
						case 14008:
							// Reaching the 14008 that closes the opening token before any
							// outer-level 14010 means the check fails.
							if ((braceLevel <= 1)) {
								return false;
							}
							braceLevel = (braceLevel - 1);
							break;
						case 14010:
							// Example: in 14007, 14003, 14010, 14004, 14010, the first 14010 is
							// skipped because parenthesesLevel is 1, and the second one returns
							// true.
							if (((braceLevel <= 1) 
										&& ((parenthesesLevel + bracketLevel) == 0))) {
								return true;
							}
							break;
						default:
							if (((lookAheadToken == 14099) 
										|| (lookAheadToken == 14100))) {
								return false;
							}
							break;
					}
					state.TokenReader.Advance();
				}
				// The input ran out before any deciding token was found.
				return false;
			}
			finally {
				state.TokenReader.Pop();
			}
		}
		
		/// <summary>
		/// Returns true only when the lookahead is tokenId and waypoint can match starting at the
		/// token after it. Push and Pop undo the single Advance, so no token is consumed either
		/// way.
		/// </summary>
		private static bool CanMatchWaypoints(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state
					, int tokenId, QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal waypoint)
		{
			if ((state.TokenReader.LookAheadToken.Id == tokenId)) {
				state.TokenReader.Push();
				try {
					state.TokenReader.Advance();
					return waypoint.CanMatch(state);
				}
				finally {
					state.TokenReader.Pop();
				}
			}
			return false;
		}
		
		/// <summary>
		/// Finds the latest block match and reports an error for each function in it that has no
		/// parameters and is not static. Statements must have Id 14027 and be FunctionDeclaration
		/// instances, and their name needs an end offset. The error is a one-character range just
		/// after the name, or just after a '(' that directly follows it.
		/// </summary>
		private void ProcessFunctionParameters(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state)
		{
			// LastOrDefault takes the most recent match carrying this label, so the block checked
			// is the one built last.
			IAstNodeMatch blockMatch = state.AstNodeBuilder.Matches.LastOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(72996)));
			if (((blockMatch == null) 
						|| ((blockMatch.Node == null) 
						|| (blockMatch.Node.Id != 14007)))) {
				// Only a node with Id 14007 that is also a BlockStatement gets checked; anything
				// else ends the method with no errors.
				return;
			}
			BlockStatement blockStatement = blockMatch.Node as BlockStatement;
			if (((blockStatement == null) 
						|| !blockStatement.HasChildStatements)) {
				return;
			}
			foreach (Statement statement in blockStatement.ChildStatements) {
				if (((statement == null) 
							|| (statement.Id != 14027))) {
					continue;
				}
				FunctionDeclaration func = statement as FunctionDeclaration;
				if (((func == null) 
							|| (func.IsStaticMethod 
							|| ((func.Name == null) 
							|| (!func.Name.EndOffset.HasValue 
							|| func.HasParameters))))) {
					continue;
				}
				// The offset-to-position conversion below reads the snapshot, so a function can
				// only be reported when one is present.
				if ((state.Snapshot == null)) {
					continue;
				}
				int nameEndOffset = func.Name.EndOffset.Value;
				// Example: the name ends at offset 10 and snapshot[10] is '(', so
				// parenthesisLength is 1 and the error range starts at the position of offset 11.
				// When offset 10 is past the end or holds another character, the range starts at
				// offset 10.
				int parenthesisLength = (((nameEndOffset < state.Snapshot.Length) && (state.Snapshot[nameEndOffset] == '(')) ? 1 : 0);
				TextPosition namePosition = state.Snapshot.OffsetToPosition((nameEndOffset + parenthesisLength));
				TextPositionRange errorRange = new TextPositionRange(namePosition.Line, namePosition.Character, namePosition.Line, (namePosition.Character + 1));
				// The parameter name put into the message depends on IsClassMethod, so class
				// methods and other methods get different wording.
				string parameterName = (func.IsClassMethod ? CryptoHelper.DecodeResourceString(17314) : CryptoHelper.DecodeResourceString(65074));
				state.ReportError(new ParseError(ParseErrorLevel.Error, QuaneniaSoftware.Products.Text.Addons.Python.SR.GetString(QuaneniaSoftware.Products.Text.Addons.Python.SRName.ParseErrorMissingMethodParameter, new object[] { parameterName }), errorRange));
			}
		}
		
		/// <summary>
		/// Error recovery that skips forward unless the lookahead is already one of tokenIds. It
		/// stops at the first of tokenIds, at terminatingTokenId or at -1, and consumes the
		/// terminating token if it stopped there. A stop on one of tokenIds leaves that token for
		/// the parser. A null or empty tokenIds, or a null lookahead, skips nothing. The result is
		/// always Continue.
		/// </summary>
		private static QuaneniaSoftware.Text.Parsing.LLParser.IParserErrorResult SkipToTokens(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state
					, Nullable<int> terminatingTokenId, params int[] tokenIds)
		{
			if (((tokenIds != null) 
						&& ((tokenIds.Length != 0) 
						&& (((state.TokenReader.LookAheadToken != null) 
						&& (System.Array.IndexOf(tokenIds, state.TokenReader.LookAheadToken.Id) == -1)))))) {
				System.Collections.Generic.List<int> tokenIdList = new System.Collections.Generic.List<int>(tokenIds);
				if (terminatingTokenId.HasValue) {
					tokenIdList.Add(terminatingTokenId.Value);
				}
				// -1 is always part of the stop set, next to the given ids and the terminator.
				tokenIdList.Add(-1);
				// Advance runs only when AdvanceTo returned true and the reader now sits on the
				// terminator, so parsing resumes just past it.
				if (((state.TokenReader.AdvanceTo(tokenIdList.ToArray()) 
							&& (terminatingTokenId.HasValue && ((state.TokenReader.LookAheadToken != null) 
							&& (state.TokenReader.LookAheadToken.Id == terminatingTokenId.Value)))))) {
					state.TokenReader.Advance();
				}
			}
			return QuaneniaSoftware.Text.Parsing.LLParser.ParserErrorResults.Continue;
		}
		
		/// <summary>
		/// Skips tokens until either of two grammar non-terminals, looked up by key, can match at
		/// the current position. Whether SkipTokens found one or hit the end is ignored, and
		/// parsing continues either way.
		/// </summary>
		private QuaneniaSoftware.Text.Parsing.LLParser.IParserErrorResult OnGrammarStatementError(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state)
		{
			PythonGrammar.SkipTokens(state, CryptoHelper.DecodeResourceString(71254), CryptoHelper.DecodeResourceString(72154));
			return QuaneniaSoftware.Text.Parsing.LLParser.ParserErrorResults.Continue;
		}
		
		/// <summary>
		/// Stops at 14001 or 14010; a 14010 reached this way is consumed.
		/// </summary>
		private QuaneniaSoftware.Text.Parsing.LLParser.IParserErrorResult OnLogicalLine1Error(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state)
		{
			return PythonGrammar.SkipToTokens(state, new int?(14010), new int[] {
						14001});
		}
		
		/// <summary>
		/// Stops at 14004, 14010 or 14001 and leaves them in place, while a 14003 reached first is
		/// consumed.
		/// </summary>
		private QuaneniaSoftware.Text.Parsing.LLParser.IParserErrorResult OnSmallStatementError(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state)
		{
			return PythonGrammar.SkipToTokens(state, new int?(14003), new int[] {
						14004
							, 14010
							, 14001});
		}
		
		/// <summary>
		/// Checks the token just read by the reader for a missing closing delimiter and reports one
		/// error at its end if one is missing. Two token ids compare the last three characters and
		/// two compare the last character against fixed strings. A token shorter than twice the
		/// compared length counts as missing without any comparison, so the suffix can never
		/// overlap the opening part. Other token ids and empty token text never report.
		/// </summary>
		private void ProcessString(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state)
		{
			QuaneniaSoftware.Text.Lexing.IToken lastToken = state.TokenReader.Token;
			if ((lastToken != null)) {
				bool missingQuote = false;
				string tokenText = state.TokenReader.GetTokenText(lastToken);
				if (!string.IsNullOrEmpty(tokenText)) {
					switch (lastToken.Id) {
						case 14055:
							// Example: a 14055 token of length 5 is flagged by the length test
							// alone, before Substring runs.
							missingQuote = ((lastToken.Length < 6) 
										|| (tokenText.Substring((tokenText.Length - 3), 3) != CryptoHelper.DecodeResourceString(64334)));
							break;
						case 14054:
							missingQuote = ((lastToken.Length < 2) 
										|| (tokenText.Substring((tokenText.Length - 1), 1) != CryptoHelper.DecodeResourceString(64354)));
							break;
						case 14061:
							missingQuote = ((lastToken.Length < 6) 
										|| (tokenText.Substring((tokenText.Length - 3), 3) != CryptoHelper.DecodeResourceString(64344)));
							break;
						case 14060:
							missingQuote = ((lastToken.Length < 2) 
										|| (tokenText.Substring((tokenText.Length - 1), 1) != CryptoHelper.DecodeResourceString(64360)));
							break;
						default:
							break;
					}
				}
				if (missingQuote) {
					// The error marks one character starting at the end of the token.
					TextPosition errorPosition = state.TokenReader.Token.EndPosition;
					TextPositionRange errorRange = new TextPositionRange(errorPosition.Line, errorPosition.Character, errorPosition.Line, (errorPosition.Character + 1));
					state.ReportError(new ParseError(ParseErrorLevel.Error, QuaneniaSoftware.Products.Text.Addons.Python.SR.GetString(QuaneniaSoftware.Products.Text.Addons.Python.SRName.ParseErrorMissingClosingQuote), errorRange));
				}
			}
		}
		
		/// <summary>
		/// Advances one token at a time until any non-terminal named in keys can match at the
		/// current position and returns true, leaving that token unconsumed. At each position the
		/// symbols are tried in key order. It returns false at the end of input, and it always does
		/// so when no key resolves, because the loop then has nothing to test.
		/// </summary>
		private static bool SkipTokens(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state, params string[] keys)
		{
			QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal[] symbols = PythonGrammar.GetSymbolsByKeys(state, keys);
			while (!state.TokenReader.IsAtEnd) {
				QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal[] p = symbols;
				for (int i = 0; (i < p.Length); i = (i + 1)) {
					QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal waypoint = p[i];
					if (waypoint.CanMatch(state)) {
						return true;
					}
				}
				state.TokenReader.Advance();
			}
			return false;
		}
		
		/// <summary>
		/// True only when all three arguments are non-null and both expressions' Operator values
		/// appear in operators. An empty operators array therefore always gives false.
		/// </summary>
		internal static bool IsOperatorIn(QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BinaryOperatorExpression parentOperatorExpression
						, QuaneniaSoftware.Text.Languages.Python.Ast.Implementation.BinaryOperatorExpression operatorExpression, params QuaneniaSoftware.Text.Languages.Python.Ast.OperatorKind[] operators)
		{
			if (((parentOperatorExpression == null) 
						|| ((operatorExpression == null) 
						|| (operators == null)))) {
				return false;
			}
			if ((!operators.Contains(parentOperatorExpression.Operator) 
						|| !operators.Contains(operatorExpression.Operator))) {
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Maps keys to this parser's grammar non-terminals, keeping key order. Keys with no
		/// matching non-terminal are dropped silently, so the result can be shorter than keys or
		/// empty. A null array throws ArgumentNullException.
		/// </summary>
		private static QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal[] GetSymbolsByKeys(QuaneniaSoftware.Text.Parsing.LLParser.IParserState state, params string[] keys)
		{
			if ((keys == null)) {
				throw new ArgumentNullException(CryptoHelper.DecodeResourceString(62156));
			}
			var nonTerminals = new System.Collections.Generic.List<QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal>();
			string[] p = keys;
			for (int i = 0; (i < p.Length); i = (i + 1)) {
				 {
					string key = p[i];
					 {
						QuaneniaSoftware.Text.Parsing.LLParser.Implementation.NonTerminal nonTerminal;
						if (state.Parser.Grammar.NonTerminals.TryGetValue(key, out nonTerminal)) {
							nonTerminals.Add(nonTerminal);
						}
					}
				}
			}
			return nonTerminals.ToArray();
		}
		
		/// <summary>
		/// Builds the node from the first child and sets IsAsync on it when it is a
		/// FunctionDeclaration, ForStatement or WithStatement. Any other node type, or null, is
		/// returned unchanged.
		/// </summary>
		private class AsyncModifierNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.ParentTreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				ITreeConstructionNode childNode = this.Children.FirstOrDefault();
				if ((childNode == null)) {
					return null;
				}
				IAstNode node = childNode.CreateNode(matches);
				if ((node == null)) {
					return node;
				}
				FunctionDeclaration functionDeclaration = node as FunctionDeclaration;
				if ((functionDeclaration != null)) {
					functionDeclaration.IsAsync = true;
					return node;
				}
				ForStatement forStatement = node as ForStatement;
				if ((forStatement != null)) {
					forStatement.IsAsync = true;
					return node;
				}
				WithStatement withStatement = node as WithStatement;
				if ((withStatement != null)) {
					withStatement.IsAsync = true;
				}
				return node;
			}
		}
		
		/// <summary>
		/// Turns a call whose single argument is followed by a ComprehensionFor clause into a call
		/// whose argument is a generator. The argument expression becomes the
		/// ComprehensionExpression's child, wrapped in a GeneratorExpression; both span the whole
		/// match range. In every other case the invocation is returned as built.
		/// </summary>
		private class GeneratorArgumentNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.ParentTreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				ITreeConstructionNode childNode = this.Children.FirstOrDefault();
				if ((childNode == null)) {
					return null;
				}
				// The as cast means a child node that is not an InvocationExpression comes back as
				// null.
				InvocationExpression invocation = childNode.CreateNode(matches) as InvocationExpression;
				if (((matches == null) 
							|| (invocation == null) 
							|| (!invocation.HasArguments 
							|| (invocation.Arguments.Count != 1)))) {
					// Only calls with exactly one argument are rewritten; zero or several
					// arguments leave the invocation untouched.
					return invocation;
				}
				IAstNodeMatch clauseMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(67524)));
				if (((clauseMatch == null) 
							|| (clauseMatch.Node == null))) {
					return invocation;
				}
				Argument argument = invocation.Arguments[0];
				if ((argument == null)) {
					return invocation;
				}
				ComprehensionFor clause = clauseMatch.Node as ComprehensionFor;
				// A labeled node that is not a ComprehensionFor leaves the argument as it was.
				if ((clause != null)) {
					argument.Expression = new GeneratorExpression() {
						StartOffset = matches.StartOffset,
						EndOffset = matches.EndOffset,
						ChildExpression = new ComprehensionExpression() {
							StartOffset = matches.StartOffset,
							EndOffset = matches.EndOffset,
							ChildExpression = argument.Expression,
							Clause = clause
						}
					};
				}
				return invocation;
			}
		}
		
		/// <summary>
		/// Collects the Expression of every Argument child of the labeled match into a new
		/// DefaultAstNode. That node takes the match node's span and a fixed Value. Children that
		/// are not Argument, or whose Expression is null, are dropped. A missing or childless match
		/// gives null.
		/// </summary>
		private class ArgumentExpressionsNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				IAstNodeMatch argumentsMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(2362)));
				if (((argumentsMatch == null) 
							|| ((argumentsMatch.Node == null) 
							|| !argumentsMatch.Node.HasChildren))) {
					return null;
				}
				DefaultAstNode node = new DefaultAstNode() {
					StartOffset = argumentsMatch.Node.StartOffset,
					EndOffset = argumentsMatch.Node.EndOffset,
					Value = CryptoHelper.DecodeResourceString(75690)
				};
				foreach (IAstNode child in argumentsMatch.Node.Children) {
					Argument argument = child as Argument;
					if (((argument != null) 
								&& (argument.Expression != null))) {
						node.Children.Add(argument.Expression);
					}
				}
				return node;
			}
		}
		
		/// <summary>
		/// Joins a header and body match. When the header has an end offset, the body's start is
		/// moved back to that offset, so the suite begins right after the header. Without a body, a
		/// zero-width empty BlockStatement is placed at that offset instead. Example: the header
		/// ends at 20 and the body starts at 25, so the body's StartOffset becomes 20.
		/// </summary>
		private class SuiteNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				IAstNodeMatch headerMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(72568)));
				IAstNodeMatch bodyMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(72582)));
				if (((headerMatch != null) 
							&& ((headerMatch.Node != null) 
							&& headerMatch.Node.EndOffset.HasValue))) {
					if (((bodyMatch != null) 
								&& (bodyMatch.Node != null))) {
						bodyMatch.Node.StartOffset = headerMatch.Node.EndOffset;
						return bodyMatch.Node;
					}
					return new BlockStatement() {
						StartOffset = headerMatch.Node.EndOffset.Value,
						EndOffset = headerMatch.Node.EndOffset.Value
					};
				}
				// Without a usable header, the body node is passed through as it is, or null when
				// there is no body match.
				if ((bodyMatch == null)) {
					return null;
				}
				return bodyMatch.Node;
			}
		}
		
		/// <summary>
		/// Builds a DictionaryExpression spanning all matches from the children of the last match.
		/// Exactly two children with a ComprehensionClauseBase second become one
		/// ComprehensionExpression item. Otherwise every Expression child becomes an item and other
		/// child types are skipped. A missing or childless last match gives an empty dictionary.
		/// </summary>
		private class DictionaryNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				DictionaryExpression dictionary = new DictionaryExpression() {
					StartOffset = matches.StartOffset,
					EndOffset = matches.EndOffset
				};
				IAstNodeMatch itemsMatch = matches.LastOrDefault();
				if (((itemsMatch == null) 
							|| ((itemsMatch.Node == null) 
							|| !itemsMatch.Node.HasChildren))) {
					return dictionary;
				}
				if (((itemsMatch.Node.Children.Count == 2) 
							&& (itemsMatch.Node.Children[1] is ComprehensionClauseBase))) {
					dictionary.Items.Add(new ComprehensionExpression() {
						StartOffset = matches.StartOffset,
						EndOffset = matches.EndOffset,
						ChildExpression = itemsMatch.Node.Children[0] as Expression,
						Clause = itemsMatch.Node.Children[1] as ComprehensionClauseBase
					});
				}
				else {
					foreach (IAstNode child in itemsMatch.Node.Children) {
						Expression expression = child as Expression;
						if ((expression != null)) {
							dictionary.Items.Add(expression);
						}
					}
				}
				return dictionary;
			}
		}
		
		/// <summary>
		/// Needs exactly two matches: the target expression and a node whose children are
		/// AssignmentStatement pieces. The first accepted piece sets the kind, either plain
		/// (OperatorKind.None) or augmented, and later pieces of the other kind are skipped. An
		/// augmented piece is returned at once. Plain pieces chain: example: pieces "= b" and "= c"
		/// after target a give first a = b. The second piece turns that into left (a, b) and right
		/// c. With no children, or no AssignmentStatement child, the target becomes an
		/// ExpressionStatement.
		/// </summary>
		private class AssignmentNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if (((matches == null) 
							|| (matches.Count != 2))) {
					return null;
				}
				Expression leftExpression = matches[0].Node as Expression;
				if ((leftExpression == null)) {
					return null;
				}
				if (!matches[1].Node.HasChildren) {
					return new ExpressionStatement() {
						StartOffset = leftExpression.StartOffset,
						EndOffset = leftExpression.EndOffset,
						Expression = leftExpression
					};
				}
				AssignmentStatement assignment = null;
				Nullable<OperatorKind> operatorKind = null;
				bool isChained = false;
				foreach (IAstNode child in matches[1].Node.Children) {
					AssignmentStatement childAssignment = child as AssignmentStatement;
					if ((childAssignment == null)) {
						continue;
					}
					// A plain piece is skipped once an augmented kind has been recorded.
					if ((childAssignment.Operator == OperatorKind.None)) {
						if ((operatorKind.HasValue 
									&& (operatorKind.Value != OperatorKind.None))) {
							continue;
						}
						operatorKind = OperatorKind.None;
					}
					else {
						// An augmented piece is skipped once the plain kind has been recorded.
						if ((operatorKind.HasValue 
									&& (operatorKind.Value == OperatorKind.None))) {
							continue;
						}
						operatorKind = childAssignment.Operator;
					}
					// The first accepted piece becomes the result, and its start is pulled back to
					// the target's start when that is earlier or its own is missing.
					if ((assignment == null)) {
						assignment = childAssignment;
						assignment.LeftExpression = leftExpression;
						if (leftExpression.StartOffset.HasValue) {
							if (assignment.StartOffset.HasValue) {
								assignment.StartOffset = System.Math.Min(assignment.StartOffset.Value, leftExpression.StartOffset.Value);
							}
							else {
								assignment.StartOffset = leftExpression.StartOffset.Value;
							}
						}
					}
					else {
						// Chaining needs the previous right side; a null one leaves the result as
						// it is and ignores this piece.
						Expression rightExpression = assignment.RightExpression;
						if ((rightExpression != null)) {
							// The target is wrapped in a tuple only once; isChained keeps later
							// pieces adding to the same tuple, so the cast below always sees it.
							if (!isChained) {
								assignment.LeftExpression = new TupleExpression() {
									StartOffset = leftExpression.StartOffset,
									EndOffset = leftExpression.EndOffset,
									Items = { leftExpression }
								};
								isChained = true;
							}
							TupleExpression targets = (TupleExpression)assignment.LeftExpression;
							// The previous right side becomes another target, and the tuple's end
							// grows to cover it.
							targets.Items.Add(rightExpression);
							if (rightExpression.EndOffset.HasValue) {
								if (targets.EndOffset.HasValue) {
									targets.EndOffset = System.Math.Max(targets.EndOffset.Value, rightExpression.EndOffset.Value);
								}
								else {
									targets.EndOffset = rightExpression.EndOffset.Value;
								}
							}
							// The new piece's right side replaces the old one, and the statement's
							// end is extended to it.
							rightExpression = childAssignment.RightExpression;
							assignment.RightExpression = rightExpression;
							if (((rightExpression != null) 
										&& rightExpression.EndOffset.HasValue)) {
								if (assignment.EndOffset.HasValue) {
									assignment.EndOffset = System.Math.Max(assignment.EndOffset.Value, rightExpression.EndOffset.Value);
								}
								else {
									assignment.EndOffset = rightExpression.EndOffset.Value;
								}
							}
						}
					}
					// Augmented assignments never chain, so the first accepted augmented piece
					// finishes the node.
					if ((operatorKind.Value != OperatorKind.None)) {
						return assignment;
					}
				}
				if ((assignment == null)) {
					return new ExpressionStatement() {
						StartOffset = leftExpression.StartOffset,
						EndOffset = leftExpression.EndOffset,
						Expression = leftExpression
					};
				}
				return assignment;
			}
		}
		
		/// <summary>
		/// Builds a ListExpression spanning all matches by the same rule as DictionaryNode. Two
		/// children with a trailing ComprehensionClauseBase give one ComprehensionExpression,
		/// otherwise every Expression child is an item. With no usable items the list is empty.
		/// </summary>
		private class ListNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				ListExpression list = new ListExpression() {
					StartOffset = matches.StartOffset,
					EndOffset = matches.EndOffset
				};
				IAstNodeMatch itemsMatch = matches.LastOrDefault();
				if (((itemsMatch != null) 
							&& ((itemsMatch.Node != null) 
							&& itemsMatch.Node.HasChildren))) {
					if (((itemsMatch.Node.Children.Count == 2) 
								&& (itemsMatch.Node.Children[1] is ComprehensionClauseBase))) {
						list.Items.Add(new ComprehensionExpression() {
							StartOffset = matches.StartOffset,
							EndOffset = matches.EndOffset,
							ChildExpression = itemsMatch.Node.Children[0] as Expression,
							Clause = itemsMatch.Node.Children[1] as ComprehensionClauseBase
						});
					}
					else {
						foreach (IAstNode child in itemsMatch.Node.Children) {
							Expression expression = child as Expression;
							if ((expression != null)) {
								list.Items.Add(expression);
							}
						}
					}
				}
				return list;
			}
		}
		
		/// <summary>
		/// Builds the node for a grouped form from the children of the last match. A single match
		/// gives an empty TupleExpression. Two children ending in a ComprehensionClauseBase give a
		/// GeneratorExpression. Two or more other children give a TupleExpression of the Expression
		/// children. Exactly one child, or no usable items, gives a ParenthesizedExpression, and
		/// its child is null in the latter case. Every result spans all matches.
		/// </summary>
		private class TupleNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				if ((matches.Count == 1)) {
					return new TupleExpression() {
						StartOffset = matches.StartOffset,
						EndOffset = matches.EndOffset
					};
				}
				Expression childExpression = null;
				IAstNodeMatch itemsMatch = matches.LastOrDefault();
				if (((itemsMatch != null) 
							&& ((itemsMatch.Node != null) 
							&& itemsMatch.Node.HasChildren))) {
					if (((itemsMatch.Node.Children.Count == 2) 
								&& (itemsMatch.Node.Children[1] is ComprehensionClauseBase))) {
						return new GeneratorExpression() {
							StartOffset = matches.StartOffset,
							EndOffset = matches.EndOffset,
							ChildExpression = new ComprehensionExpression() {
								StartOffset = matches.StartOffset,
								EndOffset = matches.EndOffset,
								ChildExpression = itemsMatch.Node.Children[0] as Expression,
								Clause = itemsMatch.Node.Children[1] as ComprehensionClauseBase
							}
						};
					}
					// Example: three Expression children give a three-item tuple, while a single
					// child falls through to the parenthesized case.
					if ((itemsMatch.Node.Children.Count > 1)) {
						TupleExpression tuple = new TupleExpression() {
							StartOffset = matches.StartOffset,
							EndOffset = matches.EndOffset
						};
						foreach (IAstNode child in itemsMatch.Node.Children) {
							Expression expression = child as Expression;
							if ((expression != null)) {
								tuple.Items.Add(expression);
							}
						}
						return tuple;
					}
					childExpression = itemsMatch.Node.Children[0] as Expression;
				}
				return new ParenthesizedExpression() {
					StartOffset = matches.StartOffset,
					EndOffset = matches.EndOffset,
					ChildExpression = childExpression
				};
			}
		}
		
		/// <summary>
		/// Folds a primary expression and its trailer list from left to right. Each attribute
		/// reference, invocation or slice takes the expression built so far as its target and
		/// becomes the new result. The first two also pull their start back to the target's start.
		/// Trailers of any other type are skipped. Exactly two matches are needed, and a trailer
		/// list with no children returns the primary alone.
		/// </summary>
		private class TrailerChainNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if (((matches == null) 
							|| (matches.Count != 2))) {
					return null;
				}
				Expression expression = matches[0].Node as Expression;
				if ((expression == null)) {
					return null;
				}
				if (!matches[1].Node.HasChildren) {
					return expression;
				}
				foreach (IAstNode trailer in matches[1].Node.Children) {
					AttributeReferenceExpression attributeReference = trailer as AttributeReferenceExpression;
					if ((attributeReference != null)) {
						attributeReference.TargetExpression = expression;
						if (((expression != null) 
									&& expression.StartOffset.HasValue)) {
							if (attributeReference.StartOffset.HasValue) {
								attributeReference.StartOffset = System.Math.Min(attributeReference.StartOffset.Value, expression.StartOffset.Value);
							}
							else {
								attributeReference.StartOffset = expression.StartOffset.Value;
							}
						}
						expression = attributeReference;
						continue;
					}
					InvocationExpression invocation = trailer as InvocationExpression;
					if ((invocation != null)) {
						invocation.TargetExpression = expression;
						if (((expression != null) 
									&& expression.StartOffset.HasValue)) {
							if (invocation.StartOffset.HasValue) {
								invocation.StartOffset = System.Math.Min(invocation.StartOffset.Value, expression.StartOffset.Value);
							}
							else {
								invocation.StartOffset = expression.StartOffset.Value;
							}
						}
						expression = invocation;
						continue;
					}
					SliceExpression slice = trailer as SliceExpression;
					if ((slice == null)) {
						continue;
					}
					// The slice itself becomes the result and is replaced below only when it turns
					// out to be a subscription.
					slice.TargetExpression = expression;
					expression = slice;
					if (!slice.HasItems) {
						continue;
					}
					// A slice counts as a plain subscription only when every item with a colon has
					// a lower bound of token 14021.
					bool isSubscription = true;
					// indexCount counts the items that have a lower bound; it decides below
					// whether the index is one expression or a tuple.
					int indexCount = 0;
					foreach (SliceItem item in slice.Items) {
						if (((item != null) 
									&& (item.HasFirstColon 
									&& ((item.LowerBoundExpression == null) 
									|| (item.LowerBoundExpression.Id != 14021))))) {
							isSubscription = false;
							break;
						}
						if ((item.LowerBoundExpression != null)) {
							indexCount = (indexCount + 1);
						}
					}
					if (isSubscription) {
						// The tuple is only used as the index when indexCount is not 1; it gets no
						// offsets of its own.
						TupleExpression indexTuple = new TupleExpression();
						SubscriptionExpression subscription = new SubscriptionExpression() {
							StartOffset = slice.StartOffset,
							EndOffset = slice.EndOffset,
							TargetExpression = slice.TargetExpression,
							IndexExpression = indexTuple
						};
						foreach (SliceItem item in slice.Items) {
							if (((item != null) 
										&& (item.LowerBoundExpression != null))) {
								// A single index is used directly, while several indexes are
								// wrapped in a tuple. Trailers after the subscription are
								// applied to it.
								if ((indexCount == 1)) {
									subscription.IndexExpression = item.LowerBoundExpression;
								}
								else {
									indexTuple.Items.Add(item.LowerBoundExpression);
								}
							}
						}
						expression = subscription;
					}
				}
				return expression;
			}
		}
		
		/// <summary>
		/// Builds a BoundName, reusing the labeled name node when it is a BoundName and otherwise
		/// creating one that ends where the matches end. The start is always set to the start of
		/// the matches. A dots node of length n puts n '.' characters before Original. Example:
		/// length 2 and Original "name" give "..name".
		/// </summary>
		private class BoundNameNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				IAstNodeMatch dotsMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(72820)));
				IAstNodeMatch nameMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(3494)));
				BoundName boundName = null;
				if (((nameMatch != null) 
							&& (nameMatch.Node != null))) {
					boundName = nameMatch.Node as BoundName;
				}
				if ((boundName == null)) {
					boundName = new BoundName();
					boundName.EndOffset = matches.EndOffset;
				}
				boundName.StartOffset = matches.StartOffset;
				if (((dotsMatch != null) 
							&& ((dotsMatch.Node != null) 
							&& (dotsMatch.Node.Length > 0)))) {
					boundName.Original = (new string('.', dotsMatch.Node.Length) + boundName.Original);
				}
				return boundName;
			}
		}
		
		/// <summary>
		/// Builds a SetExpression spanning all matches by the same rule as DictionaryNode. Two
		/// children with a trailing ComprehensionClauseBase give one ComprehensionExpression,
		/// otherwise every Expression child is an item. With no usable items the set is empty.
		/// </summary>
		private class SetNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				SetExpression set = new SetExpression() {
					StartOffset = matches.StartOffset,
					EndOffset = matches.EndOffset
				};
				IAstNodeMatch itemsMatch = matches.LastOrDefault();
				if (((itemsMatch == null) 
							|| ((itemsMatch.Node == null) 
							|| !itemsMatch.Node.HasChildren))) {
					return set;
				}
				if (((itemsMatch.Node.Children.Count == 2) 
							&& (itemsMatch.Node.Children[1] is ComprehensionClauseBase))) {
					set.Items.Add(new ComprehensionExpression() {
						StartOffset = matches.StartOffset,
						EndOffset = matches.EndOffset,
						ChildExpression = itemsMatch.Node.Children[0] as Expression,
						Clause = itemsMatch.Node.Children[1] as ComprehensionClauseBase
					});
				}
				else {
					foreach (IAstNode child in itemsMatch.Node.Children) {
						Expression expression = child as Expression;
						if ((expression != null)) {
							set.Items.Add(expression);
						}
					}
				}
				return set;
			}
		}
		
		/// <summary>
		/// Builds the node from the first child, then walks the matches from last to first and can
		/// only move the node's EndOffset earlier. In the default mode each earlier match end is
		/// taken, and the walk stops at the first match whose node has Id &gt; 0 or has children.
		/// Example: the node ends at 50, the last match has Id 0 and ends at 48, and the one before
		/// has Id &gt; 0 and ends at 45. The end goes to 48 and then to 45, and the walk stops
		/// there.
		/// </summary>
		private class SpanExtendingNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.ParentTreeConstructionNodeBase
		{
			/// <summary>
			/// When true, the first match node with children decides alone: the end moves to its
			/// last child's end if that is earlier, and the walk stops.
			/// </summary>
			private bool useLastChild;
			
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				ITreeConstructionNode childNode = this.Children.FirstOrDefault();
				if ((childNode == null)) {
					return null;
				}
				IAstNode node = childNode.CreateNode(matches);
				if (((node == null) 
							|| (!node.EndOffset.HasValue 
							|| ((matches == null) 
							|| (matches.Count <= 0))))) {
					// A node without an end offset, or an empty match collection, is returned
					// unchanged.
					return node;
				}
				for (int index = (matches.Count - 1); (index >= 0); index = (index - 1)) {
					IAstNodeMatch match = matches[index];
					if (((match == null) 
								|| (match.Node == null))) {
						continue;
					}
					if (useLastChild) {
						if (match.Node.HasChildren) {
							IAstNode lastChild = match.Node.Children.LastOrDefault();
							if (((lastChild != null) 
										&& (lastChild.EndOffset.HasValue 
										&& (lastChild.EndOffset.Value < node.EndOffset.Value)))) {
								node.EndOffset = lastChild.EndOffset;
							}
							return node;
						}
					}
					else if ((match.Node.EndOffset.HasValue 
								&& (match.Node.EndOffset.Value < node.EndOffset.Value))) {
						node.EndOffset = match.Node.EndOffset;
					}
					if (((match.Node.Id > 0) 
								|| match.Node.HasChildren)) {
						return node;
					}
				}
				return node;
			}
		}
		
		/// <summary>
		/// Nests with-statements: the items of the inner match are linked from last to first, so
		/// each one wraps the one after it and the innermost wraps the body. The outer labeled
		/// statement then wraps that chain, or the body alone. Example: outer A, inner items B and
		/// C, and body S give A containing B containing C containing S. Each end offset grows to
		/// cover its child. Without an outer statement the inner chain is returned, which is null
		/// if there were no inner items.
		/// </summary>
		private class WithStatementNode : QuaneniaSoftware.Text.Parsing.LLParser.Implementation.TreeConstructionNodeBase
		{
			public override IAstNode CreateNode(IAstNodeMatchCollection matches)
			{
				if ((matches == null)) {
					return null;
				}
				WithStatement withStatement = null;
				Statement body = null;
				IAstNodeMatch bodyMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(72996)));
				if (((bodyMatch != null) 
							&& (bodyMatch.Node != null))) {
					body = bodyMatch.Node as Statement;
				}
				IAstNodeMatch innerItemsMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(72974)));
				if (((innerItemsMatch != null) 
							&& ((innerItemsMatch.Node != null) 
							&& innerItemsMatch.Node.HasChildren))) {
					// Walking backwards lets each item take the item after it, already linked, as
					// its child; non-WithStatement items are skipped.
					for (int index = (innerItemsMatch.Node.Children.Count - 1); (index >= 0); index = (index - 1)) {
						WithStatement innerStatement = innerItemsMatch.Node.Children[index] as WithStatement;
						if ((innerStatement == null)) {
							continue;
						}
						innerStatement.ChildStatement = (withStatement ?? body);
						withStatement = innerStatement;
						if ((withStatement.EndOffset.HasValue 
									&& ((withStatement.ChildStatement != null) 
									&& (withStatement.ChildStatement.EndOffset.HasValue 
									&& (withStatement.EndOffset.Value < withStatement.ChildStatement.EndOffset.Value))))) {
							withStatement.EndOffset = withStatement.ChildStatement.EndOffset.Value;
						}
					}
				}
				IAstNodeMatch outerMatch = matches.FirstOrDefault(m => (m.Label == CryptoHelper.DecodeResourceString(19232)));
				if (((outerMatch == null) 
							|| (outerMatch.Node == null))) {
					return withStatement;
				}
				WithStatement outerStatement = outerMatch.Node as WithStatement;
				if ((outerStatement == null)) {
					return withStatement;
				}
				outerStatement.ChildStatement = (withStatement ?? body);
				withStatement = outerStatement;
				// The outer statement's start is pulled back to the start of the whole match when
				// it begins later.
				if ((withStatement.StartOffset.HasValue 
							&& (withStatement.StartOffset.Value > matches.StartOffset))) {
					withStatement.StartOffset = matches.StartOffset;
				}
				if ((withStatement.EndOffset.HasValue 
							&& ((withStatement.ChildStatement != null) 
							&& (withStatement.ChildStatement.EndOffset.HasValue 
							&& (withStatement.EndOffset.Value < withStatement.ChildStatement.EndOffset.Value))))) {
					withStatement.EndOffset = withStatement.ChildStatement.EndOffset.Value;
				}
				return withStatement;
			}
		}
	}
}
