/*
 * Exposes resource catalog artifact operations by handing each call to a ResourceCatalogAuthorizer
 * built for the current server host, so user-scoped calls go through its per-user access checks.
 * Methods that take a path string pass it through ResourceCatalogPathHandler.SanitizeArtifactPath
 * before the lookup, apart from DoesArtifactExist, which passes the path as given; paths inside
 * update models are also passed as given. SearchArtifacts pairs the matching artifacts with a
 * total count in one list object. The host is resolved once in the constructor, so an instance
 * stays bound to the server that was current when it was created.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using RestSharp.Extensions;

namespace Selmerel.DataTransfer
{
    public class ResourceCatalogArtifactProvider : IResourceCatalogArtifactProvider
    {
        private readonly ResourceCatalogPathHandler _pathHandler;

        /// <summary>
        /// Every public method delegates to this authorizer; it and its persisters share the host
        /// resolved at construction.
        /// </summary>
        private readonly ResourceCatalogAuthorizer _resourceCatalogFirewall;
        private readonly IServerComponentHost _host;

        public ResourceCatalogArtifactProvider(IProvidesHost tenantService)
        {
            _pathHandler = new ResourceCatalogPathHandler();
            // The host must be resolved before the authorizer is created, because the authorizer
            // builds its firewall handler and persisters from it.
            _host = tenantService.GetCurrentServer();
            _resourceCatalogFirewall = new ResourceCatalogAuthorizer(_host);
        }

        /// <summary>
        /// Resolves to the base overload with its default active-only flag, so the result is not
        /// narrowed to any user and is an empty list rather than null when the persister returns
        /// nothing.
        /// </summary>
        public List<ResourceCatalogArtifact> GetAllCatalogArtifacts()
        {
            return _resourceCatalogFirewall.GetAllArtifacts();
        }

        public List<ResourceCatalogArtifact> GetAllCatalogArtifacts(string username, bool getActiveOnly = true)
        {
            return _resourceCatalogFirewall.GetAllArtifacts(username, getActiveOnly);
        }

        public ResourceCatalogArtifactList SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter,
            string username)
        {
            // The total count comes from a separate query on the same filter, run before the
            // artifacts are fetched, and is not derived from the length of the returned list.
            var totalCount = _resourceCatalogFirewall.GetTotalCountForFilter(catalogArtifactWebFilter, username);

            var artifacts = _resourceCatalogFirewall.SearchArtifacts(catalogArtifactWebFilter, username);

            var artifactList = new ResourceCatalogArtifactList(artifacts, totalCount);

            return artifactList;
        }

        public Fields UpdateFieldDescription(FieldsDTO fieldsDTO)
        {
            return _resourceCatalogFirewall.UpdateFieldDescription(fieldsDTO);
        }

        public bool UpdateHierarchicalFieldDescription(List<HierachialLayoutField> fields, long artifactId)
        {
            return _resourceCatalogFirewall.UpdateHierachicalFieldDescription(fields, artifactId);
        }

        public ResourceCatalogArtifact GetCatalogArtifactById(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactById(username, id);
        }

        public List<ResourceCatalogArtifact> GetCatalogArtifactsByDeploymentId(string username, long id)
        {
            return _resourceCatalogFirewall.GetArtifactsByDeploymentId(username, id);
        }

        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username)
        {
            return _resourceCatalogFirewall.GetArtifacts(filter, username);
        }

        public Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username = null)
        {
            return _resourceCatalogFirewall.GetArtifactDeployment(filter, username);
        }

        public ResourceCatalogArtifact GetCatalogArtifactByPath(string username, string path)
        {
            return _resourceCatalogFirewall.GetArtifactByPath(username, _pathHandler.SanitizeArtifactPath(path));
        }

        public string GetCatalogArtifactXmlByPath(string username, string path)
        {
            // A null, empty or whitespace username takes the path-only overload below, which does
            // no per-user check; otherwise the authorizer checks the user before reading the
            // content.
            if (!string.IsNullOrWhiteSpace(username))
            {
                return _resourceCatalogFirewall.GetArtifactXmlByPath(username, _pathHandler.SanitizeArtifactPath(path));
            }

            return GetCatalogArtifactXmlByPath(path);
        }

        public string GetCatalogArtifactXmlByPath(string path)
        {
            return _resourceCatalogFirewall.GetArtifactXmlByPath(_pathHandler.SanitizeArtifactPath(path));
        }

        public ResourceCatalogArtifactWithGlossary[] GetCatalogArtifactsByType(string userName,
            CatalogArtifactType artifactType)
        {
            return _resourceCatalogFirewall.GetArtifactsByType(userName, artifactType);
        }

        /// <summary>
        /// Returns true when the persister finds a record for the path exactly as passed in.
        /// </summary>
        public bool DoesArtifactExist(string path)
        {
            return _resourceCatalogFirewall.DoesArtifactExist(path);
        }

        public int DeleteCatalogArtifactByPath(string username, string path)
        {
            // Throws not-found or access-denied from the authorizer before anything is deleted;
            // the persister's result is returned as is.
            return _resourceCatalogFirewall.DeleteArtifactByPath(username, _pathHandler.SanitizeArtifactPath(path));
        }

        public long UpdateCatalogArtifact(string username, ResourceCatalogArtifactUpdateModel model)
        {
            return _resourceCatalogFirewall.UpdateArtifact(username, model);
        }

        public long UpdateCatalogArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model)
        {
            return _resourceCatalogFirewall.UpdateArtifactTitle(username, model);
        }

        /// <summary>
        /// Returns true whenever no exception is thrown, including when the user may deploy none of
        /// the matching artifacts.
        /// </summary>
        public bool DeployArtifactToLandlord(string currentUsername, Guid catalogId, bool isToolDeployment)
        {
            return _resourceCatalogFirewall.DeployArtifactToLandlord(currentUsername, catalogId, isToolDeployment);
        }
    }
}
