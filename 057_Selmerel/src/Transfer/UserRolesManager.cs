using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer;

public class UserRolesManager
{
    private readonly IServerComponentHost _host;
    private readonly GroupPersister _groupPersister;
    private readonly MyOwnedGroupsPersister _myOwnedGroupPersister;
    private readonly RoleUserPersister _roleUserPersister;
    private readonly ResourceCatalogPersister _resourceCatalogPersister;
    private readonly ResourceCatalogArtifactPersister _resourceCatalogArtifactPersister;
    private readonly RoleUserGroupPersister _roleUserGroupPersister;
    private readonly RoleUserWithPermissionPersister _roleUserWithPermissionPersister;
    private readonly ApiPermissionsPersister _apiPermissionsPersister;
    private readonly AUserPersister _aUserPersister;

    /// <summary>
    /// Every persister is created here from the same host, and no other state is kept, so each
    /// method call goes straight through to its persister.
    /// </summary>
    public UserRolesManager(IServerComponentHost host)
    {
        _host = host;
        _groupPersister = new GroupPersister(host);
        _myOwnedGroupPersister = new MyOwnedGroupsPersister(host);
        _roleUserPersister = new RoleUserPersister(host);
        _resourceCatalogPersister = new ResourceCatalogPersister(host);
        _roleUserGroupPersister = new RoleUserGroupPersister(host);
        _roleUserWithPermissionPersister = new RoleUserWithPermissionPersister(host);
        _apiPermissionsPersister = new ApiPermissionsPersister(host);
        _aUserPersister = new AUserPersister(host);
        _resourceCatalogArtifactPersister = new ResourceCatalogArtifactPersister(host);
    }

    public List<Group> GetAllGroups()
    {
        return _groupPersister.GetAllGroups();
    }
    
    public List<ResourceCatalogArtifact> GetAllArtifactsByOwner(string owner)
    {
        return _resourceCatalogArtifactPersister.GetAllArtifactsByOwner(owner);
    }

    public MyOwnedGroupsResponseDTO GetMyOwnedGroups(string username, MyOwnedGroupsRequestDTO requestDTO)
    {
        return _myOwnedGroupPersister.GetMyOwnedGroups(username, requestDTO);
    }

    public List<User> GetAllUsers()
    {
        return _roleUserPersister.GetAllUsers();
    }

    public List<RoleUserWithPermission> GetSpecificGroupUsers(long GroupId)
    {
        return _roleUserWithPermissionPersister.GetSpecificGroupUsers(GroupId);
    }

    public List<RoleUserWithPermission> GetSpecificResourceUsers(long resourceID)
    {
        return _roleUserWithPermissionPersister.GetSpecificResourceUsers(resourceID);
    }

    public List<ResourceCatalogDTO> GetArtifactsBasedOnType(string type, long groupId)
    {
        return _resourceCatalogPersister.GetArtifactsBasedOnType(type,groupId);
    }

    public List<ResourceCatalogDTO> GetResourceCatalogArtifactList(long groupId)
    {
        return _resourceCatalogPersister.GetResourceCatalogArtifactList(groupId);
    }

    public long SaveGroup(Group group)
    {
        return _groupPersister.SaveGroup(group);
    }

    public long DeleteGroup(Group[] groups)
    {
        return _groupPersister.DeleteGroup(groups);
    }

    public long AddUserInGroup(List<RoleUserGroup> Items)
    {
        return _roleUserGroupPersister.AddUserInGroup(Items);
    }

    public string SaveCommandsPermission(List<ApiPermissions> resourcePerm)
    {
        return _apiPermissionsPersister.SaveCommandsPermission(resourcePerm);
    }

    public string DeletePermission(List<ApiPermissions> resourcePerm)
    {
        return _apiPermissionsPersister.DeletePermissions(resourcePerm);
    }

    public string ModifyUserAccess(List<ApiPermissions> resourcePerm)
    {
        return _apiPermissionsPersister.ModifyUserAccess(resourcePerm);
    }

    public GroupPermittedResourcesResponseDTO GetGroupdPermittedResources(long id, GroupPermittedResourcesRequestDTO requestDTO)
    {
        return _resourceCatalogPersister.GetGroupdPermittedResources(id, requestDTO);
    }

    public User GetUserInfoByUserName(string userName)
    {
        return _aUserPersister.GetUserInfoByUserName(userName);
    }

    public User GetUserInfoById(long id)
    {
        return _aUserPersister.GetUserInfoById(id);
    }

    /// <summary>
    /// Fetches the artifacts of one type for a group, then regroups that list through
    /// CategorizeCommands.
    /// </summary>
    public Dictionary<string, List<ResourceCatalogDTO>> GetCategorizedData(string type, long groupId)
    {
        var commandsList = GetArtifactsBasedOnType(type, groupId);
        return CategorizeCommands(commandsList);
    }

    private static readonly string[] separator = new[] { "//", "/" };
    
    /// <summary>
    /// Commands keep their input order inside each bucket. A path with fewer than two non-empty
    /// segments gives a null key, and ContainsKey then throws ArgumentNullException.
    /// </summary>
    private static Dictionary<string, List<ResourceCatalogDTO>> CategorizeCommands(List<ResourceCatalogDTO> commandsList)
    {
        var categorizedCommands = new Dictionary<string, List<ResourceCatalogDTO>>();

        foreach (var command in commandsList)
        {
            var type = ExtractArtifactType(command.ArtifactPath);

            if (!categorizedCommands.ContainsKey(type))
            {
                categorizedCommands.Add(type, new List<ResourceCatalogDTO>());
            }

            categorizedCommands[type].Add(command);
        }

        return categorizedCommands;
    }

