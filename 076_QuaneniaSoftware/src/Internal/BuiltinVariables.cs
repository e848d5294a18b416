using QuaneniaSoftware.Text.Languages.Python.Reflection;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides the built-in constant variable definitions.
	/// </summary>
	internal class BuiltinVariables {
		private IVariableDefinitionCollection variables;

		/// <summary>
		/// Initializes a new instance of the <see cref="BuiltinVariables"/> class.
		/// </summary>
		public BuiltinVariables() {
			this.Initialize();
		}

		/// <summary>
		/// Creates the built-in variable definitions.
		/// </summary>
		private void Initialize() {
			// False and True get the bool type; None, NotImplemented and Ellipsis get a null type.
			this.False = new ReflectionVariable(CryptoHelper.DecodeResourceString(1412), ModuleLoader.GetTypeFactory().GetBoolType());
			this.True = new ReflectionVariable(CryptoHelper.DecodeResourceString(1426), ModuleLoader.GetTypeFactory().GetBoolType());
			this.None = new ReflectionVariable(CryptoHelper.DecodeResourceString(760), null);
			this.NotImplemented = new ReflectionVariable(CryptoHelper.DecodeResourceString(1438), null);
			this.Ellipsis = new ReflectionVariable(CryptoHelper.DecodeResourceString(1470), null);

			// The collection holds the same five instances the properties return, so both views
			// refer to the same objects.
			this.SetVariables(VariableDefinitionCollection.FromEnumerable(new IVariableDefinition[] { this.False, this.True, this.None, this.NotImplemented, this.Ellipsis }));
		}

		/// <summary>
		/// Returns the collection of all built-in variables.
		/// </summary>
		/// <returns>The collection of all built-in variables.</returns>
		public IVariableDefinitionCollection GetVariables() {
			return this.variables;
		}

		/// <summary>
		/// Sets the collection of all built-in variables.
		/// </summary>
		/// <param name="value">The collection.</param>
		private void SetVariables(IVariableDefinitionCollection value) {
			this.variables = value;
		}

		/// <summary>
		/// Gets the ellipsis variable.
		/// </summary>
		public IVariableDefinition Ellipsis { get; private set; }

		/// <summary>
		/// Gets the false variable.
		/// </summary>
		public IVariableDefinition False { get; private set; }

		/// <summary>
		/// Gets the none variable.
		/// </summary>
		public IVariableDefinition None { get; private set; }

		/// <summary>
		/// Gets the not-implemented variable.
		/// </summary>
		public IVariableDefinition NotImplemented { get; private set; }

		/// <summary>
		/// Gets the true variable.
		/// </summary>
		public IVariableDefinition True { get; private set; }
	}
}
