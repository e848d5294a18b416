/*
 * Lets a method carry a name and description for each of its parameters, repeatable per method,
 * with optional flags for text generation, path object type and return type.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Core
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ParameterAttribute : Attribute
    {
        public string Description;
        public bool GenerateAsText;
        public PathObjectType PathObjectType;
        public string Name;
        public bool UseForReturnType;

        public ParameterAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }
}
