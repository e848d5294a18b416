// Stand-in for SqlDatabaseResource of Azure.ResourceManager.Sql (no registry here serves it): a SQL database known
// by its resource identifier. An update would go to Azure Resource Manager, which is not reachable from here, so it
// fails with Azure.Core's RequestFailedException.
using Azure.Core;
using Azure.ResourceManager.Sql.Models;

namespace Azure.ResourceManager.Sql
{
    public class SqlDatabaseResource : ArmResource
    {
        public static readonly ResourceType ResourceType = "Microsoft.Sql/servers/databases";

        public static ResourceIdentifier CreateResourceIdentifier(string subscriptionId, string resourceGroupName,
            string serverName, string databaseName)
        {
            var resourceId =
                $"/subscriptions/{subscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Sql/servers/{serverName}/databases/{databaseName}";
            return new ResourceIdentifier(resourceId);
        }

        protected SqlDatabaseResource()
        {
        }

        internal SqlDatabaseResource(ArmClient client, ResourceIdentifier id) : base(client, id)
        {
            if (id.ResourceType != ResourceType)
            {
                throw new ArgumentException($"Invalid resource type {id.ResourceType} expected {ResourceType}", nameof(id));
            }
        }

        /// <summary>Updates the database with the given patch (e.g. moves it into an elastic pool).</summary>
        public virtual ArmOperation<SqlDatabaseResource> Update(WaitUntil waitUntil, SqlDatabasePatch patch,
            CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(patch);
            cancellationToken.ThrowIfCancellationRequested();

            throw new RequestFailedException(0,
                $"No Azure Resource Manager service is reachable from here: database {Id} was not updated.");
        }
    }
}
