using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Azure.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using Selmerel.Localization;

namespace MultitenantLandlordService.Controllers
{
    [ApiController]
    [Route("MultiTenantUserManagement")]
    public class UserManagementController : Controller
    {
        private readonly AUserManager _selmerelUserManager;

        private readonly ITenantManagementService _tenantManagementService;

        private readonly IUserManagementService _userManagementService;

        public UserManagementController(
            AUserManager selmerelUserManager,
            ITenantManagementService tenantManagementService,
            IUserManagementService userManagementService)
        {
            _selmerelUserManager = selmerelUserManager;
            _tenantManagementService = tenantManagementService;
            _userManagementService = userManagementService;
        }

        /// <summary>
        /// Adds a new non-administrative user to the system.
        /// </summary>
        /// <param name="userInfo">The basic user information required for registration.</param>
        /// <remarks>
        /// Only add a basic non-administrative user to the system.
        /// </remarks>
        [HttpPost("addUser")]
        [Authorize(policy: "CloudPortalAllUsers")]
        public async Task<IActionResult> AddUser([FromBody] User userInfo, [FromQuery] string tenantName)
        {
            try
            {
                userInfo.Name = userInfo.UserName;

                var user = await _selmerelUserManager.FindByEmailAsync(userInfo.EmailAddress);
                var userByName = await _selmerelUserManager.FindByNameAsync(userInfo.UserName);

                if (user != null)
                {
                    throw new SelmerelApiBadRequestException(string.Format(Localizable.Messages.EmailAlreadyAdded.Text, userInfo.EmailAddress));
                }

                if (userByName != null)
                {
                    throw new SelmerelApiBadRequestException(Localizable.Messages.UserNameAlreadyTaken.Text);
                }

                var tenantInfo = _tenantManagementService.GetTenantByName(tenantName);

                await _userManagementService.SaveOrUpdateUserAsync(userInfo, tenantInfo, UserAction.Save);

                return Ok();
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Adds an existing user to the specified tenant.
        /// </summary>
        /// <param name="userInfo">The basic user information of the user  to be added. This user already exists in the system but is now being assigned to a tenant. </param>
        /// <remarks>
        /// Only add an existing non-administrative user to the specific tenant
        /// </remarks>
        [HttpPost("addTenantUser")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public IActionResult AddTenantUser([FromBody] List<User> userInfo, [FromQuery] string tenantName)
        {
            try
            {
                var tenantInfo = _tenantManagementService.GetTenantByName(tenantName);

                _userManagementService.AddTenantUser(userInfo, tenantInfo);

                return Ok();
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Updates a non-administrative user to the system.
        /// </summary>
        /// <param name="userInfo">User Info to be Edited.</param>
        /// <remarks>
        /// Update a non-administrative user to the system.
        /// </remarks>
        [HttpPut("updateUser")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public async Task<IActionResult> UpdateUser([FromBody] User userInfo, [FromQuery] string tenantName)
        {
            try
            {
                var tenantInfo = _tenantManagementService.GetTenantByName(tenantName);

                await _userManagementService.SaveOrUpdateUserAsync(userInfo, tenantInfo, UserAction.Update);

                return Ok();
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Delete a non-administrative user to the system.
        /// </summary>
        /// <param name="userInfo">The user to be deleted.</param>
        /// <remarks>
        ///  This action permanently removes the specified user account from the   system. Access to the system for this user will be revoked         immediately, and all their associated non-administrative  data and     permissions may be removed in accordance with system policies.
        /// </remarks>
        [HttpPost("deleteUser")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public async Task<IActionResult> DeleteUser([FromBody] User userInfo, [FromQuery] string tenantName)
        {
            try
            {
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                _userManagementService.DeleteUser(userInfo, tenant);

                return Ok(true);
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        /// <summary>
        /// Gets the user roles in the server.
        /// </summary>
        [HttpGet("getUserRoleInServer")]
        [Authorize("CloudPortalAllUsers")]
        public IActionResult GetTenantUserRole([FromQuery] string tenantName)
        {
            try
            {   
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                var roles = _userManagementService.GetUserRolesInServer(tenant);
                return Ok(roles);
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Gets the general user roles that everyone in a particular tenant will have.
        /// </summary>
        [HttpGet("getGeneralUserRole")]
        [Authorize("CloudPortalAllUsers")]
        public IActionResult GetGeneralUserRole()
        {
            try
            {   
                var roles = _userManagementService.GetGeneralUserRole();
                return Ok(roles);
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Return the list of users associated with a tenant
        /// </summary>
        [HttpGet("getTenantUsers")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public IActionResult GetTenantUsers([FromQuery] string tenantName)
        {
            try
            {
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                var users = _userManagementService.GetTenantUsers(tenant);
                return Ok(users);
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Updates a user to the tenant in the tenant context.
        /// </summary>
        /// <param name="userInfo">User Info to update user.</param>
        /// <remarks>
        /// Updates a non-administrative user to the system
        /// </remarks>
        [HttpPut("updateTenantUser")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public IActionResult UpdateTenantUser([FromBody] User userInfo, [FromQuery] string tenantName)
        {
            try
            {
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                _userManagementService.UpdateTenantUser(userInfo, tenant);
                return Ok();
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Deletes a user to the tenant in the tenant context.
        /// </summary>
        /// <param name="emailAddress">the email of the user to delete</param>
        /// <remarks>
        /// Only delete a non-administrative user to the system
        /// </remarks>
        [HttpDelete("deleteTenantUser")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public IActionResult DeleteTenantUser([FromQuery] string emailAddress, [FromQuery] string tenantName)
        {
            try
            {
                var tenant = _tenantManagementService.GetTenantByName(tenantName);
                _userManagementService.DeleteTenantUser(emailAddress, tenant);
                return Ok();
            }
            catch (Exception ex)
            {
                throw new SelmerelApiBadRequestException(ex.Message);
            }
        }

        /// <summary>
        /// Changes the password of a user.
        /// </summary>
        /// <remarks>
        /// Non-admin users can only change the password of their own account. Admin users can change the password of any user.
        /// </remarks>
        /// <returns>ActionResult object. Code 200 represents success. Code 400 represents bad request.</returns>
        /// <response code="200">Success</response>
        /// <response code="400">Failed</response>
        [HttpPost("changePassword")]
        [Authorize("CloudPortalAllUsers")]
        public async Task<IActionResult> ChangePassword([FromBody] ChangePasswordModel model, [FromQuery] string tenantName, [FromQuery] string? usernameOrEmail)
        {

            var tenant = _tenantManagementService.GetTenantByName(tenantName);
            await _userManagementService.ChangeUserPassword(model, usernameOrEmail ?? User?.Identity?.Name, tenant);
            return Ok();
        }

        [HttpPost("sendEmailChangeOtp")]
        public async Task<IActionResult> SendChangeEmailOTP([FromBody] ChangeEmailTokenRequestModel model, [FromQuery] string tenantName)
        {
            var tenant = _tenantManagementService.GetTenantByName(tenantName);
            await _userManagementService.SendEmailChangeOTP(model, tenant);
            return Ok();
        }

        [HttpPost("verifyEmailChangeOTP")]
        public async Task<IActionResult> VerifyEmailChangeOTP([FromBody] UserTokenVerificationChangeEmailModel model)
        {
            await _userManagementService.VerifyEmailChangeOTP(model);
            return Ok();
        }
        [HttpPost("changeEmail")]
        [Authorize("CloudPortalAllUsers")]
        public async Task<IActionResult> ChangeEmail([FromBody] ChangeEmailModel model, [FromQuery] string tenantName)
        {
            var tenant = _tenantManagementService.GetTenantByName(tenantName);
            await _userManagementService.ChangeEmail(model, tenant);
            return Ok();
        }
        
        [HttpPost("forgotPassword")]
        public async Task<IActionResult> ForgotPassword([FromBody] ForgotPasswordModel model, [FromQuery] string tenantName)
        {
            var tenant = _tenantManagementService.GetTenantByName(tenantName);
            await _userManagementService.ForgotPassword(model, tenant);
            return Ok();
        }

        [HttpPost("verifyForgotPasswordToken")]
        public async Task<IActionResult> VerifyPasswordResetToken([FromBody] UserTokenVerificationModel model)
        {
            await _userManagementService.VerifyPasswordResetToken(model);
            return Ok();
        }


        [HttpPost("resetPassword")]
        public async Task<IActionResult> ResetPassword([FromBody] ResetPasswordModel model, [FromQuery] string tenantName)
        {
            var tenant = _tenantManagementService.GetTenantByName(tenantName);
            await _userManagementService.ResetPassword(model, tenant);
            return Ok();
        }
    }
}
