using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;


namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {

	/// <summary>
	/// Represents a <c>PythonAstItemType.SubscriptionExpression</c> Python AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class SubscriptionExpression: Expression {

		Expression indexExpression;
		Expression targetExpression;

		/// <summary>
		/// Gets the ID of the item type represented by the node, which is a <c>PythonAstItemType</c> enumeration value.
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public override int Id { 
			get { return (int)PythonAstItemType.SubscriptionExpression; }
		}

		/// <summary>
		/// Gets or sets the index expression used to subscript the target.
		/// </summary>
		/// <value>An <see cref="Expression"/> value.</value>
		public Expression IndexExpression {
			get { return this.indexExpression; }
			set {
				if (this.indexExpression != value) {
					this.indexExpression = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the target the subscript is being performed on.
		/// </summary>
		/// <value>An <see cref="Expression"/> value.</value>
		public Expression TargetExpression {
			get { return this.targetExpression; }
			set {
				if (this.targetExpression != value) {
					this.targetExpression = value;
				}
			}
		}

		/// <summary>
		/// Returns an enumerator to enumerate all child nodes.
		/// </summary>
		/// <returns>An enumerator to enumerate all child nodes.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (this.TargetExpression != null)
				yield return this.TargetExpression;
			if (this.IndexExpression != null)
				yield return this.IndexExpression;

		}

	}

}
