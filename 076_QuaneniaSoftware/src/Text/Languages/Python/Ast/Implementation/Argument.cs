using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python argument.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "14.2.610.0")]
	public class Argument : Parsing.Implementation.AstNodeBase
	{

		private Expression expression;
		private ArgumentKind kind;
		private SimpleName name;
		/// <inheritdoc/>
		public override int Id => 14001;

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

			if (this.name != null)
				yield return this.name;
			if (this.expression != null)
				yield return this.expression;
		}
		/// <summary>
		/// Gets or sets a field's value expression.
		/// </summary>
		public Expression Expression {
			get => this.expression;
			set => this.expression = value;
		}

		/// <summary>
		/// Gets or sets the kind of argument.
		/// </summary>
		public ArgumentKind Kind {
			get => this.kind;
			set => this.kind = value;
		}

		/// <summary>
		/// Gets or sets the argument name.
		/// </summary>
		public SimpleName Name {
			get => this.name;
			set => this.name = value;
		}

	}
}