    /// <summary>
    /// Index 1 of the split is taken, so for the example path the key is "api"; ElementAtOrDefault
    /// returns null rather than throwing when the segment is missing.
    /// </summary>
    private static string ExtractArtifactType(string artifactPath)
    {
        // Example artifactPath: "Url://api/Aera/dist/index.html"
        // Split the artifactPath by '//' and '/' to extract the desired part
        return artifactPath.Split(separator, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1);
    }

    /// <summary>
    /// The response carries the same URI list twice: once flat, and once arranged as the tree that
    /// BuildTree produces.
    /// </summary>
    public ResourceURIListDTO GetUriArtifacts(long groupId)
    {
        var uriList = GetArtifactsBasedOnType("URI", groupId);
        var tree = BuildTree(uriList);

        var response = new ResourceURIListDTO
        {
            UriList = uriList,
            TreeStructure = tree
        };

        return response;
    }

    /// <summary>
    /// Each resource is inserted independently, so resources sharing path prefixes end up under
    /// shared intermediate nodes in list order.
    /// </summary>
    private static TreeNode<ResourceCatalogDTO> BuildTree(List<ResourceCatalogDTO> restApiList)
    {   
        // Creating the root node
        var rootNode = CreateRootNode();

        // Iterate through each resource in the list
        foreach (var resource in restApiList)
        {
            AddToTree(rootNode, resource);
        }

        return rootNode;
    }

    private static TreeNode<ResourceCatalogDTO> CreateRootNode()
    {
        var rootNode = new TreeNode<ResourceCatalogDTO>(new ResourceCatalogDTO
        {
            Id = -1,
            Name = "Url://api",
            ArtifactPath = "Url://api",
            Description = null,
            Permissionlevel = null,
            GroupId = -1,
            ResourcePermissionsID = -1,
            ArtifactType = null
        });

        return rootNode;
    }

    private static void AddToTree(TreeNode<ResourceCatalogDTO> rootNode, ResourceCatalogDTO resource)
    {
        var pathParts = resource.ArtifactPath.Split('/');

        var currentNode = rootNode;
        for (var i = 0; i < pathParts.Length; i++)
        {
            if (ShouldSkipPathParts(pathParts, i))
            {
                // Jumping to index 3 skips "Url:", "" and "api". The element at index 3 is handled
                // in this same iteration, because the loop's increment runs only afterwards.
                i = 3;
                if (i >= pathParts.Length)
                    break;
            }
            
            var pathPart = pathParts[i];
            // Empty parts, from a double or trailing slash, are skipped without descending.
            if(string.IsNullOrWhiteSpace(pathPart))
                continue;

            // Intermediate nodes copy the id and permission fields of the first resource that
            // creates them; later resources reuse these nodes unchanged.
            currentNode = AddOrGetChildNode(currentNode, pathPart, resource, i, pathParts);
        }

        if (currentNode != null && currentNode.Data.ArtifactPath != resource.ArtifactPath)
        {
            currentNode.Children.Add(new TreeNode<ResourceCatalogDTO>(resource));
        }
    }

    private static bool ShouldSkipPathParts(string[] pathParts, int i)
    {
        return pathParts.Length > 2 && pathParts[i] == "Url:" && pathParts[i + 2] == "api";
    }

    private static TreeNode<ResourceCatalogDTO> AddOrGetChildNode(TreeNode<ResourceCatalogDTO> currentNode, string pathPart, ResourceCatalogDTO resource, int i, string[] pathParts)
    {
        // Matching is by Name within one level only, so the same segment text under different
        // parents stays separate; the first match wins.
        var existingNode = currentNode.Children.Find(c => c.Data.Name == pathPart);
        if (existingNode == null)
        {
            var childResource = CreateChildResource(resource, pathPart, i, pathParts);
            existingNode = new TreeNode<ResourceCatalogDTO>(childResource);
            currentNode.Children.Add(existingNode);
        }

        return existingNode;
    }

    private static ResourceCatalogDTO CreateChildResource(ResourceCatalogDTO resource, string pathPart, int i, string[] pathParts)
    {
        return new ResourceCatalogDTO
        {
            Id = resource.Id,
            Name = pathPart,
            ArtifactPath = string.Join("/", pathParts.Take(i + 1)),
            Description = resource.Description,
            Permissionlevel = resource.Permissionlevel,
            GroupId = resource.GroupId,
            ResourcePermissionsID = resource.ResourcePermissionsID,
            ArtifactType = resource.ArtifactType
        };
    }

    /// <summary>
    /// IsUserExist is true only when the license check passes and the lookup returns a non-null
    /// user. IsDGLicensed reports the license result either way.
    /// </summary>
    public IsUserExistResponseDTO DoesUserExist(string userName)
    {
        var isDGLicensed = IsDataGovernanceLicensed();

        if (!isDGLicensed)
        {
            return new IsUserExistResponseDTO
            {
                IsDGLicensed = false,
                IsUserExist = false
            };
        }

        var userInfo = GetUserInfoByUserName(userName);
        if (userInfo == null)
        {
            return new IsUserExistResponseDTO
            {
                IsDGLicensed = true,
                IsUserExist = false
            };
        }

        return new IsUserExistResponseDTO
        {
            IsDGLicensed = true,
            IsUserExist = true
        };

    }

    private bool IsDataGovernanceLicensed()
    {
        // Any one of three conditions is enough: the "Data Governance" item, a QA or experimental
        // package, or the "Preview" item; evaluation stops at the first true one.
        return _host.LicenseManager.CurrentPackage.IsItemLicensed("Data Governance") ||
               _host.LicenseManager.CurrentPackage.IsQaOrExperimental || 
               _host.LicenseManager.CurrentPackage.IsItemLicensed("Preview");
    }
}
