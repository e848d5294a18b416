/*
 * Records deployment versions for catalog artifacts and resolves re-deployment of an artifact that
 * is already stored under another deployment. SaveArtifactVersions builds one DeploymentVersion
 * per artifact and saves each one on its own. It gets the artifact id by looking up the stored
 * artifact by path. HandleDuplicateArtifacts finds a stored artifact with the same alternate key
 * and traces a warning naming both deployments. It then overwrites the stored record, publishes an
 * update message, and deletes the old deployment once it holds no artifacts.
 */
using MassTransit;
using Newtonsoft.Json.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server.ResourceCatalog;

public class ArtifactVersionManager
{
    private readonly DeploymentVersionPersister _VersionPersister;
    private readonly ResourceCatalogArtifactPersister _ArtifactPersister;
    private readonly IServerComponentHost Host;

    public ArtifactVersionManager(IServerComponentHost host, ResourceCatalogArtifactPersister resourceCatalogArtifactPersister)
    {
        Host = host;
        _VersionPersister = new(host);
        _ArtifactPersister = resourceCatalogArtifactPersister;
    }

    public void SaveArtifactVersions(CatalogDocument catalogDocument, IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        artifacts.ForEach(artifact =>
        {
            // Each artifact is saved in its own one-element call, so a failure part way leaves the
            // earlier versions already saved.
            _VersionPersister.SaveDeploymentVersion(new[] {GetNewDeploymentVersion(catalogDocument, artifact)});
        });
    }

    private DeploymentVersion GetNewDeploymentVersion(CatalogDocument catalogDocument,
        ResourceCatalogArtifact artifact)
    {
        var version = new DeploymentVersion
        {
            Namespace = catalogDocument.Namespace.ToDepNamespace(),
            ResourceCatalogArtifactId = _ArtifactPersister.GetArtifactByArtifactPath(artifact.ArtifactPath).Id,
            Version = catalogDocument.Version
        };

        return version;
    }

    /// <summary>
    /// Gives true only when an old artifact exists and a stored version row points at the old
    /// artifact's id with the same version as the new artifact's catalog document; a null version
    /// list gives false.
    /// </summary>
    private bool IsDuplicateArtifact(ResourceCatalogArtifact newArtifact, ResourceCatalogArtifact oldArtifact)
    {
        if (oldArtifact is null)
            return false;

        var updatedCatalogDocument = newArtifact.ToCatalogDocument();
        var versionsInDb = _VersionPersister.GetAllItems();
        
        var isDuplicateArtifact = versionsInDb != null && versionsInDb.Any(rec =>
            rec.ResourceCatalogArtifactId == oldArtifact.Id &&
            rec.Version == updatedCatalogDocument.Version);

        return isDuplicateArtifact;
    }

    /// <summary>
    /// Gives false when no stored artifact shares the alternate key, and true after taking over the
    /// stored one.
    /// </summary>
    public bool HandleDuplicateArtifacts(ResourceCatalogArtifact artifact, Deployment deployment)
    {
        var archivedArtifact = _ArtifactPersister.GetArtifactByAlternateKey(artifact.AlternateKey);

        if (archivedArtifact is null)
            return false;

        var archivedDeployment = Host.GetDeployment(archivedArtifact.DeploymentId);

        WriteJobTrace(string.Format(Localizable.Messages.OverwritingArtifactWarningMessage.Text, artifact.ArtifactPath, archivedDeployment.Name, deployment.Name), deployment.TraceSessionId, TraceSeverity.Warning);
        
        _ArtifactPersister.UpdateArtifact(artifact, archivedArtifact);
        
        PublishToMessageQueue(artifact);

        var archivedArtifacts = _ArtifactPersister.GetArtifactsByDeploymentId(archivedDeployment.Id);
        // The artifacts are queried after the update, and the old deployment is kept while it
        // still owns any of them.
        if (archivedArtifacts.Any())
            return true;

        Host.Admin.DeleteDeployment(archivedDeployment);

        return true;
    }

    private void PublishToMessageQueue(ResourceCatalogArtifact artifact)
    {
        // The message carries the tenant name, the artifact's table name and the artifact
        // serialized as XML.
        JaldaLinContext.MassTransitBus.Publish(new PersistableItemChangeMessage
        {
            Id = artifact.Id,
            TenantName = Host.Name,
            ChangeType = PersistableItemChangeType.Update,
            TableName = PersistableTableBaseExtensionMethods.GetTableName<ResourceCatalogArtifact>(),
            SerializedItem = XmlConverter.ClassObjectToXml(artifact)
        });
    }

    private void WriteJobTrace(string message, long sessionId, TraceSeverity severity = TraceSeverity.Info)
    {
        var traceItem = new TraceItem(message, severity)
        {
            TraceSessionId = sessionId,
            ServerName = ServerNameResolver.MachineNameWithPort
        };

        Host.JobTraceWriter.Write(traceItem);
    }
}
