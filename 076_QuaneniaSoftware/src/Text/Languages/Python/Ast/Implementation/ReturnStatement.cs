using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python return statement.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class ReturnStatement : Statement
	{
		private Expression expression;
		/// <inheritdoc/>
		public override int Id => 14044;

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

			if (this.expression != null)
				yield return this.expression;
		}
		/// <summary>
		/// Gets or sets the returned expression.
		/// </summary>
		public Expression Expression {
			get => this.expression;
			set => this.expression = value;
		}
	}
}
