using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents an assignment statement.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class AssignmentStatement : Statement
	{
		private Expression leftExpression;
		private OperatorKind operatorKind;
		private Expression rightExpression;
		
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

			if (this.leftExpression != null)
				yield return this.leftExpression;
			if (this.rightExpression != null)
				yield return this.rightExpression;
		}
		/// <inheritdoc/>
		public override int Id => 14003;

		/// <summary>
		/// Gets or sets the left expression.
		/// </summary>
		public Expression LeftExpression {
			get => this.leftExpression;
			set => this.leftExpression = value;
		}

		/// <summary>
		/// Gets or sets the <see cref="OperatorKind"/>.
		/// </summary>
		public OperatorKind Operator {
			get => this.operatorKind;
			set => this.operatorKind = value;
		}

		/// <summary>
		/// Gets or sets the right expression.
		/// </summary>
		public Expression RightExpression {
			get => this.rightExpression;
			set => this.rightExpression = value;
		}

	}
}
