/*
 * Builds the Security branch of the server browser tree from users, roles and client roles loaded
 * from the server. BuildResource must run first: it loads the user and role lists and splits the
 * roles into client roles and the rest. BuildTree then marshals onto the view's dispatcher thread
 * and inserts a Security node at the top, with Users, Roles and API product children narrowed by
 * the view's search keyword. AddUser and RemoveUser edit the cached user list in place of a
 * reload, matching names without regard to case.
 */
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.DataContracts;

namespace Selmerel.ServerManager;

public class SecurityTreeBuilder : IBuildTree, IBuildTreeResource
{
    private readonly ServerBrowserDataBuilder _DataBuilder;
    private readonly ServerBrowserTreeWPF _View;

    public SecurityTreeBuilder(ServerBrowserTreeWPF tree)
    {
        _View = tree;
        _DataBuilder = new ServerBrowserDataBuilder();
    }

    private User[] _RestUserList { get; set; }
    private Role[] _RoleList { get; set; }
    private Role[] _ClientList { get; set; }

    /// <summary>
    /// If called off the UI thread, the method re-enters itself through Dispatcher.Invoke, which
    /// waits until the UI thread has built the tree.
    /// </summary>
    public void BuildTree(DeploymentBrowserView view)
    {
        if (_View.Dispatcher.CheckAccess())
        {
            PopulateSecurityTree();
        }
        else
        {
            _View.Dispatcher.Invoke(() => BuildTree(view));
        }
    }

    public void BuildResource()
    {
        if (!JaldaLinContext.UserAccess.IsUserLoggedIn)
        {
            return;
        }

        // Each asynchronous load runs on the thread pool and is waited on synchronously, so the
        // method returns only after both lists are loaded.
        _RestUserList = Task.Run(() => _DataBuilder.LoadUserListAsync()).Result;
        _RoleList = Task.Run(() => _DataBuilder.LoadRoleListAsync()).Result;
        // Client roles must be taken before the next line overwrites _RoleList; done in the other
        // order, the client filter would run on an already filtered list.
        _ClientList = _RoleList?.Where(x => x.RoleType == RoleType.ClientRole).ToArray();
        _RoleList = _RoleList?.Where(x => x.RoleType == RoleType.LorlaviaRole).ToArray();
    }

    public void RemoveUser(string user)
    {
        // Needs a loaded user list; with a null list the List constructor throws. Matching
        // lowercases both sides, so "Admin" removes "admin".
        var restUserList = new List<User>(_RestUserList);
        var foundUser = restUserList.FirstOrDefault(x => x.UserName.ToLower().Equals(user.ToLower()));
        if (foundUser != null)
        {
            restUserList.Remove(foundUser);
            _RestUserList = restUserList.ToArray();
        }
    }

    public void AddUser(User user)
    {
        var restUserList = new List<User>(_RestUserList);
        // A user whose name matches an existing entry without regard to case is ignored, so the
        // cache never holds two entries for "admin" and "ADMIN".
        if (restUserList.FirstOrDefault(x => x.UserName.ToLower().Equals(user.UserName.ToLower())) == null)
        {
            restUserList.Add(user);
            _RestUserList = restUserList.ToArray();
        }
    }

    private void PopulateSecurityTree()
    {
        if (CanAddSecurityNode())
        {
            var secNode = AddSecurityNode();
            AddUsers(secNode);
            AddRoles(secNode);
            AddClientApplications(secNode);
        }
    }

    private void AddRoles(TreeNodeSecurity node)
    {
        // Null lists are already excluded by CanAddSecurityNode, so this only skips an empty role
        // array.
        if (_RoleList?.Length != 0)
        {
            PopulateRolesNode(node);
        }
    }

    private void AddClientApplications(TreeNodeSecurity node)
    {
        // Unlike users and roles, the API products node is populated even when the filtered client
        // list is empty.
        PopulateClientApplicationNodes(node);
    }

    private void AddUsers(TreeNodeSecurity node)
    {
        if (_RestUserList?.Length != 0)
        {
            PopulateUserNodes(node);
        }
    }

    private void PopulateRolesNode(TreeNodeSecurity node)
    {
        var roles = GetFilteredRoles();
        if (roles.Count() == 0) return;

        var rolesNode = new TreeNodeRoles();
        node.Populate(rolesNode, roles);
    }

    private void PopulateUserNodes(TreeNodeSecurity node)
    {
        User[] users = GetUserList();
        if (users.Count() == 0) return;

        var usersNode = new TreeNodeUsers();
        node.Populate(usersNode, users);
    }

    private void PopulateClientApplicationNodes(TreeNodeSecurity node)
    {
        var clients = GetFilteredAPIProducts();
        var clientsNode = new TreeNodeAPIProducts();
        node.Populate(clientsNode, clients);
    }

    private TreeNodeSecurity AddSecurityNode()
    {
        var node = new TreeNodeSecurity();
        // Index 0 places the Security node above every other item of the tree.
        _View.Items.Insert(0, node);
        return node;
    }

    private bool CanAddSecurityNode()
    {
        if (_RestUserList is null || _RoleList is null)
        {
            return false;
        }

        var keyword = _View.KeywordForSearch.ToLower();
        // Reads as (any users or roles and no keyword) or CanMakeChildNodes. An empty keyword is
        // contained in every name, so with keyword "adm" and a user "admin" the node is added,
        // while a match on a client role name alone is not enough.
        return (_RestUserList?.Length != 0 || _RoleList?.Length != 0) && string.IsNullOrEmpty(keyword)
               || CanMakeChildNodes(keyword);
    }

    private bool CanMakeChildNodes(string keyword)
    {
        return _RestUserList.Any(x => x.UserName.ToLower().Contains(keyword)) ||
               _RoleList.Any(x => x.Name.ToLower().Contains(keyword));
    }

    private Role[] GetFilteredRoles()
    {
        var keyword = _View.KeywordForSearch.ToLower();
        // An empty keyword returns the cached array itself; otherwise a new filtered array. For
        // example, "ad" keeps "Admin" and drops "Reader".
        return !string.IsNullOrEmpty(keyword)
            ? _RoleList.Where(x => x.Name.ToLower().Contains(keyword)).ToArray()
            : _RoleList;
    }

    private Role[] GetFilteredAPIProducts()
    {
        var keyword = _View.KeywordForSearch.ToLower();
        return !string.IsNullOrEmpty(keyword)
            ? _ClientList.Where(x => x.Name.ToLower().Contains(keyword)).ToArray()
            : _ClientList;
    }
    
    private User[] GetUserList()
    {
        var keyword = _View.KeywordForSearch.ToLower();
        return !string.IsNullOrEmpty(keyword)
            ? _RestUserList.Where(x => x.UserName.ToLower().Contains(keyword)).ToArray()
            : _RestUserList;
    }

    private delegate void NoParamsDelegate(DeploymentBrowserView view);
}
