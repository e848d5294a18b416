/*
 * Parses a change-case command: the case and to keywords, one of upper, lower or title, and an
 * optional FOR clause listing source columns. When the clause is present, its parsed columns are
 * appended to the AtlChangeCase columns.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using Antlr4.Runtime;
using Selmerel.RulesEngine;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Localization;

using static Selmerel.Parser.IntellisenseTypes;

namespace Selmerel.Parser
{
	public class AtlChangeCaseCommandParser : AtlCommandParserWithDestinationDataset
	{
		public AtlChangeCaseCommandParser(System.IO.TextReader reader) : base(reader) { }
		public AtlChangeCaseCommandParser(string expr) : base(expr) { }
		public AtlChangeCaseCommandParser(LexerBase lexer) : base(lexer) { }

		protected override AtlCommand Parse()
		{
			
			Accept(CompoundKeywords(LexerTokenKind.Case, LexerTokenKind.To));
			Accept(Reserved(LexerTokenKind.To));
			AtlChangeCase acc = new AtlChangeCase();
			LexerTokenKind[] stringNumAcceptedTokens = { LexerTokenKind.Upper, LexerTokenKind.Lower, LexerTokenKind.Title };

			// Only checks the current token here; ParseChangeCaseType reads its kind and then
			// advances past it.
			Expect(Reserved(stringNumAcceptedTokens));
			acc.AlphaCase = ParseChangeCaseType();
			var selectedColumn = ParseIfTokenFound(Reserved(LexerTokenKind.For), ()=>ParseSelectedSourceColumns(1));
			// Without a FOR clause, the columns on the new AtlChangeCase are left as constructed.
			if (selectedColumn is not null)   
			{
				acc.Columns.Nodes.AddRange(selectedColumn.Nodes);
			}
			return acc;
		}

		private AlphaCase ParseChangeCaseType()
		{
			AlphaCase acc = this.Lexer.TokenKind switch
			{
				LexerTokenKind.Upper => AlphaCase.Upper,
				LexerTokenKind.Lower => AlphaCase.Lower,
				LexerTokenKind.Title => AlphaCase.Title,
				_ => throw ParserException(LangErrorType.UnexpectedToken, null)
			};
			ReadNextToken();
			return acc;
		}
	}
}
