/*
 * REST API display object holding the endpoint entries built by
 * DeploymentConfigRestApi.CreateDisplayObject.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigRestApiDisplayObject : DeploymentConfigDisplayObjectBase
    {
        public List<EndpointDetailsDisplayObject> EndpointDetails { get; set; } = new List<EndpointDetailsDisplayObject>();
    }
}
