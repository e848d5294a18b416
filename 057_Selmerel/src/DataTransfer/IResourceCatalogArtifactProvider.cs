using Selmerel.Core;
namespace Selmerel.DataTransfer;

/// <summary>
/// Catalog artifact access; most lookups are scoped by username, while the overloads without one
/// read regardless of user.
/// </summary>
public interface IResourceCatalogArtifactProvider
{
    /// <summary>
    /// Gets all catalog artifacts.
    /// </summary>
    /// <returns>List of artifacts.</returns>
    List<ResourceCatalogArtifact> GetAllCatalogArtifacts();

    /// <summary>
    /// With getActiveOnly left at true, inactive artifacts are left out.
    /// </summary>
    List<ResourceCatalogArtifact> GetAllCatalogArtifacts(string username, bool getActiveOnly = true);

    /// <summary>
    /// Searches artifact by specified search criteria and returns list of artifacts.
    /// </summary>
    /// <param name="catalogArtifactWebFilter">filter criteria to use for artifact search</param>
    /// <param name="username">Name of user whose catalog artifact are to be fetched.</param>
    /// <returns>List of artifacts matching the criteria</returns>
    ResourceCatalogArtifactList SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter, string username);

    /// <summary>
    /// Updates the field description.
    /// </summary>
    /// <param name="fieldsDTO">fieldsDTO object with updated field description.</param>
    Fields UpdateFieldDescription(FieldsDTO fieldsDTO);

    /// <summary>
    /// Updates the description for a hierarchical field layout
    /// </summary>
    /// <param name="fields">fields object with description.</param>
    /// <param name="artifactId">artifact id of an AutoDoc</param>
    bool UpdateHierarchicalFieldDescription(List<HierachialLayoutField> fields, long artifactId);

    /// <summary>
    /// Retrieves Catalog Artifact by id from the catalog
    /// </summary>
    /// <param name="username">name of user trying to retrieve the artifact, null if user is not logged in</param>
    /// <param name="id">id of artifact to be retrieved</param>
    /// <returns></returns>
    ResourceCatalogArtifact GetCatalogArtifactById(string username, long id);
    /// <summary>
    /// Returns every artifact tied to the deployment; id here is a deployment id, not an artifact
    /// id.
    /// </summary>
    List<ResourceCatalogArtifact> GetCatalogArtifactsByDeploymentId(string username, long id);
    IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username);
    
    /// <summary>
    /// A null username reads without a user scope.
    /// </summary>
    Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string? username = null);
    
    ResourceCatalogArtifact GetCatalogArtifactByPath(string username, string path);
    
    string GetCatalogArtifactXmlByPath(string username, string path);
    
    /// <summary>
    /// Same as the overload above but without user scoping.
    /// </summary>
    string GetCatalogArtifactXmlByPath(string path);
	
	ResourceCatalogArtifactWithGlossary[] GetCatalogArtifactsByType(string userName, CatalogArtifactType artifactType);
	/// <summary>
	/// Check existence before deleting; DeleteCatalogArtifactByPath returns a count, where 0 means
	/// nothing matched.
	/// </summary>
	bool DoesArtifactExist(string path);
	int DeleteCatalogArtifactByPath(string username, string path);

    /// <summary>
    /// Updates the catalog artifact with the provided data
    /// </summary>
    /// <param name="username"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    long UpdateCatalogArtifact(string username, ResourceCatalogArtifactUpdateModel model);
    bool DeployArtifactToLandlord(string currentUsername, System.Guid catalogId, bool isToolDeployment);


    /// <summary>
    /// Updates the title and description of the catalog artifact
    /// </summary>
    /// <param name="username">Name of user trying to update artifact title</param>
    /// <param name="model">Model containing the update title details</param>
    /// <returns></returns>
    long UpdateCatalogArtifactTitle(string username, Selmerel.DataContracts.Server.RestApiModels.ResourceCatalogArtifactUpdateTitleModel model);

}
