/*
 * Serves the user, group and permission administration API, sending every action to a
 * UserRolesManager built from the base class's Server. Each action hands one manager call to
 * RunAsync, or to RunAsyncV in SaveGroup, and awaits the ActionResult it returns. The manager's
 * return value therefore becomes the response. The signed-in user's name, read through
 * IHttpContextAccessor, stamps new groups as their creator and is passed with the request to
 * GetMyOwnedGroups.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using ServiceProvider = Selmerel.TransferServiceSkeleton.Services.ServiceProvider;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Stacked Authorize attributes are combined, so a request must satisfy both the
    /// SelmerelUserRequirement and BasicAuthRequirement policies.
    /// </summary>
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api/UserRole")]
    [ApiController]
    public class UserRoleController : Controllers.ApiControllerBaseWithTenant
    {
        /// <summary>
        /// Created once per controller instance in the constructor and shared by all of its
        /// actions.
        /// </summary>
        private UserRolesManager _userRoleManager;
		private readonly IHttpContextAccessor _ContextAccessor;
        private readonly AUserManager _selmerelUserManager;


        public UserRoleController(
           IHttpContextAccessor contextAccessor, IProvidesHost tenantService,
           ServiceProvider serviceProvider) : base(tenantService, serviceProvider)
        {
            _ContextAccessor = contextAccessor;
            // Server belongs to the base class, whose constructor has already run here; ASP.NET
            // Core creates a controller per request, so each request gets its own manager.
            _userRoleManager = new UserRolesManager(Server);
        }

        [HttpGet("AllGroups")]
		public async Task<ActionResult<List<Group>>> GetAllGroups()
		{
			var task = RunAsync(() =>
			{
				return _userRoleManager.GetAllGroups();
			});

			return await task;
		}


        [HttpGet("GetAllArtifactsByOwner/{owner}")]
        public async Task<ActionResult<List<ResourceCatalogArtifact>>> GetAllArtifactsByOwner(string owner)
        {
            var task = this.RunAsync(() =>
            {
                return this._userRoleManager.GetAllArtifactsByOwner(owner);
            });
            
            return await task;
        }

		[HttpPost("MyOwnedGroups")]
		public async Task<ActionResult<MyOwnedGroupsResponseDTO>> GetMyOwnedGroups(MyOwnedGroupsRequestDTO requestDTO)
		{
			// The name is read before RunAsync so the lambda captures a plain string rather than
			// touching the request context inside the delegated work.
			var username = GetUsername();
			var task = RunAsync(() =>
			{
                return _userRoleManager.GetMyOwnedGroups(username, requestDTO);
            });

			return await task;
		}

		/// <summary>
		/// Same manager call as GetAllUsers below, exposed under the AllUsers route.
		/// </summary>
		[HttpGet("AllUsers")]
		public async Task<ActionResult<List<User>>> GetAllRoleUsers()
		{
			var username = GetUsername();
			var task = RunAsync(() =>
			{
				return _userRoleManager.GetAllUsers();
			});
			return await task;

		}

		[HttpPost("SaveGroup")]
		public async Task<ActionResult<long>> SaveGroup(Group group)
		{
			var username = GetUsername();
			// The creator comes from the authenticated identity and overwrites any CreatedBy sent
			// in the body; it is null when no identity name is available.
			group.CreatedBy = username;
			// A refused save (a name already taken) answers 400 with the product's message.
			var task = this.RunAsyncV(() =>
			{
				return _userRoleManager.SaveGroup(group);
			});
			return await task;
		}


		/// <summary>
		/// Takes an array so several groups can be removed in one POST.
		/// </summary>
		[HttpPost("DeleteGroup")]

		public async Task<ActionResult<long>> DeleteGroup(Group[] groups)
		{
			var task = this.RunAsync(() =>
			{
                return _userRoleManager.DeleteGroup(groups);
            });
			return await task;
		}

		[HttpPost("AddUserInGroup")]
		public async Task<ActionResult<long>> AddUserInGroup(List<RoleUserGroup> items)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.AddUserInGroup(items);
			});
			return await task;
		}

		[HttpGet("GetAllUsers")]
		public async Task<ActionResult<List<User>>> GetAllUsers()
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetAllUsers();
			});
			return await task;
		}

		[HttpGet("Users/{id}")]
		public async Task<ActionResult<List<RoleUserWithPermission>>> GetSpecificGroupUsers(long id)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetSpecificGroupUsers(id);
			});
			return await task;
		}

		[HttpGet("ResourceUsers/{id}")]
		public async Task<ActionResult<List<RoleUserWithPermission>>> GetSpecificResourceUsers(long id)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetSpecificResourceUsers(id);
			});
			return await task;
		}

		/// <summary>
		/// Both values come from the route; the manager's answer is a dictionary from a string key
		/// to lists of catalog entries.
		/// </summary>
		[HttpGet("ResourceCatalog/{type}/{groupId}")]
		public async Task<ActionResult<Dictionary<string, List<ResourceCatalogDTO>>>> GetArtifactsBasedOnType(string type, long groupId)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetCategorizedData(type, groupId);
			});
			return await task;
		}

		private string GetUsername()
		{
			// Yields null when there is no current HttpContext or the user has no identity; the
			// null-conditional operators keep either case from throwing.
			return _ContextAccessor.HttpContext?.User.Identity?.Name;
		}

		[HttpPost("SaveCommandsPermission")]
		public async Task<ActionResult<string>> SaveCommandsPermission(List<ApiPermissions> resourcePerm)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.SaveCommandsPermission(resourcePerm);
			});
			return await task;
		}


        /// <summary>
        /// The route is TDeletePermission, so clients must call that path even though the action is
        /// named DeletePermission.
        /// </summary>
        [HttpPost("TDeletePermission")]
        public async Task<ActionResult<string>> DeletePermission(List<ApiPermissions> resourcePerm)
        {
            var task = this.RunAsync(() =>
            {
                return _userRoleManager.DeletePermission(resourcePerm);
            });
            return await task;
        }


        [HttpPost("ModifyUserAccess")]
        public async Task<ActionResult<string>> ModifyUserAccess(List<ApiPermissions> resourcePerm)
        {
            var task = this.RunAsync(() =>
            {
                return _userRoleManager.ModifyUserAccess(resourcePerm);
            });
            return await task;
        }

		/// <summary>
		/// groupId binds from the route and requestDTO from the JSON body, as ApiController infers
		/// for a simple and a complex parameter.
		/// </summary>
		[HttpPost("GroupPermittedResources/{groupId}")]
		public async Task<ActionResult<GroupPermittedResourcesResponseDTO>> GetGroupdPermittedResources(long groupId, GroupPermittedResourcesRequestDTO requestDTO)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetGroupdPermittedResources(groupId, requestDTO);
			});

			return await task;
		}

		[HttpGet("GetRestApiList/{groupId}")]
		public async Task<ActionResult<ResourceURIListDTO>> GetRestApiList(long groupId)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetUriArtifacts(groupId);
			});
			return await task;
		}

		[HttpGet("GetResourceCatalogList/{groupId}")]
		public async Task<ActionResult<List<ResourceCatalogDTO>>> GetResourceCatalogArtifactList(long groupId)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetResourceCatalogArtifactList(groupId);
			});
			return await task;
		}

		/// <summary>
		/// The user name travels in the POST body, not the URL, and only its UserName property is
		/// passed to the manager.
		/// </summary>
		[HttpPost("GetUserByName")]
		public async Task<ActionResult<User>> GetUserByUserName(GetUserInfoByNameRequestDTO  getUserInfoByNameRequestDTO)
		{
			var task = this.RunAsync(() =>
			{
				return _userRoleManager.GetUserInfoByUserName(getUserInfoByNameRequestDTO.UserName);
			});
			return await task;
		}

		/// <summary>
		/// Takes the same request DTO as GetUserByName and passes only its UserName to the
		/// manager's existence check.
		/// </summary>
		[HttpPost("UserExist")]
		public async Task<ActionResult<IsUserExistResponseDTO>> IfUserExist(GetUserInfoByNameRequestDTO getUserInfoByNameRequestDTO)
		{
			var task = this.RunAsync(()=> 
			{
				return _userRoleManager.DoesUserExist(getUserInfoByNameRequestDTO.UserName );
			});
			return await task;
		}
	}
}
