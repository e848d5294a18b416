using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.Python.Ast.Implementation
{
	/// <summary>
	/// Represents a Python function declaration.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "21.1.2.0")]
	public class FunctionDeclaration : DeclarationBase
	{

		private bool isAsync;
		private IList<Parameter> parameters;
		private Expression returnAnnotationExpression;

		/// <summary>
		/// Gets the <see cref="ClassDeclaration"/> that declared this function, or <c>null</c> if it was not declared within a class.
		/// </summary>
		public ClassDeclaration DeclaringClass {
			get {
				// If this BlockStatement is contained within a class...
				if (this.Parent is BlockStatement blockStatement && blockStatement.Parent is ClassDeclaration sourceClassDeclaration && blockStatement.Parent.Id == 14010)
					return sourceClassDeclaration;

				return null;
			}
		}


		/// <summary>
		/// Gets whether this method is a class method.
		/// </summary>
		public bool IsClassMethod {
			get {
				if (this.HasDecorators) {
					// Look for "classmethod" decorator...
					foreach (Decorator decorator in this.Decorators) {
						if (decorator?.Expression is SimpleName simpleName && simpleName.Text == "classmethod")
							return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets whether this function is part of a <see cref="ClassDeclaration"/>.
		/// </summary>
		public bool IsMethod {
			get => this.DeclaringClass != null;
		}

		/// <summary>
		/// Gets whether this method is a static method.
		/// </summary>
		public bool IsStaticMethod {
			get {
				if (this.HasDecorators) {
					// Look for "staticmethod" decorator...
					foreach (Decorator decorator in this.Decorators) {
						if (decorator?.Expression is SimpleName simpleName && simpleName.Text == "staticmethod")
							return true;
					}
				}

				return false;
			}
		}
		/// <inheritdoc/>
		public override int Id => 14027;

		/// <summary>
		/// Gets or set whether the function is declared using the <c>async</c> keyword.
		/// </summary>
		public bool IsAsync {
			get => this.isAsync;
			set => this.isAsync = value;
		}

		/// <summary>
		/// Gets a collection of <see cref="Parameter"/> nodes.
		/// </summary>
		public IList<Parameter> Parameters {
			get {
				if (this.parameters == null)
					this.parameters = new System.Collections.Generic.List<Parameter>();
				return this.parameters;
			}
		}

		/// <summary>
		/// Gets whether there are children in the <see cref="Parameters"/> collection.
		/// </summary>
		public bool HasParameters {
			get => this.parameters != null && parameters.Count > 0;
		}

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

			if (this.parameters != null) {
				foreach (IAstNode node in this.parameters) {
					if (node != null)
						yield return node;
				}
			}
			if (this.returnAnnotationExpression != null)
				yield return this.returnAnnotationExpression;
		}
		/// <summary>
		/// Gets or sets the return type annotation.
		/// </summary>
		public Expression ReturnAnnotationExpression {
			get => this.returnAnnotationExpression;
			set => this.returnAnnotationExpression = value;
		}

	}
}
