using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;


namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation {

	/// <summary>
	/// Represents a <c>PythonAstItemType.SliceItem</c> Python AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class SliceItem : AstNodeBase {

		bool hasFirstColon;
		bool hasSecondColon;
		Expression lowerBoundExpression;
		Expression strideExpression;
		Expression upperBoundExpression;

		/// <summary>
		/// Gets the ID of the item type represented by the node, which is a <c>PythonAstItemType</c> enumeration value.
		/// </summary>
		/// <value>An <c>Int32</c> value.</value>
		public override int Id { 
			get { return (int)PythonAstItemType.SliceItem; }
		}

		/// <summary>
		/// Gets or sets whether a the first colon is present in the slice.
		/// </summary>
		/// <value>A <c>Boolean</c> value.</value>
		public bool HasFirstColon {
			get { return this.hasFirstColon; }
			set {
				this.hasFirstColon = value;
			}
		}

		/// <summary>
		/// Gets or sets whether a the second colon is present in the slice.
		/// </summary>
		/// <value>A <c>Boolean</c> value.</value>
		public bool HasSecondColon {
			get { return this.hasSecondColon; }
			set {
				this.hasSecondColon = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression before the first colon, which indicates the lower bound of the slice.
		/// </summary>
		/// <value>An <see cref="Expression"/> value.</value>
		public Expression LowerBoundExpression {
			get { return this.lowerBoundExpression; }
			set {
				if (this.lowerBoundExpression != value) {
					this.lowerBoundExpression = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the expression within the brackets after both colons.
		/// </summary>
		/// <value>An <see cref="Expression"/> value.</value>
		public Expression StrideExpression {
			get { return this.strideExpression; }
			set {
				if (this.strideExpression != value) {
					this.strideExpression = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the expression after the first colon, which indicates the upper bound of the slice.
		/// </summary>
		/// <value>An <see cref="Expression"/> value.</value>
		public Expression UpperBoundExpression {
			get { return this.upperBoundExpression; }
			set {
				this.upperBoundExpression = value;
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
			if (this.LowerBoundExpression != null)
				yield return this.LowerBoundExpression;
			if (this.UpperBoundExpression != null)
				yield return this.UpperBoundExpression;
			if (this.StrideExpression != null)
				yield return this.StrideExpression;

		}

	}

}
