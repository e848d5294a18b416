using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Marks a method as a rule function; the fields are read through reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class FunctionAttribute : Attribute
    {
        //  scenario 1: custom function 
        // takes parameters as params object[]
        // used for complex functions that cannot be decomposed into primitives
        // for example, a Clipping function that takes up to 4 arguments
        public bool AcceptsRawParams;
        public bool DebugOrQaOnly;
        public string Description;

        //  scenario 2: variable list of the SAME TYPE of parameters
        //  example: string concat(string s1, string s2, ...), decimal Avg(decimal n1, decimal n2, ...)
        public bool IsDisplay = true;
        public bool IsVariableLengthArgs;
        public string Name;
        public string ReturnDescription;
        public bool AllParametersMustBeSameType;
        public bool PublishAsApi;
        public FunctionAttribute() { }

        public FunctionAttribute(string description)
        {
            Description = description;
        }
    }

    /// <summary>
    /// Subclass marking functions that need extra context passed in by the caller.
    /// </summary>
    public class FunctionWithPropertiesAttribute : FunctionAttribute
    {
        public FunctionWithPropertiesAttribute(string description) : base(description)
        {
        }
    }
}
