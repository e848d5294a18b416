/*
 * Holds the persisters that the catalog authorizer builds on and implements the user-independent
 * reads and writes over them. Artifacts are read through ResourceCatalogArtifactPersister; an
 * artifact's deployment is found through a DeploymentPersister by its DeploymentId, and the
 * artifact's XML is read from that deployment's archive in the host's archive cache. Updates
 * reload the artifact by path, change one property and save it back. The constructor is protected,
 * so instances come from derived classes such as ResourceCatalogAuthorizer.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;
using RestSharp.Extensions;
using DeploymentFilter = Selmerel.Transfer.DeploymentFilter;

namespace Selmerel.DataTransfer
{
    public class ResourceCatalogAuthorizerBase
    {
        public delegate void CatalogSourceApiFlowsModified(
            IEnumerable<RDataflowDocument> newApiFlows, IEnumerable<ResourceCatalogArtifact> deletedApiFlows);

        private readonly FieldsPersister _FieldsPersister;
        protected readonly ResourceCatalogArtifactPersister _ArtifactPersister;
        protected readonly HierarchicalFieldPersister _hierarchicalFieldPersister;

        public CatalogSourceApiFlowsModified OnCatalogSourceFlowsAddedModified;

        private readonly IServerComponentHost _Host;

        protected ResourceCatalogAuthorizerBase(IServerComponentHost host)
        {
            _Host = host;
            _ArtifactPersister = new ResourceCatalogArtifactPersister(host);
            _FieldsPersister = new FieldsPersister(host);
            _hierarchicalFieldPersister = new HierarchicalFieldPersister(host);
        }

        public List<ResourceCatalogArtifact> GetAllArtifacts(bool getActiveOnly = true)
        {
            // Falls back to an empty list so callers never receive null from this method.
            return _ArtifactPersister?.GetAllArtifacts(getActiveOnly) ?? new List<ResourceCatalogArtifact>();
        }

        /// <summary>
        /// The filter sets only DeploymentId, so every artifact of that deployment comes back
        /// whatever its other properties.
        /// </summary>
        protected ICollection<ResourceCatalogArtifact> GetArtifactsByDeploymentId(long deploymentId)
        {
            var filter = new CatalogArtifactFilter
            {
                DeploymentId = deploymentId,
            };

            return _ArtifactPersister.GetArtifactsUsingFilter(filter);
        }

        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter)
        {
            return _ArtifactPersister.GetArtifactsUsingFilter(filter);
        }

        public Deployment GetArtifactDeployment(ResourceCatalogArtifact artifact)
        {
            var persister = new DeploymentPersister(_Host);
            var deploymentFilter = new DeploymentFilter()
            {
                Id = artifact.DeploymentId
            };

            // FirstOrDefault yields null when no deployment has this id, and that null is returned
            // without a check.
            var deployment = persister.LoadDeployments(deploymentFilter).FirstOrDefault();

            return deployment;
        }

        protected List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(
            CatalogArtifactWebFilter catalogArtifactWebFilter)
        {
            return _ArtifactPersister?.SearchArtifacts(catalogArtifactWebFilter) ??
                   new List<ResourceCatalogArtifactWithGlossary>();
        }

        public Fields UpdateFieldDescription(FieldsDTO fieldsDTO)
        {
            return _FieldsPersister.UpdateField(fieldsDTO);
        }

        protected int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter)
        {
            return _ArtifactPersister.GetTotalCountForFilter(catalogArtifactWebFilter);
        }

        protected ResourceCatalogArtifact GetArtifactById(long id)
        {
            var artifact = _ArtifactPersister.GetArtifactById(id);

            return artifact;
        }

        protected ResourceCatalogArtifact GetArtifactByPath(string path)
        {
            var artifact = _ArtifactPersister.GetArtifactByArtifactPath(path);

            return artifact;
        }

        /// <summary>
        /// Reads the content in four steps: the artifact by path, its deployment by DeploymentId,
        /// the archive from the host cache by ClusterArchiveFilePath, and the archive item at
        /// artifact.FilePath.Path.
        /// </summary>
        public string GetArtifactXmlByPath(string path)
        {
            var artifact = GetArtifactByPath(path);

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(path);
            }

            var persister = new DeploymentPersister(_Host);
            var deploymentFilter = new DeploymentFilter()
            {
                Id = artifact.DeploymentId
            };

            var deployment = persister.LoadDeployments(deploymentFilter).FirstOrDefault();

            if (deployment is null)
            {
                throw new TransferException(Localizable.Messages.DeploymentNotFound.Text);
            }

            var archive = _Host.ArchiveCache.Get(deployment.ClusterArchiveFilePath);

            var artifactContentStream = archive?.CreateArchiveItemReadStream(artifact.FilePath.Path);
            var artifactContentByteArray = artifactContentStream?.ReadAsBytes();

            // A missing archive, a missing item or an unreadable stream all reach this check as
            // null and are reported with the same deployment-not-found message.
            if (artifactContentByteArray == null)
            {
                throw new TransferException(Localizable.Messages.DeploymentNotFound.Text);
            }

            // The bytes are decoded as text with Encoding.Default, and the resulting string is
            // never null.
            var decodedString = System.Text.Encoding.Default.GetString(artifactContentByteArray);

            return decodedString;
        }

        public bool DoesArtifactExist(string path)
        {
            var artifact = _ArtifactPersister.GetArtifactByArtifactPath(path);
            return artifact != null;
        }

        protected int DeleteArtifactByPath(string path)
        {
            // Throws not-found before any delete call, so the persister only ever receives an
            // artifact that was just loaded.
            var artifact = _ArtifactPersister.GetArtifactByArtifactPath(path);
            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(path);
            }

            return _ArtifactPersister.DeleteArtifact(artifact);
        }

        protected long UpdateArtifact(ResourceCatalogArtifactUpdateModel model)
        {
            var artifact = GetArtifactByPath(model.ArtifactPath);

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(model.ArtifactPath);
            }

            // Only Description is taken from the model; the other fields of the reloaded artifact
            // keep their stored values.
            artifact.Description = model.Description;

            return _ArtifactPersister.UpdateArtifact(artifact, artifact);
        }

        protected long UpdateArtifactTitle(ResourceCatalogArtifactUpdateTitleModel model)
        {
            var artifact = GetArtifactByPath(model.ArtifactPath);

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(model.ArtifactPath);
            }

            // Only BusinessTitle changes; the persister's numeric result is returned to the caller
            // as is.
            artifact.BusinessTitle = model.BusinessTitle;

            return _ArtifactPersister.UpdateArtifact(artifact, artifact);
        }
    }
}
