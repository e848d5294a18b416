/*
 * Stores cloud resource records and deletes, in one call, every resource that belongs to an
 * organization.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;

namespace Selmerel.Oql;

public class CloudResourcePersister(DatabaseInfo dbInfo) : DbPersisterWithParams<CloudResource>(dbInfo)
{
    public IDbConnection CreateAndOpenConnection()
    {
        return DbInfo.CreateAndOpenConnection();
    }

    public int DeleteOrganizationResources(Guid orgId)
    {
        // Builds a WHERE clause on the OrganizationId column, compared with the given id as a
        // constant, and passes it to the base Delete, which returns its count.
        using var connection = DbInfo.CreateAndOpenConnection(HostConnectionUsage.Other);
        var column = new SqlColumn("OrganizationId");
        var constant = new SqlConstant(orgId);
        var equalBinaryExp = new SqlBinaryOperator(column, constant);
        var whereClause = new SqlWhere { Expression = equalBinaryExp };

        return base.Delete(whereClause, connection);
    }
}
