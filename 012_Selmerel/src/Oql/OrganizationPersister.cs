/*
 * Stores Organization records under the configured schema and looks them up by id or by name. Two
 * of its methods record a cloud resource as the organization's default storage or default Git
 * repository. Reads and writes are built as SQL DOM trees from the Organization type or object and
 * run against the schema in DbInfo. Cloud resource lookups and deletions go through a separate
 * CloudResourcePersister on the same DatabaseInfo.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using System.Data;

namespace Selmerel.Oql
{
    public class OrganizationPersister : DbPersisterWithParams<Organization>
    {
        public OrganizationPersister(DatabaseInfo dbInfo) : base(dbInfo)
        {
        }

        public Organization GetOrganizationById(Guid? organizationId)
        {
            using var connection = DbInfo.CreateAndOpenConnection();
            var query = new SqlQuery { Select = new SqlSelect() };
            query.Select.AddStar();

            query.From = new SqlFrom(new TableInfo(nameof(Organization), DbInfo.Schema), "T");

            // Without an id no WHERE clause is added, so the method returns whichever row the
            // database yields first, or null for an empty table.
            if (organizationId != null)
            {
                query.Where.AddBinaryExpression("Id", organizationId.ToString());
            }

            return RunQuery(query, connection).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first organization that has the given name but a different id, or null when
        /// the name is free, so the name can be checked before saving that organization.
        /// </summary>
        public Organization ValidateOrganizationName(Guid? organizationId, string organizationName)
        {
            using var connection = DbInfo.CreateAndOpenConnection();
            var query = new SqlQuery { Select = new SqlSelect() };
            query.Select.AddStar();

            query.From = new SqlFrom(new TableInfo(nameof(Organization), DbInfo.Schema), "T");
            query.Where.AddBinaryExpression("Id", organizationId.ToString(), SqlBinaryOperatorType.NotEqual);
            query.Where.AddBinaryExpression("Name", organizationName);

            return RunQuery(query, connection).FirstOrDefault();
        }

        public IEnumerable<Organization> Query(IPersistableFilter filter, IDbConnection connection, IDbTransaction transaction = null)
        {
            var query = SqlDomBuilder.BuildQueryDomForFilter(typeof(Organization), filter, DbInfo.Schema);
            var startIndex = filter?.StartAt ?? 0;
            var maxItems = filter?.MaxItems ?? 0;

            // Paging fetches the top StartAt + MaxItems rows and lets RunQuery skip the first
            // StartAt. For example, StartAt 20 with MaxItems 10 selects the top 30 rows and
            // returns the last 10. MaxItems 0, or a null filter, removes the row limit.
            if (maxItems != 0)
            {
                query.Topn = new SqlTopn { Count = startIndex + maxItems };
            }

            UpdateFilterQueryDom(query);
            return RunQuery(query, connection, transaction, startIndex, maxItems);
        }

        public int Save(Organization obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var query = SqlDomBuilder.BuildInsertCodeDom(obj, DbInfo.Schema);
            return RunSqlNonQuery(query, connection, transaction);
        }

        public int Update(Organization obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var query = SqlDomBuilder.BuildUpdateCodeDomWithKeyAndSchema(obj, DbInfo.Schema);
            return RunSqlNonQuery(query, connection, transaction);
        }

        public int Delete(Organization obj, IDbConnection connection, IDbTransaction transaction = null)
        {
            var query = SqlDomBuilder.BuildDeleteCodeDomWithSchema(obj, DbInfo.Schema);
            return RunSqlNonQuery(query, connection, transaction);
        }

        /// <summary>
        /// Reads the organization named by the resource's OrganizationId and throws if it is
        /// missing. It writes the resource id only when the current default is null, so an existing
        /// default is never replaced.
        /// </summary>
        private void SetDefaultResource(CloudResource cloudResource, Action<Organization, long> setResource, Func<Organization, long?> getResource)
        {
            using var connection = DbInfo.CreateAndOpenConnection();
            var organization = Load(cloudResource.OrganizationId, connection);

            if (organization == null)
                throw new Exception($"Organization with ID {cloudResource.OrganizationId} not found");

            if (getResource(organization) != null)
                return; 

            setResource(organization, cloudResource.Id);
            // Resolves to the Organization overload defined here, which writes through the
            // schema-qualified update DOM.
            Update(organization, connection);
        }

        /// <summary>
        /// Does not read DefaultCloudStorageId. It returns the first CloudFileConnection resource
        /// of the organization that the query yields, or null if there is none.
        /// </summary>
        public CloudResource GetDefaultStorage(Guid organizationId)
        {
            using var connection = DbInfo.CreateAndOpenConnection();
            var persister = new CloudResourcePersister(DbInfo);
            var filter = new CloudResourceFilter { OrganizationId = organizationId, ResourceType = CloudResourceType.CloudFileConnection };

            return persister.Query(filter, connection).FirstOrDefault();
        }

        public void SetDefaultStorage(CloudResource cloudResource)
        {
            SetDefaultResource(cloudResource, 
                (org, id) => org.DefaultCloudStorageId = id, 
                org => org.DefaultCloudStorageId);
        }

        public void SetDefaultGitRepo(CloudResource cloudResource)
        {
            SetDefaultResource(cloudResource, 
                (org, id) => org.DefaultGitRepositoryId = id, 
                org => org.DefaultGitRepositoryId);
        }

        /// <summary>
        /// Deletes every cloud resource tied to the organization through CloudResourcePersister,
        /// which opens its own connection for the delete.
        /// </summary>
        public void DeleteOrganizationCloudResources(Guid organizationId)
        {
            using var connection = DbInfo.CreateAndOpenConnection();
            var persister = new CloudResourcePersister(DbInfo);
            persister.DeleteOrganizationResources(organizationId);
        }
    }
}
