using System;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a resolver result object that represents a module reference.
	/// </summary>
	internal class ModuleResult : ResolverResultBase, IModuleResolverResult {

		/// <summary>
		/// Holds a module reference; Type is always null and TypeIsInstance always true, since a
		/// module has no evaluated type.
		/// </summary>
		private string name;
		private bool isWithinImportStatement;
		private bool filterByPublicNames;
		private IModuleReference module;

		/// <summary>
		/// Initializes a new instance of the <see cref="ModuleResult"/> class.
		/// </summary>
		/// <param name="module">The referenced <see cref="IModuleReference"/>.</param>
		/// <param name="name">The specific name under the module that is being referenced, which may be null.</param>
		/// <param name="isWithinImportStatement">True if the reference is part of an import statement, otherwise false.</param>
		/// <param name="filterByPublicNames">True when using 'from' statement with '*', otherwise false.</param>
		public ModuleResult(IModuleReference module, string name, Boolean isWithinImportStatement, Boolean filterByPublicNames) {
			if (module == null) throw new ArgumentNullException(nameof(module));

			this.Module = module;
			// A null name falls back to the module's own name.
			this.name = name ?? module.Name;
			this.IsWithinImportStatement = isWithinImportStatement;
			// This flag is true for 'from ... import *', where only the module's public names
			// should be brought in.
			this.FilterByPublicNames = filterByPublicNames;
		}

		/// <summary>
		/// Clones the resolver result, providing a new name.
		/// </summary>
		/// <param name="name">The new name.</param>
		/// <returns>
		/// A clone of the resolver result with the new name.
		/// </returns>
		public override IResolverResult Clone(string name) {
			// A null name keeps the current name, and both flags carry over to the clone.
			return new ModuleResult(this.Module, name ?? this.Name, this.IsWithinImportStatement, this.FilterByPublicNames);
		}

		/// <summary>
		/// Gets a value indicating whether names should be filtered by their public names, if any.
		/// </summary>
		/// <value>
		/// <c>true</c> if names should be filtered by their public names (if any), otherwise, <c>false</c>.
		/// </value>
		public Boolean FilterByPublicNames {
			get { return this.filterByPublicNames; }
			private set { this.filterByPublicNames = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the reference is part of an import statement.
		/// </summary>
		/// <value>
		/// <c>true</c> if the reference is part of an import statement, otherwise, <c>false</c>.
		/// </value>
		public Boolean IsWithinImportStatement {
			get { return this.isWithinImportStatement; }
			private set { this.isWithinImportStatement = value; }
		}

		/// <summary>
		/// Gets the <see cref="ResolverResultKind"/>.
		/// </summary>
		/// <value>The <see cref="ResolverResultKind"/>.</value>
		public override ResolverResultKind Kind {
			get { return ResolverResultKind.Module; }
		}

		/// <summary>
		/// Gets the result name.
		/// </summary>
		/// <value>The result name.</value>
		public override string Name {
			get { return this.name; }
		}

		/// <summary>
		/// Gets the <see cref="IModuleReference"/>.
		/// </summary>
		/// <value>The <see cref="IModuleReference"/>.</value>
		public IModuleReference Module {
			get { return this.module; }
			private set { this.module = value; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return $"<Module:{this.Name}>";
		}

		/// <summary>
		/// Gets the result type.
		/// </summary>
		/// <value>The result type.</value>
		public override ITypeDefinition Type {
			get { return null; }
		}

		/// <summary>
		/// Gets a value indicating whether the value is an instance of the type.
		/// </summary>
		/// <value>
		/// <c>true</c> if the value is an instance of the type; otherwise, <c>false</c>.
		/// </value>
		public override bool TypeIsInstance {
			get { return true; }
		}

	}

}
