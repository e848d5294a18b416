// Stand-in for SqlDatabasePatch of Azure.ResourceManager.Sql (no registry here serves it): the changes an update
// asks for; here only the elastic pool the database is to belong to.
using Azure.Core;

namespace Azure.ResourceManager.Sql.Models
{
    public class SqlDatabasePatch
    {
        public ResourceIdentifier ElasticPoolId { get; set; }
    }
}
