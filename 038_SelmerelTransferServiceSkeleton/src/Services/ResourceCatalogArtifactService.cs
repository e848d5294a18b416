/*
 * Thin service over ResourceCatalogArtifactProvider, which is passed in through the constructor.
 * Every method forwards its arguments unchanged to the provider method of the same purpose and
 * returns that result as is. Nothing is checked, cached or transformed here. Reads, searches,
 * updates, deletion and deployment of catalog artifacts all behave exactly as the provider defines
 * them. Several lookups come in two forms: one scoped by user name and one with only a path or no
 * user at all.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer;

namespace Selmerel.TransferServiceSkeleton.Services;

public class ResourceCatalogArtifactService
{
    private readonly ResourceCatalogArtifactProvider _provider;
    
    /// <summary>
    /// The provider is stored without a null check, so a null provider fails only when a method is
    /// called.
    /// </summary>
    public ResourceCatalogArtifactService(ResourceCatalogArtifactProvider provider)
    {
        _provider = provider;
    }
    
    public List<ResourceCatalogArtifact> GetAllCatalogArtifacts()
    {
        return _provider.GetAllCatalogArtifacts();
    }
    
    /// <summary>
    /// This overload passes the user name on, whereas the parameterless one asks the provider for
    /// every artifact.
    /// </summary>
    public List<ResourceCatalogArtifact> GetAllCatalogArtifacts(string username)
    {
        return _provider.GetAllCatalogArtifacts(username);
    }

    public ResourceCatalogArtifactList SearchArtifacts(CatalogArtifactWebFilter catalogArtifactWebFilter, string username)
    {
        return _provider.SearchArtifacts(catalogArtifactWebFilter, username);
    }

    public Fields UpdateFieldDescription(FieldsDTO fieldsDTO)
    {
        return _provider.UpdateFieldDescription(fieldsDTO);
    }        
    /// <summary>
    /// The field list and artifact id are passed to the provider's
    /// UpdateHierarchicalFieldDescription, and its bool is returned.
    /// </summary>
    public bool UpdateHierachicalFieldDescription(List<HierachialLayoutField> fields, long artifactId)
    {
        return _provider.UpdateHierarchicalFieldDescription(fields, artifactId);
    }

    public ResourceCatalogArtifact GetCatalogArtifactById(string username, long id)
    {
        return _provider.GetCatalogArtifactById(username, id);
    }

    public List<ResourceCatalogArtifact> GetCatalogArtifactsByDeploymentId(string username, long id)
    {
        return _provider.GetCatalogArtifactsByDeploymentId(username, id);
    }

    public ResourceCatalogArtifact GetCatalogArtifactByPath(string username, string path)
    {
        return _provider.GetCatalogArtifactByPath(username, path);
    }

    public IEnumerable<ResourceCatalogArtifact> GetArtifacts(CatalogArtifactFilter filter, string username)
    {
        return _provider.GetArtifacts(filter, username);
    }

    /// <summary>
    /// When no user name is given, null is passed to the provider.
    /// </summary>
    public Deployment GetArtifactDeployment(CatalogArtifactFilter filter, string username = null)
    {
        return _provider.GetArtifactDeployment(filter, username);
    }

    public string GetCatalogArtifactXmlByPath(string username, string path)
    {
        return _provider.GetCatalogArtifactXmlByPath(username, path);
    }
    
    /// <summary>
    /// This overload looks up by path alone, without a user name.
    /// </summary>
    public string GetCatalogArtifactXmlByPath(string path)
    {
        return _provider.GetCatalogArtifactXmlByPath(path);
    }

    public ResourceCatalogArtifactWithGlossary[] GetCatalogArtifactsByType(string userName, CatalogArtifactType artifactType)
    {
        return _provider.GetCatalogArtifactsByType(userName, artifactType);
    }

    public bool DoesArtifactExist(string path)
    {
        return _provider.DoesArtifactExist(path);
    }

    /// <summary>
    /// The provider's int result is returned unchanged.
    /// </summary>
    public int DeleteCatalogArtifactByPath(string username, string path)
    {
        return _provider.DeleteCatalogArtifactByPath(username, path);
    }

    public long UpdateCatalogArtifact(string username, ResourceCatalogArtifactUpdateModel model)
    {
        return _provider.UpdateCatalogArtifact(username, model);
    }        
    
    public long UpdateCatalogArtifactTitle(string username, ResourceCatalogArtifactUpdateTitleModel model)
    {
        return _provider.UpdateCatalogArtifactTitle(username, model);
    }
        
    /// <summary>
    /// The current user, the catalog GUID and the tool-deployment flag are all passed straight to
    /// the provider.
    /// </summary>
    public bool DeployArtifactToLandlord(string currentUsername, Guid catalogId, bool isToolDeployment)
    {
        return _provider.DeployArtifactToLandlord(currentUsername, catalogId, isToolDeployment);
    }
}
