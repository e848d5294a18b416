using QuaneniaSoftware.Text.Languages.Python.Resolution;

namespace QuaneniaSoftware.Text.Languages.Python
{

	/// <summary>
	/// Provides the <see cref="IPythonContextLocation"/> objects that describe Python context locations.
	/// </summary>
	public abstract class PythonContextLocations
	{

		/// <summary>
		/// Each backing field is filled on the first read of its property and kept, so every later
		/// read of that property returns the same instance.
		/// </summary>
		private static IPythonContextLocation boundName;
		private static IPythonContextLocation comment;
		private static IPythonContextLocation fromImportIdentifier;
		private static IPythonContextLocation fromImportName;
		private static IPythonContextLocation importName;
		private static IPythonContextLocation literalString;
		private static IPythonContextLocation unknown;

		/// <summary>
		/// Gets the location of a bound name.
		/// </summary>
		/// <value>The location of a bound name.</value>
		public static IPythonContextLocation BoundName
		{
			get
			{
				// BoundName, Comment, LiteralString and Unknown each get their own
				// NeverAllowedLocation, so they behave the same but are distinct objects and never
				// compare equal by reference.
				if (boundName == null)
					boundName = new NeverAllowedLocation();
				return boundName;
			}
		}

		/// <summary>
		/// Gets the location of a comment.
		/// </summary>
		/// <value>The location of a comment.</value>
		public static IPythonContextLocation Comment
		{
			get
			{
				if (comment == null)
					comment = new NeverAllowedLocation();
				return comment;
			}
		}

		/// <summary>
		/// Gets the location of an identifier in a "from ... import" statement.
		/// </summary>
		/// <value>The location of an identifier in a "from ... import" statement.</value>
		public static IPythonContextLocation FromImportIdentifier
		{
			get
			{
				// The three import locations also share behaviour but not identity: each property
				// holds a separate ModuleOrPackageLocation instance.
				if (fromImportIdentifier == null)
					fromImportIdentifier = new ModuleOrPackageLocation();
				return fromImportIdentifier;
			}
		}

		/// <summary>
		/// Gets the location of a name in a "from ... import" statement.
		/// </summary>
		/// <value>The location of a name in a "from ... import" statement.</value>
		public static IPythonContextLocation FromImportName
		{
			get
			{
				if (fromImportName == null)
					fromImportName = new ModuleOrPackageLocation();
				return fromImportName;
			}
		}

		/// <summary>
		/// Gets the location of a name in an "import" statement.
		/// </summary>
		/// <value>The location of a name in an "import" statement.</value>
		public static IPythonContextLocation ImportName
		{
			get
			{
				if (importName == null)
					importName = new ModuleOrPackageLocation();
				return importName;
			}
		}

		/// <summary>
		/// Gets the location of a string literal.
		/// </summary>
		/// <value>The location of a string literal.</value>
		public static IPythonContextLocation LiteralString
		{
			get
			{
				if (literalString == null)
					literalString = new NeverAllowedLocation();
				return literalString;
			}
		}

		/// <summary>
		/// Gets an unknown location.
		/// </summary>
		/// <value>An unknown location.</value>
		public static IPythonContextLocation Unknown
		{
			get
			{
				if (unknown == null)
					unknown = new NeverAllowedLocation();
				return unknown;
			}
		}

		/// <summary>
		/// A location where no resolver result is allowed.
		/// </summary>
		internal class NeverAllowedLocation : IPythonContextLocation
		{

			/// <summary>
			/// Returns whether the specified result is allowed at this location.
			/// </summary>
			/// <param name="result">The <see cref="IResolverResult"/> to examine.</param>
			/// <returns>Always <see langword="false"/>.</returns>
			public bool IsAllowed(IResolverResult result)
			{
				// Every result is rejected, null included, so no candidate is ever offered at
				// these locations.
				return false;
			}

		}

		/// <summary>
		/// A location where only modules and packages are allowed.
		/// </summary>
		internal class ModuleOrPackageLocation : IPythonContextLocation
		{

			/// <summary>
			/// Returns whether the specified result is allowed at this location.
			/// </summary>
			/// <param name="result">The <see cref="IResolverResult"/> to examine.</param>
			/// <returns><see langword="true"/> if the result is a module or package; otherwise, <see langword="false"/>.</returns>
			public bool IsAllowed(IResolverResult result)
			{
				// A null result fails both type tests and is rejected, as is any result that is
				// neither a module nor a package.
				return (result is IModuleResolverResult) || (result is IPackageResolverResult);
			}

		}

	}

}
