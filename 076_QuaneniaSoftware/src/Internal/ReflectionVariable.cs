using QuaneniaSoftware.Text.Languages.Python.Ast;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a special variable definition.
	/// </summary>
	internal class ReflectionVariable : PythonVariableDefinition, IReflectionDefinition {

		/// <summary>
		/// Initializes a new instance of the <see cref="ReflectionVariable"/> class.
		/// </summary>
		/// <param name="name">The name of the variable.</param>
		/// <param name="type">The <see cref="ITypeDefinition"/> of the variable.</param>
		public ReflectionVariable(string name, ITypeDefinition type) {
			// Every instance belongs to the built-in module, whatever its name or type.
			this.variableName = name;
			this.typeDefinition = type;
			this.declaringModule = ModuleLoader.GetBuiltinModule();
		}

		/// <summary>
		/// Gets a value indicating whether the definition represents a constant value.
		/// </summary>
		public override bool IsConstant { get {
			// These variables always report as constant.
			return true;
		} }
	}
}
