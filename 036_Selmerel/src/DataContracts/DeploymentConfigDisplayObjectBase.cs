/*
 * Common display shape of a deployment: id, name and a prefix. Only the REST API subtype is
 * registered for polymorphic XML and JSON handling.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Selmerel.DataContracts
{
    [XmlInclude(typeof(DeploymentConfigRestApiDisplayObject))]
    [JsonConverter(typeof(JsonSubTypes.JsonSubtypes), "Active")]
    [JsonSubTypes.JsonSubtypes.KnownSubType(typeof(DeploymentConfigRestApiDisplayObject), true)]
    public class DeploymentConfigDisplayObjectBase : INamed
    {
        public long DeploymentId { get; set; }
        public string Name { get; set; }
        public string prefix { get; set; }
    }
}
