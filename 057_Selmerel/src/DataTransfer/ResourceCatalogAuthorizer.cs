/*
 * Adds per-user authorization on top of the base catalog reads and writes. Single-artifact methods
 * follow one order: look the artifact up, throw ResourceCatalogArtifactNotFoundException if it is
 * absent, ask FirewallHandler whether the user may access it, throw
 * ResourceCatalogArtifactAccessDeniedException if not, then do the read, update or delete through
 * the base class. Several list-returning methods instead drop the artifacts the user may not
 * access. The base persisters and the FirewallHandler are all built from the same host passed to
 * the constructor.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.DataTransfer
{
    public class ResourceCatalogAuthorizer : ResourceCatalogAuthorizerBase
    {
        private readonly FirewallHandler _firewallHandler;

        public ResourceCatalogAuthorizer(IServerComponentHost host) : base(host)
        {
            _firewallHandler = new FirewallHandler(host);
        }

        /// <summary>
        /// Loads every artifact, active ones only by default, then runs one firewall check per
        /// artifact; with ten artifacts of which three are allowed, the list holds those three.
        /// </summary>
        public List<ResourceCatalogArtifact> GetAllArtifacts(string username, bool getActiveOnly = true)
        {
            var allArtifacts = GetAllArtifacts(getActiveOnly);

            var authorizedArtifacts = allArtifacts.Where(artifact =>
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact)).ToList();

            return authorizedArtifacts;
        }

        public List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(
            CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
        {
            // The base search yields an empty list rather than null when the persister returns
            // nothing, and ToList hands back a new list.
            var artifacts = SearchArtifacts(catalogArtifactWebFilter);

            return artifacts.ToList();
        }

        public bool UpdateHierachicalFieldDescription(List<HierachialLayoutField> fields, long artifactId)
        {
            return _hierarchicalFieldPersister.UpdateHierachialFields(fields, artifactId);
        }

        public int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
        {
            return GetTotalCountForFilter(catalogArtifactWebFilter);
        }

        /// <summary>
        /// The lookup comes before the permission check, so an unknown id gives not-found rather
        /// than access denied.
        /// </summary>
        public ResourceCatalogArtifact GetArtifactById(string username, long id)
        {
            var artifact = GetArtifactById(id);

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(id);
            }

            var isAuthorized = IsUserAuthorizedForArtifact(username, artifact);
            if (!isAuthorized)
            {
                throw new ResourceCatalogArtifactAccessDeniedException(artifact.ArtifactPath, username);
            }

            return artifact;
        }

        public List<ResourceCatalogArtifact> GetArtifactsByDeploymentId(string username, long id)
        {
            var artifacts = GetArtifactsByDeploymentId(id);

            // A null result from the persister is passed on as null rather than as an empty list,
            // so callers must handle null.
            if (artifacts == null) return null;

            var authorizedArtifacts = artifacts.Where(artifact =>
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact)).ToList();

            return authorizedArtifacts;
        }

        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username)
        {
            var artifacts = GetArtifacts(filter);

            if (artifacts == null) return null;

            // No ToList here, so the firewall checks run only when the caller enumerates the
            // result and run again on every enumeration.
            var authorizedArtifacts = artifacts.Where(artifact =>
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact));

            return authorizedArtifacts;
        }

        public Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username)
        {
            // When several artifacts match the filter, only the first is checked and its
            // deployment returned; the not-found error reports filter.ArtifactPath whatever fields
            // the filter used.
            var artifact = _ArtifactPersister.GetArtifactsUsingFilter(filter)?.FirstOrDefault();

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(filter.ArtifactPath);
            }

            var isAuthorized = IsUserAuthorizedForArtifact(username, artifact);
            if (!isAuthorized)
            {
                throw new ResourceCatalogArtifactAccessDeniedException(artifact.ArtifactPath, username);
            }

            // The base method returns null when no deployment carries the artifact's DeploymentId.
            return GetArtifactDeployment(artifact);
        }

        public ResourceCatalogArtifact GetArtifactByPath(string username, string path)
        {
            var artifact = GetArtifactByPath(path);

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(path);
            }

            var isAuthorized = IsUserAuthorizedForArtifact(username, artifact);
            if (!isAuthorized)
            {
                throw new ResourceCatalogArtifactAccessDeniedException(artifact.ArtifactPath, username);
            }

            return artifact;
        }

        /// <summary>
        /// Authorization is settled before any content is read; the base call then looks the
        /// artifact up again by path and throws its own errors for a missing deployment or archive
        /// item.
        /// </summary>
        public string GetArtifactXmlByPath(string username, string path)
        {
            var artifact = GetArtifactByPath(path);

            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(path);
            }

            var isAuthorized = IsUserAuthorizedForArtifact(username, artifact);
            if (!isAuthorized)
            {
                throw new ResourceCatalogArtifactAccessDeniedException(artifact.ArtifactPath, username);
            }

            var artifactContent = GetArtifactXmlByPath(path);

            if (artifactContent == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(path);
            }

            return artifactContent;
        }

        private bool IsUserAuthorizedForArtifact(string username, ResourceCatalogArtifact artifact)
        {
            var isAuthorized =
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact);
            return isAuthorized;
        }

        /// <summary>
        /// The filter sets only the artifact type, so every artifact of that type that the base
        /// search finds is returned.
        /// </summary>
        public ResourceCatalogArtifactWithGlossary[] GetArtifactsByType(string userName,
            CatalogArtifactType artifactType)
        {
            var filter = new CatalogArtifactWebFilter
            {
                ArtifactTypes = new[] { artifactType }
            };

            return SearchArtifacts(filter, userName).ToArray();
        }

        /// <summary>
        /// The artifact is loaded here for the permission check and loaded again by the base
        /// delete, which throws not-found if it has disappeared in between.
        /// </summary>
        public int DeleteArtifactByPath(string username, string path)
        {
            var artifact = _ArtifactPersister.GetArtifactByArtifactPath(path);
            if (artifact == null)
            {
                throw new ResourceCatalogArtifactNotFoundException(path);
            }

            var isAuthorized =
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact);

            if (!isAuthorized)
            {
                throw new ResourceCatalogArtifactAccessDeniedException(path, username);
            }

            return DeleteArtifactByPath(path);
        }

        /// <summary>
        /// Permission is checked against the artifact currently stored at model.ArtifactPath; the
        /// base method reloads it and applies the change.
        /// </summary>
        public long UpdateArtifact(string username, ResourceCatalogArtifactUpdateModel model)
        {
            var artifact = _ArtifactPersister.GetArtifactByArtifactPath(model.ArtifactPath);
            if (artifact == null) throw new ResourceCatalogArtifactNotFoundException(model.ArtifactPath);

            var isAuthorized =
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact);

            if (!isAuthorized) throw new ResourceCatalogArtifactAccessDeniedException(model.ArtifactPath, username);

            return UpdateArtifact(model);
        }

        public long UpdateArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model)
        {
            var artifact = _ArtifactPersister.GetArtifactByArtifactPath(model.ArtifactPath);
            if (artifact == null) throw new ResourceCatalogArtifactNotFoundException(model.ArtifactPath);

            var isAuthorized =
                _firewallHandler.IsUserAuthorizedForGivenArtifact(username, artifact);

            if (!isAuthorized) throw new ResourceCatalogArtifactAccessDeniedException(model.ArtifactPath, username);

            return UpdateArtifactTitle(model);
        }


        /// <summary>
        /// Loads every artifact with this catalog id and keeps those the user may access; the list
        /// is null only when the persister returns null, since Where never yields null.
        /// </summary>
        public bool DeployArtifactToLandlord(string currentUsername, Guid catalogId, bool isToolDeployment)
        {
            var matchingArtifacts = _ArtifactPersister.GetArtifactByCatalogId(catalogId)?
                .Where(artifact => _firewallHandler.IsUserAuthorizedForGivenArtifact(currentUsername, artifact))?.ToList();

            if (matchingArtifacts == null)
                throw new ResourceCatalogArtifactNotFoundException(string.Empty);

            var artifacts = matchingArtifacts;

            // An empty list after filtering is not an error: nothing is saved and the method still
            // returns true, for example when none of four matching artifacts is allowed.
            if (artifacts.Count > 0)
            {
                // A new landlord persister is created on each call and receives only the
                // authorized artifacts along with the deployment flag.
                var landlordPersister = new ProjectCatalogLandlordPersister();
                landlordPersister.Save(artifacts, isToolDeployment);
            }

            return true;
        }
    }
}
