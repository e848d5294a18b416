using System.Collections.Generic;

namespace Selmerel.Sdk
{
    /// <summary>
    /// List of NameValue objects. Used to build Query parameters on an HTTP URL.
    /// </summary>
    public class UrlParamList : List<ParamNameValue>
    {
        /// <summary>
        /// Keeps insertion order, and duplicate names are allowed.
        /// </summary>
        public void Add(string name, object value)
        {
            Add(new ParamNameValue {Name = name, Value = value});
        }
    }

    /// <summary>
    /// Query parameter representation.
    /// </summary>
    public class ParamNameValue
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }
}
