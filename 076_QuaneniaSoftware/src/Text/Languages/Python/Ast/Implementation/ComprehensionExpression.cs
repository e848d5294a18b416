using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a clause of a Python comprehension.
	/// </summary>
	public class ComprehensionClauseBase : Expression
	{
		/// <inheritdoc/>
		public override int Id => 14011;
	}

	/// <summary>
	/// Represents a Python comprehension: an expression with its clause.
	/// </summary>
	public class ComprehensionExpression : Expression
	{
		/// <inheritdoc/>
		public override int Id => 14012;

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

			if (this.ChildExpression != null)
				yield return this.ChildExpression;
			if (this.Clause != null)
				yield return this.Clause;
		}

		/// <summary>
		/// Gets or sets the expression computed for each item.
		/// </summary>
		public Expression ChildExpression { get; set; }

		/// <summary>
		/// Gets or sets the clause.
		/// </summary>
		public ComprehensionClauseBase Clause { get; set; }
	}

	/// <summary>
	/// Represents the 'for' clause of a Python comprehension.
	/// </summary>
	public class ComprehensionFor : ComprehensionClauseBase
	{
		/// <inheritdoc/>
		public override int Id => 14013;
	}
}
