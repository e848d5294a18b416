/*
 * Parses the rest of an add-column command: it requires the column keyword, reads the new column's
 * name and gives the column a default constant expression. It then reads optional at, value,
 * header and type clauses in any order until the command ends. The list of accepted kinds shrinks
 * as clauses are read.
 */
using System.Linq;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public class AtlAddColumnParser : AtlCommandParserWithDestinationDataset
	{
		public AtlAddColumnParser(LexerBase lexer) : base(lexer) { }

		protected override AtlCommand Parse()
		{
			Accept(IntellisenseTypes.Reserved(LexerTokenKind.Column));
			
			var addColumnCommand = new AtlAddColumn(ParseNewColumnWithName());

			// This default keeps an expression on a column that has no value clause; a value
			// clause replaces it.
			addColumnCommand.Column.Expression = new AtlExpression(new AeConstant("''", "''", removeQuotes: true));

			ParseOptionalNewColumnProperties(addColumnCommand.Column);
			
			return addColumnCommand;
		}

		private void ParseOptionalNewColumnProperties(AtlColumn column)
		{
			var expectedTokens = new[] { LexerTokenKind.Semicolon, LexerTokenKind.At, LexerTokenKind.Value, LexerTokenKind.Header, LexerTokenKind.Type, LexerTokenKind.Into };
			
			void ParseOptionalTokens()
			{
				Expect(IntellisenseTypes.Reserved(expectedTokens));
				var token = Lexer.TokenKind;
				// Removing the kind just read means a repeated at, value, header or type is no
				// longer among the expected kinds on the next pass.
				expectedTokens = expectedTokens.Where(item => item != token).ToArray();
				ReadNextToken();

				switch (token)
				{
					case LexerTokenKind.At:
						column.Index = ParseIndex();
						break;
					case LexerTokenKind.Value:
						column.Expression = ParseAtlExpression();
						break;
					case LexerTokenKind.Header:
						column.Header = ParseHeader();
						break;
					case LexerTokenKind.Type:
						column.DataType = ParseAtlDataType();
						break;
					default:
						throw ParserException(LangErrorType.UnexpectedToken);
				}
			}

			while (!IsCommandEnd())
			{
				ParseOptionalTokens();
			}
		}

		protected override AeConstant ParseIndex()
		{
			Expect(IntellisenseTypes.IntegerConstant(AtlTokenDescription.Index));
			return ParseInteger();
		}

		protected override AeIdentifier ParseHeader()
		{
			Expect(IntellisenseTypes.IdentifierQuickInfo(AtlTokenDescription.ColumnHeader));
			return ParseIdentifier();
		}
	}
}
