/*
 * Wraps ParserBase around an InterpolatedLexer built from a reader or string, and returns the base
 * class's Interpolated production result unchanged.
 */
using System.IO;

using Selmerel.RulesEngine;

namespace Selmerel.Parser
{
	public class InterpolatedLiteralParser : ParserBase
	{
		public InterpolatedLiteralParser(TextReader reader) : base(new InterpolatedLexer(reader))
		{
		}

		public InterpolatedLiteralParser(string expr) : base(new InterpolatedLexer(new StringReader(expr)))
		{
		}

		public AeExpression ParseInterpolated()
		{
			return Interpolated();
		}
	}
}
