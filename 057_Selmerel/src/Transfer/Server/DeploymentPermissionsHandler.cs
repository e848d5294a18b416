/*
 * Decides whether a named user may access a deployment. It looks the user up through the
 * authorization server, then checks super-user status, lockout and the deployment's resource
 * permission.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server;

public class DeploymentPermissionsHandler
{
    // -- Fields --

    private readonly IAuthorizationServer _Auth;

    private readonly IServerComponentHost _Host;

    // -- Constructors --

    public DeploymentPermissionsHandler(IServerComponentHost host, IAuthorizationServer auth)
    {
        _Host = host;
        _Auth = auth;
    }

    // -- Methods --

    public bool IsUserAuthorizedForDeployment(string username, Deployment deployment)
    {
        // A blank or whitespace username throws ResourceCatalogException before any lookup is
        // made.
        var user = GetUser(username);
        // Super users pass without the lockout or permission checks. Any other user must be found,
        // must not be locked out and must hold an authorized permission for this deployment.
        return user.IsSuperUser(_Host) ||
               user != null &&
               !user.IsLockedOut &&
               _Auth.GetResourcePermissionForDeployment(user.Id, deployment).IsAuthorized;
    }

    // -- Other methods --

    private User GetUser(string username)
    {
        if (string.IsNullOrWhiteSpace(username))
        {
            throw new ResourceCatalogException(Localizable.Messages.UserNameIsNotProvided.Text);
        }

        return _Auth.GetUser(username);
    }
}
