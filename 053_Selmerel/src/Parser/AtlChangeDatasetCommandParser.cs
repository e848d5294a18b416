/*
 * Parses a dataset keyword followed by a source dataset reference into an AtlUseDataset. Unlike
 * the other command parsers, it derives from the plain AtlCommandParser base.
 */
using System.IO;
using Antlr4.Runtime;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Localization;
using static Selmerel.Parser.IntellisenseTypes;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public class AtlChangeDatasetCommandParser : AtlCommandParser
	{
		public AtlChangeDatasetCommandParser(System.IO.TextReader reader) : base(reader) { }
		public AtlChangeDatasetCommandParser(string expr) : base(expr) { }
		public AtlChangeDatasetCommandParser(LexerBase lexer) : base(lexer) { }

		protected override AtlCommand Parse()
		{
			Accept(Reserved(LexerTokenKind.Dataset));

			return new AtlUseDataset(ParseSourceDataset());
		}
	}
}
