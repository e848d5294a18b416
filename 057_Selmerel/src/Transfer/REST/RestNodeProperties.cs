/*
 * REST metadata types: one pairs an endpoint with its parameter layout and request body type, and
 * the other holds a node's template, parameters and description.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Rest
{
    public class RestOperationMeta
    {
        public RestOperation EndPoint { get; set; }
        public RecordLayout Parameters { get; set; }
        public AType RequestBody { get; set; }
    }

    public class RestNodeProperties
    {
        public string NodeTemplate { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance has a non-null parameter list.
        /// </summary>
        public RestParameterPropertiesList Parameters { get; set; } = new RestParameterPropertiesList();
        public string Description { get; set; }
    }
}
