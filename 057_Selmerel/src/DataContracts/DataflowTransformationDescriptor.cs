/*
 * Describes a transformation by type, the names of its input actions, and parameters whose values
 * are untyped objects.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DataflowTransformationDescriptor
    {
        public string TransformationType { get; set; }
        public string[] InputActions { get; set; }
        public Dictionary<string, object> Parameters { get; set; }
    }
}
