/*
 * Reads and updates REST API endpoint rows for deployments by building SQL through the Oql object
 * model and rendering it with the host's code generator for the active database provider.
 * Endpoints are tied to a deployment indirectly: each row carries a DeploymentConfigId, and a
 * subquery that joins Deployment to RestApiDepConfig turns a deployment id into a config id. The
 * select-based lookups share one column list and one positional reader mapping, so the two must
 * change together. A status update first checks through GetEndpoint that a matching row exists,
 * and only then generates an UPDATE with the same WHERE clause. Path-based lookups instead use the
 * inherited filter Query on a connection the caller supplies.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Selmerel.Transfer
{
    public class RestApiEndpointsPersister : DbPersisterWithParams<RestApiEndpoints>
    {
        public RestApiEndpointsPersister() : base(JaldaLinContext.Host.DbInfo, false, false, true)
        {
        }

        /// <summary>
        /// Returns every endpoint whose DeploymentConfigId equals the config id resolved for
        /// deploymentId. If the id is unknown, the subquery returns no row, the equality matches
        /// nothing, and an empty list comes back.
        /// </summary>
        public IEnumerable<RestApiEndpoints> GetAllEndpointsFromDeployment(long deploymentId)
        {
            var query = BuildGetAllEndpointsByDeploymentIdQuery(deploymentId);

            return ExecuteGetEndpointQuery(query);
        }

        /// <summary>
        /// The UPDATE text is produced only when a row already exists with the same deployment,
        /// path, method, flow path and processing type. That existence check opens its own
        /// connection, separate from the one later used to run the statement.
        /// </summary>
        public string UpdateEndpointStatusQuery(EndpointDetailsDisplayObject endpointDetails)
        {
            var endpoint = GetEndpoint(endpointDetails);
            if (endpoint != null)
            {
                return UpdateEndpointsStatusQuery(endpointDetails);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the full WHERE clause built from the details and returns the first matching row, or
        /// null when none matches.
        /// </summary>
        public RestApiEndpoints GetEndpoint(EndpointDetailsDisplayObject endpointDetails)
        {
            var query = BuildGetEndpointQuery(endpointDetails);

            return ExecuteGetEndpointQuery(query).FirstOrDefault();
        }

        /// <summary>
        /// Sets only IsActive and RequiresNoAuth. It reuses BuildWhereClause, so the rows it
        /// targets are the ones GetEndpoint would find.
        /// </summary>
        private static string UpdateEndpointsStatusQuery(
            EndpointDetailsDisplayObject endpointDetails)
        {
            var sqlUpdate = new SqlUpdate("RestApiEndpoints", "Tab");

            sqlUpdate.AddSet("IsActive", new SqlConstant(endpointDetails.IsActive, DataType.Boolean));
            sqlUpdate.AddSet("RequiresNoAuth", new SqlConstant(endpointDetails.RequiresNoAuth, DataType.Boolean));

            // The FROM alias depends on the provider through GetAlias, while the WHERE columns are
            // always qualified with Tab.
            sqlUpdate.From = new SqlFrom(GetAlias(), "RestApiEndpoints");
            sqlUpdate.Where = BuildWhereClause(endpointDetails);

            var sqlGenerator = JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(sqlUpdate);
            var sqlQuery = sqlGenerator.GenerateSql();
            return sqlQuery;
        }

        /// <summary>
        /// PostgreSQL gets the alias Tab for the update's FROM; every other provider gets an empty
        /// string.
        /// </summary>
        private static string GetAlias()
        {
            if (JaldaLinContext.Host.DbInfo.GetProvider().ProviderType != DataProviderType.PostgreSql) return string.Empty;

            return "Tab";
        }

        /// <summary>
        /// Matches on path and the enum name from method.ToString(), not the GetDescription text
        /// used by BuildWhereClause. The query runs through the inherited Query on the caller's
        /// connection, and the first match is taken.
        /// </summary>
        public long GetIdForApiPath(string path, RestMethod method, IDbConnection connection)
        {
            var filter = new RestApiEndpointsFilter
            {
                EndPointPath = path,
                RestMethod = method.ToString()
            };

            var endpoint = Query(filter, connection).FirstOrDefault();

            return endpoint.Id;
        }

        /// <summary>
        /// Finds the endpoint the same way as GetIdForApiPath. It then has
        /// RestApiDepConfigPersister map the endpoint's DeploymentConfigId to a deployment id on
        /// the same connection.
        /// </summary>
        public long GetDeploymentIdForApiPath(string path, RestMethod method, IDbConnection connection)
        {
            var filter = new RestApiEndpointsFilter
            {
                EndPointPath = path,
                RestMethod = method.ToString()
            };

            var endpoint = Query(filter, connection).FirstOrDefault();

            var depConfigPersister = new RestApiDepConfigPersister();

            return depConfigPersister.GetDeploymentIdByDepConfigId(endpoint.DeploymentConfigId, connection);
        }


        /// <summary>
        /// This column order fixes the reader ordinals in ExecuteGetEndpointQuery, from 0 for
        /// EndPointPath to 7 for RequiresNoAuth. Reordering or inserting a column shifts every
        /// mapping after it. Id is not selected, so mapped endpoints don't carry it.
        /// </summary>
        private static SqlSelect BuildSelectClause()
        {
            var sqlSelect = new SqlSelect();
            sqlSelect.AddColumn(new SqlSelectItemColumn("EndPointPath", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("RestMethod", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("FlowPath", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("DeploymentConfigId", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("IsActive", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("RequestProcessingType", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("TraceSessionId", "Tab"));
            sqlSelect.AddColumn(new SqlSelectItemColumn("RequiresNoAuth", "Tab"));
            return sqlSelect;
        }

        private static SqlQuery GetInitialQuery()
        {
            var sqlQuery = new SqlQuery
            {
                Select = BuildSelectClause(),
                From = new SqlFrom("Tab", "RestApiEndpoints")
            };

            return sqlQuery;
        }

        /// <summary>
        /// Starts from the deployment-config condition and adds equality tests on path, method,
        /// flow path and processing type. Method and processing type are compared as their
        /// GetDescription text, and the flow path as its RelativePath.
        /// </summary>
        private static SqlWhere BuildWhereClause(EndpointDetailsDisplayObject endpointDetails)
        {
            var sqlWhere = BuildWhereIdClause(endpointDetails.DeploymentId);
            sqlWhere.AddBinaryExpression(new SqlColumn("EndPointPath", "Tab"), endpointDetails.Resource,
                SqlBinaryOperatorType.Equal);
            sqlWhere.AddBinaryExpression(new SqlColumn("RestMethod", "Tab"),
                endpointDetails.RestMethod.GetDescription(), SqlBinaryOperatorType.Equal);
            sqlWhere.AddBinaryExpression(new SqlColumn("FlowPath", "Tab"),
                endpointDetails.FlowPath.RelativePath, SqlBinaryOperatorType.Equal);

            sqlWhere.AddBinaryExpression(new SqlColumn("RequestProcessingType", "Tab"),
                endpointDetails.RequestType.GetDescription(), SqlBinaryOperatorType.Equal);
            return sqlWhere;
        }

        /// <summary>
        /// Builds DeploymentConfigId = (subquery), so a deployment id can filter endpoints without
        /// a join in the outer query.
        /// </summary>
        private static SqlWhere BuildWhereIdClause(long deploymentId)
        {
            var sqlWhere = new SqlWhere();
            var sqlQuery = BuildDeploymentIdSubQuery(deploymentId);

            sqlWhere.AddExpression(new SqlBinaryOperator
            {
                Left = new SqlColumn("DeploymentConfigId", "Tab"),
                Operator = SqlBinaryOperatorType.Equal,
                Right = new SqlSubquery
                {
                    SubQuery = sqlQuery
                }
            }, SqlBinaryOperatorType.And);
            return sqlWhere;
        }

        /// <summary>
        /// Joins Deployment (Tab1) with RestApiDepConfig (Tab) through Deployment.Id and
        /// DeploymentId, keeps the deployment whose Id equals deploymentId, and selects the config
        /// Id. For deploymentId 7 this yields the Id of a RestApiDepConfig row with DeploymentId 7.
        /// Topn(1) limits the subquery to one value, so if a deployment has several configs, only
        /// one is compared.
        /// </summary>
        private static SqlQuery BuildDeploymentIdSubQuery(long deploymentId)
        {
            var sqlQuery = new SqlQuery();
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("Id", "Tab"));
            sqlQuery.Topn = new SqlTopn(1);
            sqlQuery.From = new SqlFrom("Tab1", "Deployment");
            var sqlSimpleJoin = new SqlJoinSimple("Id", "Deployment", "Tab1", "DeploymentId", "RestApiDepConfig",
                "Tab");

            sqlQuery.AddJoin(sqlSimpleJoin);
            sqlQuery.Where.AddBinaryExpression(new SqlColumn("Id", "Tab1"), deploymentId,
                SqlBinaryOperatorType.Equal);

            return sqlQuery;
        }

        /// <summary>
        /// The shared select list, filtered only by the deployment condition.
        /// </summary>
        private static SqlQuery BuildGetAllEndpointsByDeploymentIdQuery(long deploymentId)
        {
            var sqlQuery = GetInitialQuery();
            sqlQuery.Where = BuildWhereIdClause(deploymentId);
            return sqlQuery;
        }

        /// <summary>
        /// Same select list, narrowed to the single endpoint the details describe.
        /// </summary>
        private static SqlQuery BuildGetEndpointQuery(EndpointDetailsDisplayObject endpointDetails)
        {
            var sqlQuery = GetInitialQuery();
            sqlQuery.Where = BuildWhereClause(endpointDetails);

            return sqlQuery;
        }
        
        /// <summary>
        /// Generates SQL for the current provider, runs it on a new connection that is disposed
        /// when the method returns, and maps each row by ordinal. RestMethod text is turned back
        /// into the enum through EnumProcessor.Parse. All rows are read into the list before the
        /// connection closes.
        /// </summary>
        public IEnumerable<RestApiEndpoints> ExecuteGetEndpointQuery(SqlQuery query)
        {
            var list = new List<RestApiEndpoints>();
            using var connection = JaldaLinContext.Host.CreateAndOpenConnection();
            var generator = JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query);
            var sqlStatement = generator.GenerateSql();
            var provider = JaldaLinContext.Host.DbInfo.GetProvider();
            using var cmd = provider.CreateCommand(sqlStatement, connection);
            var reader = provider.ExecuteReader(cmd);
            while (reader.Read())
            {
                var endpoint = new RestApiEndpoints
                {
                    EndPointPath = reader.GetStringSafe(0),
                    RestMethod = (RestMethod)EnumProcessor.Parse(typeof(RestMethod), reader.GetStringSafe(1)),
                    FlowPath = reader.GetStringSafe(2),
                    DeploymentConfigId = reader.GetInt64Safe(3),
                    IsActive = reader.GetBooleanSafe(4),
                    RequestProcessingType = reader.GetStringSafe(5),
                    TraceSessionId = reader.GetInt64Safe(6),
                    RequiresNoAuth = reader.GetBooleanSafe(7)
                };

                list.Add(endpoint);
            }

            return list;
        }
        
        /// <summary>
        /// Returns the active endpoints for one flow path, each with the Id and Name of its
        /// deployment.
        /// </summary>
        public IEnumerable<EndpointsFlowGenerationDetail>
            GetActiveEndpointForTestFlowGeneration(EndpointsLoadDetails details)
        {
            var query = BuildGetActiveEndpointForTestFlowGenerationQuery(details);

            return ExecuteGetActiveEndpointForTestFlowGenerationQuery(query);
        }

        /// <summary>
        /// Chains Deployment (Tab1) to RestApiDepConfig (Tab2) to RestApiEndpoints (Tab), then
        /// filters on the flow path's RelativePath and IsActive = true. Unlike the other lookups,
        /// it is not limited to one deployment, so endpoints from every deployment that match are
        /// returned.
        /// </summary>
        private static SqlQuery BuildGetActiveEndpointForTestFlowGenerationQuery(EndpointsLoadDetails details)
        {
            var sqlQuery = new SqlQuery();
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("EndPointPath", "Tab"));
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("RestMethod", "Tab"));
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("FlowPath", "Tab"));
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("Id", "Tab1"));
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("Name", "Tab1"));
            sqlQuery.AddSelectColumn(new SqlSelectItemColumn("RequestProcessingType", "Tab"));
            sqlQuery.From = new SqlFrom("Tab1", "Deployment");

            // Join for Deployment
            var joinDeploymentToAPI = new SqlJoinSimple("Id", "Deployment", "Tab1", "DeploymentId",
                "RestApiDepConfig", "Tab2");

            sqlQuery.AddJoin(joinDeploymentToAPI);

            var joinDeploymentApiToConfig =
                new SqlJoinSimple("Id", "RestApiDepConfig", "Tab2", "DeploymentConfigId", "RestApiEndpoints", "Tab");

            sqlQuery.AddJoin(joinDeploymentApiToConfig);

            sqlQuery.Where.AddBinaryExpression(new SqlColumn("FlowPath", "Tab"), details.FlowPath.RelativePath,
                SqlBinaryOperatorType.Equal);

            // Active Endpoints
            sqlQuery.Where.AddBinaryExpression(new SqlColumn("IsActive", "Tab"),
                new SqlConstant(true, DataType.Boolean), SqlBinaryOperatorType.Equal);

            return sqlQuery;
        }

        /// <summary>
        /// Ordinals 0 to 5 follow the select order in
        /// BuildGetActiveEndpointForTestFlowGenerationQuery. Columns 3 and 4 come from Deployment
        /// and the rest from RestApiEndpoints. Method is kept as the stored text rather than parsed
        /// into the enum.
        /// </summary>
        public IEnumerable<EndpointsFlowGenerationDetail> ExecuteGetActiveEndpointForTestFlowGenerationQuery(
            SqlQuery query)
        {
            var list = new List<EndpointsFlowGenerationDetail>();
            using var connection = JaldaLinContext.Host.CreateAndOpenConnection();
            var generator = JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query);
            var sqlStatement = generator.GenerateSql();
            var provider = JaldaLinContext.Host.DbInfo.GetProvider();
            using var cmd = provider.CreateCommand(sqlStatement, connection);
            var reader = provider.ExecuteReader(cmd);
            while (reader.Read())
            {
                var endpoint = new EndpointsFlowGenerationDetail()
                {
                    Resource = reader.GetStringSafe(0),
                    Method = reader.GetStringSafe(1),
                    FlowPath = reader.GetStringSafe(2),
                    DeploymentId = reader.GetInt64Safe(3),
                    DeploymentName = reader.GetStringSafe(4),
                    RequestProcessingType = reader.GetStringSafe(5)
                };

                list.Add(endpoint);
            }

            return list;
        }
        
        /// <summary>
        /// The statement is built first, which includes the existence check on its own connection.
        /// It then runs on a PlatformRepository connection, whereas the reads use the host's
        /// default connection.
        /// </summary>
        internal void UpdateEndpointStatus(EndpointDetailsDisplayObject endpointDetails)
        {
            var provider = JaldaLinContext.Host.DbInfo.GetProvider();
            var sqlStatement = UpdateEndpointStatusQuery(endpointDetails);
            using var connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.PlatformRepository);

            using var cmd = provider.CreateCommand(sqlStatement, connection);

            provider.ExecuteNonQuery(cmd);
        }
    }
}
