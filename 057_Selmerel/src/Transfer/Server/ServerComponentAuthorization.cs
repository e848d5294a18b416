/*
 * Handles roles, client API products, users, client permission requests, access tokens, resource
 * permission checks and invitation mail for the authorization server component. Role, user, VDM
 * and permission lookups go through one AuthorizationProvider, and user persistence goes through
 * AuthPersister. Most other stored data is read or written through a persister on a connection
 * opened for that call. Renaming or deleting a role also rewrites every user that refers to the
 * old name. That user pass runs before the role row changes, because it reads the old name back
 * through GetRole(id). Changed roles and client users are removed from the provider so that later
 * lookups through it see the new state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Rebex.Mail;
using Rebex.Mime.Headers;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Database;
using Selmerel.DataTransfer.Server.Components.Authorization;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Versioning;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Serves both IAuthorizationServer and IAuthPersister. The user-level members of
    /// IAuthPersister are thin forwards to the private AuthPersister, and the rest of the component
    /// uses those same forwards.
    /// </summary>
    public class ServerComponentAuthorization : ServerComponentBase, IAuthorizationServer, IAuthPersister
    {
        /// <summary>
        /// Used only by UpdateClientUser. Every other user read and write goes through
        /// AuthPersister.
        /// </summary>
        private readonly UserInfoPersister _userInfoPersister;
        /// <summary>
        /// Created once per component and shared by all calls. RemoveRoleCache, RemoveUserCache and
        /// RemoveVdmCache are called after or before writes, so lookups through it reflect the
        /// change.
        /// </summary>
        private readonly AuthorizationProvider _authorizationProvider;

        #region User

        /// <summary>
        /// The role is read before it is removed because DeleteAPIProductsOnUsers matches user
        /// product entries by the role's name. Deleting first would leave nothing to match against.
        /// </summary>
        public void DeleteAPIProduct(long id)
        {
            DeleteAPIProductsOnUsers(GetRole(id));
            DeleteRoleInDatabase(id);
        }

        #endregion 

        #region AccessToken

        /// <summary>
        /// Result is the first token matching the id, or null when none matches. No error is set on
        /// the response in either case.
        /// </summary>
        public Response<AccessToken> GetAccessToken(long id)
        {
            Response<AccessToken> response = new Response<AccessToken>();
            var accessTokenPersister = new AccessTokenPersister(Host);
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.User))
            {
                var filter = new AccessTokenFilter() { Id = id };
                var items = accessTokenPersister.Query(filter, connection);
                response.Result = items.FirstOrDefault();

                return response;
            }
        }

        #endregion

        #region Client Request Permission

        /// <summary>
        /// Loads all stored requests and compares them in memory. If a stored request has the same
        /// UserId, UserName and RoleName, RequestAlreadySubmitted is thrown and nothing is saved.
        /// SingleOrDefault also throws if two such rows already exist.
        /// </summary>
        public void RequestClientPermission(Selmerel.Core.ClientRolesPermission permission)
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                var clientRequestPersister = new ClientRolesPermissionPersister(Host);
                var allClientRoles = clientRequestPersister.Query((SqlExpression)null, connection).ToList();
                var clientRole = allClientRoles.SingleOrDefault(pl => IsPermissionInDatabase(pl, permission));

                if (clientRole != null)
                {
                    throw new Exception(Localizable.Messages.RequestAlreadySubmitted.Text);
                }

                clientRequestPersister.Save(permission, connection);
            }
        }

        /// <summary>
        /// The three fields must all be equal. The comparison is symmetric, so the swapped argument
        /// order at the call site gives the same result.
        /// </summary>
        private bool IsPermissionInDatabase(Selmerel.Core.ClientRolesPermission permission, Selmerel.Core.ClientRolesPermission permissionInDatabase)
        {
            return permission.UserId == permissionInDatabase.UserId &&
                             permission.UserName == permissionInDatabase.UserName &&
                             permission.RoleName == permissionInDatabase.RoleName;
        }

        /// <summary>
        /// Deletes by key with no existence check in this method.
        /// </summary>
        public void DeleteRequestPermission(long id)
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                var clientRequestPersister = new ClientRolesPermissionPersister(Host);
                clientRequestPersister.DeleteWithKey(id, connection);
            }
        }

        public List<Selmerel.Core.ClientRolesPermission> GetAllClientRolePermissions()
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                var clientRequestPersister = new ClientRolesPermissionPersister(Host);
                // A null expression means no filter, so every stored request is returned.
                var permissions = clientRequestPersister.Query((SqlExpression)null, connection).ToList();

                return permissions;

            }
        }

        /// <summary>
        /// id is a user id here. Requests are filtered on UserId, not on the request key.
        /// </summary>
        public List<Selmerel.Core.ClientRolesPermission> GetClientPermissions(long id)
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                var clientRequestPersister = new ClientRolesPermissionPersister(Host);
                var permissions = clientRequestPersister.Query(new ClientRolesPermissionFilter() { UserId = id }, connection).ToList();

                return permissions;
            }
        }
        #endregion

        /// <summary>
        /// Lists ClientRole roles as RoleResources for one user's API products. A role and a
        /// product match by name only: product.Rolename must equal role.Name. Mine returns the
        /// roles the user holds a product for. NonActivatedOnly returns the roles the user holds no
        /// product for at all. Any other APIProductType yields an empty array. A missing user
        /// throws UserNotFound.
        /// </summary>
        public RoleResource[] LoadClientRoles(long id, APIProductType apiProductType)
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                // Only ClientRole roles are offered. LorlaviaRole roles never appear in the client role
                // lists.
                var allRoles = new RolePersister(Host).Query(new RoleQueryFilter { RoleType = RoleType.ClientRole }, connection).ToArray();
                var user = LoadUser(id);

                if (user == null)
                {
                    throw new Exception(Localizable.Messages.UserNotFound.Text);
                }
                var userRoles = user.GetAPIProducts().ToArray();
                var userRolesNames = userRoles.Select(c => c.Rolename).ToArray();

                if (apiProductType == APIProductType.Mine)
                {
                    // Example: the user's products are named [Gold, Old] and the client roles are
                    // [Silver, Gold]. The result is [Gold] and keeps the user's product order. Old
                    // is dropped because no client role has that name.
                    var roles = FilterRoles(userRolesNames, allRoles);
                    return MakeRoleResources(roles, userRoles);
                }

                if (apiProductType == APIProductType.NonActivatedOnly)
                {
                    // Every role kept here has no matching product, so MakeRoleResources marks
                    // each of them inactive. A product that exists but is not activated excludes
                    // its role from this list.
                    var roles = allRoles.Where(role => !userRolesNames.Contains(role.Name)).ToArray();
                    return MakeRoleResources(roles, userRoles);
                }

                else return Array.Empty<RoleResource>();

            }
        }

        /// <summary>
        /// Walks the user's names in order and keeps the role with each name. Names with no role
        /// are skipped. If two roles share a name, SingleOrDefault throws.
        /// </summary>
        private Role[] FilterRoles(string[] userRoles, Role[] roles)
        {
            var filteredRoles = new List<Role>();
            userRoles.ForEach(userRole =>
            {
                var filter = roles.SingleOrDefault(r => r.Name == userRole);
                if (filter != null)
                {
                    filteredRoles.Add(filter);
                }

            });

            return filteredRoles.ToArray();

        }

        /// <summary>
        /// Builds one resource per role in the same order. A user holding two products with the
        /// same Rolename makes SingleOrDefault throw.
        /// </summary>
        private RoleResource[] MakeRoleResources(Role[] roles, APIProduct[] apiProducts)
        {
            var roleResources = new RoleResource[roles.Length];
            int i = 0;
            roles.ForEach(role =>
            {
                var product = apiProducts.SingleOrDefault(u => u.Rolename == role.Name);
                var roleResourceInstance = MakeNewRoleResource(role, product);
                // i is captured by the lambda and advances once per role, so the array is filled
                // exactly to roles.Length.
                roleResources[i++] = roleResourceInstance;
            });

            return roleResources;
        }

        /// <summary>
        /// isActive is true only when the user has a product for this role and that product is
        /// activated. With no product it is false.
        /// </summary>
        private RoleResource MakeNewRoleResource(Role role, APIProduct apiProduct)
        {
            return new RoleResource()
            {
                Id = role.Id,
                Name = role.Name,
                isActive = apiProduct != null && apiProduct.IsActivated,
                RoleType = role.RoleType,
                securableResources = role.GetResources()
            };
        }

        /// <summary>
        /// Runs from SaveRole before the role row is updated and before RemoveRoleCache. That order
        /// lets GetRole(role.Id) return the name users still store.
        /// </summary>
        private void UpdateAPIProductOnUsers(Role role)
        {
            var users = LoadUsers(new UserQueryFilter());
            var oldApiProduct = GetRole(role.Id);

            foreach (var user in users)
            {
                UpdateAPIProductOnUser(user, oldApiProduct, role);
            }
        }

        /// <summary>
        /// Only the first product with the old name is renamed. Example: products [Gold, Gold]
        /// renamed to Platinum become [Platinum, Gold]. The user is saved only when a match was
        /// changed.
        /// </summary>
        private void UpdateAPIProductOnUser(User user, Role oldApiProduct, Role role)
        {
            var apiProducts = user.GetAPIProducts()?.ToList();
            // A user with no product list is skipped and not saved, as in
            // DeleteAPIProductOnUser.
            if (apiProducts == null) return;
            var index = apiProducts.FindIndex(uProd => uProd.Rolename == oldApiProduct.Name);

            // FindIndex returns -1 when no product matches, and such users are left unsaved.
            if (index <= -1) return;

            apiProducts[index].Rolename = role.Name;
            user.SetAPIProducts(apiProducts);
            SaveUser(user);
        }

        private void DeleteAPIProductsOnUsers(Role role)
        {
            var users = LoadUsers(new UserQueryFilter());
            var oldApiProduct = GetRole(role.Id);

            foreach (var user in users)
            {
                DeleteAPIProductOnUser(user, oldApiProduct);
            }

        }

        /// <summary>
        /// Removes only the first product whose name matches, then saves the user. Users without a
        /// match or without a product list are not saved.
        /// </summary>
        private void DeleteAPIProductOnUser(User user, Role oldApiProduct)
        {
            var apiProducts = user.GetAPIProducts()?.ToList();
            var index = apiProducts?.FindIndex(uApp => uApp.Rolename == oldApiProduct.Name);
            // index is null when the list is null. The pattern test is false for null, so the
            // second check returns in that case.
            if (index is <= -1 || apiProducts == null) return;
            apiProducts.RemoveAt((int)index);
            user.SetAPIProducts(apiProducts);
            SaveUser(user);
        }


        #region Users

        /// <summary>
        /// The provider entry is removed before the new data is written.
        /// </summary>
        public void UpdateClientUser(User client)
        {
            _authorizationProvider.RemoveUserCache(client);
            _userInfoPersister.UpdateUser(client);
        }

        /// <summary>
        /// Returns true or throws. No path in this method or in SendMail returns false.
        /// </summary>
        public bool InviteUserThroughEmail(EmailModel emailModel)
        {
            bool isSuccess;
            if (emailModel.includeLink)
            {
                var loginLink = GetDevPortalLoginUri();
                // The body is used as a format string. Example: with DeveloperPortalUrl P, "Sign
                // in at {0}" becomes "Sign in at P/login". Any other braces in the body make
                // string.Format throw. Without includeLink, the body is sent unchanged.
                emailModel.body = string.Format(emailModel.body, loginLink);
            }
            isSuccess = SendMail(emailModel.subject, emailModel.body, emailModel.to);

            return isSuccess;
        }

        /// <summary>
        /// Only a null URL throws. An empty URL yields "/login", and a URL ending in a slash yields
        /// a double slash.
        /// </summary>
        private string GetDevPortalLoginUri()
        {
            var url = Host.ServerProfile.PublishingProperties.DeveloperPortalUrl;
            if (url is null)
                throw new Exception(Localizable.Messages.SetDeveloperPortalUriInServerProfile.Text
                );

            return url + "/login";
        }

        /// <summary>
        /// The setup is validated before any message is built. Any send failure is rethrown as a
        /// plain Exception carrying only the original message, so the original exception type is
        /// not passed on.
        /// </summary>
        private bool SendMail(string subject, string body, string to)
        {
            ThrowIfErrorInMailSetupOrNull();

            try
            {
                var mailMessage = MakeNewMailMessage(subject, to, body);
                var sender = new MailSender(JaldaLinContext.MailSetup);
                sender.Send(mailMessage);

                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Matches users whose stored APIProducts text contains the role between Rolename tags.
        /// Example: "Gold" gives the LIKE pattern %&lt;Rolename&gt;Gold&lt;/Rolename&gt;%, so
        /// "Golden" does not match. % or _ in roleName act as LIKE wildcards.
        /// </summary>
        public List<User> GetClientUsers(string roleName)
        {
            string MakeName(string role)
            {
                return $"%<Rolename>{role}</Rolename>%";
            };

            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.ReadWait))
            {
                var filter = new SqlBinaryOperator()
                {
                    Left = new SqlColumn()
                    {
                        TableAlias = "User",
                        Name="APIProducts"
                    },
                    Operator = SqlBinaryOperatorType.Like,
                    Right = new SqlConstant()
                    {
                        DataType = DataType.String,
                        Value = MakeName(roleName),
                    }
                };
                var userFilters = new UserInfoPersister(Host).Query(filter, connection);

                return userFilters.ToList();
            }
        }

        /// <summary>
        /// Throws in two cases: when no mail setup is defined, and when GetError reports a problem,
        /// whose text is inserted into the message.
        /// </summary>
        private void ThrowIfErrorInMailSetupOrNull()
        {
            if (Host.ClusterSettings.MailSetup == null)
            {
                var error = Localizable.Messages.EmailNotificationCannotBeSent_EmailSetupIsNotDefined.Text;
                throw new Exception(error);
            }

            var errorInMailSetup = Host.ClusterSettings.MailSetup.GetError();

            if (errorInMailSetup != null)
            {
                var error = String.Format(Localizable.Messages.EmailNotificationCannotBeSentDueToErrorInSetup_P0.Text, errorInMailSetup);
                throw new Exception(error);
            }
        }
        /// <summary>
        /// From and To come from Rebex's string-to-MailAddressCollection conversions. The body is
        /// sent as HTML.
        /// </summary>
        private MailMessage MakeNewMailMessage(string subject, string to, string body)
        {
            return new MailMessage()
            {
                From = (MailAddressCollection)JaldaLinContext.MailSetup.FromAddress,
                To = (MailAddressCollection)to,
                Subject = subject,
                BodyHtml = body,
            };
        }

        #endregion
        public ServerComponentAuthorization(IServerComponentHost host, ErrorInfo errorInfo = null) : base(host, errorInfo)
        {
            _userInfoPersister = new UserInfoPersister(host);
            AuthPersister = new AuthPersister(host);
            _authorizationProvider = new AuthorizationProvider(host);
            PulseCount = 60;
        }

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.Authorization;

        private AuthPersister AuthPersister { get; }

        /// <summary>
        /// Same order as DeleteAPIProduct, but this removes the role name from each user's roles
        /// list instead of their API products.
        /// </summary>
        public void DeleteRole(long id)
        {
            DeleteRoleOnUsers(GetRole(id));
            DeleteRoleInDatabase(id);
        }

        /// <summary>
        /// GetRole(id) is read again here so the provider entry can be removed before the row is
        /// deleted.
        /// </summary>
        private void DeleteRoleInDatabase(long id)
        {
            _authorizationProvider.RemoveRoleCache(GetRole(id));

            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                new RolePersister(Host).DeleteWithKey(id, connection);
            }
        }

        public ResourcePermission GetResourcePermission(long userId, string uri, string method)
        {
            return _authorizationProvider.GetPermission(userId, uri, method);
        }

        /// <summary>
        /// Checks a connection by name against the user's permissions, using the Connection
        /// resource type.
        /// </summary>
        public ResourcePermission GetResourcePermissionForConnections(long userId, string connectionName)
        {
            var securableResource = new SecurableResource
                {Name = connectionName, ResourceType = SecurableResourceType.Connection};

            return _authorizationProvider.ResolvePermission(userId, securableResource);
        }

        /// <summary>
        /// Artifacts are checked as Catalog resources, with the artifact path as the name.
        /// </summary>
        public ResourcePermission GetResourcePermissionForArtifact(long userId, string artifactPath)
        {
            var securableResource = new SecurableResource
            {
                Name = artifactPath,
                ResourceType = SecurableResourceType.Catalog
            };

            return _authorizationProvider.ResolvePermission(userId, securableResource);
        }

        /// <summary>
        /// Authorized if any artifact of the deployment is authorized for the user. Any() stops at
        /// the first one. A deployment with no artifacts is unauthorized.
        /// </summary>
        public ResourcePermission GetResourcePermissionForDeployment(long userId, Deployment deployment)
        {
            var deploymentArtifacts = new ResourceCatalogArtifactPersister(Host).GetArtifactsByDeploymentId(deployment.Id);
            var permissionGranted = deploymentArtifacts.Any(artifact => HasPermissionToCatalog(userId, artifact));

            return permissionGranted
                ? new ResourcePermission { IsAuthorized = true }
                : new ResourcePermission { IsAuthorized = false };
        }

        private bool HasPermissionToCatalog(long userId, ResourceCatalogArtifact resourceCatalog)
        {
            return GetResourcePermissionForArtifact(userId, resourceCatalog.ArtifactPath).IsAuthorized;
        }

        /// <summary>
        /// Lists every command resource with whether the user may run it. The third tuple element
        /// is filled from the resource's Description.
        /// </summary>
        public (string commandName, bool allowed, string blockedMethods)[] GetAllPermittedCommands(long userId)
        {
            return SecurableResources.CommandResources.Select(r =>
            {
                var description = r.Description;
                var methodName = r.Name;
                // A null permission from the provider counts as not allowed.
                var isActive = _authorizationProvider.GetPermission(userId, r.Uri, null)?.IsAuthorized == true;
                return (methodName, isActive, description);
            }).ToArray();
        }

        public SecurableResource[] GetResources(SecurableResourceType resourceType)
        {
            // Select(ee => ee).ToArray() returns a new array, so callers cannot alter the shared
            // resource lists. All returns URL resources followed by commands, and any unlisted
            // type falls back to URL resources.
            return resourceType switch
            {
                SecurableResourceType.Cmd => SecurableResources.CommandResources.Select(ee => ee).ToArray(),
                SecurableResourceType.Url => SecurableResources.UrlResources.Select(ee => ee).ToArray(),
                SecurableResourceType.All => new SecurableResourceList(SecurableResources.UrlResources
                        .Concat(SecurableResources.CommandResources))
                    .Select(ee => ee).ToArray(),
                _ => SecurableResources.UrlResources.Select(ee => ee).ToArray()
            };
        }

        /// <summary>
        /// Not tied to a user: every resource of the named types (enum names, any case) is listed
        /// unauthorized, with its name, uri and description.
        /// </summary>
        public ResourcePermission[] GetPermissions(string[] resourceTypes)
        {
            // Enum.Parse throws on an unknown type name. Overlapping types repeat entries: ["Url",
            // "All"] lists the URL resources twice.
            return resourceTypes
                .Select(type => Enum.Parse<SecurableResourceType>(type, true))
                .SelectMany(GetResources)
                .Select(resource => new ResourcePermission
                {
                    IsAuthorized = false,
                    CommandName = resource.Name,
                    UriTemplate = resource.Uri,
                    Description = resource.Description
                })
                .ToArray();
        }

        /// <summary>
        /// A null name returns null without calling the provider.
        /// </summary>
        public User GetUser(string userName)
        {
            return userName is null ? null : _authorizationProvider.GetUser(userName);
        }

        public Role GetRole(long id)
        {
            return _authorizationProvider.GetRole(id);
        }

        /// <summary>
        /// Reads the row straight from the database, unlike GetRole, which goes through the
        /// provider.
        /// </summary>
        public Role LoadRole(long id)
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                return new RolePersister(Host).Load(id, connection);
            }
        }

        public Role GetRole(string roleName)
        {
            return _authorizationProvider.GetRole(roleName);
        }

        public Role[] LoadRoles()
        {
            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                return new RolePersister(Host).Query((SqlExpression)null, connection).ToArray();
            }
        }

        public bool DoesRoleExist(string roleName)
        {
            return GetRole(roleName) != null;
        }

        public User LoadUser(long id)
        {
            return AuthPersister.LoadUser(id);
        }

        public User[] LoadUsers(UserQueryFilter filter)
        {
            return AuthPersister.LoadUsers(filter);
        }

        public bool DoesUserExist(string username)
        {
            return GetUser(username) != null;
        }

        /// <summary>
        /// New roles (Id 0) are checked for a name clash and then inserted. For existing roles,
        /// users are rewritten first, then the row is updated, then the provider entry is removed.
        /// UpdateOnUsers needs the old name, which it reads through GetRole before the update.
        /// </summary>
        public void SaveRole(Role role)
        {
            ThrowIfRoleNotFound(role);

            using (var connection = Host.CreateAndOpenConnection(HostConnectionUsage.Temporary))
            {
                var rolePersister = new RolePersister(Host);

                // A new role has no users referring to it yet, so no user pass or provider removal
                // is done.
                if (role.Id == 0)
                {
                    rolePersister.Save(role, connection);
                    return;
                }

                UpdateOnUsers(role);
                rolePersister.Update(role, connection);
                _authorizationProvider.RemoveRoleCache(role);
            }
        }

        /// <summary>
        /// Only new roles are checked, and the names are compared ignoring case. Example: with
        /// "Gold" stored, saving a new "gold" throws. Renaming an existing role is not checked
        /// here.
        /// </summary>
        private void ThrowIfRoleNotFound(Role role)
        {
            var roles = LoadRoles();
            if (role.Id == 0 && roles.Any(r => string.Compare(r.Name, role.Name, StringComparison.OrdinalIgnoreCase) == 0))
            {
                // The message depends on the role type. Any type other than LorlaviaRole is reported as
                // an API product.
                if (role.RoleType == RoleType.LorlaviaRole)
                    throw new ServerException(Localizable.Strings.ARoleWithSameNameExists);
                throw new ServerException(Localizable.Strings.AApiProductWithSameNameExists);
            }
        }

        /// <summary>
        /// Role types other than LorlaviaRole and ClientRole leave users untouched.
        /// </summary>
        private void UpdateOnUsers(Role role)
        {
            if (role.RoleType == RoleType.LorlaviaRole)
            {
                UpdateRoleOnUsers(role);
            }
            else if (role.RoleType == RoleType.ClientRole)
            {
                UpdateAPIProductOnUsers(role);
            }
        }

        public void RemoveVdmCache(VirtualDataModelInfo vdmInfo)
        {
            _authorizationProvider.RemoveVdmCache(vdmInfo);
        }

        public VirtualDataModelInfo GetVdm(long id)
        {
            return _authorizationProvider.GetVdm(id);
        }

        public VirtualDataModelInfo GetVdm(string name)
        {
            return _authorizationProvider.GetVdm(name);
        }

        public ResourcePermission GetAgentPermission(User user, string serviceName)
        {
            return _authorizationProvider.GetAgentPermission(user, serviceName);
        }

        /// <summary>
        /// Each pulse of the component is passed on to the provider.
        /// </summary>
        protected override void Pulse()
        {
            _authorizationProvider.Pulse();
        }

        /// <summary>
        /// GetRole is called once per user. Only the first occurrence of the old name is replaced,
        /// and only users that contain it are saved.
        /// </summary>
        private void UpdateRoleOnUsers(Role role)
        {
            var users = LoadUsers(new UserQueryFilter());

            foreach (var user in users)
            {
                var oldRole = GetRole(role.Id);
                var roles = user.GetRoles();
                if (roles == null || !roles.Contains(oldRole.Name)) continue;
                roles[System.Array.IndexOf(roles, oldRole.Name)] = role.Name;
                user.SetRoles(roles);
                SaveUser(user);
            }
        }

        /// <summary>
        /// List.Remove drops only the first occurrence of the old name. Users without the name, or
        /// with no roles, are skipped unsaved.
        /// </summary>
        private void DeleteRoleOnUsers(Role role)
        {
            var users = LoadUsers(new UserQueryFilter());
            foreach (var user in users)
            {
                var oldRole = GetRole(role.Id);
                var roles = user.GetRoles()?.ToList();
                if (roles?.Contains(oldRole.Name) != true) continue;
                roles.Remove(oldRole.Name);
                user.SetRoles(roles.ToArray());
                SaveUser(user);
            }
        }

        public User GetUser(long userId)
        {
            return AuthPersister.GetUser(userId);
        }

        /// <summary>
        /// Every user rewrite in this class saves through here.
        /// </summary>
        public void SaveUser(User user)
        {
            AuthPersister.SaveUser(user);
        }

        public void DeleteUser(long id)
        {
            AuthPersister.DeleteUser(id);
        }

        public User GetUserByEmail(string email)
        {
            return AuthPersister.GetUserByEmail(email);
        }
    }
}
