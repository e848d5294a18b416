using System;

namespace Selmerel.RulesEngine
{
	/// <summary>
	/// Used to return remaining expression as is e.g. in case of string interpolation.
	/// </summary>
	[Serializable]
	public class AeSnippet : AeExpression
	{
		/// <summary>
		/// The text is kept verbatim and rendered back unchanged.
		/// </summary>
		public AeSnippet(string snippetText)
		{
			this.Text = snippetText;
		}

		public string Text { get; }

		internal override string ExpressionText => Text;

		public override AeExpression Accept(AeRewriterBase rewriter)
		{
			return rewriter.Snippet(this);
		}

		public override void Accept(AeVisitorBase visitor)
		{
			visitor.Snippet(this);
		}
	}
}
