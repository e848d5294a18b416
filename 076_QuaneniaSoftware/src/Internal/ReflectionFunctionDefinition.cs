using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
  /// <summary>
  /// Defines a function definition by reflection information.
  /// </summary>
  internal class ReflectionFunctionDefinition : ReflectedFunctionDefinition, IReflectionDefinition {

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ReflectionFunctionDefinition"/> class.
		/// </summary>
		/// <param name="name">The key by which the definition is identified.</param>
		/// <param name="docstring">The function's documentation.</param>
		/// <param name="returnsTypeDef">The <see cref="ITypeDefinition"/> that provides the function's return type.</param>
		/// <param name="parameterDefs">The parameter definitions.</param>
		public ReflectionFunctionDefinition(string name, string docstring, ITypeDefinition returnsTypeDef, params IParameterDefinition[] parameterDefs) {
			this.NameValue = name;
			this.DocumentationText = docstring;
			this.ReturnTypeValue = returnsTypeDef;
			// A null or empty parameter array leaves ParameterList unset rather than assigning an
			// empty collection.
			if ((parameterDefs != null) && (parameterDefs.Length > 0))
				this.ParameterList = ParameterDefinitionCollection.Create(parameterDefs);
			// Every reflected function belongs to the built-in module.
			this.ModuleReference = ModuleLoader.GetBuiltinModule();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReflectionFunctionDefinition"/> class.
		/// </summary>
		/// <param name="name">The key by which the definition is identified.</param>
		/// <param name="docstring">The function's documentation.</param>
		/// <param name="isClassMethod">Whether the function is a class method.</param>
		/// <param name="isStatic">Whether the function is a static method.</param>
		/// <param name="returnsTypeDef">The <see cref="ITypeDefinition"/> that provides the function's return type.</param>
		/// <param name="parameterDefs">The parameter definitions.</param>
		public ReflectionFunctionDefinition(string name, string docstring, bool isClassMethod, bool isStatic, ITypeDefinition returnsTypeDef, params IParameterDefinition[] parameterDefs)
			: this(name, docstring, returnsTypeDef, parameterDefs) {
			// The flags are set after the chained constructor, so name, docs, return type and
			// parameters are already in place.
			this.IsClassMethodFlag = isClassMethod;
			this.IsStaticMethodFlag = isStatic;
		}
		#endregion

	}
}
