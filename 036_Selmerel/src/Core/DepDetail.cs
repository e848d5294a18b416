/*
 * Plain data holder for a deployment file: its name, deployment config type, active flag and
 * description.
 */
using Selmerel.DataContracts;

namespace Selmerel.Core
{
    public class DepDetail
    {
        public string FileName { get; set; }

        public DeploymentConfigType DeploymentType { get; set; }

        public bool Active { get; set; }

        public string Description { get; set; }

    }
}
