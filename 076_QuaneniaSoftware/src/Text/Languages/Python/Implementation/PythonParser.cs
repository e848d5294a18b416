using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Linq;

namespace QuaneniaSoftware.Text.Languages.Python.Implementation {
	/// <summary>
	/// Provides parsing services for <c>Python</c> source.
	/// </summary>
	public partial class PythonParser : LLParserBase {
		
		private static CachedLexerParser _staticParserExpression;
		
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="PythonParser"/> class.
		/// </summary>
		/// <param name="grammar">A <see cref="Grammar"/>.</param>
		public PythonParser() : this(new PythonGrammar()) {}

		public PythonParser(Grammar grammar) : base(grammar) {}
		#endregion
		
		#region Methods
		/// <summary>
		/// Creates new <see cref="IParseData"/>.
		/// </summary>
		/// <param name="request">The <see cref="IParseRequest"/> associated with the parse.</param>
		/// <param name="state">The <see cref="IParserState"/> associated with the parse.</param>
		/// <returns>A new <see cref="IParseData"/> instance.</returns>
		protected override IParseData CreateParseData(IParseRequest request, IParserState state) {
			var result = new PythonParseData();
			this.InitializeParseData(result, state);
			return result;
		}

		/// <summary>
		/// Creates an <see cref="ITokenReader"/> instance.
		/// </summary>
		/// <param name="reader">The <see cref="ITextBufferReader"/> to use for input.</param>
		/// <returns>An <see cref="ITokenReader"/> instance.</returns>
		public override ITokenReader CreateTokenReader(ITextBufferReader reader) {
			return new PythonTokenReader(reader, new PythonLexer());
		}

		/// <summary>
		/// Initializes a specified <see cref="IParserState"/>.
		/// </summary>
		/// <param name="state">The <see cref="IParserState"/> to initialize.</param>
		/// <param name="request">The <see cref="IParseRequest"/> associated with the parse.</param>
		protected override void InitializeParserState(IParserState state, IParseRequest request) {
			base.InitializeParserState(state, request);

			// Cache parse error ignorable token IDs for faster searching at parse time
			// Lexical error token ID: -1, LineContinuation: 14002, LineTerminator: 14001
			if (state != null) {
				state.UntargetableParseErrorTokenIds = new int[] { -1, 14002, 14001 };

				// We need to set the TabSize on the PythonTokenReader based on the value in the request's document (if it is a text document)
				if (request != null && request.Snapshot != null && request.Snapshot.Document != null && state.TokenReader is PythonTokenReader)
					((PythonTokenReader)state.TokenReader).TabSize = request.Snapshot.Document.TabSize;
			}
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// Parses the specified text as an expression.
		/// </summary>
		/// <param name="text">The source expression.</param>
		/// <returns>The <see cref="IPythonParseData"/> that resulted from the parse operation.</returns>
		public static IPythonParseData ParseExpression(string text) {
			if (_staticParserExpression == null)
				_staticParserExpression = new CachedLexerParser();
			var reader = new QuaneniaSoftware.Text.Implementation.StringTextBufferReader(text);
			var parseDataKey = Guid.NewGuid();
			return _staticParserExpression.Parse(new ParseRequest(parseDataKey.ToString(), reader, _staticParserExpression, null)) as IPythonParseData;
		}
		#endregion

		#region Private Nested Classes
		/// <summary>
		/// Provides a <see cref="PythonParser" /> that reuses a single lexer for every token reader it creates.
		/// </summary>
		private class CachedLexerParser : PythonParser {

			private PythonLexer _lexer;
			
			public override ITokenReader CreateTokenReader(ITextBufferReader reader) {
                // Create the lexer once and reuse it for later parses
                if (_lexer == null)
                    _lexer = new PythonLexer();
                return new PythonTokenReader(reader, _lexer);
			}

		}
		#endregion
	}
}
