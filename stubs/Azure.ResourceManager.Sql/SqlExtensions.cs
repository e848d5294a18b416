// Stand-in for SqlExtensions of Azure.ResourceManager.Sql (no registry here serves it): gets a SQL database
// resource from an ARM client by its identifier, checking the identifier's resource type as the SDK does.
using Azure.Core;

namespace Azure.ResourceManager.Sql
{
    public static class SqlExtensions
    {
        public static SqlDatabaseResource GetSqlDatabaseResource(this ArmClient client, ResourceIdentifier id)
        {
            ArgumentNullException.ThrowIfNull(client);
            ArgumentNullException.ThrowIfNull(id);
            return new SqlDatabaseResource(client, id);
        }
    }
}
