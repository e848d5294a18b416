/*
 * A plain data holder for autocomplete results: a token-kind array that starts empty rather than
 * null, a completion type, and two strings.
 */
using Selmerel.Core;
using Selmerel.Parser;
using System;

namespace Selmerel.Parser
{
	public class AutoCompleteInfo
	{
		public LexerTokenKind[] ExpectedTokens { get; set; } = Array.Empty<LexerTokenKind>();

		public AutoCompleteType AutoCompleteType { get; set; }
		public string IdentifierPrefix { get; set; }

		public string FromClauseTable { get; set; }
	}
}
