using System.Collections.Generic;

namespace Selmerel.Core;

/// <summary>
/// Permission checks are keyed on the caller's user id plus the requested uri and method, so one
/// user can hold different rights per resource and verb.
/// </summary>
public interface IAuthorizationServer : IAuthPersister
{
    /// <summary>
    /// Loads a <see cref="ResourcePermission"/> object for the given user, uri and method.
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="uri"></param>
    /// <param name="method"></param>
    /// <returns></returns>
    ResourcePermission GetResourcePermission(long userId, string uri, string method);

    (string commandName, bool allowed, string blockedMethods)[] GetAllPermittedCommands(long userId);

    bool DoesUserExist(string username);

    /// <summary>
    ///  get all api clients of indicated role(e.g: "Api Builder" or "API User")
    /// </summary>
    /// <param name="roleName"></param>
    /// <returns></returns>
    List<User> GetClientUsers(string roleName);

    /// <summary>
    /// Deletes an api product by its ID.
    /// </summary>
    /// <param name="id"></param>
    void DeleteAPIProduct(long id);

    /// <summary>
    /// Invite users to Selmerel through email.
    /// </summary>
    /// <param name="emailModel"></param>
    /// <returns></returns>
    bool InviteUserThroughEmail(EmailModel emailModel);

    /// <summary>
    /// gets the access token of the indicated product
    /// </summary>
    /// <param name="id">product id</param>
    /// <returns></returns>
    Response<AccessToken> GetAccessToken(long id);

    /// <summary>
    /// Writes back a client user taken from GetClientUsers.
    /// </summary>
    void UpdateClientUser(User user);
    Role[] LoadRoles();

    /// <summary>
    /// Client roles are loaded per id and API product type, so the same id can yield different
    /// roles for different product types.
    /// </summary>
    RoleResource[] LoadClientRoles(long Id, APIProductType apiProductType);

    /// <summary>
    /// let server know to send permission request email to admin
    /// </summary>
    /// <param name="permission"></param>
    void RequestClientPermission(ClientRolesPermission permission);
    /// <summary>
    /// Removes a pending client permission request by its id.
    /// </summary>
    void DeleteRequestPermission(long Id);

    List<ClientRolesPermission> GetAllClientRolePermissions();

    /// <summary>
    /// gets client roles permission made by specified client
    /// </summary>
    /// <param name="Id"></param>
    /// <returns></returns>
    List<ClientRolesPermission> GetClientPermissions(long Id);

    /// <summary>
    /// Loads a <see cref="Role"/> object with the given id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Role LoadRole(long id);

    /// <summary>
    /// gets the specified role, including all its resources
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    Role GetRole(long id);

    /// <summary>
    /// Gets the specified role, including all its resources.
    /// </summary>
    /// <param name="roleName"></param>
    /// <returns></returns>
    Role GetRole(string roleName);

    /// <summary>
    /// Saves a <see cref="Role"/> object to the persistence store.
    /// </summary>
    /// <param name="role"></param>
    void SaveRole(Role role);

    /// <summary>
    /// Deletes the indicated role
    /// </summary>
    /// <param name="id"></param>
    void DeleteRole(long id);

    /// <summary>
    /// Checks if role exists
    /// </summary>
    /// <param name="roleName"></param>
    /// <returns></returns>
    bool DoesRoleExist(string roleName);

    /// <summary>
    /// Gets the permission of indicated resourceType
    /// </summary>
    /// <param name="resourceTypes"></param>
    /// <returns></returns>
    ResourcePermission[] GetPermissions(string[] resourceTypes);

    /// <summary>
    /// Gets the resources of indicated resourceType.
    /// </summary>
    /// <param name="resourceType"></param>
    /// <returns></returns>
    SecurableResource[] GetResources(SecurableResourceType resourceType);

    /// <summary>
    /// Gets the virtual data mode (vdm) with the given Id - Does not auto refresh
    /// </summary>
    /// <param name="id"></param>
    /// <returns><see cref="VirtualDataModelInfo"/></returns>
    VirtualDataModelInfo GetVdm(long id);

    /// <summary>
    /// Gets indicated virtual data model (vdm)
    /// </summary>
    /// <param name="name"></param>
    /// <returns><see cref="VirtualDataModelInfo"/></returns>
    VirtualDataModelInfo GetVdm(string name);

    /// <summary>
    /// removes the virtual data model (vdm) provided as input from the cache
    /// </summary>
    /// <param name="vdmInfo"></param>
    void RemoveVdmCache(VirtualDataModelInfo vdmInfo);

    /// <summary>
    /// Gets the indicated permission for connection
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="connectionName"></param>
    /// <returns></returns>
    ResourcePermission GetResourcePermissionForConnections(long userId, string connectionName);

    /// <summary>
    /// Gets the permission for selected artifact
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="artifactPath"></param>
    /// <returns></returns>
    ResourcePermission GetResourcePermissionForArtifact(long userId, string artifactPath);

    /// <summary>
    /// Deployments are checked by the deployment object rather than by uri, unlike the other
    /// permission lookups here.
    /// </summary>
    ResourcePermission GetResourcePermissionForDeployment(long userId, Deployment deployment);
    /// <summary>
    /// Agent permission takes the full user object and a service name instead of a user id.
    /// </summary>
    ResourcePermission GetAgentPermission(User user, string serviceName);
}
