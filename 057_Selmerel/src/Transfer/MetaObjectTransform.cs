/*
 * Defines one element transform: a type, a formula expression and whether inbound mapping may
 * write the element. Also defines the name-keyed lists of node and element transforms. Each list's
 * GetOrCreate returns the entry already stored under a name or adds a new one, so repeated calls
 * with the same name give a single entry.
 */
using Selmerel.Core;
using System.Diagnostics;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {Name}")]

    public class MetaElementTransform : NamedBase
    {
        public MetaElementTransformType TransformType { get; set; }
        public string Expression { get; set; }

        /// <summary>
        /// When false, the display transformer keeps the element but sets CanWrite to false.
        /// </summary>
        public bool AllowInboundMapping { get; set; } = true;
    }

    public class MetaObjectNodeTransformList : NamedObjectList<MetaObjectNodeTransform>
    {
        public MetaObjectNodeTransform GetOrCreate(string path)
        {
            var transform = GetValueOrDefault(path);

            if (transform != null)
            {
                return transform;
            }
            

            transform = new MetaObjectNodeTransform() { Name = path };
            Add(transform);
            return transform;
        }
    }

    public class MetaElementTransformList : NamedObjectList<MetaElementTransform>
    {
        public MetaElementTransform GetOrCreate(ObjectPath fullPath)
        {
            // Keyed by the element name taken from the resolved path, not by the full path string.
            var transform = GetValueOrDefault(fullPath.MetaElement.Name);

            if (transform != null)
            {
                return transform;
            }
            
            transform = new MetaElementTransform() { Name = fullPath.MetaElement.Name };
            Add(transform);
            return transform;
        }
    }
}
