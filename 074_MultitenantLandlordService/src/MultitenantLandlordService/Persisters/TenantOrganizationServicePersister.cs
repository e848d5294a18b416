/*
 * Lists tenants as TenantOrganizationService rows, together with the name of their organization
 * and of the worker service currently assigned to them. GetTenantList opens its own connection and
 * selects tenant columns from Tenant, aliased T. It inner-joins Organization as O and ServiceInfo
 * as S through the two helper methods, orders by tenant Id, and adds an organization filter when
 * one is given. Because both joins are inner, a tenant is left out if it has no matching
 * organization row or no current worker service row.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Multitenancy;
using Selmerel.Oql;
using System.Linq;

namespace MultitenantLandlordService.Persisters
{
    public class TenantOrganizationServicePersister : DbPersisterWithParams<TenantOrganizationService>
    {
        /// <summary>
        /// Get an instance of the <see cref="TenantOrganizationServicePersister"/> type
        /// </summary>
        /// <param name="dbInfo">Database contract of the db to use</param>
        public TenantOrganizationServicePersister(DatabaseInfo dbInfo)
            : base(dbInfo) { }

        /// <summary>
        /// Gets the tenant list data
        /// </summary>
        /// <param name="tenantInfoFilter">filter data</param>
        /// <returns>List of joined Tenant Organization service</returns>
        public TenantOrganizationService[] GetTenantList(TenantInfoFilter tenantInfoFilter)
        {
            // The connection is opened here and disposed when the method returns, so this read
            // never runs inside a caller's transaction.
            using var connection = DbInfo.CreateAndOpenConnection();

            var query = new SqlQuery();

            query.Select = new SqlSelect();
            query.Select.AddColumn(nameof(TenantInfo.Id), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.Name), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.Description), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.CurrentWorkerServerId), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.License), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.ServerConnectProperties), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.ServerDbInfo), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.CurrentWorkerServerId), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.OrganizationId), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.CreatedBy), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.CreateDtTm), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.UpdatedBy), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.UpdateDtTm), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.IsActive), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.ErrorInfo), "T", null);
            query.Select.AddColumn(nameof(TenantInfo.Status), "T", null);
            // Aliased to OrganizationName so that the organization's Name does not clash with the
            // tenant Name selected from T.
            query.Select.AddColumn(nameof(Organization.Name), "O", nameof(TenantOrganizationService.OrganizationName));
            // Likewise aliased to ServiceName. LastHeartBeat below keeps its own column name.
            query.Select.AddColumn(nameof(ServiceInfo.Name), "S", nameof(TenantOrganizationService.ServiceName));
            query.Select.AddColumn(nameof(ServiceInfo.LastHeartBeat), "S", null);
            // The alias T here must match the table alias used by every tenant column above and by
            // the join keys and the filter.
            query.From = new SqlFrom(new TableInfo("Tenant", DbInfo.Schema), "T");

            query.AddJoin(InitializeOrganizationJoin());
            query.AddJoin(InitializeServiceInfoJoin());

            SetOrderByParameters(query);
            AddTenantFilterCriterias(tenantInfoFilter, query);


            return RunQuery(query, connection).ToArray();
        }

        private void SetOrderByParameters(SqlQuery query)
        {
            // Rows come back in tenant Id order.
            query.OrderBy.AddColumn(nameof(TenantInfo.Id), "T");
        }

        private void AddTenantFilterCriterias(TenantInfoFilter filter, SqlQuery query)
        {
            // A null, empty or whitespace OrganizationId adds no condition, so all tenants are
            // returned. The filter object itself must not be null.
            if(!string.IsNullOrWhiteSpace(filter.OrganizationId))
            {
                var organizationIdColumn = new SqlColumn
                {
                    Name = nameof(TenantInfo.OrganizationId),
                    TableAlias = "T"
                };

                var organizationIdBinaryOperator = new SqlBinaryOperator
                {
                    Left = organizationIdColumn,
                    Right = new SqlConstant { Value = filter.OrganizationId, DataType = DataType.String },
                    Operator = SqlBinaryOperatorType.Equal
                };

                query.Where.AddExpression(organizationIdBinaryOperator);
            }
        }

        private SqlJoinBase InitializeOrganizationJoin()
        {
            var join = new SqlJoinSimple
            {
                JoinType = SqlJoinType.Inner,
                JoinTable = new SqlTable(new TableInfo(nameof(Organization), DbInfo.Schema), null)
                {
                    Alias = "O"
                }
            };

            // Join condition O.Id = T.OrganizationId.
            join.AddKey("O", nameof(Organization.Id), "T", nameof(TenantInfo.OrganizationId) );

            return join;
        }

        private SqlJoinBase InitializeServiceInfoJoin()
        {
            var join = new SqlJoinSimple
            {
                JoinType = SqlJoinType.Inner,
                JoinTable = new SqlTable(new TableInfo(nameof(ServiceInfo), DbInfo.Schema), null)
                {
                    Alias = "S"
                }
            };
            // Join condition S.Id = T.CurrentWorkerServerId, which links a tenant to the service
            // row of its current worker.
            join.AddKey("S", nameof(ServiceInfo.Id), "T", nameof(TenantInfo.CurrentWorkerServerId));

            return join;
        }
    }
}
