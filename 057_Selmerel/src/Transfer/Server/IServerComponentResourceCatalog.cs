/*
 * Declares the resource catalog contract: reading, searching, updating and deleting catalog
 * artifacts, plus profiling, field descriptions and shared-action metadata. Several readers come
 * in pairs, one taking a username and one without it, such as GetAllArtifacts, GetArtifactByPath
 * and GetArtifactXmlByPath.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Server;

public interface IServerComponentResourceCatalog
{
    /// <summary>
    /// getActiveOnly defaults to true when omitted.
    /// </summary>
    List<ResourceCatalogArtifact> GetAllArtifacts(string username, bool getActiveOnly = true);
    List<ResourceCatalogArtifact> GetAllArtifacts();
    List<ResourceCatalogArtifactWithGlossary> SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter,
        string username);
    /// <summary>
    /// Takes the same filter type and username as SearchArtifacts but returns only an int count.
    /// </summary>
    int GetTotalCountForFilter(CatalogArtifactWebFilter catalogArtifactWebFilter, string username);
    IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter);
    ResourceCatalogArtifact GetArtifactById(string username, long id);
    List<ResourceCatalogArtifact> GetArtifactsByDeploymentId(string username, long id);
    ResourceCatalogArtifact GetArtifactByPath(string userName, string path);
    ResourceCatalogArtifact GetArtifactByPath(string path);
    string GetArtifactXmlByPath(string userName, string path);
    string GetArtifactXmlByPath(string path);
    ResourceCatalogArtifactWithGlossary[] GetArtifactsByType(string userName, CatalogArtifactType artifactType);
    int DeleteArtifactByPath(string username, string path);
    void DeleteArtifactsFromCatalog(Deployment deployment);
    long UpdateArtifact(string username, ResourceCatalogArtifactUpdateModel model);
    long UpdateArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model);
    ProfileStatusDTO GetArtifactProfileStatus(string username, long id);
    /// <summary>
    /// Each profiling entry point returns its own type, all keyed by username and artifact id: a
    /// string here, a ProfileStatusDTO from GetArtifactProfileStatus, a DataProfileDTO from
    /// GetArtifactProfile and a JobInfo from the job reader.
    /// </summary>
    string GenerateArtifactProfileAndQuality(string username, long id);
    DataProfileDTO GetArtifactProfile(string username, long id);
    JobInfo GetArtifactProfileAndQualityJob(string username, long id);
    string[] GetDisplayMetaFields(long deploymentId);
    IMetaObject GetMetaOfSharedAction(long artifactId);
    IFlowItemData GetItemDataOfSourceInSharedAction(long artifactId);   
    /// <summary>
    /// The single-field update returns a Fields value, while the bulk variant returns nothing.
    /// </summary>
    Fields UpdateFieldDescription(FieldsDTO fieldsDto);
    void UpdateFieldDescriptionBulk(List<FieldsDTO> fieldsDto);

    bool UpdateHierarchicalFieldDescription(List<DataTransfer.HierachialLayoutField> fields, long artifactId);

}
