using System;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a resolver result object that represents a parameter reference.
	/// </summary>
	internal class ParameterResult : ResolverResultBase, IParameterResolverResult {

		/// <summary>
		/// Holds a parameter reference together with the type evaluated for it, which may be null.
		/// </summary>
		private string name;
		private ITypeDefinition type;
		private bool typeIsInstance;
		private IParameterDefinition parameter;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParameterResult"/> class.
		/// </summary>
		/// <param name="parameter">The related <see cref="IParameterDefinition"/>.</param>
		/// <param name="name">The alias for the member, which may be null.</param>
		/// <param name="type">The evaluated type.</param>
		/// <param name="typeIsInstance">Whether the type is an instance.</param>
		public ParameterResult(IParameterDefinition parameter, string name, ITypeDefinition type, Boolean typeIsInstance) {
			if (parameter == null) throw new ArgumentNullException(nameof(parameter));

			this.Parameter = parameter;
			// A null name falls back to the parameter's own name.
			this.name = name ?? parameter.Name;
			this.type = type;
			this.typeIsInstance = typeIsInstance;
		}

		/// <summary>
		/// Clones the resolver result, providing a new name.
		/// </summary>
		/// <param name="name">The new name.</param>
		/// <returns>
		/// A clone of the resolver result with the new name.
		/// </returns>
		public override IResolverResult Clone(string name) {
			// A null name keeps the current name; the evaluated type and instance flag carry over
			// unchanged.
			return new ParameterResult(this.Parameter, name ?? this.Name, this.Type, this.TypeIsInstance);
		}

		/// <summary>
		/// Gets the result kind.
		/// </summary>
		/// <value>One of the <see cref="ResolverResultKind"/> values.</value>
		public override ResolverResultKind Kind {
			get { return ResolverResultKind.Parameter; }
		}

		/// <summary>
		/// Gets the result name.
		/// </summary>
		/// <value>The result name.</value>
		public override string Name {
			get { return this.name; }
		}

		/// <summary>
		/// Gets the related <see cref="IParameterDefinition"/>.
		/// </summary>
		/// <value>The related <see cref="IParameterDefinition"/>.</value>
		public IParameterDefinition Parameter {
			get { return this.parameter; }
			private set { this.parameter = value; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return $"<Parameter:{this.Name}>";
		}

		/// <summary>
		/// Gets the result type.
		/// </summary>
		/// <value>The result type.</value>
		public override ITypeDefinition Type {
			get { return this.type; }
		}

		/// <summary>
		/// Gets a value indicating whether the value is an instance of the type.
		/// </summary>
		/// <value>
		/// <c>true</c> if the value is an instance of the type; otherwise, <c>false</c>.
		/// </value>
		public override bool TypeIsInstance {
			get { return this.typeIsInstance; }
		}

	}

}
