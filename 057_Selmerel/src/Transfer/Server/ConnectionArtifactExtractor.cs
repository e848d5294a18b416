/*
 * Builds a map from artifact path to shared connection info for the resource catalog artifacts
 * that are connections. The base class sets the tenant name, keeps only the five connection
 * artifact types, and hands each one to the subclass's CreateSharedConnectionInfo. For deleted
 * artifacts that is only a named placeholder. For new artifacts it loads the deployment's archive,
 * reads the artifact's flow document as a SharedAction and lets its item data build the info.
 * Either subclass reports a failure to the host as an error event and returns null, and the base
 * loop leaves null results out of the map.
 */
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Subclasses get a ResourceCatalogPathHandler of their own and the host, which they use for naming
/// and error reporting.
/// </summary>
public abstract class ConnectionArtifactExtractorBase : IConnectionArtifactExtractor
{
    protected readonly ResourceCatalogPathHandler ArtifactPathHandler;
    protected readonly IServerComponentHost Host;

    public ConnectionArtifactExtractorBase(IServerComponentHost host)
    {
        ArtifactPathHandler = new ResourceCatalogPathHandler();
        Host = host;
    }

    protected ServerComponentTypes ComponentType => ServerComponentTypes.ConnectionArtifactExtractor;

    /// <summary>
    /// Only these five artifact types are treated as connections, and ExtractConnectionArtifacts
    /// passes over every other type without calling the subclass.
    /// </summary>
    public bool IsArtifactConnection(ResourceCatalogArtifact resourceCatalogArtifact)
    {
        return resourceCatalogArtifact.ArtifactType is CatalogArtifactType.DatabaseConnection
            or CatalogArtifactType.RestApiConnection
            or CatalogArtifactType.CloudConnection
            or CatalogArtifactType.EmailConnection
            or CatalogArtifactType.LLMConnection;
    }

    /// <summary>
    /// A null return means the artifact is left out of the map that ExtractConnectionArtifacts
    /// returns.
    /// </summary>
    public abstract ServerSharedConnectionInfo CreateSharedConnectionInfo(ResourceCatalogArtifact artifact);

    public Dictionary<string, ServerSharedConnectionInfo> ExtractConnectionArtifacts(
        IEnumerable<ResourceCatalogArtifact> artifacts)
    {
        // The tenant name is set before any subclass call so that work done during creation sees
        // the host's tenant. With no host the null-conditional gives a null tenant name.
        TenantContext.TenantName = Host?.Name;

        var result = new Dictionary<string, ServerSharedConnectionInfo>();
        foreach (var artifact in artifacts)
        {
            if (IsArtifactConnection(artifact))
            {
                var connectionInfo = CreateSharedConnectionInfo(artifact);
                if (connectionInfo != null)
                {
                    // Assigning through the indexer means a repeated artifact path replaces the
                    // earlier entry instead of throwing as Add would.
                    result[artifact.ArtifactPath] = connectionInfo;
                }
            }
        }

        return result;
    }
}

public class DeletedConnectionArtifactExtractor : ConnectionArtifactExtractorBase
{
    public DeletedConnectionArtifactExtractor(IServerComponentHost host) : base(host)
    { }

    public override ServerSharedConnectionInfo CreateSharedConnectionInfo(ResourceCatalogArtifact artifact)
    {
        try
        {
            // A deleted connection is represented only by its name. That name is the artifact path
            // with the deployed prefix, the same form that NewConnectionArtifactExtractor sets.
            return new NullSharedConnectionInfo
            {
                Name = ArtifactPathHandler.AppendArtifactWithDeployedPrefix(artifact.ArtifactPath)
            };
        }
        catch (Exception ex)
        {
            // Failures are reported rather than thrown, and the null return keeps the artifact out
            // of the result.
            Host.RaiseErrorEvent(new ErrorInfo(ex), ComponentType.ToString());
            return null;
        }
    }
}

public class NewConnectionArtifactExtractor : ConnectionArtifactExtractorBase
{
    public NewConnectionArtifactExtractor(IServerComponentHost host) : base(host)
    { }

    /// <summary>
    /// The connection is opened only to load the deployment record. It stays open until this method
    /// returns, so the archive cache lookup also runs while it is open.
    /// </summary>
    private IArchive GetArchiveForDeployment(long deploymentId)
    {
        var persister = new DeploymentPersister(Host);
        using var connection = Host.CreateAndOpenConnection();
        var deployment = persister.Load(deploymentId, connection);
        return Host.GetArchiveFromCache(deployment.ClusterArchiveFilePath, false);
    }

    public override ServerSharedConnectionInfo CreateSharedConnectionInfo(ResourceCatalogArtifact artifact)
    {
        try
        {
            // The tenant is set here as well because this public method can be called without
            // going through ExtractConnectionArtifacts.
            TenantContext.TenantName = Host.Name;
            // A missing archive becomes a ResourceCatalogException with a localized message, which
            // the catch below reports as an error event.
            var archive = GetArchiveForDeployment(artifact.DeploymentId) 
                          ?? throw new ResourceCatalogException(
                              Localizable.Messages.DeploymentDoesNotExist.Text
                              );
            
            // The as-cast yields null for a document that is not a SharedAction, and ThrowIfNull
            // turns that into an exception handled by the catch below.
            var document = archive.LoadFlowDocument(artifact.FilePath.Path) as SharedAction;
            ArgumentNullException.ThrowIfNull(document);
            
            var xmlSerializer = new XmlSerializer(typeof(SharedAction));
            var value = new StringWriter();
            var xmlTextWriter = new XmlTextWriter(value);
            xmlSerializer.Serialize(xmlTextWriter, document);

            // If ItemData does not implement ICreatesServerSharedConnectionInfo, the cast throws
            // InvalidCastException, which the catch reports before null is returned.
            var key = ((ICreatesServerSharedConnectionInfo)document.ItemData).CreateSharedConnectionInfo(false);
            // The name is overwritten with the deployed-prefixed artifact path, so new and deleted
            // artifacts produce names in the same form.
            key.Name = ArtifactPathHandler.AppendArtifactWithDeployedPrefix(artifact.ArtifactPath);
            return key;
        }
        catch (Exception ex)
        {
            Host.RaiseErrorEvent(new ErrorInfo(ex), ComponentType.ToString());
            return null;
        }
    }
}
