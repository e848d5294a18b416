using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python slicing: a target expression with its slice items.
	/// </summary>
	public class SliceExpression : Expression
	{
		private IList<SliceItem> items;
		/// <inheritdoc/>
		public override int Id => 14047;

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

			if (this.TargetExpression != null)
				yield return this.TargetExpression;
			if (this.items != null) {
				foreach (IAstNode node in this.items) {
					if (node != null)
						yield return node;
				}
			}
		}

		/// <summary>
		/// Gets or sets the sliced expression.
		/// </summary>
		public Expression TargetExpression { get; set; }

		/// <summary>
		/// Gets whether the slice has items.
		/// </summary>
		public bool HasItems => (this.items != null) && (this.items.Count > 0);

		/// <summary>
		/// Gets the slice items.
		/// </summary>
		public IList<SliceItem> Items {
			get {
				if (this.items == null)
					this.items = new List<SliceItem>();
				return this.items;
			}
		}
	}
}
