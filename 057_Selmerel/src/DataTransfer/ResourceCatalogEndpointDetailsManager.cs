/*
 * Registers API endpoint artifacts in the resource catalog from task flow chart files. Each built
 * artifact gets an AI tool signature for its own path. After an artifact is stored, its URL path
 * segments are written to the database unless rows for it already exist, and deleting artifacts
 * deletes their segments. Internal deployments whose path mentions dashboards skip the normal
 * catalog flow and take a separate save path. Tool parameters come from the first REST request
 * item in the dataflow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Server;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.DataTransfer;

internal class ResourceCatalogEndpointDetailsManager(IServerComponentHost host) : ResourceCatalogDetailsManagerBase(host)
{
    protected override IEnumerable<FileType> FileTypes => new[] { FileType.TaskFlowChart };

    protected override CatalogArtifactType GetArtifactType(string filePath, long deploymentId)
    {
        return CatalogArtifactType.ApiEndpoint;
    }

    protected override IEnumerable<ResourceCatalogArtifact> CreateArtifacts(FilePath filePath, ObservedDocument document, CatalogDocument catalogInfo, Deployment deployment)
    {
        var aiToolSig = BuildAiToolSignature(document, filePath.Path, catalogInfo);
        using var builder = new RDataflowToArtifactBuilder(Host,
                                document,
                                catalogInfo,
                                deployment,
                                filePath,
                                GetProjectCatalogId(deployment));

        // Turned into an array so the signatures set below land on the same instances that are
        // returned.
        var artifacts = builder.Buid().ToArray();
        // Each signature is built from the artifact's own ArtifactPath, not from the file path.
        artifacts.ForEach(a => a.AIToolSignature = BuildAiToolSignature(document, a.ArtifactPath, catalogInfo));
        return artifacts;
    }

    protected override bool HandleDuplicateArtifacts(ResourceCatalogArtifact artifact, Deployment deployment)
    {
        return _ArtifactVersionManager.HandleDuplicateArtifacts(artifact, deployment);
    }

    public override void AddArtifactToCatalog(FilePath filePath, Deployment deployment, string projectPath = null)
    {
        // For internal dashboard files, SaveDashboardArtifact replaces the base catalog flow and
        // the method returns without calling it.
        var shouldBeSaved = IsApiDashboardDefaultDeployment(filePath, deployment);
        if (shouldBeSaved)
        {
            SaveDashboardArtifact(filePath, deployment);
            return;
        }

        base.AddArtifactToCatalog(filePath, deployment, projectPath);
    }

    private bool IsApiDashboardDefaultDeployment(FilePath filePath, Deployment deployment)
    {
        // A case-sensitive substring test: a path containing "Dashboards" matches only when the
        // deployment is internal; the same path from a non-internal deployment goes through the
        // base flow.
        return (filePath.Path.Contains("PublishingDashboardGraphs")
                || filePath.Path.Contains("Dashboards"))
            && deployment.IsInternal;
    }

    protected override void OnArtifactAddedToCatalog(ResourceCatalogArtifact artifact, Deployment deployment)
    {
        var segementPersister = new DbPersisterWithParams<EndpointPathSegment>(Host.DbInfo);
        using (var connection = Host.CreateAndOpenConnection())
        {
            // Every segment gets the stored artifact's Id before the check, so ArtifactId is set
            // even when the insert below is skipped.
            artifact.SegmentList.ForEach(s => s.ArtifactId = artifact.Id);
            var segementsInDb = segementPersister.Query(new EndpointPathSegmentFilter
            {
                ArtifactId = artifact.Id
            }, connection);
            // If any segment row already exists for this artifact, nothing is inserted; existing
            // rows are neither compared nor replaced, so repeated calls add no duplicates.
            if (segementsInDb.Any())
                return;
            segementPersister.Insert(artifact.SegmentList, connection);
        }
    }

    protected override void OnArtifactsDeleted(List<ResourceCatalogArtifact> artifacts)
    {
        var segementPersister = new DbPersisterWithParams<EndpointPathSegment>(Host.DbInfo);
        using (var connection = Host.CreateAndOpenConnection())
        {
            // Ids are boxed to object for SqlInList, which builds a single condition of the form
            // ArtifactId IN (...) for one Delete call.
            var artifactIds = artifacts.Select(a => a.Id).Cast<object>();
            SqlWhere where = new SqlWhere()
            {
                Expression = new SqlBinaryOperator(
                    new SqlColumn(nameof(EndpointPathSegment.ArtifactId)),
                    new SqlInList(artifactIds, DataType.Integer),
                    SqlBinaryOperatorType.In)
            };

            segementPersister.Delete(where, connection);
        }
    }

    protected override List<FunctionParameter> BuildParameters(ObservedDocument document)
    {
        var dataflow = (RDataflowDocument)document;
        var sourceAction = dataflow.Actions.Where(a => a.ItemData is DataflowItemDataRestRequest)
            .Select(a => a.ItemData);

        // First throws if the dataflow has no REST request item; when there are several, only the
        // first one's fields become parameters.
        var item = sourceAction.OfType<DataflowItemDataRestRequest>().First();

        var result = new List<FunctionParameter>();
        item.Parameters.Fields.ForEach(p =>
        {
            var parameterDefinition = new FunctionParameter
            {
                Name = p.Name,
                Type = p.DataType.ToString().ToLower(),
                DefaultValue = p.DefaultValue,
                Description = p.Description,
            };
            result.Add(parameterDefinition);
        });
        return result;
    }
}
