using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;


namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {

	/// <summary>
	/// Represents a <c>PythonAstItemType.StarExpression</c> Python AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class StarExpression: Expression {

		Expression childExpression;
		int level;

		/// <summary>
		/// Gets the ID of the item type represented by the node, which is a <c>PythonAstItemType</c> enumeration value.
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public override int Id { 
			get { return (int)PythonAstItemType.StarExpression; }
		}

		/// <summary>
		/// Gets or sets the expression to which a star is applied.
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
		/// Gets or sets the level the star applies to (1 for one star, 2 for two, etc.).
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public int Level {
			get { return this.level; }
			set { this.level = value; }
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

		/// <summary>
		/// Initializes a new instance of this class.
		/// </summary>
		public StarExpression() {
			this.Level = 1;
		}

	}

}
