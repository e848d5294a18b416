using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	/// <summary>
	/// An implementation of an <see cref="ITokenReader"/> for <c>Python</c>.
	/// </summary>
	public class PythonTokenReader : MergableTokenReader {
		 
		#region Private Nested Class "TokenScope"
		 
		/// <summary>
		/// Encapsulates the state of the reader.
		/// </summary>
		private class TokenScope {
			private Stack<IToken> _pendingTokenStack;
			private List<int> _pendingTokenIDs;
			private Stack<int> _indentLevels;
			private bool _isAtLineStart;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="TokenScope"/> class.
			/// </summary>
			public TokenScope() {
				this.SetTokenStack(new Stack<IToken>());
				this.SetIndentStack(new Stack<int>());
				this.GetIndentStack().Push(0);
				this.SetAtLineStart(true);
			}
			
			/// <summary>
			/// Initializes a new instance of the <see cref="TokenScope"/> class.
			/// </summary>
			/// <param name="source">The <see cref="TokenScope"/> to copy.</param>
			/// <exception cref="System.ArgumentNullException">
			/// The <paramref name="source"/> parameter is <see langword="null"/>.
			/// </exception>
			public TokenScope(TokenScope source) {
				if (source == null)
					throw new ArgumentNullException(nameof(source));
				
				this.SetTokenStack(source.GetTokenStack() is null ? null : new Stack<IToken>(source.GetTokenStack().Reverse()));
				this.SetLookaheadIds(source.GetLookaheadIds() is null ? null : new List<int>(source.GetLookaheadIds()));
				this.SetIndentStack(source.GetIndentStack() is null ? null : new Stack<int>(source.GetIndentStack().Reverse()));
				this.SetAtLineStart(source.IsAtLineStart());
			}
			
			/// <summary>
			/// Gets the stack of tokens that have been pushed back for rereading.
			/// </summary>
			public Stack<IToken> GetTokenStack() {
				return _pendingTokenStack;
			}
			
			private void SetTokenStack(Stack<IToken> value) {
				_pendingTokenStack = value;
			}
			
			/// <summary>
			/// Clears the expected closing token IDs.
			/// </summary>
			public void ClearLookahead() {
				if (this.GetLookaheadIds() is null)
					return;
				
				if (this.GetLookaheadIds().Count > 0)
					this.GetLookaheadIds().Clear();
			}
			
			/// <summary>
			/// Gets the list of closing token IDs that are expected, the innermost first.
			/// </summary>
			public List<int> GetLookaheadIds() {
				return _pendingTokenIDs;
			}
			
			private void SetLookaheadIds(List<int> value) {
				_pendingTokenIDs = value;
			}
			
			/// <summary>
			/// Gets the levels of indentation.
			/// </summary>
			public Stack<int> GetIndentStack() {
				return _indentLevels;
			}
			
			private void SetIndentStack(Stack<int> value) {
				_indentLevels = value;
			}
			
			/// <summary>
			/// Indicates whether any closing token IDs are expected.
			/// </summary>
			public bool HasLookahead() {
				return (this.GetLookaheadIds() is not null) && (this.GetLookaheadIds().Count > 0);
			}
			
			/// <summary>
			/// Indicates that the current line is new and doesn't contain any characters yet.
			/// </summary>
			public bool IsAtLineStart() {
				return _isAtLineStart;
			}
			
			/// <summary>
			/// Sets whether the current line is new and doesn't contain any characters yet.
			/// </summary>
			public void SetAtLineStart(bool value) {
				_isAtLineStart = value;
			}
			
			/// <summary>
			/// Gets the current indent level.
			/// </summary>
			public int GetCurrentIndent() => (this.GetIndentStack() is null) ? 0 : ((this.GetIndentStack().Count > 0) ? this.GetIndentStack().Peek() : 0);
			
			/// <summary>
			/// Called when a closing token is read to remove the expected closing token IDs up to and including it.
			/// </summary>
			public void ConsumeLookahead(int id) {
				int index =
					(this.GetLookaheadIds() is null) ? -1 :
					this.GetLookaheadIds().IndexOf(id);

				if (index != -1)
					this.GetLookaheadIds().RemoveRange(0, index + 1);
			}
			
			/// <summary>
			/// Removes the current indent level, keeping the outermost one.
			/// </summary>
			public void PopIndent() {
				if ((this.GetIndentStack() is not null) && (this.GetIndentStack().Count > 1))
					this.GetIndentStack().Pop();
			}

			/// <summary>
			/// Adds an expected closing token ID in front of the others.
			/// </summary>
			public void PrependLookahead(int id) {
				if (this.GetLookaheadIds() is null)
					this.SetLookaheadIds(new List<int>());

				this.GetLookaheadIds().Insert(0, id);
			}
			
			/// <summary>
			/// Called when a new indent level is beginning.
			/// </summary>
			public void PushIndent(int level) {
				if (this.GetIndentStack() != null)
					this.GetIndentStack().Push(level);
			}
			
		}
		
		#endregion
		
		#region Fields
		 
		private TokenScope _state;
		private Stack<TokenScope> _states;
		private int _tabSize;
		
		#endregion
		
		#region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PythonTokenReader"/> class.
        /// </summary>
        /// <param name="reader">The <see cref="ITextBufferReader"/> to use for input.</param>
        /// <param name="rootLexer">The root <see cref="IMergableLexer"/>.</param>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lexer")]
		public PythonTokenReader(ITextBufferReader reader, IMergableLexer rootLexer) : base(reader, rootLexer) {
			this._tabSize = 4;
			this._state = new TokenScope();
			this._states = new Stack<TokenScope>();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Creates a token with the specified ID at the position of the specified <see cref="IMergableToken"/>.
		/// </summary>
		/// <param name="mergableToken">An <see cref="IMergableToken"/>.</param>
		/// <param name="pendingTokenID">The ID of the token to create.</param>
		/// <returns>A new <see cref="IToken"/> instance.</returns>
		private static IToken CreateStateToken(IMergableToken mergableToken, int pendingTokenID) {
            if (mergableToken.Id == -1)
                return new MergableToken(mergableToken.StartOffset, 0, mergableToken.StartPosition, mergableToken.StartPosition, MergableLexerFlags.None, mergableToken.LexicalState, new LexicalStateTokenData(mergableToken.LexicalState, pendingTokenID));

			// Build a 1-character long token
			return new MergableToken(mergableToken.StartOffset, 1, mergableToken.StartPosition, 
				new TextPosition(mergableToken.StartPosition.Line, mergableToken.StartPosition.Character + 1, false), 
				MergableLexerFlags.None, 
				mergableToken.LexicalState, new LexicalStateTokenData(mergableToken.LexicalState, pendingTokenID));
		}

		/// <summary>
		/// Returns the next token in the normal token stream.
		/// </summary>
		/// <returns>
		/// An <see cref="IToken"/>.
		/// </returns>
		private IToken GetNextNormalToken() {
			if (this._state.GetTokenStack().Count > 0)
				return this._state.GetTokenStack().Pop();

			return base.GetNextToken();
		}

		/// <summary>
		/// Called when a new line is beginning.
		/// </summary>
		private void HandleLineStart() {
			this._state.SetAtLineStart(true);
		}

		/// <summary>
		/// Closes all indent levels when a line starts without leading whitespace.
		/// </summary>
		/// <param name="token">An <see cref="IToken"/>.</param>
		/// <returns>A <see cref="PythonTokenId.Dedent"/> token if indent levels were closed; otherwise, <paramref name="token"/>.</returns>
		private IToken ManglePendingTokenIDsOrBeginningOfLine(IToken token) {
			// Only the first token on a line can close indent levels
			if (!this._state.IsAtLineStart())
				return token;

			this._state.SetAtLineStart(false);

			// Indentation is ignored inside brackets
			if (this._state.HasLookahead())
				return token;

			if (this._state.GetCurrentIndent() <= 0)
				return token;

			var mergableToken = token as IMergableToken;
			if (ReferenceEquals(mergableToken, null))
				return token;

			// Keep the token for the next read and return a dedent for each open indent level
			this._state.GetTokenStack().Push(token);
			this._state.PopIndent();
			while (this._state.GetCurrentIndent() > 0) {
				this._state.GetTokenStack().Push(CreateStateToken(mergableToken, PythonTokenId.Dedent));
				this._state.PopIndent();
			}
			return CreateStateToken(mergableToken, PythonTokenId.Dedent);
		}

		/// <summary>
		/// Called when a <see cref="PythonTokenId.Whitespace"/> token is read to see if the current state needs to be updated.
		/// </summary>
		/// <param name="token">An <see cref="IToken"/>.</param>
		/// <returns>An <see cref="IToken"/> if the stream should notify the caller; otherwise, <see langword="null"/>.</returns>
		private IToken HandleWhitespace(IToken token) {
			// Only whitespace at the start of a line can indicate an indent or dedent
			if (!this._state.IsAtLineStart())
				return null;

			this._state.SetAtLineStart(false);

			var mergableToken = token as IMergableToken;
			if (mergableToken == null)
				return null;

			var level = 0;
			string text = this.GetTokenText(token);
			int count = text.Length;
			for (var i = 0; i < count; i++) {
				switch (text[i]) {
					case '\t':
						level += this._tabSize - (level % this._tabSize);
						break;
					case ' ':
						level++;
						break;
				}
			}

			// Look at the token that follows the whitespace and keep it for the next read
			var nextToken = base.GetNextToken();
			this._state.GetTokenStack().Push(nextToken);
			int nextTokenId = nextToken.Id;

			// Blank lines, line continuations and comments don't change the indentation
			if ((nextTokenId == -1) || (nextTokenId == PythonTokenId.LineTerminator) || (nextTokenId == PythonTokenId.LineContinuation))
				return null;
			if ((nextTokenId == PythonTokenId.CommentSingleLine) || (level == this._state.GetCurrentIndent()))
				return null;

			if (level >= this._state.GetCurrentIndent()) {
				this._state.PushIndent(level);
				return CreateStateToken(mergableToken, PythonTokenId.Indent);
			}

			// Return a dedent for each indent level that is deeper than the new level
			this._state.PopIndent();
			while (level < this._state.GetCurrentIndent()) {
				this._state.GetTokenStack().Push(CreateStateToken(mergableToken, PythonTokenId.Dedent));
				this._state.PopIndent();
			}
			return CreateStateToken(mergableToken, PythonTokenId.Dedent);
		}

		/// <summary>
		/// Returns the next <see cref="IToken"/> in the token stream.
		/// </summary>
		/// <returns>An <see cref="IToken"/>.</returns>
		protected override IToken GetNextToken() {
			// Call a different GetToken method if there is a pending token
			var token = this.GetNextNormalToken();

			while (!this.IsAtEnd) {
				switch (token.Id) {
					case PythonTokenId.Whitespace:
						if (!this._state.HasLookahead()) {
							token = this.HandleWhitespace(token);
							
							if (token != null)
								return token;
						}

						// Skip any whitespace
						token = this.GetNextNormalToken();
						break;

					case PythonTokenId.LineContinuation:	// Always skip line-continuations
						token = base.GetNextToken();
						break;
					case PythonTokenId.CommentSingleLine:
						// Comments are skipped and don't affect the indentation
						this.HandleLineStart();

						token = base.GetNextToken();
						break;
					case PythonTokenId.LineTerminator:
						// A new line begins
						this.HandleLineStart();

						if (this._state.HasLookahead()) {
							// Line terminators inside brackets are skipped
							token = base.GetNextToken();
						}
						else
							// Otherwise, return the line termination
							return token;
						break;

					// Track opening characters that open a scope
					case PythonTokenId.OpenCurlyBrace:
						// Remember the expected closing token ID
						token = this.ManglePendingTokenIDsOrBeginningOfLine(token);
						if (token.Id == PythonTokenId.OpenCurlyBrace)
							this._state.PrependLookahead(PythonTokenId.CloseCurlyBrace);
						return token;

					case PythonTokenId.OpenParenthesis:
						// Remember the expected closing token ID
						token = this.ManglePendingTokenIDsOrBeginningOfLine(token);
						if (token.Id == PythonTokenId.OpenParenthesis)
							this._state.PrependLookahead(PythonTokenId.CloseParenthesis);
						return token;

					case PythonTokenId.OpenSquareBrace:
						// Remember the expected closing token ID
						token = this.ManglePendingTokenIDsOrBeginningOfLine(token);
						if (token.Id == PythonTokenId.OpenSquareBrace)
							this._state.PrependLookahead(PythonTokenId.CloseSquareBrace);
						return token;


					// Track closing characters that close a scope
					case PythonTokenId.CloseCurlyBrace:
					case PythonTokenId.CloseParenthesis:
					case PythonTokenId.CloseSquareBrace:
						token = this.ManglePendingTokenIDsOrBeginningOfLine(token);

						// Notify state that we've got an expected or unexpected closing tag
						this._state.ConsumeLookahead(token.Id);

						return token;

					case PythonTokenId.KeywordClass: case PythonTokenId.KeywordDef:
						// A class or function definition ends any open bracket scope
						this._state.ClearLookahead();
						return this.ManglePendingTokenIDsOrBeginningOfLine(token);

					default:
						return this.ManglePendingTokenIDsOrBeginningOfLine(token);
				}
			}
			return token;
		}

		/// <summary>
		/// Returns the token reader to its previous position.
		/// </summary>
		public override bool Pop() {
			if (base.Pop()) {
				this.PopState();
				return true;
			}
			return false;
		}
		
		/// <summary>
        /// Associates the current token reader state with the next <see cref="Pop"/> call.
        /// </summary>
        /// <remarks>The effect of calling this method is notated in the remarks for the <see cref="Pop"/> method.</remarks>
		public override void Push() {
            base.Push();
            this.PushState();
		}

		/// <summary>
		/// Pops the last state off the stack and restores it.
		/// </summary>
		private void PopState() {
			if ((this._states is null) || (this._states.Count <= 0))
				return;
			
			this._state = this._states.Pop();
		}

		/// <summary>
		/// Pushes the current state onto the stack for later use.
		/// </summary>
		private void PushState() {
			this._states.Push(new TokenScope(this._state));
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the tab size.
		/// </summary>
		/// <value>The tab size.</value>
		public int TabSize {
			get {
				return this._tabSize;
			}
			set {
				this._tabSize = Math.Max(1, value);
			}
		}
		#endregion

	}
}
