using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python parenthesized expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class ParenthesizedExpression : Expression
	{
		private Expression childExpression;
		/// <inheritdoc/>
		public override int Id => 14040;

		/// <summary>
		/// Gets child <see cref="IAstNode"/> nodes.
		/// </summary>
		/// <returns>An enumerator over the child <see cref="IAstNode"/> nodes.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseChildren = base.GetChildrenEnumerator();
			if (baseChildren != null) {
				while (baseChildren.MoveNext())
					yield return baseChildren.Current;
			}

			if (this.childExpression != null)
				yield return this.childExpression;
		}
		/// <summary>
		/// Gets or sets the expression within the parentheses.
		/// </summary>
		public Expression ChildExpression {
			get => this.childExpression;
			set => this.childExpression = value;
		}
	}
}
