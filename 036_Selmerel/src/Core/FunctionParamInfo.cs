/*
 * Serializable description of one function parameter: its name from NamedBase, its type names, an
 * optional default value, a path object type and flags for params arrays, optional and context
 * parameters. Parameter copies each of these fields in its constructor and copies them back in
 * CreateParameterInfo.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using MassTransit;
using Selmerel.Core;

namespace Selmerel.Core
{
    [Serializable]
    public class FunctionParamInfo : NamedBase
    {
        public bool IsParamsArray { get; set; }
        public bool IsOptional { get; set; }
        public bool IsContext { get; set; }
        public object DefaultValue { get; set; }
        /// <summary>
        /// This is serilizing the value of the MetaObjectType enum
        /// </summary>
        public string NodeType { get; set; }
        public bool GenerateAsText { get; set; }
        public PathObjectType PathObjectType { get; set; }

        /// <summary>
        /// Param description
        /// </summary>
        public string Description { get; set; }
        public string TypeName { get; set; }
        public string TypeNameText { get; set; }
    }
}
