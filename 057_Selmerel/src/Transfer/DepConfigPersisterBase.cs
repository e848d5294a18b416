/*
 * Shared base for deployment config persisters. A subclass keeps the config being deployed in
 * CurrentInstance and overrides Save, GenerateExistQuery and GetConfigsByDeploymentId, whose base
 * versions do nothing, return an empty string or return an empty list. GetConfigDetailsByFilter
 * runs the subclass's exist query and reduces its rows to one DeploymentConfigDetails.
 * GetDeleteQuery uses the subclass's config lookup to build delete SQL. Traces go to the current
 * client server, and LoadSharedConnectionQuery builds a lookup on ServerSharedConnection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;
using System.Text;

namespace Selmerel.Transfer;

public partial class DepConfigPersisterBase<T> : DbPersisterWithParams<T> where T : PersistableTableBase
{
    /// <summary>
    /// Set by the config-taking constructors; subclasses cast it to their own config type.
    /// </summary>
    protected DeploymentConfigBase CurrentInstance;
    /// <summary>
    /// Passes a null DatabaseInfo to the base, unlike the parameterless constructor, which passes
    /// the host's.
    /// </summary>
    public DepConfigPersisterBase(DeploymentConfigBase config):  base(null, false, false, true)
    {
        CurrentInstance = config;
    }

    public DepConfigPersisterBase() : base(JaldaLinContext.Host.DbInfo, false, false, true) {}
    
    #region Save

    /// <summary>
    /// Saves the current deployment configuration.
    /// </summary>
    public virtual void Save(IDbConnection connection) { }

    #endregion

    #region Public Methods

    protected static void AddTrace(TraceItem item)
    {
        // When no current server is set, no trace is written and nothing is thrown.
        var client = JaldaLinContext.Client.Servers.Current;
        item.ServerName = client?.ServerInfo.ServerName;
        client?.WriteTrace(item);
    }

	/// <summary>
	/// Gets the deployment configuration details from Deployment Config table, Deployment Config Table, and Virtual DataModel Info table.
	/// </summary>
	/// <param name="filter">The filter.</param>
	/// <param name="connection">The connection.</param>
	/// <returns>DeploymentConfigDetails.</returns>
    protected DeploymentConfigDetails GetConfigDetailsByFilter(object filter, long depId, IDbConnection connection)
    {
        // The subclass builds the query; its first three columns must be deployment id, config id
        // and info id, all readable as Int64.
        var query = GenerateExistQuery(filter, depId);
        var details = new List<DeploymentConfigDetails>();
        var provider = JaldaLinContext.Host.Provider;

        // Command and reader are disposed when the method returns.
        using var com = provider.CreateCommand(query, connection);
        using var readData = provider.ExecuteReader(com);

        while (readData.Read())
        {
            details.Add(new DeploymentConfigDetails
            {
                DeploymentId = readData.GetInt64(0),
                DeploymentConfigId = readData.GetInt64(1),
                Id = readData.GetInt64(2)
            });
        }

        // Example: rows for deployments 3 and 7 with depId 7 give Exists true, the Id of
        // deployment 7's row and IsActive false; no rows give Exists false, Id 0 and IsActive
        // true; rows only for deployment 3 give Exists false and IsActive false.
        var currentDetails = details.FirstOrDefault(o => o.DeploymentId == depId);
        return new DeploymentConfigDetails
        {
            Id = currentDetails?.Id ?? 0,
            IsActive = details.Count == 0 && currentDetails == null,
            Exists = currentDetails != null,
        };
    }

	/// <summary>
	/// Generates the SQL query to check if the data exists
	/// </summary>
	/// <param name="filter">The filter.</param>
	/// <returns>System.String.</returns>
    protected virtual string GenerateExistQuery(object filter, long depId)
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets the configs of the specified deployment; each config persister overrides it with its own filter.
    /// </summary>
    public virtual List<T> GetConfigsByDeploymentId(long deploymentId, IDbConnection connection)
    {
        return new List<T>();
    }

    #region Delete

    public string GetDeleteQuery(long id, string depConfigTable, string infoTable)
    {
        // Opens its own connection, closed on return, so callers pass none.
        using var cnn = JaldaLinContext.Host.CreateAndOpenConnection();

        var query = new StringBuilder();

        var expDelete = new SqlDelete(infoTable);

        // Config ids are turned into strings and placed in a String-typed IN list.
        var configList = GetConfigsByDeploymentId(id, cnn)
            .Select(s => s.Id.ToString());

        // With no configs, no DELETE is emitted and the result is only a line holding ";".
        if (configList.Any())
        {
            var inlist = new SqlInList(configList, DataType.String);

            // Info rows are deleted before the config rows they point to through
            // DeploymentConfigId.
            expDelete.Where.AddBinaryExpression("DeploymentConfigId", inlist, SqlBinaryOperatorType.In);
            query.AppendLine(JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(expDelete).GenerateSql());
            query.AppendLine(";");

            expDelete = new SqlDelete(depConfigTable);
            expDelete.Where.AddBinaryExpression("DeploymentId", id, SqlBinaryOperatorType.Equal);
            query.AppendLine(JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(expDelete).GenerateSql());
        }
        query.AppendLine(";");

        return query.ToString();
    }
    #endregion

    #endregion

    /// <summary>
    /// Query for Shared connection name
    /// </summary>
    public string LoadSharedConnectionQuery(string connectionName)
    {
        // Selects SharedConnectionName from ServerSharedConnection where it equals connectionName,
        // passed as a constant.
        var query = new SqlQuery();

        var select = new SqlSelect();
        select.AddColumn("SharedConnectionName", null, null);
        query.Select = select;

        var from = new SqlFrom("ServerSharedConnection", "ServerSharedConnection");
        query.From = from;

        var where = new SqlWhere();

        var exp = new SqlBinaryOperator
        {
            Left = new SqlColumn("SharedConnectionName"),
            Right = new SqlConstant(connectionName)
        };

        where.Expression = exp;
        query.Where = where;

        return JaldaLinContext.Host.DbInfo.GenerateSql(query);
    }
}
