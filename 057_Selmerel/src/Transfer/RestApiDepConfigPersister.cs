/*
 * Persists REST API deployment configurations and their endpoint rows, and builds SQL text for
 * deleting them, toggling their active state and listing endpoints by config name and prefix. Save
 * walks the endpoint details of the current DeploymentConfigRestApi. For each detail,
 * UpdateInDatabase uses GetConfigDetailsByFilter to check whether this deployment already has a
 * matching active endpoint, writes the config and endpoint records when it does not, and always
 * records an info or warning trace item. Status changes are returned as SQL rather than executed:
 * UpdateDepStatusQuery loads the stored config by deployment id and name and returns UPDATE
 * statements that flip its flag and its endpoints' flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;
using ScheduleCore = Selmerel.Core.Schedule;
using ImportDeploymentConfig = Selmerel.Core.RestApiDepConfig;
using ExecuteEndpointColumns = Selmerel.Core.RestApiEndpoints;

namespace Selmerel.Transfer;

/// <summary>
/// CurrentInstance holds the configuration that Save works on. The parameterless constructor leaves
/// it unset, and that is how the helper instances for queries and record writes are created.
/// </summary>
public class RestApiDepConfigPersister : DepConfigPersisterBase<RestApiDepConfig>
{
    public RestApiDepConfigPersister() { }

    public RestApiDepConfigPersister(DeploymentConfigRestApi config)
    {
        CurrentInstance = config;
    }

    /// <summary>
    /// Null when CurrentInstance is unset or of another type. Save and UpdateInDatabase dereference
    /// it without a check, so they need an instance built with the config constructor.
    /// </summary>
    private DeploymentConfigRestApi _RestApiConfig => CurrentInstance as DeploymentConfigRestApi;

    /// <summary>
    /// Reset at the start of each Save and set when an endpoint's config and endpoint records are
    /// written.
    /// </summary>
    bool isModified;

    public override List<RestApiDepConfig> GetConfigsByDeploymentId(long deploymentId, IDbConnection connection)
    {
        var filter = new RestApiDepConfigFilter()
        {
            DeploymentId = deploymentId
        };

        return Query(filter, connection).ToList();
    }

    /// <summary>
    /// Expects a config with depConfigId to exist: FirstOrDefault returns null otherwise, and
    /// reading DeploymentId then throws NullReferenceException.
    /// </summary>
    public long GetDeploymentIdByDepConfigId(long depConfigId, IDbConnection connection)
    {
        var filter = new RestApiDepConfigFilter()
        {
            Id = depConfigId
        };

        var config = Query(filter, connection).FirstOrDefault();

        return config.DeploymentId;
    }

    public List<RestApiDepConfig> GetAllConfigs()
    {
        using var connection = JaldaLinContext.Host.CreateAndOpenConnection();
        return Query((IPersistableFilter)null, connection)
            .ToList();
    }

    public override void Save(IDbConnection connection)
    {
        try
        {
            isModified = false;

            var displayObject = _RestApiConfig.CreateDisplayObject() as DeploymentConfigRestApiDisplayObject;
            // The owning deployment is loaded only for its name, which each detail carries into
            // its trace message. If no deployment has this id, deployment is null and reading Name
            // throws.
            var deployment = new DeploymentPersister(null).LoadDeployments(new DeploymentFilter { Id = _RestApiConfig.DeploymentId }).FirstOrDefault();
            var depName = deployment.Name;

            // Each endpoint detail is handled on its own connection inside UpdateInDatabase, not
            // on the connection passed to Save.
            foreach (var detail in displayObject.EndpointDetails)
            {
                detail.DeploymentName = depName;

                UpdateInDatabase(detail, _RestApiConfig);
            }
        }
        catch
        {
            throw;
        }

    }

    private void UpdateInDatabase(EndpointDetailsDisplayObject detail, DeploymentConfigRestApi deploymentConfig)
    {
        DeploymentConfigDetails depDetails;
        IEnumerable<RestApiEndpoints> endpointDetails;

        var fullUrl = detail.GetFullUrl(_RestApiConfig.CurrentServerUriResolved);
        var endpointResource = detail.Resource;
        var method = detail.RestMethod;

        var configPersister = new RestApiDepConfigPersister();
        var endpointsPersister = new RestApiEndpointsPersister();

        // Identifies an endpoint by path, method text, processing-type description and active
        // state. The same filter drives both the per-deployment existence check and the query
        // across all deployments.
        var endpointsFilter = new RestApiEndpointsFilter
        {
            EndPointPath = endpointResource,
            RestMethod = method.ToString(),
            IsActive = true,
            RequestProcessingType = EnumProcessor.GetDescription<RequestProcessingType>(detail.RequestType)
        };

        // Opened per endpoint detail and disposed in the finally block. SaveRecords captures this
        // variable, so it must run before the dispose.
        var connection = JaldaLinContext.Host.CreateAndOpenConnection(HostConnectionUsage.TransactionalDataAccess);
        try
        {
            //Check dep configs exists in deployment
            depDetails = GetConfigDetailsByFilter(endpointsFilter, deploymentConfig.DeploymentId, connection);

            // Get all endpoint in all deployments
            endpointDetails = endpointsPersister.Query(endpointsFilter, connection);

            // Records are written only when this deployment has no such active endpoint yet.
            // Otherwise only the trace item is produced.
            if (!depDetails.Exists)
            {
                SaveRecords();
                isModified = true;
            }

            WriteDeployingTraceItem(fullUrl, endpointResource, deploymentConfig, endpointDetails, detail.DeploymentName);
        }
        finally
        {
            connection?.Dispose();
        }

        void SaveRecords()
        {
            //Insert Dep Record
            var depConfig = new RestApiDepConfig
            {
                DeploymentId = deploymentConfig.DeploymentId,
                DepFilePath = deploymentConfig.ConfigFilePath,
                Name = deploymentConfig.Name,
                Prefix = deploymentConfig.Prefix,
                IsActive = depDetails.IsActive,
                Id = deploymentConfig.Id
            };

            // A positive Id means the config row is already stored and is updated; otherwise a new
            // row is inserted.
            if (deploymentConfig.Id > 0)
            {
                configPersister.Update(depConfig, connection);
            }
            else
            {
                configPersister.Save(depConfig, connection);
            }

            //Insert EndPoints Record

            var endpoint = new RestApiEndpoints
            {
                DeploymentConfigId = depConfig.Id,
                EndPointPath = endpointResource,
                RestMethod = method,
                IsActive = !endpointDetails.Any(),
                FlowPath = detail.FlowPath?.RelativePath,
                RequestProcessingType = EnumProcessor.GetDescription<RequestProcessingType>(detail.RequestType),
                TraceSessionId = GetSessionId(detail, connection),
                RequiresNoAuth = false
            };

            // The endpoint above starts active only when no active endpoint with the same path,
            // method and processing type exists in any deployment; for example, a second
            // deployment exposing GET on an already-used resource stores it inactive. Copying the
            // id back means that once the config has a positive id, later details in the same Save
            // take the Update branch.
            _RestApiConfig.Id = depConfig.Id;

            endpointsPersister.Save(endpoint, connection);
        }
    }

    /// <summary>
    /// Inserts a new trace session named after the endpoint resource, with the method's description
    /// as its document, and returns the inserted row's Id. Each stored endpoint gets its own
    /// session.
    /// </summary>
    private long GetSessionId(EndpointDetailsDisplayObject details, IDbConnection Connection)
    {
        var traceSession = new TraceSession
        {
            Description = details.Description,
            SessionName = details.Resource,
            Document = EnumProcessor.GetDescription<RestMethod>(details.RestMethod)
        };

        var tracePersister = new TraceSessionPersister(JaldaLinContext.Host);

        var lastSession = tracePersister.InsertAndLoad(traceSession, Connection);
        return lastSession.Id;
    }

    /// <summary>
    /// Builds the existence check from endpoint rows joined to their config and deployment,
    /// returning deployment id, config id and endpoint id. The filter must be a
    /// RestApiEndpointsFilter; any other type makes the cast null and the WHERE lines throw.
    /// </summary>
    protected override string GenerateExistQuery(object filter, long depId)
    {
        var query = new SqlQuery();

        var restApiFilter = filter as RestApiEndpointsFilter;

        query.Select.AddColumn(nameof(Deployment.Id), nameof(Deployment), "DeploymentId");
        query.Select.AddColumn(nameof(RestApiDepConfig.Id), nameof(RestApiDepConfig), "DeploymentConfigId");
        query.Select.AddColumn(nameof(RestApiEndpoints.Id), nameof(RestApiEndpoints));
        query.From = new SqlFrom(nameof(RestApiEndpoints), nameof(RestApiEndpoints));

        var sqlJoin = new SqlJoinSimple
        {
            Table =
            {
                Name = nameof(RestApiEndpoints)
            },
            JoinTable =
            {
                Name = nameof(RestApiDepConfig)
            }
        };

        sqlJoin.AddKey(sqlJoin.Table.Name, nameof(RestApiEndpoints.DeploymentConfigId), sqlJoin.JoinTable.Name,
            nameof(ImportDeploymentConfig.Id));
        query.Joins.Joins.Add(sqlJoin);

        sqlJoin = new SqlJoinSimple
        {
            Table =
            {
                Name = nameof(RestApiDepConfig)
            },
            JoinTable =
            {
                Name = nameof(Deployment)
            }
        };

        sqlJoin.AddKey(sqlJoin.Table.Name, nameof(RestApiDepConfig.DeploymentId), sqlJoin.JoinTable.Name, nameof(Deployment.Id));
        query.Joins.Joins.Add(sqlJoin);

        // Only RequestProcessingType, EndPointPath, RestMethod and IsActive are matched. IsActive
        // is qualified with the endpoint table.
        query.Where.AddBinaryExpression(nameof(RestApiEndpoints.RequestProcessingType), restApiFilter.RequestProcessingType);
        query.Where.AddBinaryExpression(nameof(RestApiEndpoints.EndPointPath), restApiFilter.EndPointPath);
        query.Where.AddBinaryExpression(nameof(RestApiEndpoints.RestMethod), restApiFilter.RestMethod.ToString());
        query.Where.AddBinaryExpression(nameof(RestApiEndpoints.IsActive), restApiFilter.IsActive, SqlBinaryOperatorType.Equal, nameof(RestApiEndpoints));

        return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }

    /// <summary>
    /// Writes one trace item to the configuration's trace session: info when no matching active
    /// endpoint exists elsewhere, warning when one does.
    /// </summary>
    private void WriteDeployingTraceItem(string fullUrl, string endpointResource, DeploymentConfigRestApi deploymentConfig,
        IEnumerable<RestApiEndpoints> endpoints, string deploymentName)
    {
        var url = $"URL =  {fullUrl}";

        TraceItem GetInfoTraceItem() =>
            new TraceItem(string.Format(Localizable.Messages.DeployingEndpoint.Text, url.BuildDisplayAmpersand(), deploymentName), TraceSeverity.Info)
            {
                TraceSessionId = deploymentConfig.TraceSessionId
            };

        TraceItem GetWarningTraceItem()
        {
            // The warning names both this deployment and the deployment owning the first matching
            // endpoint. That owner is found through its config id by GetDeployment.
            var deploymentId = endpoints.FirstOrDefault().DeploymentConfigId;

            var depName = GetDeployment(deploymentId).Name;

            return new TraceItem
            (
                string.Format(Localizable.Messages.ErrorDeployingEndpoint.Text, url, deploymentName, depName),
                TraceSeverity.Warning
            )
            {
                TraceSessionId = deploymentConfig.TraceSessionId
            };
        }

        // The endpoints sequence is enumerated here and again inside GetWarningTraceItem.
        AddTrace(endpoints.Any() ? GetWarningTraceItem() : GetInfoTraceItem());
    }

    public string GetRestApiDeleteQuery(long id)
    {
        return GetDeleteQuery(id, nameof(RestApiDepConfig), nameof(RestApiEndpoints));
    }

    /// <summary>
    /// Returns an empty string when no stored config has this deployment id and name, so callers
    /// get no SQL to run.
    /// </summary>
    public string UpdateDepStatusQuery(long id, string name)
    {
        var response = LoadPreviousActivationStateDep(id, name);

        return response is not null ? GenerateQuery(id, name, response) : string.Empty;
    }

    private string GenerateQuery(long id, string name, RestApiDepConfig response)
    {
        var queryBuilder = new StringBuilder();

        // The new state is the opposite of the stored one. For example, a config stored with
        // IsActive true yields statements setting both the config and all its endpoints to false.
        var flag = !response.IsActive;

        var depQuery = UpdateDepStatusQuery(id, name, flag);

        queryBuilder.AppendLine(depQuery);

        var endpointsQuery = UpdateEndpointsStatusQuery(response, flag);
        queryBuilder.AppendLine(endpointsQuery);

        return queryBuilder.ToString();
    }

    private static string UpdateEndpointsStatusQuery(RestApiDepConfig response, bool isActive)
    {
        var enableEndpointsQuery = new SqlUpdate(nameof(RestApiEndpoints));

        enableEndpointsQuery.AddSet(nameof(RestApiEndpoints.IsActive), new SqlConstant(isActive));

        // Targets every endpoint row of the loaded config by its Id, whatever their current state.
        var whereClause =
            $"{nameof(RestApiEndpoints.DeploymentConfigId)}='{response.Id}'";

        enableEndpointsQuery!.Where.AddSnippet(whereClause);

        return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(enableEndpointsQuery).GenerateSql();
    }

    private static string UpdateDepStatusQuery(long id, string name, bool isActive)
    {
        var query = new SqlUpdate("RestApiDepConfig");

        query.AddSet(nameof(RestApiDepConfig.IsActive), new SqlConstant(isActive));

        // Single quotes in the name are doubled so the literal stays intact; for example, O'Brien
        // becomes O''Brien.
        var whereClause =
            $"{nameof(RestApiDepConfig.DeploymentId)}='{id}' and Name = '{name.Replace("'", "''")}'";

        query!.Where.AddSnippet(whereClause);

        return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query).GenerateSql();
    }

    /// <summary>
    /// Reads the stored row to learn its current IsActive before the toggle is generated. Column
    /// names are double-quoted, the numeric id is inserted unquoted, and a null result means no
    /// match.
    /// </summary>
    private RestApiDepConfig LoadPreviousActivationStateDep(long id, string name)
    {
        using var connection = JaldaLinContext.Host.CreateAndOpenConnection();

        var filter = new PersistableFilterBase
        {
            WhereClause =
                $"\"{nameof(ImportDeploymentConfig.DeploymentId)}\" = {id} and \"Name\" = '{name.Replace("'", "''")}'"

        };

        return Query(filter, connection).FirstOrDefault();
    }

    /// <summary>
    /// Runs the query from BuildQuery through the endpoints persister and returns its rows as
    /// flow-generation details.
    /// </summary>
    internal IEnumerable<EndpointsFlowGenerationDetail> GetActiveDeps(ActiveDepLoadConfiguration configuration)
    {
        var query = BuildQuery(configuration);
        var endpoints = new RestApiEndpointsPersister();
        return endpoints.ExecuteGetActiveEndpointForTestFlowGenerationQuery(query);
    }

    /// <summary>
    /// Resolves a config id to its deployment in two lookups on one connection: config to
    /// deployment id, then deployment row.
    /// </summary>
    private Deployment GetDeployment(long ConfigId)
    {
        using var connection = JaldaLinContext.Host.CreateAndOpenConnection();

        var depId = GetDeploymentIdByDepConfigId(ConfigId, connection);

        var depPersister = new DeploymentPersister(null);

        var deploymentFilter = new DeploymentFilter { Id = depId };

        return depPersister.Query(deploymentFilter, connection).FirstOrDefault();
    }

    /// <summary>
    /// Selects each endpoint's path, method, flow path and processing type (alias Tab) with the
    /// owning config's DeploymentId (alias Tab1).
    /// </summary>
    private static SqlQuery BuildQuery(ActiveDepLoadConfiguration configuration)
    {
        var query = new SqlQuery();

        query.AddSelectColumn(new SqlSelectItemColumn(nameof(ExecuteEndpointColumns.EndPointPath), "Tab"));
        query.AddSelectColumn(new SqlSelectItemColumn(nameof(ExecuteEndpointColumns.RestMethod), "Tab"));
        query.AddSelectColumn(new SqlSelectItemColumn("FlowPath", "Tab"));
        query.AddSelectColumn(new SqlSelectItemColumn("DeploymentId", "Tab1"));
        query.AddSelectColumn(new SqlSelectItemColumn(nameof(ExecuteEndpointColumns.RequestProcessingType), "Tab"));

        query.From = new SqlFrom("Tab1", "RestApiDepConfig");

        // Links RestApiDepConfig.Id to RestApiEndpoints.DeploymentConfigId.
        var join = new SqlJoinSimple("Id", "RestApiDepConfig", "Tab1", "DeploymentConfigId", "RestApiEndpoints", "Tab");

        query.AddJoin(join);

        // Name and Prefix are compared case-insensitively, so a configuration named Orders also
        // matches a stored ORDERS.
        query.Where.AddBinaryExpression(new SqlColumn("Name", "Tab1"), configuration.Name, SqlBinaryOperatorType.EqualIgnoreCase);
        query.Where.AddBinaryExpression(new SqlColumn("Prefix", "Tab1"), configuration.Prefix, SqlBinaryOperatorType.EqualIgnoreCase);

        return query;
    }
}
