using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;


namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {

	/// <summary>
	/// Represents a <c>PythonAstItemType.StringConversionExpression</c> Python AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class StringConversionExpression: Expression {

		Expression childExpression;

		/// <summary>
		/// Gets the ID of the item type represented by the node, which is a <c>PythonAstItemType</c> enumeration value.
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public override int Id { 
			get { return (int)PythonAstItemType.StringConversionExpression; }
		}

		/// <summary>
		/// Gets or sets the expression to convert to a string.
		/// </summary>
		/// <value>An <see cref="Expression"/> value.</value>
		public Expression ChildExpression {
			get { return this.childExpression; }
			set {
				if (this.childExpression != value) {
					this.childExpression = value;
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
			if (this.ChildExpression != null)
				yield return this.ChildExpression;

		}

	}

}
