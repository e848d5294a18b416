/*
 * Decides whether a named user may use a resource catalog artifact. Both overloads end in one
 * ordered check chain: the path overload first resolves the path to an artifact, then the user is
 * loaded and checked in turn for super-user status, lockout, ownership and an approved request,
 * and finally the authorization provider gives its catalog permission, with the first decisive
 * check winning. The constructor builds each persister and the provider from the same server host.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer
{
    public class FirewallHandler
    {
        private readonly AuthorizationProvider _AuthorizationProvider;
        private readonly IServerComponentHost _Host;
        private readonly ResourceCatalogArtifactPersister _ResourceCatalogArtifactPersister;
        private UserInfoPersister _UserPersister;
        private readonly RCARequestsPersister _RCARequestsPersister;

        public FirewallHandler(IServerComponentHost host)
        {
            _Host = host;
            _ResourceCatalogArtifactPersister = new ResourceCatalogArtifactPersister(host);
            _UserPersister = new UserInfoPersister(host);
            _AuthorizationProvider = new AuthorizationProvider(host);
            _RCARequestsPersister = new RCARequestsPersister(host);
        }

        /// <summary>
        /// A path that resolves to no artifact is denied, except to a super user.
        /// </summary>
        public bool IsUserAuthorizedForGivenArtifact(string username, string artifactPath)
        {
           var artifact = _ResourceCatalogArtifactPersister.GetArtifactByArtifactPath(artifactPath);

           return IsUserAuthorizedForGivenArtifact(username, artifact);
        }

        /// <summary>
        /// Checks in order: unknown user denied, super user allowed, locked out denied, missing
        /// artifact denied, owner allowed, approved request allowed, then the authorization
        /// provider decides.
        /// </summary>
        public bool IsUserAuthorizedForGivenArtifact(string username, ResourceCatalogArtifact artifact)
        {
            // GetUser throws for a null or blank name, so an empty username raises
            // ResourceCatalogException instead of returning false.
            var user = GetUser(username);
            
            if (user == null) return false;
            // Super-user status is tested before lockout, so a locked-out super user is still
            // allowed.
            if(user.IsSuperUser(_Host))
                return true;
            if (user.IsLockedOut)
                return false;
            if (artifact == null)
                return false;
            
            if(_ResourceCatalogArtifactPersister.IsGivenUserIsOwner(username ?? string.Empty,artifact.Id))
                return true;

            if(_RCARequestsPersister.IsUserAuthorizedForArtifact(user.Id, artifact.Id))
                return true;

            // The provider is asked about the artifact as a catalog resource named by its
            // ArtifactPath, so this last check keys on the path rather than on the artifact Id
            // used by the two checks above.
            var resource = new SecurableResource
            {
                Name = artifact.ArtifactPath,
                ResourceType = SecurableResourceType.Catalog
            };

            var permission = _AuthorizationProvider.ResolvePermission(user.Id, resource);
            
            return permission.IsAuthorized;
        }
        
        private User GetUser(string username)
        {
            if (string.IsNullOrWhiteSpace(username)) 
                throw new ResourceCatalogException(Messages.UserNameIsNotProvided.Text);

            return _UserPersister.GetUserByUserName(username);
        }
    }
}
