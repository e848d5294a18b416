/*
 * Exception for ATL parse and verification errors. Each constructor forwards to LangException,
 * including the form that reports an unexpected token along with the tokens expected instead.
 */
using System;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl
{
	[Serializable()]
	public class AtlException : LangException
	{
		public AtlException(string message)
			: base(message) { }

        public AtlException(EditorTextRange textRange, string message) : base(textRange, message)
        {
        }

        public AtlException(string message, Exception innerException)
            : base(message, innerException) { }

		public AtlException(LangErrorType errorType, LexerToken token, params IExpectedToken[] expectedTokens)
            : base(errorType, token, expectedTokens) { }
	}
}
