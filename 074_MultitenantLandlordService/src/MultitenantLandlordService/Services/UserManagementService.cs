/*
 * Manages user accounts that live both in the landlord database and in each tenant's server
 * database, and keeps the two copies in step. Writes that touch both databases open a connection
 * and a transaction on each, commit the host transaction before the landlord one, and roll both
 * back on any exception. Tenant-only writes use a single write connection with no transaction.
 * Password and email flows go through the injected user manager to issue and check tokens, mail
 * tokens through the tenant's cluster mail setup, and then copy the refreshed user into the tenant
 * database. Successful writes end with cache invalidation: a change message is published on the
 * bus and passed to the landlord's change callback.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Sdk;
using Selmerel.Transfer;
using Microsoft.AspNetCore.Identity;
using MultitenantLandlordService.Helpers;
using MultitenantLandlordService.Persisters;
using System.Data;
using static Selmerel.Localization.Localizable;

namespace MultitenantLandlordService.Services
{
    /// <summary>
    /// Holds no per-request state beyond the two injected services, so every database connection is
    /// opened and disposed inside the method that needs it.
    /// </summary>
    public class UserManagementService : IUserManagementService
    {
        /// <summary>
        /// User manager for lookups, token generation and checks, password hashing and the user set
        /// used for email uniqueness.
        /// </summary>
        private readonly AUserManager _selmerelUserManager;
        /// <summary>
        /// External identity directory; only used here to remove accounts when an organization's
        /// users are deleted.
        /// </summary>
        private readonly IAzureB2CUserService _azureB2CUserService;

        public UserManagementService(AUserManager userManager, IAzureB2CUserService azureB2CUserService)
        {
            _selmerelUserManager = userManager;
            _azureB2CUserService = azureB2CUserService;
        }

        /// <summary>
        /// Runs a save or an update against both databases and clears caches only after both
        /// transactions have committed.
        /// </summary>
        public async Task SaveOrUpdateUserAsync(User user, TenantInfo tenantInfo, UserAction action)
        {
            // Stays null for any action other than Save or Update; both transactions then commit
            // with nothing written and no cache is cleared.
            PersistableItemChangeType? changeType = null;

            // The landlord connection comes from the global multitenant config and the host
            // connection from the tenant, so one user is written to two separate databases.
            using (var landlordConnection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence))
            using (var hostConnection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence))
            using (var landlordTransaction = landlordConnection.BeginTransaction())
            using (var hostTransaction = hostConnection.BeginTransaction())
            {
                try
                {
                    if (action == UserAction.Save)
                    {
                        await SaveUserAsync(user, tenantInfo, landlordConnection, hostConnection, landlordTransaction, hostTransaction);
                        changeType = PersistableItemChangeType.Add;
                    }
                    else if (action == UserAction.Update)
                    {
                        await UpdateUserAsync(user, tenantInfo, landlordConnection, hostConnection, landlordTransaction, hostTransaction);
                        changeType = PersistableItemChangeType.Update;
                    }

                    // Host commits first; if that commit throws, the catch rolls back the landlord
                    // transaction, which is still open.
                    hostTransaction.Commit();
                    landlordTransaction.Commit();
                }
                catch
                {
                    // Rethrowing after the rollbacks means changeType is never read and no cache
                    // message goes out for a failed write.
                    landlordTransaction.Rollback();
                    hostTransaction.Rollback();

                    throw;
                }
            }

            // Runs after the using block, so the connections are already disposed when the
            // invalidation messages are built.
            if (changeType.HasValue)
            {
                ClearCache(user.Id, tenantInfo.Name, changeType.Value);
            }
        }
        /// <summary>
        /// An empty list returns before the tenant check, so a null tenant with no users does not
        /// throw.
        /// </summary>
        public void AddTenantUser(List<User> users, TenantInfo tenantInfo)
        {
            if (!users.Any()) return;

            if (tenantInfo is null)
            {
                throw new SelmerelApiBadRequestException(Messages.TenantNotFound.Text);
            }
            // Each user's roles are remapped in place before the insert, which mutates the
            // callers' objects.
            users.ForEach(user => RoleHelper.MapOrganizationalRoleToTenantRole(user));

            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            // Inserts every user in one call on a write connection without a transaction; no cache
            // invalidation follows.
            new UserInfoPersister(tenantInfo.ServerDbInfo).Insert(users, connection);
        }
        /// <summary>
        /// UpdateTenantUserAsync wraps a synchronous persister call in Task.FromResult, so the row
        /// is already updated when ClearCache runs even though the task is not awaited.
        /// </summary>
        public void UpdateTenantUser(User user, TenantInfo tenantInfo)
        {
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            UpdateTenantUserAsync(user, tenantInfo, connection);
            ClearCache(user.Id, tenantInfo.Name, PersistableItemChangeType.Update);
        }
        /// <summary>
        /// Matches the tenant row by username rather than email, which ChangeEmail needs because
        /// the tenant row still holds the old address.
        /// </summary>
        public void UpdateTenantUserByUsername(User user, TenantInfo tenantInfo)
        {
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            UpdateTenantUserByUsernameAsync(user, tenantInfo, connection);
            ClearCache(user.Id, tenantInfo.Name, PersistableItemChangeType.Update);
        }
        /// <summary>
        /// Does nothing when no tenant user has the given email.
        /// </summary>
        public void DeleteTenantUser(string emailAddress, TenantInfo tenantInfo)
        {
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            var tenantUserPersister = new TenantUserPersister(tenantInfo.ServerDbInfo);

            // The lookup opens its own read connection, separate from the write connection opened
            // above.
            var user = GetTenantUser(tenantInfo, emailAddress);
            if (user is not null)
            {
                tenantUserPersister.DeleteUserByEmail(user, connection);
                ClearCache(user.Id, tenantInfo.Name, PersistableItemChangeType.Delete);
            }
        }
        /// <summary>
        /// Returns the names of the tenant's roles, leaving out built-in roles.
        /// </summary>
        public List<string> GetUserRolesInServer(TenantInfo tenantInfo)
        {
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            return new RolePersister(tenantInfo.ServerDbInfo)
                .Query((IPersistableFilter)null, connection)
                .Where(role => role.RoleType != RoleType.BuiltIn)
                .Select(role => role.Name)
                .ToList();
        }
        /// <summary>
        /// Same filtering as GetUserRolesInServer, but reads the roles from the landlord database.
        /// </summary>
        public List<string> GetGeneralUserRole()
        {
            var tenantDbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            using var landlordConnection = tenantDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence);

            return new RolePersister(tenantDbInfo).Query((IPersistableFilter)null, landlordConnection)
                .Where(role => role.RoleType != RoleType.BuiltIn)
                .Select(role => role.Name)
                .ToList();
        }
        /// <summary>
        /// A null query result becomes an empty list, so callers never receive null.
        /// </summary>
        public List<User> GetTenantUsers(TenantInfo tenantInfo)
        {
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.ReadWait);

            var userPersister = new AUserPersister(tenantInfo.ServerDbInfo);
            var users = userPersister.Query((IPersistableFilter)null, connection)?.ToList();

            return users ?? new List<User>();
        }
        /// <summary>
        /// Only the save path formats the user; both writes receive the same instance, and each one
        /// remaps its roles just before writing, so the tenant write sees the state left by the
        /// landlord step.
        /// </summary>
        private async Task SaveUserAsync(User user, TenantInfo tenantInfo, IDbConnection landlordConnection, IDbConnection hostConnection, IDbTransaction landlordTransaction, IDbTransaction hostTransaction)
        {
            FormatUserData(user);
            await SaveLandlordUserAsync(user, landlordConnection, landlordTransaction);
            await SaveTenantUserAsync(user, tenantInfo, hostConnection, hostTransaction);
        }
        /// <summary>
        /// Unlike a save, an update does not refresh the normalized email, security stamp or
        /// password hash.
        /// </summary>
        private async Task UpdateUserAsync(User user, TenantInfo tenantInfo, IDbConnection landlordConnection, IDbConnection hostConnection, IDbTransaction landlordTransaction, IDbTransaction hostTransaction)
        {
            await UpdateLandlordUserAsync(user, landlordConnection, landlordTransaction);
            await UpdateTenantUserAsync(user, tenantInfo, hostConnection, hostTransaction);
        }

        /// <summary>
        /// Deletes the tenant row before the landlord row, each in its own transaction, and clears
        /// caches only after both commits.
        /// </summary>
        public void DeleteUser(User user, TenantInfo tenantInfo)
        {
            using var landlordConnection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence);
            using var hostConnection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence);
            using var landlordTransaction = landlordConnection.BeginTransaction();
            using var hostTransaction = hostConnection.BeginTransaction();
            try
            {
                var organizationPersister = new MultitenantAdminUserPersister();
                var tenantUserPersister = new TenantUserPersister(tenantInfo.ServerDbInfo);
                tenantUserPersister.DeleteUserByEmail(user, hostConnection, hostTransaction);
                organizationPersister.DeleteUserByEmail(user, landlordConnection, landlordTransaction);

                hostTransaction.Commit();
                landlordTransaction.Commit();
                ClearCache(user.Id, tenantInfo.Name, PersistableItemChangeType.Delete);
            }
            catch
            {
                landlordTransaction.Rollback();
                hostTransaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// An unknown email raises a bad request naming that email; the reset token is generated
        /// before the mail setup is checked, so a tenant without mail setup gets a not-found error
        /// at that point.
        /// </summary>
        public async Task ForgotPassword(ForgotPasswordModel model, TenantInfo tenantInfo)
        {
            User user = await _selmerelUserManager.FindByEmailAsync(model.Email) ?? throw new SelmerelApiBadRequestException(string.Format(Messages.UserNotFoundWithEmailP0.Text, model.Email));
            var resetCode = await _selmerelUserManager.GeneratePasswordResetTokenAsync(user);
            var mailSetup = GetTenantMailSetup(tenantInfo) ?? throw new SelmerelApiNotFoundException(Messages.PleaseConfigureTheClusterAndTryAgain.Text);
            var sender = new EmailSender(mailSetup);
            await sender.SendEmailAsync(model.Email,
                                Messages.OtpEmailVerificationSubject_ResetPassword.Text,
                                string.Format(Messages.OtpEmailVerificationHtmlBodyP0_ResetPassword.Text, resetCode));
        }

        /// <summary>
        /// Processes users one at a time, deleting the landlord row before the directory account;
        /// an exception ends the loop and users already processed stay deleted.
        /// </summary>
        public async Task DeleteOrganizationalUsers(Guid organizationId)
        {
            var organizationalUsers = GetOrganizationUsers(organizationId.ToString());
            foreach (var user in organizationalUsers)
            {
                DeleteLandlordUser(user);
                await _azureB2CUserService.DeleteUserByEmailAsync(user.EmailAddress);
            }
        }
        /// <summary>
        /// An unknown email and an invalid token both produce the same message, so the response
        /// does not reveal which check failed.
        /// </summary>
        public async Task VerifyPasswordResetToken(UserTokenVerificationModel model)
        {
            User user = await _selmerelUserManager.FindByEmailAsync(model.Email) ?? throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));
            var isValid = await _selmerelUserManager.VerifyPasswordResetTokenAsync(user, model.Token);
            if (!isValid)
            {
                throw new TransferException(Messages.InvalidEmailOrOtp.Text);
            }
        }
        /// <summary>
        /// On success the user is read again so the tenant copy receives the new hash as stored by
        /// the user manager.
        /// </summary>
        public async Task ResetPassword(ResetPasswordModel model, TenantInfo tenantInfo)
        {
            var user = await _selmerelUserManager.FindByEmailAsync(model.Email) ?? throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));
            var result = await _selmerelUserManager.ResetPasswordAsync(user, model.Token, model.Password);

            if (result.Succeeded)
            {
                user = await _selmerelUserManager.FindByEmailAsync(user.EmailAddress);
                UpdateTenantUser(user, tenantInfo);
                return;
            }

            // An invalid-token error maps to the generic email-or-code message; any other failure
            // joins all error descriptions with spaces.
            var userNotFoundError = result.Errors.FirstOrDefault(e => string.Equals(e.Code, _selmerelUserManager.ErrorDescriber.InvalidToken().Code));
            if (userNotFoundError is not null)
            {
                throw new TransferException(Messages.InvalidEmailOrOtp.Text);
            }

            throw new TransferException(string.Join(" ", result.Errors.Select(x => x.Description)));
        }

        /// <summary>
        /// The identifier counts as an email when IsValidEmail accepts it and is otherwise looked
        /// up as a username.
        /// </summary>
        public async Task ChangeUserPassword(ChangePasswordModel model, string usernameOrEmail, TenantInfo tenantInfo)
        {
            var user = usernameOrEmail.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(usernameOrEmail) : await _selmerelUserManager.FindByNameAsync(usernameOrEmail);
            if (user is null) throw new SelmerelApiNotFoundException(nameof(user));

            // A blank current password skips the check entirely, so the hash is replaced without
            // proving the old password.
            if (!string.IsNullOrWhiteSpace(model.CurrentPassword))
            {
                await ValidateCurrentPasswordAsync(user, model.CurrentPassword, model.ConfirmPassword);
            }

            // ConfirmPassword is the value hashed as the new password.
            var result = await _selmerelUserManager.UpdatePasswordHashImp(user, model.ConfirmPassword, true);

            if (result.Errors.Any())
            {
                throw new SelmerelApiBadRequestException(string.Join(" ", result.Errors.Select(x => x.Description)));
            }

            // Reads the user back by email so the tenant update copies the stored hash rather than
            // the in-memory object.
            user = await _selmerelUserManager.FindByEmailAsync(user.EmailAddress);

            UpdateTenantUser(user, tenantInfo);
        }
        /// <summary>
        /// The uniqueness check runs before any lookup or token work, and the token is mailed to
        /// the new address.
        /// </summary>
        public async Task SendEmailChangeOTP(ChangeEmailTokenRequestModel model, TenantInfo tenantInfo)
        {
            ThrowIfEmailTaken(model.NewEmail);

            var mailSetup = GetTenantMailSetup(tenantInfo) ?? throw new SelmerelApiNotFoundException(Messages.PleaseConfigureTheClusterAndTryAgain.Text);
            var user = await _selmerelUserManager.FindByEmailAsync(model.Email) ?? throw new SelmerelApiBadRequestException(Messages.UserNotFound.Text);
            var changeToken = await _selmerelUserManager.GenerateChangeEmailTokenAsync(user, model.NewEmail);
            var sender = new EmailSender(mailSetup);

            await sender.SendEmailAsync(model.NewEmail,
                                        Messages.OtpEmailVerificationSubject.Text,
                                        string.Format(Messages.OtpEmailVerificationHtmlBodyP0.Text, changeToken));
        }
        /// <summary>
        /// Rechecks that the new address is free, since it may have been taken after the token was
        /// sent.
        /// </summary>
        public async Task VerifyEmailChangeOTP(UserTokenVerificationChangeEmailModel model)
        {
            ThrowIfEmailTaken(model.NewEmail);

            User user = await _selmerelUserManager.FindByEmailAsync(model.Email) ?? throw new SelmerelApiBadRequestException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));
            var isValid = await _selmerelUserManager.VerifyChangeEmailTokenAsync(user, model.NewEmail, model.Token);
            if (!isValid)
            {
                throw new TransferException(Messages.InvalidEmailOrOtp.Text);
            }
        }
        /// <summary>
        /// After a successful change the user is read back by the new email, given an uppercase
        /// normalized email, and written to the tenant by username because the tenant row is still
        /// keyed by the old email.
        /// </summary>
        public async Task ChangeEmail(ChangeEmailModel model, TenantInfo tenantInfo)
        {
            ThrowIfEmailTaken(model.NewEmail);

            var user = await _selmerelUserManager.FindByEmailAsync(model.Email) ?? throw new TransferException(string.Format(Messages.InvalidEmailOrOtp.Text, model.Email));
            var result = await _selmerelUserManager.ChangeEmailAsync(user, model.NewEmail, model.Token);

            if (result.Succeeded)
            {
                var updatedUser = await _selmerelUserManager.FindByEmailAsync(model.NewEmail);
                updatedUser.NormalizedEmailAddress = updatedUser.EmailAddress.ToUpper();

                UpdateTenantUserByUsername(updatedUser, tenantInfo);
                return;
            }

            // Same error mapping as ResetPassword, except that bad-request exceptions are thrown
            // instead of transfer exceptions.
            var userNotFoundError = result.Errors.FirstOrDefault(e => string.Equals(e.Code, _selmerelUserManager.ErrorDescriber.InvalidToken().Code));
            if (userNotFoundError is not null)
            {
                throw new SelmerelApiBadRequestException(Messages.InvalidEmailOrOtp.Text);
            }

            throw new SelmerelApiBadRequestException(string.Join(" ", result.Errors.Select(x => x.Description)));
        }
        /// <summary>
        /// The password check comes first, so a wrong current password is reported even when it
        /// matches the new one.
        /// </summary>
        private async Task ValidateCurrentPasswordAsync(User user, string currentPassword, string newPassword)
        {
            var isPasswordValid = await _selmerelUserManager.CheckPasswordAsync(user, currentPassword);

            if (!isPasswordValid)
            {
                throw new SelmerelApiBadRequestException(Messages.IncorrectCurrentPassword_PleaseProvideValidPasswordToProceed.Text);
            }

            // Ordinal, case-sensitive comparison: "Secret1" and "secret1" count as different
            // passwords.
            if (string.Equals(currentPassword, newPassword))
            {
                throw new SelmerelApiBadRequestException(Messages.NewPasswordCanNotBeSameAsCurrentPassword.Text);
            }

        }
        /// <summary>
        /// Returns the persister's save result after remapping the user's roles for the landlord
        /// database.
        /// </summary>
        private async Task<int> SaveLandlordUserAsync(User landlordUser, IDbConnection connection, IDbTransaction transaction)
        {
            RoleHelper.MapTenantRoleToOrganizationalRole(landlordUser);
            var organizationPersister = new MultitenantAdminUserPersister();
            return await organizationPersister.SaveAsync(landlordUser, connection, transaction);
        }
        /// <summary>
        /// Remaps roles to the tenant form before saving, undoing the landlord mapping applied
        /// earlier to the same object.
        /// </summary>
        private async Task<int> SaveTenantUserAsync(User tenantUser, TenantInfo tenant, IDbConnection connection, IDbTransaction transaction)
        {
            RoleHelper.MapOrganizationalRoleToTenantRole(tenantUser);
            var tenantUserPersister = new TenantUserPersister(tenant.ServerDbInfo);
            return await tenantUserPersister.SaveAsync(tenantUser, connection, transaction);
        }
        /// <summary>
        /// The persister call is synchronous; Task.FromResult only gives it the async signature
        /// shared with the save methods.
        /// </summary>
        private Task<int> UpdateLandlordUserAsync(User landlordUser, IDbConnection connection, IDbTransaction transaction)
        {
            RoleHelper.MapTenantRoleToOrganizationalRole(landlordUser);
            var organizationPersister = new MultitenantAdminUserPersister();
            return Task.FromResult(organizationPersister.UpdateUserByEmail(landlordUser, connection, transaction));
        }
        /// <summary>
        /// The transaction defaults to null for single-connection callers such as UpdateTenantUser.
        /// </summary>
        private Task<int> UpdateTenantUserAsync(User tenantUser, TenantInfo tenant, IDbConnection connection, IDbTransaction transaction = null)
        {
            RoleHelper.MapOrganizationalRoleToTenantRole(tenantUser);
            var tenantUserPersister = new TenantUserPersister(tenant.ServerDbInfo);
            return Task.FromResult(tenantUserPersister.UpdateUserByEmail(tenantUser, connection, transaction));
        }

        private Task<int> UpdateTenantUserByUsernameAsync(User tenantUser, TenantInfo tenant, IDbConnection connection, IDbTransaction transaction = null)
        {
            RoleHelper.MapOrganizationalRoleToTenantRole(tenantUser);
            var tenantUserPersister = new TenantUserPersister(tenant.ServerDbInfo);
            return Task.FromResult(tenantUserPersister.UpdateUserByUsername(tenantUser, connection, transaction));
        }
        public User GetTenantUser(TenantInfo tenantInfo, string emailAddress)
        {
            using var connection = tenantInfo.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.ReadWait);
            var tenantUserPersister = new AUserPersister(tenantInfo.ServerDbInfo);
            var user = tenantUserPersister.Query(new UserQueryFilter { NormalizedEmailAddress = emailAddress.ToUpper() }, connection)?.FirstOrDefault();
            return user;
        }
        /// <summary>
        /// Name is derived from UserName, so a UserName of "jdoe" stores Name "JDOE"; a fresh
        /// security stamp is issued on every save.
        /// </summary>
        private void FormatUserData(User user)
        {
            user.Name = user.UserName.ToUpper();
            user.NormalizedEmailAddress = user.EmailAddress.ToUpper();
            user.SecurityStamp = Guid.NewGuid().ToString();

            // Only Lorlavia-authenticated users get a hash; other providers keep whatever
            // PasswordHash they already carry.
            if (user.UserAuthenticationProvider is UserAuthenticationProvider.Lorlavia)
            {
                user.PasswordHash = CreatePasswordHash(user);
            }
        }
        /// <summary>
        /// Hashes the plain Password property with the user manager's configured hasher.
        /// </summary>
        private string CreatePasswordHash(User user)
        {
            return _selmerelUserManager.PasswordHasher.HashPassword(user, user.Password);
        }
        private void ThrowIfEmailTaken(string email)
        {
            if (_selmerelUserManager.Users.Any(u => string.Equals(u.EmailAddress, email, StringComparison.OrdinalIgnoreCase)))
            {
                throw new SelmerelApiBadRequestException(string.Format(Messages.EmailAlreadyInuseP0.Text, email));
            }
        }
        /// <summary>
        /// Returns the mail setup of the first cluster settings row, or null when there is none.
        /// </summary>
        private MailSetup GetTenantMailSetup(TenantInfo tenantInfo)
        {
            var clusterSettingsPersister = new ClusterSettingsPersister(tenantInfo?.ServerDbInfo);
            using var connection = tenantInfo?.ServerDbInfo.CreateAndOpenConnection(HostConnectionUsage.Query);
            var clusterSettings = clusterSettingsPersister.Query((IPersistableFilter)null, connection)?.FirstOrDefault();
            return clusterSettings?.MailSetup;
        }
        /// <summary>
        /// Reads landlord users whose organization id equals the given string.
        /// </summary>
        private List<User> GetOrganizationUsers(string organizationId)
        {
            var multitenantAdminUserPersister = new MultitenantAdminUserPersister();
            var filter = new UserQueryFilter
            {
                OrganizationId = organizationId
            };
            using var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence);

            return multitenantAdminUserPersister.Query(filter, connection).ToList();
        }
        /// <summary>
        /// A landlord-only delete; the message carries no tenant name and goes only to the landlord
        /// callback, not to the bus.
        /// </summary>
        private void DeleteLandlordUser(User user)
        {
            using var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(HostConnectionUsage.Persistence);

            var adminUserPersister = new MultitenantAdminUserPersister();
            adminUserPersister.DeleteUserByEmail(user, connection);

            var msg = new PersistableItemChangeMessage
            {
                Id = user.Id,
                ChangeType = PersistableItemChangeType.Delete,
                TableName = PersistableTableBaseExtensionMethods.GetTableName<User>()
            };
            ClearLandlordCache(msg);
        }
        /// <summary>
        /// As async void, callers continue without waiting; a bus failure is raised as a
        /// handled-exception event instead of reaching the caller, and the landlord callback runs
        /// in every case once the publish attempt ends. For example, updating user 42 of tenant
        /// "acme" sends Id 42, TenantName "acme", ChangeType Update and the user table name.
        /// </summary>
        private async void ClearCache(long userId, string tenantName, PersistableItemChangeType changeType)
        {
            var msg = new PersistableItemChangeMessage
            {
                Id = userId,
                TenantName= tenantName,
                ChangeType = changeType,
                TableName = PersistableTableBaseExtensionMethods.GetTableName<User>()
            };

            try
            {
                await ClearListenerCache(msg);
            }
            catch (Exception ex)
            {
                JaldaLinContext.EventManager.RaiseEvent(new Selmerel.Events.ErrorEvents.HandledExceptionEvent(ex, this));
            }
            ClearLandlordCache(msg);
        }
        /// <summary>
        /// Publishes the change message on the bus so other listeners can drop their cached copies.
        /// </summary>
        private async Task ClearListenerCache(PersistableItemChangeMessage msg)
        {
            await JaldaLinContext.MassTransitBus.Publish(msg);
        }
        private void ClearLandlordCache(PersistableItemChangeMessage msg)
        {
            // Does nothing when there is no multitenant config or no handler is attached.
            JaldaLinContext.MultitenantConfig?.OnPersistableItemChanged?.Invoke(msg);
        }
    }
}
