using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python parameter.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class Parameter : Parsing.Implementation.AstNodeBase
	{
		private Expression annotationExpression;
		private Expression initializerExpression;
		private ParameterKind kind;
		private SimpleName name;
		/// <inheritdoc/>
		public override int Id => 14039;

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
			if (this.annotationExpression != null)
				yield return this.annotationExpression;
			if (this.initializerExpression != null)
				yield return this.initializerExpression;
		}
		/// <summary>
		/// Gets or sets the type annotation.
		/// </summary>
		public Expression AnnotationExpression {
			get => this.annotationExpression;
			set => this.annotationExpression = value;
		}

		/// <summary>
		/// Gets or sets the default value expression.
		/// </summary>
		public Expression InitializerExpression {
			get => this.initializerExpression;
			set => this.initializerExpression = value;
		}

		/// <summary>
		/// Gets or sets the kind of parameter.
		/// </summary>
		public ParameterKind Kind {
			get => this.kind;
			set => this.kind = value;
		}

		/// <summary>
		/// Gets or sets the parameter name.
		/// </summary>
		public SimpleName Name {
			get => this.name;
			set => this.name = value;
		}
	}
}
