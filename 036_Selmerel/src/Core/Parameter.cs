/*
 * Describes one function parameter in a form that can be serialized to XML, with most scalar
 * fields written as attributes. It converts to and from FunctionParamInfo field by field. Its
 * System.Type is either assigned directly or resolved on first read from TypeName, first with
 * Type.GetType and then in each loaded assembly. Setting Type also records the type's full name
 * and its DataType. The name-and-type constructor unwraps by-ref types before storing them.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using MassTransit;
using Selmerel.Core;
using ModelContextProtocol.Server;

namespace Selmerel.Core
{    
    [Serializable]
    public class Parameter : IMetaElement
    {
        public Parameter() { }

        public Parameter(string name, Type type)
        {
            Name = name;
            // For a by-ref parameter such as ref int, this stores int, so ref parameters and plain
            // ones look the same.
            Type = type.IsByRef ? type.GetElementType() : type;
            // The Type setter above also filled TypeName and DataType; reading Type back unwraps
            // Nullable<T>, so an int? parameter shows int's data type.
            DisplayTypeName = Type.GetDataTypeForNetType().ToString();
        }

        /// <summary>
        /// This conversion method is here because we have both
        ///  FunctionInfo.Parameters and Parameters.ParametersList.
        /// </summary>
        public Parameter(FunctionParamInfo info)
        {
            // Only FunctionParamInfo's fields are copied; UseForReturnType, DisplayTypeName,
            // DataType and HasCollections keep their defaults, and _Type is resolved later from
            // TypeName.
            Name = info.Name;
            IsParamsArray = info.IsParamsArray;
            IsOptional = info.IsOptional;
            IsContext = info.IsContext;
            DefaultValue = info.DefaultValue;
            NodeType = info.NodeType;
            GenerateAsText = info.GenerateAsText;
            PathObjectType = info.PathObjectType;
            Description = info.Description;
            TypeName = info.TypeName;
            TypeNameText = info.TypeNameText;
        }

        [XmlAttribute]
        public bool GenerateAsText { get; set; }

        [XmlAttribute]
        public PathObjectType PathObjectType { get; set; }
        [XmlAttribute]
        public bool UseForReturnType { get; set; }

        /// <summary>
        /// Param description
        /// </summary>
        [XmlAttribute]
        public string Description { get; set; }
        [XmlAttribute]
        public string TypeName { get; set; }
        public string TypeNameText { get; set; }
        [XmlAttribute]
        public string DisplayTypeName { get; set; }

        public string NodeType { get; set; }
        public bool HasCollections { get; set; }
        /// <summary>
        /// This is the inverse of the FunctionParamInfo constructor, and the same four members are
        /// left out, so a round trip drops them.
        /// </summary>
        public FunctionParamInfo CreateParameterInfo()
        {
            return new FunctionParamInfo
            {
                Name = Name,
                IsParamsArray = IsParamsArray,
                IsOptional = IsOptional,
                IsContext = IsContext,
                DefaultValue = DefaultValue,
                NodeType = NodeType,
                GenerateAsText = GenerateAsText,
                PathObjectType = PathObjectType,
                Description = Description,
                TypeName = TypeName,
                TypeNameText = TypeNameText
            };
        }

        public DataType DataType { get; set; }

        /// <summary>
        /// Excluded from XML and JSON; only TypeName is persisted, and this getter rebuilds the
        /// Type from it.
        /// </summary>
        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public Type Type
        {
            // Example: with TypeName set to the full name of Nullable<decimal>, the first read
            // resolves and caches the nullable type and returns decimal, while a List<string> is
            // returned unchanged.
            get
            {
                // The type is resolved lazily from TypeName, also searching loaded assemblies;
                // an unknown name throws.
                if (_Type == null && !string.IsNullOrEmpty(TypeName))
                {
                    _Type = ResolveType(TypeName);                   
                }

                // Any generic type is passed through Nullable.GetUnderlyingType; generic types
                // that are not Nullable are returned as they are.
                if (_Type is not null && _Type.IsGenericType)
                    return Nullable.GetUnderlyingType(_Type) ?? _Type;

                return _Type;

            }
            set
            {
                // value must not be null, because FullName is read from it directly.
                _Type = value;
                TypeName = value.FullName;
                // Uses the getter, so a Nullable<T> value gives T's DataType.
                this.DataType = this.Type.GetDataTypeForNetType();
            }
        }

        [XmlAttribute]
        [Description("The name of the element (column) within the current node")]
        public string Name { get; set; }

        public bool IsParamsArray { get; set; }
        public bool IsOptional { get; set; }
        public bool IsContext { get; set; }
        public object DefaultValue { get; set; }

        /// <summary>
        /// Cache for the Type getter; it is filled either by the setter or by the first resolution
        /// from TypeName.
        /// </summary>
        private Type _Type;

        private static Type ResolveType(string typeName)
        {
            // With throwOnError false, Type.GetType returns null for a name it cannot find, and
            // names that are not assembly-qualified are found only in a limited set of assemblies.
            var resolved = Type.GetType(typeName, false);
            if (resolved != null)
                return resolved;
            // Falls back to each loaded assembly in turn; the first match wins when two assemblies
            // define the same full name.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                resolved = assembly.GetType(typeName, false);
                if (resolved != null)
                    return resolved;
            }
            // Raised through the Type getter when no loaded assembly defines the name.
            throw new TypeLoadException("Could not load type '" + typeName + "'.");
        }
    }
}
