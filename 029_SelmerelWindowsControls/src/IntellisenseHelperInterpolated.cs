/*
 * Expression completion for interpolated text. It tokenizes with InterpolatedLexer and offers
 * completion only where the token is inside a parameter.
 */
using QuaneniaSoftware.SyntaxEditor;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
	class IntellisenseHelperInterpolated : IntellisenseHelperExpression
	{
		public IntellisenseHelperInterpolated(LanguageEditorManager manager, NetInterpreter interpreter)
			:base(manager, interpreter, true, false)
		{
		}

		protected override LexerBase CreateLexer(string str)
		{
			return new InterpolatedLexer(new System.IO.StringReader(str));
		}

		protected override bool IsIntellisenseEnabled(LexerToken token)
		{
			return token.IsInsideParameter();
		}
	}
}
