namespace QuaneniaSoftware.Internal {
    using System.Text;
    using QuaneniaSoftware.Text.Languages.Python.Reflection;

    /// <summary>Represents an internal implementation of <see cref="IModuleReference"/>.</summary>
    internal class BuiltinModuleReference : IModuleReference, IReflectionDefinition {
        /// <summary>
        /// The backing field is set only by the constructor through the private setter, so a
        /// reference's name never changes after creation. This keeps Path and ToString stable for
        /// the object's lifetime.
        /// </summary>
        private string name;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="name">The module name.</param>
        public BuiltinModuleReference(string name) => this.Name = name;

        /// <summary>Gets whether the reference is to a builtin.</summary>
        public bool IsBuiltin => true;

        /// <summary>Gets the module name.</summary>
        public string Name {
            // The getter returns the field as stored, so a null or empty name passed to the
            // constructor is kept as is. Path and the module cache key then see that same value.
            get => this.name;
            // The setter is private so that only the constructor can assign the name. That keeps
            // the reference immutable once handed to the resolver.
            private set => this.name = value;
        }

        /// <summary>
        /// Gets the package path for the module being referenced.
        /// </summary>
        public string PackagePath => null;

        /// <summary>
        /// Gets the path for the module being referenced.
        /// </summary>
        public string Path => CryptoHelper.DecodeResourceString(11136) + (this.Name == CryptoHelper.DecodeResourceString(11160) ? null : CryptoHelper.DecodeResourceString(840) + this.Name);

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString() {
            // The output is the module name wrapped between two fixed resource strings. A null
            // name appends nothing, so the result is just the two fixed parts.
            StringBuilder ret = new StringBuilder();
            ret.Append(CryptoHelper.DecodeResourceString(11180));
            ret.Append(this.Name);
            ret.Append(CryptoHelper.DecodeResourceString(234));
            return ret.ToString();
        }
    }
}
