/*
 * A tree node for a URL parameter segment such as "{id}". When searching, it matches any segment
 * in braces; when routing, it matches any segment at all.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("{Name}")]
    public class EndpointTreeNodeParameter<T> : EndpointTreeNodeBase<T> where T : class
    {
        private readonly string _Name;

        public EndpointTreeNodeParameter(string name, T data)
            : base(name, data)
        {
        }

        public override string Name
        {
            get { return _Name; }
            init
            {
                _Name = value;
                // Strips the first and last characters, so "{id}" becomes "id" and "{}" becomes
                // empty; a one-character value makes Substring throw.
                if(!string.IsNullOrEmpty(_Name))
                    _Name = _Name.Substring(1, _Name.Length - 2);// {parameter} -> parameter
            }
        }
        protected override bool IsParameter
        {
            get
            {
                return true;    
            }
        }

        protected override bool SearchMatch(string name)
        {
            // The name is not compared, so any braced segment, such as "{key}", matches a node
            // named "id".
            return name.StartsWith("{") && name.EndsWith("}");
        }

        protected override bool RouteMatch(string name)
        {
            return true;
        }
    }
}
