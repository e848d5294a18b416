/*
 * Implements the catalog artifact provider with no backing store. Listing and search methods
 * return empty collections, and other queries return null, false or zero. Lookups that must
 * produce one artifact, along with updates, throw, and their messages state that catalog
 * functionality is not licensed. Callers that list or search see an empty catalog, but they must
 * expect lookups by id or path and updates to throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;

namespace Selmerel.DataTransfer
{
    public class NullResourceCatalogArtifactProvider : IResourceCatalogArtifactProvider
    {
        public List<ResourceCatalogArtifact> GetAllCatalogArtifacts()
        {
            return new List<ResourceCatalogArtifact>();
        }

        public List<ResourceCatalogArtifact> GetAllCatalogArtifacts(string username, bool getActiveOnly = true)
        {
            return new List<ResourceCatalogArtifact>();
        }

        public ResourceCatalogArtifactList SearchArtifacts(
            CatalogArtifactWebFilter catalogArtifactWebFilter,
            string username)
        {
            // Searching returns an empty artifact list whatever the filter or user.
            return new ResourceCatalogArtifactList(new List<ResourceCatalogArtifactWithGlossary>(), 0);
        }

        public Fields UpdateFieldDescription(FieldsDTO fieldsDTO)
        {
            // Field and artifact updates throw NotSupportedException, while the hierarchical field
            // update just returns false, so callers meet both styles of refusal.
            throw new NotSupportedException("Field description updates are not available in the non-licensed version.");
        }

        public bool UpdateHierarchicalFieldDescription(List<HierachialLayoutField> fields, long artifactId)
        {
            return false;
        }

        public ResourceCatalogArtifact GetCatalogArtifactById(string username, long id)
        {
            // Single-artifact lookups by id or path throw InvalidOperationException instead of
            // returning null, unlike GetArtifactDeployment.
            throw new InvalidOperationException($"Artifact with ID {id} not found - catalog functionality is not licensed.");
        }

        public List<ResourceCatalogArtifact> GetCatalogArtifactsByDeploymentId(string username, long id)
        {
            return new List<ResourceCatalogArtifact>();
        }

        public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username)
        {
            return Enumerable.Empty<ResourceCatalogArtifact>();
        }

        public Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username = null)
        {
            return null;
        }

        public ResourceCatalogArtifact GetCatalogArtifactByPath(string username, string path)
        {
            throw new InvalidOperationException($"Artifact at path '{path}' not found - catalog functionality is not licensed.");
        }

        public string GetCatalogArtifactXmlByPath(string username, string path)
        {
            throw new InvalidOperationException($"Artifact XML at path '{path}' not available - catalog functionality is not licensed.");
        }

        /// <summary>
        /// This overload without a username returns null, while the overload with a username
        /// throws, so the overload a caller picks decides how it fails.
        /// </summary>
        public string GetCatalogArtifactXmlByPath(string path)
        {
            return null;
        }

        public ResourceCatalogArtifactWithGlossary[] GetCatalogArtifactsByType(string userName, CatalogArtifactType artifactType)
        {
            return Array.Empty<ResourceCatalogArtifactWithGlossary>();
        }

        public bool DoesArtifactExist(string path)
        {
            // Every path is reported as missing, and deletes return 0.
            return false;
        }

        public int DeleteCatalogArtifactByPath(string username, string path)
        {
            return 0;
        }

        public long UpdateCatalogArtifact(string username, ResourceCatalogArtifactUpdateModel model)
        {
            throw new NotSupportedException("Artifact updates are not available in the non-licensed version.");
        }

        public long UpdateCatalogArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model)
        {
            throw new NotSupportedException("Artifact title updates are not available in the non-licensed version.");
        }

        /// <summary>
        /// Tool and non-tool deployments alike return false.
        /// </summary>
        public bool DeployArtifactToLandlord(string currentUsername, Guid catalogId, bool isToolDeployment) => false;
    }
}
