// Stand-in for ElasticPoolResource of Azure.ResourceManager.Sql (no registry here serves it): only its resource
// identifier is built here.
using Azure.Core;

namespace Azure.ResourceManager.Sql
{
    public class ElasticPoolResource : ArmResource
    {
        public static readonly ResourceType ResourceType = "Microsoft.Sql/servers/elasticPools";

        public static ResourceIdentifier CreateResourceIdentifier(string subscriptionId, string resourceGroupName,
            string serverName, string elasticPoolName)
        {
            var resourceId =
                $"/subscriptions/{subscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/elasticPools/{elasticPoolName}";
            return new ResourceIdentifier(resourceId);
        }

        protected ElasticPoolResource()
        {
        }
    }
}
