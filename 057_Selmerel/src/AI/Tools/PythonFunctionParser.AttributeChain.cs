using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace Selmerel.AI.Tools
{
    public partial class PythonFunctionParser : IDisposable
    {
        /// <summary>
        /// Walks a Python Attribute node chain down to its base. If the base is not a Name, such as
        /// a call or subscript, only the attribute parts are joined, e.g. "a().b.c" yields "b.c".
        /// </summary>
        private string GetAttributeChain(dynamic node)
        {
            var parts = new List<string>();

            // Build the attribute chain from right to left
            while (node.GetPythonType().Name == "Attribute")
            {
                parts.Add(node.attr.ToString());
                // Each step moves one level left, so parts collect outermost first.
                node = node.value;
            }

            // Add the base identifier (e.g., "client" in "client.models.generate_content")
            if (node.GetPythonType().Name == "Name")
            {
                parts.Add(node.id.ToString());
            }

            // Reverse to get the correct order (e.g., "client.models.generate_content")
            parts.Reverse();
            // An empty list, when the node is neither Attribute nor Name, yields an empty string.
            return string.Join(".", parts);
        }
    }
}
