using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
  /// <summary>
  /// Defines a variable definition by reflection information.
  /// </summary>
  internal class DocumentedReflectionDefinition : ReflectedFieldDefinition, IReflectionDefinition {
		internal string docstring;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentedReflectionDefinition"/> class.
		/// </summary>
		/// <param name="name">The key by which the definition is identified.</param>
		/// <param name="docstring">The definition's documentation.</param>
		/// <param name="type">The <see cref="ITypeDefinition"/> of the definition.</param>
		public DocumentedReflectionDefinition(string name, string docstring, ITypeDefinition type) {
			this.NameValue = name;
			this.docstring = docstring;
			this.TypeValue = type;
			// Every documented field belongs to the built-in module.
			this.ModuleReference = ModuleLoader.GetBuiltinModule();
		}

		/// <summary>
		/// Gets the definition's documentation.
		/// </summary>
		public override string Docstring { get => docstring; }
	}
}
