/*
 * Decides whether a user may access a resource catalog artifact by checking, in turn, super-user
 * status, lockout, ownership, an approved artifact request and the authorization server's resource
 * permission. The first check that grants access returns true. An unknown user, a missing
 * artifact, or a locked-out user who is not a super user gets false. The two public methods run
 * the same chain and differ only in whether the artifact is looked up by path or passed in.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// A firewall that determines if a user is authorized for a resource catalog artifact or resource catalog artifact request.
    /// </summary>
    internal class ResourceCatalogFirewallHandler
    {
        private readonly IAuthorizationServer _Auth;
        private readonly RCARequestsPersister _RCARequestsPersister;
        private readonly IServerComponentHost _Host;
        private readonly AUserPersister userPersister;
        private readonly ResourceCatalogArtifactPersister _ResourceCatalogArtifactPersister;

        public ResourceCatalogFirewallHandler(IServerComponentHost host, IAuthorizationServer auth)
        {
            _Host = host;
            _Auth = auth;
            _RCARequestsPersister = new RCARequestsPersister(host);
            _ResourceCatalogArtifactPersister = new ResourceCatalogArtifactPersister(host);
            userPersister = new AUserPersister(host);
        }

        /// <summary>
        /// A locked-out super user is still allowed, because the super-user check runs before the
        /// lockout check, while a locked-out owner is refused.
        /// </summary>
        public bool IsUserAuthorizedForArtifact(string username, string artifactPath)
        {
            var user = userPersister.GetUserInfoByUserName(username);
            var artifact = _ResourceCatalogArtifactPersister.GetArtifactByArtifactPath(artifactPath);
            if (artifact == null) return false;

            if (user != null)
            {
                if (user.IsSuperUser(_Host)) return true;
                if (!user.IsLockedOut)
                {
                    // A null username is replaced with an empty string before the owner query.
                    if (_ResourceCatalogArtifactPersister.IsGivenUserIsOwner(username ?? string.Empty, artifact.Id))
                        return true;

                    if (_RCARequestsPersister.IsUserAuthorizedForArtifact(user.Id, artifact.Id)) return true;
                    if (_Auth.GetResourcePermissionForArtifact(user.Id, artifact.ArtifactPath).IsAuthorized)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The caller must pass a non-null artifact, because its Id and ArtifactPath are read once
        /// the user is found, is not a super user and is not locked out.
        /// </summary>
        public bool IsUserAuthorizedForGivenArtifact(string username, ResourceCatalogArtifact artifact)
        {
            var user = userPersister.GetUserInfoByUserName(username);
            if (user != null)
            {
                if (user.IsSuperUser(_Host)) return true;
                if (!user.IsLockedOut)
                {
                    if (_ResourceCatalogArtifactPersister.IsGivenUserIsOwner(username ?? string.Empty, artifact.Id))
                        return true;

                    if (_RCARequestsPersister.IsUserAuthorizedForArtifact(user.Id, artifact.Id)) return true;
                    if (_Auth.GetResourcePermissionForArtifact(user.Id, artifact.ArtifactPath).IsAuthorized)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rejects a null, empty or whitespace username with a ResourceCatalogException before
        /// asking the authorization server.
        /// </summary>
        private User GetUser(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
                throw new ResourceCatalogException(Localizable.Messages.UserNameIsNotProvided.Text);
            return _Auth.GetUser(username);
        }
    }
}
