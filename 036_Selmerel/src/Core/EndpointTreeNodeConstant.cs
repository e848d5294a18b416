/*
 * A tree node for a fixed URL segment. It matches a segment only when the names are equal,
 * ignoring case under the current culture, and it is never a parameter.
 */
using System;
using System.Diagnostics;

namespace Selmerel.Core
{
    [DebuggerDisplay("{Name}")]
    public class EndpointTreeNodeConstant<T> : EndpointTreeNodeBase<T> where T : class
    {
        public EndpointTreeNodeConstant(string name, T data)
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
            return StringComparer.CurrentCultureIgnoreCase.Compare(Name, name) == 0;
        }

        protected override bool RouteMatch(string name)
        {
            // Routing and searching use the same comparison.
            return SearchMatch(name);
        }
    }
}
