/*
 * Attaches a node type string to the parameter at a given position of a method; only one may be
 * applied per method.
 */
using System;

namespace Selmerel.Core
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ParameterNodeTypeAttribute : Attribute
    {
        public int ParameterIndex;
        public string ParameterNodeType;

        public ParameterNodeTypeAttribute(int parameterIndex, string parameterNodeType)
        {
            this.ParameterIndex = parameterIndex;
            this.ParameterNodeType = parameterNodeType;
        }
    }
}
