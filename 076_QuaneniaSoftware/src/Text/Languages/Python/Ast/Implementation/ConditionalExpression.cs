using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python conditional expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class ConditionalExpression : Expression
	{
		private Expression trueExpression;
		/// <inheritdoc/>
		public override int Id => 14015;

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

			if (this.trueExpression != null)
				yield return this.trueExpression;
		}
		/// <summary>
		/// Gets or sets the expression whose value is taken when the condition is true.
		/// </summary>
		public Expression TrueExpression {
			get => this.trueExpression;
			set => this.trueExpression = value;
		}
	}
}
