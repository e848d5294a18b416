using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Ast.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Resolution;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Defines a variable result when resolving names.
	/// </summary>
	internal class VariableResolverResult : ResolverResultBase, IVariableResolverResult {
		string resolvedName;
		ITypeDefinition type;
		bool typeIsInstance;
		IVariableDefinition variable;

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableResolverResult"/> class.
		/// </summary>
		/// <param name="resolvedName">The resolved name.</param>
		/// <param name="variable">The resolved variable.</param>
		/// <param name="type">The resolved type.</param>
		/// <param name="typeIsInstance">A value indicating whether the resolved type is an instance.</param>
		public VariableResolverResult(IVariableDefinition variable, string resolvedName, ITypeDefinition type, bool typeIsInstance) {
			// A variable is required because the name falls back to the variable's own name.
			if (variable == null) throw new ArgumentNullException(nameof(variable));
			this.Variable = variable;
			// A null name takes the variable's name; the type may stay null.
			this.resolvedName = resolvedName ?? variable.Name;
			this.type = type;
			this.typeIsInstance = typeIsInstance;
		}

		/// <summary>
		/// Returns a copy of this instance under a new name.
		/// </summary>
		/// <param name="name">The new name, or <c>null</c> to use the existing name.</param>
		/// <returns>A copy of this instance under a new name.</returns>
		public override IResolverResult Clone(string name) {
			// The copy shares the same variable and type definitions; only the name can differ.
			return new VariableResolverResult(this.Variable, name ?? this.Name, Type, this.TypeIsInstance);
		}

		/// <summary>
		/// Gets the <see cref="ResolverResultKind"/> for this instance.
		/// </summary>
		public override ResolverResultKind Kind { get { return ResolverResultKind.Variable; } }

		/// <summary>
		/// Gets the name of the result.
		/// </summary>
		public override string Name { get { return resolvedName; } }

		/// <summary>
		/// Gets a string representation of the instance.
		/// </summary>
		/// <returns>A string representation of the instance.</returns>
		public override string ToString() {
			// For a result named "x" this gives "(Name=x)".
			return "(Name=" + Name + ")";
		}

		/// <summary>
		/// Gets the related <see cref="ITypeDefinition"/>.
		/// </summary>
		public override ITypeDefinition Type { get { return type; } }

		/// <summary>
		/// Gets whether the type is an instance of the returned type.
		/// </summary>
		public override bool TypeIsInstance { get { return typeIsInstance; } }

		/// <summary>
		/// Gets the resolved variable.
		/// </summary>
		public IVariableDefinition Variable {
			get { return variable; }
			private set { variable = value; }
		}
	}
}
