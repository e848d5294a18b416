/*
 * Stands in for the resource catalog as an IServerComponentResourceCatalog that holds no state and
 * touches no storage. Every query answers as if the catalog were empty. Lists and arrays come back
 * empty, the count is zero and the hierarchical update returns false. Single artifacts, XML,
 * profiles, jobs, meta and item data come back as null. Delete and update calls report -1, and the
 * void mutators do nothing. Callers must therefore handle null from the by-id, by-path and profile
 * lookups, because no exception is raised.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server;

public class NullServerComponentResourceCatalogFirewall : IServerComponentResourceCatalog
{
    public List<ResourceCatalogArtifact> GetAllArtifacts(string username, bool getActiveOnly = true)
    {
        return new List<ResourceCatalogArtifact>();
    }

    public List<ResourceCatalogArtifact> GetAllArtifacts()
    {
        return new List<ResourceCatalogArtifact>();
    }

    public List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter,
        string username)
    {
        return new List<ResourceCatalogArtifactWithGlossary>();
    }

    public int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
    {
        return 0;
    }

    public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter)
    {
        return Array.Empty<ResourceCatalogArtifact>();
    }

    /// <summary>
    /// Null means no artifact, so a caller that reads members of the result without a check gets a
    /// NullReferenceException.
    /// </summary>
    public ResourceCatalogArtifact GetArtifactById(string username, long id)
    {
        return null;
    }

    public List<ResourceCatalogArtifact> GetArtifactsByDeploymentId(string username, long id)
    {
        return new List<ResourceCatalogArtifact>();
    }

    public ResourceCatalogArtifact GetArtifactByPath(string userName, string path)
    {
        return null;
    }

    public ResourceCatalogArtifact GetArtifactByPath(string path)
    {
        return null;
    }

    public string GetArtifactXmlByPath(string userName, string path)
    {
        return null;
    }

    public string GetArtifactXmlByPath(string path)
    {
        return null;
    }

    public ResourceCatalogArtifactWithGlossary[] GetArtifactsByType(string userName, CatalogArtifactType artifactType)
    {
        return Array.Empty<ResourceCatalogArtifactWithGlossary>();
    }

    /// <summary>
    /// Returns -1 rather than any count, so a caller that checks for a non-negative result sees
    /// that nothing was deleted.
    /// </summary>
    public int DeleteArtifactByPath(string username, string path)
    {
        return -1;
    }

    /// <summary>
    /// Has no effect and raises no error for any deployment passed in.
    /// </summary>
    public void DeleteArtifactsFromCatalog(Deployment deployment)
    {
    }

    /// <summary>
    /// Both update methods return this same -1 where an id would be expected.
    /// </summary>
    public long UpdateArtifact(string username, ResourceCatalogArtifactUpdateModel model)
    {
        return -1;
    }

    public long UpdateArtifactTitle(string username, Selmerel.DataContracts.Server.RestApiModels.ResourceCatalogArtifactUpdateTitleModel model)
    {
        return -1;
    }

    public ProfileStatusDTO GetArtifactProfileStatus(string username, long id)
    {
        return null;
    }

    public string GenerateArtifactProfileAndQuality(string username, long id)
    {
        return null;
    }

    public DataProfileDTO GetArtifactProfile(string username, long id)
    {
        return null;
    }

    public JobInfo GetArtifactProfileAndQualityJob(string username, long id)
    {
        return null;
    }

    public string[] GetDisplayMetaFields(long deploymentId)
    {
        return Array.Empty<string>();
    }

    public IMetaObject GetMetaOfSharedAction(long artifactId)
    {
        return null;
    }

    public IFlowItemData GetItemDataOfSourceInSharedAction(long artifactId)
    {
        return null;
    }

    public Fields UpdateFieldDescription(FieldsDTO fieldsDto)
    {
        return null;
    }

    public void UpdateFieldDescriptionBulk(List<FieldsDTO> fieldsDto)
    {
    }

    public bool UpdateHierarchicalFieldDescription(List<DataTransfer.HierachialLayoutField> fields, long artifactId)
    {
        return false;
    }
}
