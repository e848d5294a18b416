using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Languages.Python.ASTNodes;
using System;
using System.Linq;
using System.Text;

namespace QuaneniaSoftware.Text.Languages.Python.Reflection.Implementation
{
    /// <summary>Implements an <see cref="ITypeReference" />.</summary>
    public class TypeReference : ITypeReference
    {
        internal string name;
        internal IModuleReference declaringModule;

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeReference"/> class.
        /// </summary>
        internal TypeReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeReference" /> class.
        /// </summary>
        /// <param name="modulePath">The full, dotted path of the module that declares the type; may be <c>null</c> or empty.</param>
        /// <param name="typeName">The name of the type.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="typeName" /> is <c>null</c> or empty.</exception>
        public TypeReference(string modulePath, string typeName) : this()
        {
            // An empty type name is rejected exactly like a null one, so every reference built
            // here has a non-empty name.
            if (!string.IsNullOrEmpty(typeName))
            {
                // A null or empty module path leaves DeclaringModule null, meaning the declaring
                // module is unknown.
                if (!string.IsNullOrEmpty(modulePath))
                {
                    declaringModule = new Internal.ModuleReference(modulePath);
                }
                name = typeName;
                return;
            }
            throw new ArgumentNullException(nameof(typeName));
        }

        /// <summary>Gets the <see cref="IModuleReference" /> that identifies the module that declares the type.</summary>
        public IModuleReference DeclaringModule
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return declaringModule;
            }
        }

        /// <summary>Gets the name.</summary>
        public string Name
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return name;
            }
        }

        /// <summary>Returns a friendly string value for the current object.</summary>
        /// <returns>A friendly string value for the current object, typically used in debugger output.</returns>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("[reference] ");
            stringBuilder.Append(Name);
            return stringBuilder.ToString();
        }
    }
}
