/*
 * Parses expression text into an AeExpression by entering the Or production of ParserBase.
 * ParseExpression reads the first token itself and rejects anything left before Eof.
 * ParseEmbeddedExpression assumes the caller has already read the current token, and it leaves any
 * trailing tokens for the caller to handle.
 */
using System.Collections.Generic;
using System.IO;

using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public class ExpressionParser : ParserBase
	{
		public ExpressionParser(TextReader reader) : base(reader)
		{
		}

		public ExpressionParser(string expr) : base(expr)
		{
		}

		public ExpressionParser(IEnumerable<LexerToken> tokens) : base(tokens)
		{
		}

		public ExpressionParser(LexerBase lexer) : base(lexer)
		{
		}

		public AeExpression ParseExpression()
		{
			Lexer.Read();         // parser assumes the token buffer is not empty.
			SetExpressionStart(ParserProductType.Expression);
			var n = Process(Or);
			if (Lexer.Token.Kind != LexerTokenKind.Eof)
				throw ParserException(LangErrorType.UnexpectedToken);
			return n;
		}

		public AeExpression ParseEmbeddedExpression()
		{
			SetExpressionStart(ParserProductType.Expression);
			return Process(Or);
		}
	}
}
