/*
 * Manages users within tenants. It saves, updates and deletes users, lists roles and tenant users,
 * and handles password resets and email changes through OTP and token verification. Most calls
 * take the TenantInfo to act on. The two verify methods and GetGeneralUserRole take no tenant, and
 * DeleteOrganizationalUsers works by organization ID.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Multitenancy;

public interface IUserManagementService
{
   Task SaveOrUpdateUserAsync(User user, TenantInfo tenantInfo, UserAction action);
   void DeleteUser(User user, TenantInfo tenantInfo);
   List<string> GetUserRolesInServer(TenantInfo tenantInfo);
   List<string> GetGeneralUserRole();
   List<User> GetTenantUsers(TenantInfo tenantInfo);
   void UpdateTenantUser(User user, TenantInfo tenantInfo);
   void DeleteTenantUser(string emailAddress, TenantInfo tenantInfo);
   void AddTenantUser(List<User> users, TenantInfo tenantInfo);
   Task ChangeUserPassword(ChangePasswordModel model, string usernameOrEmail, TenantInfo tenant);
   Task SendEmailChangeOTP(ChangeEmailTokenRequestModel model, TenantInfo tenantInfo);
   Task VerifyEmailChangeOTP(UserTokenVerificationChangeEmailModel model);
   Task ChangeEmail(ChangeEmailModel model, TenantInfo tenant);
   Task ForgotPassword(ForgotPasswordModel model, TenantInfo tenantInfo);
   Task VerifyPasswordResetToken(UserTokenVerificationModel model);
   Task ResetPassword(ResetPasswordModel model, TenantInfo tenantInfo);
   Task DeleteOrganizationalUsers(Guid organizationId);
}
