using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python set expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class SetExpression : Expression
	{
		private IList<Expression> items;
		/// <inheritdoc/>
		public override int Id => 14045;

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

			if (this.items != null) {
				foreach (IAstNode node in this.items) {
					if (node != null)
						yield return node;
				}
			}
		}
		/// <summary>
		/// Gets the item expressions.
		/// </summary>
		public IList<Expression> Items {
			get {
				if (this.items == null)
					this.items = new List<Expression>();
				return this.items;
			}
		}
	}
}
