/*
 * Reads and toggles shared connection rows in the host database. Lookups and updates both filter
 * with BuildWhereClause: the config id must equal the one found by a subquery for the deployment,
 * and the name and type must match the display object. UpdateActivationStatus reads the matching
 * row through GetSharedConnection, builds an update that sets IsActive to the opposite of the
 * stored value, and runs it. Each method that runs SQL opens and disposes its own connection.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;

namespace Selmerel.Transfer
{
    public class SharedConnectionsPersister : DbPersisterWithParams<ServerSharedConnection>
    {
        public SharedConnectionsPersister() : base(JaldaLinContext.Host.DbInfo, false, false, true)
        {
        }

        public IEnumerable<ServerSharedConnection> GetAllSharedConnections(long deploymentId)
        {
            using (var connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.SystemUI))
            {
                // The given value is compared against DeploymentConfigId.
                var filter = new ServerSharedConnectionFilter() { DeploymentConfigId = deploymentId };
                var sharedConnections = Query(filter, connection);
                return sharedConnections;
            }
        }

        internal void UpdateActivationStatus(SharedConnectionDisplayObject sharedConnectionDisplayObject)
        {
            var provider = JaldaLinContext.Host.DbInfo.GetProvider();
            var query = UpdateSharedConnectionStatusQuery(sharedConnectionDisplayObject);
            using (var connection =
                   JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.ProcessingShortcurtOnMake))
            {
                using (var command = provider.CreateCommand(query, connection))
                {
                    provider.ExecuteNonQuery(command);
                }
            }
        }

        private string UpdateSharedConnectionStatusQuery(SharedConnectionDisplayObject sharedConnectionDisplayObject)
        {
            // Returns an empty string when no matching row exists.
            var result = GetSharedConnection(sharedConnectionDisplayObject);
            
            return result != null ? GenerateUpdateQuery(sharedConnectionDisplayObject, result) : string.Empty;
        }

        public ServerSharedConnection GetSharedConnection(SharedConnectionDisplayObject sharedConnectionDisplayObject)
        {
            var query = BuildGetSharedConnectionQuery(sharedConnectionDisplayObject);
            // First matching row, or null when none match.
            return ExecuteGetSharedConnectionQuery(query).FirstOrDefault();
        }

        private string GenerateUpdateQuery(SharedConnectionDisplayObject sharedConnectionDisplayObject,
            ServerSharedConnection response)
        {
            // Flips the stored flag, so a row stored as active is updated to inactive and the
            // reverse.
            var isActive = !response.IsActive;
            return UpdateSharedConnectionStatusQuery(sharedConnectionDisplayObject, isActive);
        }

        private static string UpdateSharedConnectionStatusQuery(
            SharedConnectionDisplayObject sharedConnectionDisplayObject, bool isActive)
        {
            // UPDATE on ServerSharedConnection aliased Tab; it uses the same where clause as the
            // lookup, so it targets the row that was read.
            var update = new SqlUpdate("Tab");
            update.AddSet("IsActive", new SqlConstant(isActive, DataType.Boolean));

            update.From = new SqlFrom("Tab", nameof(ServerSharedConnection));

            update.Where = BuildWhereClause(sharedConnectionDisplayObject);

            return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(update).GenerateSql();
        }

        private IEnumerable<ServerSharedConnection> ExecuteGetSharedConnectionQuery(SqlQuery query)
        {
            var sharedConnections = new List<ServerSharedConnection>();
            using (var connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.SystemUI))
            {
                var sql = JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();

                var provider = JaldaLinContext.Host.DbInfo.GetProvider();
                using (var command = provider.CreateCommand(sql, connection))
                {
                    var reader = provider.ExecuteReader(command);
                    while (reader.Read())
                    {
                        // Columns are read by position, so this order must match
                        // BuildSelectClause: name, type text parsed back into the enum, config id,
                        // then the active flag.
                        var sharedConnection = new ServerSharedConnection
                        {
                            SharedConnectionName = reader.GetStringSafe(0),
                            SharedConnectionType =
                                (ServerSharedConnectionType)EnumProcessor.Parse(typeof(ServerSharedConnectionType),
                                    reader.GetStringSafe(1)),
                            DeploymentConfigId = reader.GetInt64Safe(2),
                            IsActive = reader.GetBooleanSafe(3)
                        };
                        sharedConnections.Add(sharedConnection);
                    }

                    return sharedConnections;
                }
            }
        }

        private static SqlSelect BuildSelectClause()
        {
            var select = new SqlSelect();
            select.AddColumn(new SqlSelectItemColumn("SharedConnectionName", "Tab"));
            select.AddColumn(new SqlSelectItemColumn("SharedConnectionType", "Tab"));
            select.AddColumn(new SqlSelectItemColumn("DeploymentConfigId", "Tab"));
            select.AddColumn(new SqlSelectItemColumn("IsActive", "Tab"));
            
            return select;
        }

        private static SqlQuery BuildGetSharedConnectionQuery(
            SharedConnectionDisplayObject sharedConnectionDisplayObject)
        {
            var query = GetInitialQuery();

            query.Where = BuildWhereClause(sharedConnectionDisplayObject);

            return query;
        }

        private static SqlQuery GetInitialQuery()
        {
            return new()
            {
                Select = BuildSelectClause(),
                From = new SqlFrom("Tab", nameof(ServerSharedConnection))
            };
        }

        private static SqlWhere BuildWhereClause(SharedConnectionDisplayObject sharedConnectionDisplayObject)
        {
            // The type is compared by its enum name, the same text the reader parses back into the
            // enum.
            var where = BuildWhereIdClause(sharedConnectionDisplayObject.DeploymentId);
            where.AddBinaryExpression(
                new SqlColumn("SharedConnectionName", "Tab"),
                sharedConnectionDisplayObject.SharedConnectionName,
                SqlBinaryOperatorType.Equal);

            where.AddBinaryExpression(
                new SqlColumn("SharedConnectionType", "Tab"),
                sharedConnectionDisplayObject.ServerSharedConnectionType.ToString(),
                SqlBinaryOperatorType.Equal);
            return where;
        }

        private static SqlWhere BuildWhereIdClause(long deploymentId)
        {
            var where = new SqlWhere();
            var subQuery = BuildDeploymentIdSubQuery(deploymentId);

            where.AddExpression(
                new SqlBinaryOperator
                {
                    Left = new SqlColumn("DeploymentConfigId", "Tab"),
                    Operator = SqlBinaryOperatorType.Equal,
                    Right = new SqlSubquery { SubQuery = subQuery }
                },
                SqlBinaryOperatorType.And);

            return where;
        }

        private static SqlQuery BuildDeploymentIdSubQuery(long deploymentId)
        {
            var subQuery = new SqlQuery();
            subQuery.AddSelectColumn(new SqlSelectItemColumn("Id", "Tab"));

            // TOP 1 limits the subquery to a single id so it can be used in an equality test; if a
            // deployment has several config rows, which one is returned is not fixed without an
            // ordering.
            subQuery.Topn = new SqlTopn(1);
            subQuery.From = new SqlFrom("Tab1", "Deployment");

            // Joins the deployment, aliased Tab1, to its SharedConnectionsDepConfig rows, aliased
            // Tab, with Id and DeploymentId as the key columns; the selected Tab.Id is the config
            // id.
            var join = new SqlJoinSimple("Id", "Deployment",
                "Tab1", "DeploymentId", nameof(SharedConnectionsDepConfig), "Tab");
            subQuery.AddJoin(join);

            // Restricts the subquery to the given deployment; a deployment with no config row
            // yields no id, and then the outer equality matches nothing.
            subQuery.Where.AddBinaryExpression(new SqlColumn("Id", "Tab1"), deploymentId,
                SqlBinaryOperatorType.Equal);
            return subQuery;
        }
    }
}
