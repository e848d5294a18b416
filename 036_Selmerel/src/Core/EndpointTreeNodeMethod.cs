/*
 * A tree node for an HTTP method name. It matches by ordinal case-insensitive comparison, so "get"
 * matches "GET", and it is never a parameter.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("{Name}")]
    public class EndpointTreeNodeMethod<T> : EndpointTreeNodeBase<T> where T : class
    {
        public EndpointTreeNodeMethod(string name, T data)
            : base(name, data)
        {
        }
        public override string Name { get; init; }
        protected override bool IsParameter
        {
            get
            {
                return false;
            }
        }

        protected override bool SearchMatch(string name)
        {
            return String.Compare(Name, name, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Routing and searching share the same comparison.
        /// </summary>
        protected override bool RouteMatch(string name)
        {
            return SearchMatch(name);
        }
    }
}
