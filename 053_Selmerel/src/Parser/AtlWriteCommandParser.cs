/*
 * Parses a WRITE command: one of the EXCEL, DELIMITED or LOG keywords, followed by the file
 * information for that target. It returns the matching write node holding that information. A
 * semicolon is the only token that ends the command.
 */
using System.Collections.ObjectModel;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using static Selmerel.Parser.IntellisenseTypes;

namespace Selmerel.Parser
{
	public class AtlWriteCommandParser : AtlCommandParser
	{
		/// <summary>
		/// Exposed to the base parser only through a read-only wrapper, so the terminator set
		/// cannot be changed from outside.
		/// </summary>
		private List<LexerTokenKind> _terminatingTokens = [LexerTokenKind.Semicolon];
		protected override ReadOnlyCollection<LexerTokenKind> TerminatingTokens => _terminatingTokens.AsReadOnly();

		public AtlWriteCommandParser(TextReader reader) : base(reader)
		{ }

		public AtlWriteCommandParser(string expr) : base(expr)
		{ }

		public AtlWriteCommandParser(LexerBase lexer) : base(lexer)
		{ }

		protected override AtlCommand Parse()
		{
			Expect(Reserved([LexerTokenKind.Excel, LexerTokenKind.Delimited, LexerTokenKind.Log]));

			// The kind is captured before ReadNextToken advances, because the file-info parsers
			// start at the token after the keyword.
			var kind = Lexer.TokenKind;

			ReadNextToken();

			AtlFileInfo fileInfo;

			switch (kind)
			{
				case LexerTokenKind.Excel:
					fileInfo = ParseExcelFileInfo<AtlFilePath>(LexerTokenKind.Semicolon);
					return new AtlWriteToExcel { FileInfo = fileInfo };

				case LexerTokenKind.Delimited:
					fileInfo = ParseDelimitedFileInfo<AtlFilePath>();
					return new AtlWriteToDelimited() { FileInfo = fileInfo };

				case LexerTokenKind.Log:
					fileInfo = ParseRecordLevelLogFileInfo<AtlFilePath>(LexerTokenKind.Semicolon);
					return new AtlWriteToRecordLevelLog() { FileInfo = fileInfo };

				default:
					throw new AtlException(Lexer.Token.TextRange, Localizable.Messages.OnlyExcelDelimitedSupported.Text);
			}
		}
	}
}
