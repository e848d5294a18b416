using System;
using System.Data.Common;
using System.Reflection;

namespace Selmerel.Core
{
    /// <summary>
    /// Class used for storing details about providers using Ado.Net
    /// </summary>
    [Serializable]
    public class AdoProviderInfo
    {
        #region Properties

        public string Name { get; set; }

        public string InvariantName { get; set; }

        public string Description { get; set; }

        public string AssemblyQualifiedName { get; set; }

        #endregion Properties

        #region Methods
        /// <summary>
        /// This method instantiates a DbProviderFactory based on the assemblyQualifiedName of the provider.
        /// This method is used to get Factory for customer added ADO.Net providers.
        /// </summary>
        /// <returns>An instance of the DBProviderFactory.</returns>
        public DbProviderFactory GetFactory()
        {
            // Type.GetType is called with throwOnError set to false. An unresolvable name
            // therefore gives a null type, and this returns null instead of throwing.
            return GetFactory(Type.GetType(AssemblyQualifiedName, false));
        }

        /// <summary>
        /// This method instantiates a DbProviderFactory based on the type of the provider's factory.
        /// This method is used to get Factory for customer added ADO.Net providers.
        /// </summary>
        /// <param name="type">Type of the provider's factory.</param>
        /// <returns>An instance of the DBProviderFactory.</returns>
        public static DbProviderFactory GetFactory(Type type)
        {
            // The static Instance field is preferred, matching the ADO.NET provider singleton
            // pattern. A public parameterless constructor is needed only when that field is
            // absent.
            if(type == null)
                return null;
            
            FieldInfo instance = type.GetField("Instance");
            if (instance != null && instance.IsStatic)
                return (DbProviderFactory)instance.GetValue(null);

            // A type that does not derive from DbProviderFactory throws InvalidCastException. A
            // type without a public parameterless constructor throws from Activator.
            DbProviderFactory factory = (DbProviderFactory)Activator.CreateInstance(type);
            return factory;
        }
        #endregion Methods
    }
}
