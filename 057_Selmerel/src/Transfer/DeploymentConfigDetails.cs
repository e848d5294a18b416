/*
 * Result of GetConfigDetailsByFilter, also used to hold each row its query reads.
 */
namespace Selmerel.Transfer
{
    public class DeploymentConfigDetails
    {
        public bool Exists { get; set; } 
        public bool IsActive { get; set; }

        public long Id { get; set; }
        public long DeploymentId { get; set; }
        public long DeploymentConfigId { get; set; }
    }
}
