using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Serializable description of a rule function, built from the method and its attributes.
    /// </summary>
    [Serializable]
    public class FunctionInfo : NamedBase
    {
        /// <summary>
        /// This is the Interface type or class name - used for transforms.xml documentation
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// Is method static?
        /// </summary>
        public bool IsStatic { get; set; }

        /// <summary>
        /// Return type name
        /// </summary>
        public string ReturnTypeName { get; set; }

        /// <summary>
        /// Description of what the function does
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Description of return value
        /// </summary>
        public string ReturnDescription { get; set; }

        /// <summary>
        /// Display string (may be different from Name)
        /// </summary>
        public string Display { get; set; }

        /// <summary>
        /// Should be displayed in a formula popup
        /// </summary>
        public bool IsDisplay { get; set; }

        /// <summary>
        /// Takes those arguments into params object[]
        /// </summary>
        public bool AcceptsRawParams { get; set; }

        /// <summary>
        /// Takes varying number of arguments, like Concat(a, b, c, ..)
        /// </summary>
        public bool IsVariableLengthArgs { get; set; }

        /// <summary>
        /// Is used to signal the RuleFunctor to pass additional context to the function.
        /// </summary>
        public bool IsWithProperties { get; set; }

        /// <summary>
        /// Is the function an aggregate function
        /// </summary>
        public bool IsAggregate { get; set; }

        /// <summary>
        /// If the Function uses an aggregate data type, we need to set the AggregateRuntimeTypeName so that we can use correct data type during deployment.
        /// If set to null or not set the function will use the default runtime type as set in the FunctionManager
        /// </summary>
        public string AggregateRuntimeTypeName { get; set; }

        /// <summary>
        /// Category name
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Holds the name of the class that declares the function.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// Indicates if a type is a scalar type (not an object).
        /// </summary>
        public bool IsScalar { get; set; }

        /// <summary>
        /// Params
        /// </summary>
        public FunctionParamInfo[] Parameters { get; set; }

        /// <summary>
        /// Text forms of the return type for display; they are set independently of ReturnTypeName.
        /// </summary>
        public string ReturnTypeText { get; set; }
        public string ReturnTypeShortText { get; set; }

        /// <summary>
        /// Represents the function display as serialized meta object.
        /// Used by the UI to render the function call in a custom format.
        /// </summary>
        public string DisplayMetaXml { get; set; }

        public bool IsSetProcessor { get; set; }
        public bool ExposeAsApi { get; set; }
    }
}
