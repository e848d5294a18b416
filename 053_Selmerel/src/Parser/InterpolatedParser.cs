/*
 * Parses interpolated text by building an InterpolatedLexer over the given reader or string and
 * delegating to ParserBase's Interpolated production.
 */
using System.IO;
using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public class InterpolatedParser : ParserBase
	{
		public InterpolatedParser(TextReader reader) : base(new InterpolatedLexer(reader))
		{
		}

		public InterpolatedParser(string expr) : base(new InterpolatedLexer(new StringReader(expr)))
		{
		}

		public AeExpression ParseInterpolated()
		{
			return Interpolated();
		}
	}
}
