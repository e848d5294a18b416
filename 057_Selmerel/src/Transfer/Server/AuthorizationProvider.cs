/*
 * Answers authorization questions by combining cached users, roles and virtual data model records
 * that persisters load on demand. GetPermission first grants super users outright, then gathers
 * URI template matches for each of the user's role names and activated API product roles, plus a
 * shared public tree. It keeps the most specific match per role and returns the first authorized
 * one. Named resources and services are checked separately against each role's resource list.
 * Cached users are dropped when a persisted user row changes, and Pulse is meant to be called
 * periodically to expire stale users and roles.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Server;

public class AuthorizationProvider
{
    #region private Members

    /// <summary>
    /// Stays null when the instance is built from a DatabaseInfo alone, which is why
    /// IsRepoUnavailable tests it before reading Status.
    /// </summary>
    private readonly IServerComponentHost Host;

    private readonly PersistableCache<Role, RolePersister> RoleCache;

    private readonly IUserCache UserCache;

    private readonly PersistableCache<VirtualDataModelInfo, VirtualDataModelInfoPersister> VdmCache;

    #endregion

    public DatabaseInfo DatabaseInfo { get; }

    #region Constructor

    public AuthorizationProvider(IServerComponentHost host)
    {
        Host = host;
        DatabaseInfo = host.DbInfo;

        // Users keep up to 100 cached entries, and roles and VDM records up to 20 each, all with a
        // ten-minute retention time.
        UserCache = new UserCache(new UserInfoPersister(Host), capacity: 100, retentionTime: TimeSpan.FromMinutes(10));

        RoleCache = new PersistableCache<Role, RolePersister>(Host, new RolePersister(Host),
            capacity: 20, retentionTime: TimeSpan.FromMinutes(10));

        VdmCache = new PersistableCache<VirtualDataModelInfo, VirtualDataModelInfoPersister>(Host,
            new VirtualDataModelInfoPersister(host), capacity: 20, retentionTime: TimeSpan.FromMinutes(10));

        // subscribe to item changed
        Host.OnPersistableItemChanged += ItemChanged;
    }

    /// <summary>
    /// Builds the persisters against the database directly, so Host stays null; the change handler
    /// is attached only when a multitenant configuration exists.
    /// </summary>
    public AuthorizationProvider(DatabaseInfo databaseInfo)
    {
        DatabaseInfo = databaseInfo;

        UserCache = new UserCache(new UserInfoPersister(databaseInfo), capacity: 100, retentionTime: TimeSpan.FromMinutes(10));

        RoleCache = new PersistableCache<Role, RolePersister>(databaseInfo, new RolePersister(databaseInfo),
            capacity: 20, retentionTime: TimeSpan.FromMinutes(10));

        VdmCache = new PersistableCache<VirtualDataModelInfo, VirtualDataModelInfoPersister>(databaseInfo,
            new VirtualDataModelInfoPersister(databaseInfo), capacity: 20, retentionTime: TimeSpan.FromMinutes(10));

        if (JaldaLinContext.MultitenantConfig is not null)
            JaldaLinContext.MultitenantConfig.OnPersistableItemChanged += ItemChanged;
    }

    #endregion

    /// <summary>
    /// The three user lookups share one cache, reached by an id, a Username or a UserEmail key.
    /// </summary>
    public User GetUser(long userId) => UserCache.GetOrAdd(userId);

    public User GetUser(string userName) => UserCache.GetOrAdd(new Username(userName));

    public User GetUserByEmail(string emailAddress) => UserCache.GetOrAdd(new UserEmail(emailAddress));

    public Role GetRole(long id) => RoleCache[id];

    public Role GetRole(string roleName) => RoleCache[roleName];

    public VirtualDataModelInfo GetVdm(long id) => VdmCache[id];

    public VirtualDataModelInfo GetVdm(string name) => VdmCache[name];

    /// <summary>
    /// Indicates if the specified <paramref name="userId"/> is authorized to use the specified
    /// resource <paramref name="uri"/>
    /// </summary>
    public ResourcePermission GetPermission(long userId, string uri, string method)
    {
        // A super-user flag from any one of the user's roles grants access without any URI
        // matching.
        var mngmtRights = GetManagementRights(userId);
        // When the repository is unavailable and the user is not a super user, the result is a
        // denial, because IsAuthorized copies the false flag.
        if (mngmtRights.isSuperUser || IsRepoUnavailable())
            return new ResourcePermission { IsAuthorized = mngmtRights.isSuperUser };

        var matches = FindMatches(userId, uri, method);

        return ResolvePermision(matches);
    }

    private bool IsRepoUnavailable()
    {
        return Host is not null && Host.Status == ServerMonitoringStatus.RepositoryUnavailable;
    }

    /// <summary>
    /// Removed expired items from the cache
    /// </summary>
    public void Pulse()
    {
        UserCache.MaintainCache();
        RoleCache.MaintainCache();
    }

    private (bool isSuperUser, bool isEntityAdmin) GetManagementRights(long userId)
    {
        var user = UserCache.GetOrAdd(userId);

        var roleNames = user.GetRoles();

        var isSuperUser = false;
        var isEntityAdmin = false;

        // Roles missing from the cache are skipped and the flags are ORed over the rest, so one
        // super-user role among several ordinary ones is enough.
        foreach (var roleName in roleNames)
        {
            var role = RoleCache[roleName];
            if (role is null)
                continue;

            if (role.IsSuperUser)
                isSuperUser = true;

            if (role.IsEntityAdmin)
                isEntityAdmin = true;
        }

        return (isSuperUser, isEntityAdmin);
    }

    /// <summary>
    /// Selects the best match from the <paramref name="matches"/> and indicates if the requested
    /// access is authorized.
    /// </summary>
    /// <param name="matches">
    /// The key represents the name of the role and the value is a collection of <see cref="SecurableUriTemplate"/>
    /// matches for that role.
    /// </param>
    /// <returns>
    /// A <see cref="ResourcePermission"/> object, which has the IsAuthorized flag set to false if there are no matches.
    /// Otherwise, the most specific match of each role is selected and the first authorized permission is returned,
    /// or null if there is none.
    /// </returns>
    private ResourcePermission ResolvePermision( Dictionary<string, List<SecurableUriTemplate>> matches)
    {
        if (matches.Count < 1)
            return new ResourcePermission { IsAuthorized = false };

        var rawMatches = new List<SecurableUriTemplate>();
        foreach (var (key, value) in matches)
        {
            // For example, a role with matches of 2 and 4 nodes contributes only the 4-node
            // template.
            var mostSpecific = Resolve(value);

            // A role with an empty match list gets the empty-Uri seed back from Resolve and is
            // dropped here.
            if (string.IsNullOrWhiteSpace(mostSpecific?.Uri))
                continue;

            rawMatches.Add(mostSpecific);
        }

        // Templates are taken in the dictionary's enumeration order, so the result is the first
        // authorized template among those kept, not the most specific one overall.
        var found = rawMatches.Select(r => new ResourcePermission(r)).FirstOrDefault(i => i.IsAuthorized);

        return found;
    }

    /// <summary>
    /// Selects the most specific, or closest match, since there can be multple matches
    /// </summary>
    private SecurableUriTemplate Resolve(List<SecurableUriTemplate> list)
    {

        // The seed has an empty Uri, so an empty list returns it unchanged. Because the comparison
        // is strict, the later template wins on equal node counts, and a null Nodes on either side
        // makes the lifted comparison false, so cur is chosen.
        return list.Aggregate(new SecurableUriTemplate { Uri = string.Empty },
            (max, cur) => (max?.Nodes?.Count > cur?.Nodes?.Count) ? max : cur);
    }

    private Dictionary<string, List<SecurableUriTemplate>> FindMatches(long userId, string uri, string method)
    {
        var user = UserCache.GetOrAdd(userId);

        // Match keys are the role names of activated API products, followed by the user's own role
        // names.
        var tokens = user.GetAPIProducts()
            .Where(cApp => cApp.IsActivated)
            .Select(c => c.Rolename).ToArray();

        tokens = tokens.Concat(user.GetRoles()).ToArray();

        var matches = new Dictionary<string, List<SecurableUriTemplate>>();

        foreach (var token in tokens)
        {
            var role = RoleCache[token];
            // A token whose role is missing or has no resource tree adds no entry and takes no
            // part in the decision.
            if (role?.ResourceTree is null)
                continue;

            var match = role.ResourceTree.FindMatch(uri, method : method);
            // Tokens become dictionary keys through Add, so a role name that appears twice, or one
            // equal to PortalRole, throws ArgumentException.
            matches.Add(token, match);
        }

        FindMatchesInPublicResources(matches, uri, method);

        return matches;
    }

    private void FindMatchesInPublicResources(Dictionary<string, List<SecurableUriTemplate>> matches, string uri, string method)
    {
        // The public tree is rebuilt on every call. Its matches go under the PortalRole key, so
        // every user is also evaluated against those URIs.
        var publicResources = PublicResource.GetPublicResourceTree();

        var match = publicResources.FindMatch(uri, method : method);

        matches.Add("PortalRole", match);
    }

    internal void RemoveVdmCache(VirtualDataModelInfo vdmInfo)
    {
        if (vdmInfo is null)
            return;

        // Entries are reachable by both id and name, so both keys are removed; otherwise the other
        // lookup would still return the stale record.
        VdmCache.RemoveFromCache(vdmInfo.Id);
        VdmCache.RemoveFromCache(vdmInfo.Name);
    }

    internal void RemoveUserCache(User? user)
    {
        if (user is null)
            return;

        UserCache.RemoveFromCache(user.UserName);
        UserCache.RemoveFromCache(user.Id);
    }

    internal void RemoveRoleCache(Role role)
    {
        if (role == null)
            return;

        RoleCache.RemoveFromCache(role.Name);
        RoleCache.RemoveFromCache(role.Id);
    }

    public ResourcePermission ResolvePermission(long userId, SecurableResource resource)
    {
        var permissionPersister = new ResourcePermissionPersister(Host);

        // A direct permission for this user on the resource name authorizes even when no role
        // allows it. It is fetched before the role check in every case.
        var resourcePermission = permissionPersister.GetPermittedResourceArtifact(userId, resource.Name);

        var user = UserCache.GetOrAdd(userId);
        var roleNames = user.GetRoles();

        if (!roleNames.Any(roleName => IsResourceAllowedForRole(roleName, resource))
            && resourcePermission == null)
            return new ResourcePermission { IsAuthorized = false };

        return new ResourcePermission { IsAuthorized = true };
    }

    private bool IsResourceAllowedForRole(string roleName, SecurableResource resource)
    {
        var role = RoleCache[roleName];
        if (role == null)
            return false;

        // Entity-admin and super-user roles are allowed every resource without their resource list
        // being consulted.
        if (role.IsEntityAdmin || role.IsSuperUser)
            return true;

        return DoesResourceExist(role, resource);
    }

    private bool DoesResourceExist(Role role, SecurableResource resource)
    {
        // A role grants the resource only when it lists an entry of the same resource type whose
        // name matches exactly, with case.
        return role.GetResources()
           .Where(r => r.ResourceType == resource.ResourceType)
           .Any(r => string.Equals(r.Name, resource.Name));

    }

    internal ResourcePermission GetAgentPermission(User user, string serviceName)
    {
        var roleNames = user.GetRoles();
        // Agents are authorized by their roles alone, with no per-user permission lookup as in
        // ResolvePermission.
        if (!roleNames.Any(roleName => IsServiceesourceAllowedForRole(roleName, serviceName)))
        {
            return new ResourcePermission { IsAuthorized = false };
        }

        return new ResourcePermission { IsAuthorized = true };
    }

    private bool IsServiceesourceAllowedForRole(string roleName, string serviceName)
    {
        var role = RoleCache[roleName];
        if (role == null)
            return false;

        if (role.IsEntityAdmin || role.IsSuperUser)
            return true;

        var resources = role.GetResources().Where(r => r.ResourceType == SecurableResourceType.ServiceResource);
        return resources.Any(res => string.Equals(res.Name, serviceName));
    }

    private void ItemChanged(PersistableItemChangeMessage message)
    {
        if (message.TableName != PersistableTableBaseExtensionMethods.GetTableName<User>()) return;

        // Only user-table changes reach this point. The user is fetched through GetUser, which may
        // load it into the cache, so that both its name and id keys are known for removal. Change
        // types other than update and delete leave the cache as it is.
        var user = GetUser(message.Id);

        switch (message.ChangeType)
        {
            case PersistableItemChangeType.Update:
            case PersistableItemChangeType.Delete:
                {
                    RemoveUserCache(user);
                    break;
                }
		}
	}
}
