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
	/// Defines a type namespace result when resolving names.
	/// </summary>
	internal class TypeResolverResult : ResolverResultBase, ITypeResolverResult {
		string resolvedName;
		ITypeDefinition type;
		bool typeIsInstance;

		/// <summary>
		/// Initializes a new instance of the <see cref="TypeResolverResult"/> class.
		/// </summary>
		/// <param name="resolvedName">The resolved name.</param>
		/// <param name="type">The resolved type.</param>
		/// <param name="typeIsInstance">A value indicating whether the resolved type is an instance.</param>
		public TypeResolverResult(ITypeDefinition type, string resolvedName, bool typeIsInstance) {
			// A type is required because the name falls back to the type's own name.
			if (type == null) throw new ArgumentNullException(nameof(type));
			this.type = type;
			// A null name takes the type's name, so Name is never null when the type name is not.
			this.resolvedName = resolvedName ?? type.Name;
			this.typeIsInstance = typeIsInstance;
		}

		/// <summary>
		/// Returns a copy of this instance under a new name.
		/// </summary>
		/// <param name="name">The new name, or <c>null</c> to use the existing name.</param>
		/// <returns>A copy of this instance under a new name.</returns>
		public override IResolverResult Clone(string name) {
			// A null name keeps the current name; the type and instance flag carry over unchanged.
			return new TypeResolverResult(this.Type, name ?? this.Name, this.TypeIsInstance);
		}

		/// <summary>
		/// Gets the <see cref="ResolverResultKind"/> for this instance.
		/// </summary>
		public override ResolverResultKind Kind { get { return ResolverResultKind.Type; } }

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
			return "(Name=" + this.Name + ")";
		}

		/// <summary>
		/// Gets the related <see cref="ITypeDefinition"/>.
		/// </summary>
		public override ITypeDefinition Type { get { return type; } }

		/// <summary>
		/// Gets whether the type is an instance of the returned type.
		/// </summary>
		public override bool TypeIsInstance { get { return typeIsInstance; } }
	}
}
