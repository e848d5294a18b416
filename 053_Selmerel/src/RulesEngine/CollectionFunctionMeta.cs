/*
 * Links a collection function to the runtime type that implements it, and holds the function's
 * metadata, including its instance class name, for serialization.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Parser;
using Newtonsoft.Json;

namespace Selmerel.RulesEngine
{
    public class CollectionFunctionAttribute : FunctionAttribute
    {
        public CollectionFunctionAttribute(Type runtimeType)
        {
            RuntimeType = runtimeType;
        }

        /// <summary>
        /// JsonIgnore keeps the Type out of JSON output.
        /// </summary>
        [JsonIgnore]
        public Type RuntimeType { get; set; }
    }

    [Serializable]
    public class CollectionFunctionMeta : FunctionBase, ICollectionFunctionMeta
    {
        private string _InstanceClassName;

        /// <summary>
        /// XmlAttribute writes the name as an attribute of the element rather than as a child
        /// element.
        /// </summary>
        [XmlAttribute]
        public string InstanceClassName
        {
            set { _InstanceClassName = value; }
            get { return _InstanceClassName;}
        }
    }
}
