/*
 * Serves the api/auth HTTP endpoints for the current tenant's transfer server: users, roles,
 * client API-product permissions and permitted commands. The constructor resolves the tenant's
 * server, and most actions pass their arguments to the server's Auth component inside the base
 * class's RunAsync or RunAsyncV. Some actions do work before delegating. SaveUser stamps audit
 * fields and hashes a new password. Activation checks a server limit, and deactivation removes the
 * user's login from the license manager. LoadUsers narrows results to the caller unless the caller
 * is a super user.
 */
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferServiceSkeleton.Extensions;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers;

/// <summary>
/// Both policies on the class must succeed for every action except the three marked AllowAnonymous.
/// </summary>
[Route("api/auth")]
[ApiController]
[Authorize(Policy = "SelmerelUserRequirement")]
[Authorize(Policy = "BasicAuthRequirement")]
public class AuthorizationApis : ApiControllerBaseWithTenant
{
    /// <summary>
    /// User manager from the constructor, used for looking users up by name and for password
    /// hashing.
    /// </summary>
    AUserManager aet;
    readonly UserInfo userInfo;

    private TransferServer _Server;

    public AuthorizationApis(AUserManager userManager,
        IUserInfo user, IProvidesHost tenantService, ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
    {
        aet = userManager;
        // The cast throws InvalidCastException if the injected IUserInfo is not a UserInfo.
        userInfo = (UserInfo)user;
    
        _Server = (TransferServer)tenantService.GetCurrentServer();
    }

    /// <summary>
    /// Read through _Server on each access rather than cached.
    /// </summary>
    IAuthorizationServer Auth => _Server.Auth;


    [HttpGet("User/{userId}")]
    public Task<ActionResult<User>> LoadUser(long userId)
    {
        return RunAsync(() =>
        {
            return Auth.LoadUser(userId);
        });
    }

    [HttpGet("ClientRoles/{Id}/{ApiProductType}")]
    public Task<ActionResult<RoleResource[]>> LoadClientRoles(long Id, APIProductType APIProductType)
    {
        return RunAsync(() =>
        {
            return Auth.LoadClientRoles(Id, APIProductType);
        });
    }

    [HttpPost("requestapiproduct")]
    public Task<ActionResult> RequestPermission([FromBody] ClientRolesPermission permission)
    {
        return RunAsyncV(() =>
        {
            Auth.RequestClientPermission(permission);
        });
    }

    [HttpDelete("requestapiproduct/{Id}")]
    public Task<ActionResult> DeleteRequestPermission(long Id)
    {
        return RunAsyncV(() =>
        {
            Auth.DeleteRequestPermission(Id);
        });
    }

    [HttpGet("getclientRolepermissions")]
    public Task<ActionResult<List<ClientRolesPermission>>> GetAllClientRolePermissions()
    {
        return RunAsync(() =>
        {
            return Auth.GetAllClientRolePermissions();
        });
    }

    [HttpGet("getclientpermissions/{Id}")]
    public Task<ActionResult<List<ClientRolesPermission>>> GetClientPermission(long Id)
    {
        return RunAsync(() =>
        {
            return Auth.GetClientPermissions(Id);
        });
    }
    [HttpPost("User")]
    public Task<ActionResult> SaveUser([FromBody] User user)
    {
        // Name is always the upper-cased UserName, so a request without UserName fails here before
        // anything is saved.
        user.Name = user.UserName.ToUpper();
        // Id 0 marks a new user and gets creation fields; any other Id gets update fields. Without
        // an HttpContext the audit name is null.
        if (user.Id == 0)
        {
            user.CreatedBy = HttpContext?.User?.Identity?.Name;
            user.CreateDtTm = DateTime.UtcNow;
        }
        else
        {
            user.UpdatedBy = HttpContext?.User?.Identity?.Name;
            user.UpdateDtTm = DateTime.UtcNow;
        }

        if (!string.IsNullOrWhiteSpace(user.Password))
        {
            // Waits synchronously for hashing, which happens before the save. A failure stops the
            // save and throws with the descriptions joined, e.g. "Too short, Needs a digit".
            var result = aet.UpdatePasswordHashImp(user, user.Password, true).Result;
            if (!result.Succeeded)
            {
                throw new(string.Join(", ", result.Errors.Select(x => x.Description)));
            }
        }


        return RunAsyncV(() =>
        {
            Auth.SaveUser(user);
        });
    }
    [HttpGet("apiproduct/{roleName}")]
    public async Task<ActionResult<List<User>>> GetClient(string roleName)
    {
        return await RunAsync(() =>
        {
            return Auth.GetClientUsers(roleName);
        });
    }

    [HttpDelete("ClientApplication/{Id}")]
    public Task<ActionResult> DeleteAPIProduct(long Id)
    {
        return RunAsyncV(() =>
        {
            Auth.DeleteAPIProduct(Id);
        });
    }

    [HttpPost("apiproduct/invite")]
    public Task<ActionResult<bool>> InviteUserThroughEmail([FromBody] EmailModel model)
    {
        return RunAsync(() =>
        {
            return Auth.InviteUserThroughEmail(model);
        });
    }
    [HttpPut("apiproduct")]
    public Task<ActionResult> UpdateClientUser(User user)
    {
        return RunAsyncV(() =>
        {
            Auth.UpdateClientUser(user);
        });
    }


    [HttpGet("Users")]
    public Task<ActionResult<User[]>> GetAllUsers()
    {
        return RunAsync(() =>
        {
            // A default-constructed filter is passed.
            return Auth.LoadUsers(new());
        }
        );
    }
    [HttpDelete("User/{userId}")]
    public Task<ActionResult> DeleteUser(long userId)
    {
        return RunAsyncV(() =>
        {
            Auth.DeleteUser(userId);
        });
    }

    [HttpPost("ActivateUser")]
    public async Task<ActionResult> ActivateUser([FromBody] User user)
    {
        // The limit is checked before unlocking; when it refuses, the user is not saved and a
        // localized bad-request error is thrown.
        if (!Server.LimitAllows())
            throw new SelmerelApiBadRequestException(Messages.MaxClientActivationError.Text);
        user.IsLockedOut = false;
        user.UpdatedBy = HttpContext?.User?.Identity?.Name;
        user.UpdateDtTm = DateTime.UtcNow;
        return await RunAsyncV(() =>
        {
            Auth.SaveUser(user);
        });
    }

    [HttpPost("DeactivateUser")]
    public async Task<ActionResult> DeactivateUser([FromBody] User user)
    {
        user.IsLockedOut = true;
        user.UpdatedBy = HttpContext?.User?.Identity?.Name;
        user.UpdateDtTm = DateTime.UtcNow;
        // The login is removed from the license manager before the locked-out state is saved.
        Server.LicenseManager.RemoveLogin(user.UserName);
        return await RunAsyncV(() =>
        {
            Auth.SaveUser(user);
        });
    }

    [HttpPost("Users")]
    public async Task<ActionResult<User[]>> LoadUsers([FromBody] UserQueryFilter filter)
    {
        // Resolves the caller's own record; an unknown caller gets an empty 200 response.
        var loo = Auth.GetUser(userInfo.UserName);
        if (loo == null) return Ok();
        // With ShowAllUsers set, the filter is used unchanged.
        if (!filter.ShowAllUsers)
        {
            // if current user is not super user, then do not show other users
            if (loo == null || !UserExtensions.IsSuperUser(loo, _Server))
            {
                // A caller who is not a super user sees only their own record, because the filter
                // is pinned to their Id.
                filter.Id = loo.Id;
            }
        }

        var q = Auth.LoadUsers(filter);
        foreach (var user in q)
        {
            // The super-user flag is computed for each returned user rather than taken from
            // storage.
            user.IsSuperUser = UserExtensions.IsSuperUser(user, _Server);
        }

        return Ok(q.ToArray());

    }


    [HttpGet("Role/{roleId}")]
    public Task<ActionResult<Role>> LoadRole(long roleId)
    {
        return RunAsync(() =>
        {
            return Auth.LoadRole(roleId);
        });
    }
    [HttpPost("Role")]
    public Task<ActionResult> SaveRole([FromBody] Role role)
    {
        return RunAsyncV(() =>
        {
            Auth.SaveRole(role);
        });
    }
    [HttpDelete("Role/{roleId}")]
    public Task<ActionResult> DeleteRole(long roleId)
    {
        return RunAsyncV(() =>
        {
            Auth.DeleteRole(roleId);
        });
    }
    [HttpGet("Roles")]
    public Task<ActionResult<Role[]>> LoadRoles()
    {
        return RunAsync(() =>
        {
            return Auth.LoadRoles();
        });
    }
    [AllowAnonymous]
    [HttpGet("AllowTenantManagement")]
    public async Task<ActionResult<bool>> AllowTenantManagement()
    {

        // An unknown user or a user who is not a super user gets false.
        var uname = TenantService.GetCurrentUsername();
        var user = await aet.FindByNameAsync(uname);
        var isSuperUser = user != null && UserExtensions.IsSuperUser(user, _Server);
        if (isSuperUser == false)
        {
            return false;
        }
        // Super users are allowed outside cloud deployments, or on the server named "default". For
        // example, in a cloud deployment on a server named "tenant1" the result is false.
        var isCurrentServerisDefault = TenantService.GetCurrentServer().Name == "default";
        return await Task.FromResult(JaldaLinContext.IsCloudDeployment == false || isCurrentServerisDefault);
    }

    [HttpGet("PermittedCommands")]
    [AllowAnonymous]
    public async Task<ActionResult<(string, bool, string)[]>> GetAllPermittedCommands()
    {
        // Fails before any user lookup when the tenant has no database info or its repository is
        // not working.
        if (Host?.DbInfo == null ||
          Host.IsRepositoryWorking == false)
        {
            throw new SelmerelApiGenericException(Messages.CantLogInRepositoryNotConfigured.Text);
        }

        // Although the action allows anonymous access, it needs an authenticated name; an empty
        // name is reported as user not found.
        var username = HttpContext?.User?.Identity?.Name;

        if (string.IsNullOrEmpty(username))
        {
            throw new SelmerelApiNotFoundException(Messages.UserNotFound.Text);
        }

        var u = await aet.FindByNameAsync(username);

        var user = u;

        if (user == null)
        {
            throw new SelmerelApiNotFoundException(Messages.UserNotFound.Text);
        }

        // Deactivated (locked-out) users get an unauthorized error instead of their commands.
        if (user.IsLockedOut)
        {
            throw new SelmerelApiUnauthorizedException(Messages.ThisUserIsDeactivated.Text);
        }

        // Returns the command tuples for the resolved user's Id.
        return AsyncHelpers.RunSyn(() =>Auth.GetAllPermittedCommands(user.Id));
    }

    [HttpGet("Resources/{resourceType}")]
    [AllowAnonymous]
    public ActionResult<SecurableResource[]> GetResources(SecurableResourceType resourceType)
    {
        // Called directly without the RunAsync wrapper; the array converts implicitly to the
        // ActionResult.
        return Auth.GetResources(resourceType);
    }
}
