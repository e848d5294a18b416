/*
 * Display form of a shared connection deployment, holding one display entry per configured
 * connection.
 */
using System.Collections.Generic;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigSharedConnectionDisplayObject : DeploymentConfigDisplayObjectBase
    {
        public List<SharedConnectionDisplayObject> SharedConnectionDetails { get; set; } = new List<SharedConnectionDisplayObject>();
    }
}
