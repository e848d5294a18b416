using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A server holds its components as a list of ServerComponentTypes; HasFlag tells whether the
    /// list holds a given component.
    /// </summary>
    public static class ServerComponentTypesExtensionMethods
    {
        public static bool HasFlag(this IEnumerable<ServerComponentTypes> componentTypes, ServerComponentTypes componentType)
        {
            return componentTypes != null && componentTypes.Contains(componentType);
        }
    }
}
