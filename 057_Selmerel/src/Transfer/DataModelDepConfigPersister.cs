/*
 * Records data model deployments in DataModelDepConfig for a DeploymentConfigDataModels instance.
 * Save walks each model of that instance and loads its flow document. It then calls the base
 * GetConfigDetailsByFilter, which runs the SQL built here by GenerateExistQuery to learn whether
 * the model's name is already linked to this deployment. Unlinked models get a row saved or
 * updated, and the resulting id, active flag and archive path are copied back onto the model and
 * config. One trace is written at the end when any row was written.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataModelDepConfigPersister : DepConfigPersisterBase<DataModelDepConfig>
{
    private bool isModified;

	#region Constructors

    public DataModelDepConfigPersister() { }
    /// <summary>
    /// No base constructor is named, so the parameterless one runs and the host DbInfo is used; the
    /// config is only stored.
    /// </summary>
    public DataModelDepConfigPersister(DeploymentConfigDataModels config)
    {
        CurrentInstance = config;
    }

    #endregion

    /// <summary>
    /// Null when the stored config is of another type, which makes Save return at once.
    /// </summary>
    private DeploymentConfigDataModels _DataModelsConfig => CurrentInstance as DeploymentConfigDataModels;

    #region Public Methods

    /// <summary>
    /// Gets the data model configs of the specified deployment.
    /// </summary>
    /// <param name="deploymentId">The deployment id.</param>
    /// <param name="connection">The connection.</param>
    public override List<DataModelDepConfig> GetConfigsByDeploymentId(long deploymentId, IDbConnection connection)
    {
        // Filters by DeploymentId alone; the base GetDeleteQuery calls this to find the config ids
        // to delete.
        var filter = new DataModelDepConfigFilter { DeploymentId = deploymentId };
        return Query(filter, connection).ToList();
    }

    #endregion

    #region Save

    /// <summary>
    /// Saves a config for each data model that is not yet deployed.
    /// </summary>
    public override void Save(IDbConnection connection)
    {
        if (_DataModelsConfig == null) return;
        // Reset on each call so the final trace reflects only this run.
        isModified = false;
        // Holds the trace session id of the last model visited; it stays -1 when Models is empty,
        // but then isModified is false and no trace is written.
        long traceId = -1;

        // Finally, log a trace if any of the data models was added
        void NotifyProcessComplete()
        {
            if (isModified)
            {
                AddTrace(new TraceItem(string.Format(Localizable.Messages.SuccessfullyProcessed.Text, _DataModelsConfig.Name), TraceSeverity.Normal)
                {
                    TraceSessionId = traceId
                });
            }
        }

        foreach (var model in _DataModelsConfig.Models)
        {
            traceId = model.TraceSessionId = _DataModelsConfig.TraceSessionId;
            // Documents that aren't data model documents are skipped without a trace.
            var doc = FlowDocument.Load(model.FlowPath.UncPath);
            if (doc is not DataModelDocumentBase sourceDoc)
            {
                continue;
            }

            // Strips the extension, e.g. Sales.xml becomes Sales, so the name can match
            // VirtualDataModelInfo.Name in the exist query.
            sourceDoc.Name = FilePath.GetFileNameWithoutExtension(sourceDoc.Name);

            // Exists is true when the name is already linked to this deployment; IsActive is true
            // only when the name is found in no deployment at all.
            var modelInfo = GetConfigDetailsByFilter(sourceDoc.Name, _DataModelsConfig.DeploymentId, connection);

            void DeployModel()
            {
                var newDataModelConfig = new DataModelDepConfig
                {
                    DeploymentId = _DataModelsConfig.DeploymentId,
                    Name = _DataModelsConfig.Name,
                    AllowedUsers = model.AllowUsers,
                    IsActive = modelInfo.IsActive,
                    Id = _DataModelsConfig.Id
                };

                // A config Id of zero or less means there is no row yet, so a new one is saved;
                // the Id is copied back below, so later models in the same loop take the Update
                // branch.
                if (_DataModelsConfig.Id <= 0)
                {
                    Save(newDataModelConfig, connection);
                }
                else
                {
                    Update(newDataModelConfig, connection);
                }

                _DataModelsConfig.Id = model.DeploymentConfigId = newDataModelConfig.Id;

                // The active flag from the lookup is pushed to both the config and the model.
                _DataModelsConfig.Active = model.Active = modelInfo.IsActive;
                model.ClusterArchiveFilePath = _DataModelsConfig.ClusterArchiveFilePath;
            }

            // Models already linked to this deployment are left unchanged.
            if (!modelInfo.Exists)
            {
                DeployModel();
                isModified = true;
            }
        }

        NotifyProcessComplete();
    }

    #endregion

    /// <summary>
    /// Selects Deployment.Id, DataModelDepConfig.Id and VirtualDataModelInfo.Id in that order,
    /// because GetConfigDetailsByFilter reads columns 0, 1 and 2 by position; filter must be the
    /// model name as a string.
    /// </summary>
    protected override string GenerateExistQuery(object filter, long depId)
    {
        var query = new SqlQuery();

        var name = filter as string;

        query.Select.AddColumn("Id", "Deployment", "DeploymentId");
        query.Select.AddColumn("Id", "DataModelDepConfig", "DeploymentConfigId");
        query.Select.AddColumn("Id", "VirtualDataModelInfo", null);

        query.From = new SqlFrom("VirtualDataModelInfo", "VirtualDataModelInfo");

        var join1 = new SqlJoinSimple
        {
            Table = { Name = "VirtualDataModelInfo" },
            JoinTable = { Name = "DataModelDepConfig" }
        };

        // VirtualDataModelInfo.DeploymentConfigId joins to DataModelDepConfig.Id, and the next
        // join goes from DataModelDepConfig.DeploymentId to Deployment.Id.
        join1.AddKey(join1.Table.Name, "DeploymentConfigId", join1.JoinTable.Name, "Id");

        query.Joins.Joins.Add(join1);

        var join2 = new SqlJoinSimple
        {
            Table = { Name = "DataModelDepConfig" },
            JoinTable = { Name = "Deployment" }
        };

        join2.AddKey(join2.Table.Name, "DeploymentId", join2.JoinTable.Name, "Id");

        query.Joins.Joins.Add(join2);

        // Only the name is filtered in SQL; the deployment is matched later in
        // GetConfigDetailsByFilter, so rows of other deployments are returned too.
        query.Where.AddBinaryExpression("Name", name, SqlBinaryOperatorType.Equal, "VirtualDataModelInfo");

        return JaldaLinContext.Host.DbInfo.CreateSqlCodeGenerator(query)
            .GenerateSql();
    }

    /// <summary>
    /// Passes this class's tables so VirtualDataModelInfo rows are deleted before their
    /// DataModelDepConfig rows.
    /// </summary>
    public string GetDataModelDeleteQuery(long id)
    {
        return GetDeleteQuery(id, "DataModelDepConfig", "VirtualDataModelInfo");
    }
}
