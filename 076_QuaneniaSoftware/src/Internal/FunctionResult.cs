using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a resolver result object that represents a function reference.
	/// </summary>
	internal class FunctionResult : ResolverResultBase, IFunctionResolverResult {

		/// <summary>
		/// Holds a function reference found during resolution, together with the return type
		/// evaluated for it.
		/// </summary>
		private string name;
		private ITypeDefinition returnType;
		private bool returnTypeIsInstance;
		private IFunctionDefinition function;
		private IList<Argument> invocationArguments;
		private FunctionReferenceKind iterationKind;

		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionResult"/> class.
		/// </summary>
		/// <param name="function">The related <see cref="IFunctionDefinition"/>.</param>
		/// <param name="name">The alias for the member, which may be null.</param>
		/// <param name="iterationKind">The resolver iteration kind.</param>
		/// <param name="returnType">The evaluated return type.</param>
		/// <param name="returnTypeIsInstance">Whether the returned type is an instance.</param>
		/// <param name="invocationArguments">The arguments that were used to invoked the function.</param>
		public FunctionResult(IFunctionDefinition function, string name, FunctionReferenceKind iterationKind, ITypeDefinition returnType, bool returnTypeIsInstance, IList<Argument> invocationArguments) {
			if (function == null) throw new ArgumentNullException(nameof(function));

			this.Function = function;
			// A null name falls back to the function's own name, so Name is never null unless the
			// definition's name is.
			this.name = name ?? function.Name;
			// The iteration kind is kept as ReferenceKind and copied unchanged into clones.
			this.ReferenceKind = iterationKind;
			// Type reports this evaluated return type, not the type of the function object itself;
			// it may be null.
			this.returnType = returnType;
			this.returnTypeIsInstance = returnTypeIsInstance;
			// The argument list is stored as given, without a copy, so a clone shares the same
			// list.
			this.InvocationArguments = invocationArguments;
		}

		/// <summary>
		/// Clones the resolver result, providing a new name.
		/// </summary>
		/// <param name="name">The new name.</param>
		/// <returns>
		/// A clone of the resolver result with the new name.
		/// </returns>
		public override IResolverResult Clone(string name) {
			// A null name keeps the current alias, and the other state, including the argument
			// list, carries over.
			return new FunctionResult(this.Function, name ?? this.Name, this.ReferenceKind, this.Type, this.TypeIsInstance, this.InvocationArguments);
		}

		/// <summary>
		/// Gets the related <see cref="IFunctionDefinition"/>.
		/// </summary>
		/// <value>The related <see cref="IFunctionDefinition"/>.</value>
		public IFunctionDefinition Function {
			get { return this.function; }
			private set { this.function = value; }
		}

		/// <summary>
		/// Gets a list of the <see cref="Argument"/> objects used to invoke the function.
		/// </summary>
		/// <value>A list of the <see cref="Argument"/> objects used to invoke the function.</value>
		public IList<Argument> InvocationArguments {
			get { return this.invocationArguments; }
			private set { this.invocationArguments = value; }
		}

		/// <summary>
		/// Gets the result kind.
		/// </summary>
		/// <value>One of the <see cref="ResolverResultKind"/> values.</value>
		public override ResolverResultKind Kind {
			get { return ResolverResultKind.Function; }
		}

		/// <summary>
		/// Gets the result name.
		/// </summary>
		/// <value>The result name.</value>
		public override string Name {
			get { return this.name; }
		}

		/// <summary>
		/// Gets the resolver iteration kind.
		/// </summary>
		/// <value>The resolver iteration kind.</value>
		public FunctionReferenceKind ReferenceKind {
			get { return this.iterationKind; }
			private set { this.iterationKind = value; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return $"<Function:{this.Name}>";
		}

		/// <summary>
		/// Gets the result type.
		/// </summary>
		/// <value>The result type.</value>
		public override ITypeDefinition Type {
			get { return this.returnType; }
		}

		/// <summary>
		/// Gets a value indicating whether the value is an instance of the type.
		/// </summary>
		/// <value>
		/// <c>true</c> if the value is an instance of the type; otherwise, <c>false</c>.
		/// </value>
		public override bool TypeIsInstance {
			get { return this.returnTypeIsInstance; }
		}

	}

}
