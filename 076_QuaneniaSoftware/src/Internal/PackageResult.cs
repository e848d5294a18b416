using System;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a resolver result object that represents a package reference.
	/// </summary>
	internal class PackageResult : ResolverResultBase, IPackageResolverResult {

		/// <summary>
		/// Mirrors ModuleResult for packages: Type is always null and TypeIsInstance always true.
		/// </summary>
		private string name;
		private Boolean isWithinImportStatement;
		private Boolean filterByPublicNames;
		private IPackageReference package;

		/// <summary>
		/// Initializes a new instance of the <see cref="PackageResult"/> class.
		/// </summary>
		/// <param name="package">The referenced <see cref="IPackageReference"/>.</param>
		/// <param name="name">The specific name under the package that is being referenced, which may be null.</param>
		/// <param name="isWithinImportStatement">True if the reference is part of an import statement, otherwise false.</param>
		/// <param name="filterByPublicNames">True when using 'from' statement with '*', otherwise false.</param>
		public PackageResult(IPackageReference package, string name, Boolean isWithinImportStatement, Boolean filterByPublicNames) {
			if (package == null) throw new ArgumentNullException(nameof(package));

			this.Package = package;
			// A null name falls back to the package's own name.
			this.name = name ?? package.Name;
			this.IsWithinImportStatement = isWithinImportStatement;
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
			// A null name keeps the current name; the package and both flags are shared with the
			// clone.
			return new PackageResult(this.Package, name ?? this.Name, this.IsWithinImportStatement, this.FilterByPublicNames);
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
			get { return ResolverResultKind.Package; }
		}

		/// <summary>
		/// Gets the result name.
		/// </summary>
		/// <value>The result name.</value>
		public override string Name {
			get { return this.name; }
		}

		/// <summary>
		/// Gets the <see cref="IPackageReference"/>.
		/// </summary>
		/// <value>The <see cref="IPackageReference"/>.</value>
		public IPackageReference Package {
			get { return this.package; }
			private set { this.package = value; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString() {
			return $"<Package:{this.Name}>";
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
