using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents an assert statement node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class AssertStatement : Statement
	{
		private Expression conditionExpression;
		private Expression messageExpression;
		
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

			if (this.conditionExpression != null)
				yield return this.conditionExpression;
			if (this.messageExpression != null)
				yield return this.messageExpression;
		}
		/// <inheritdoc/>
		public override int Id => 14002;

		/// <summary>
		/// Gets or sets the condition Expression for the Assert statement.
		/// </summary>
		public Expression ConditionExpression {
			get => this.conditionExpression;
			set => this.conditionExpression = value;
		}

		/// <summary>
		/// Gets or sets the message Expression for the Assert statement.
		/// </summary>
		public Expression MessageExpression {
			get => this.messageExpression;
			set => this.messageExpression = value;
		}

	}
}
