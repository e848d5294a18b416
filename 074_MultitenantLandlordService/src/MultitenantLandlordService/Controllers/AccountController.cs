/*
 * Serves the account endpoints under the MultiTenant route: e-mail sign-up with a confirmation
 * link, password login that issues a JWT, Azure token exchange and refresh, profile reads and
 * saves, and admin create, update and delete of users. A sign-up creates an unconfirmed user, and
 * the Verify link marks it confirmed and active. A later profile save creates or renames the
 * organization, links the user to it, records a default resource group for it, and creates a
 * default tenant if the organization has none. Organization creation builds the cloud storage and
 * deletes the new organization again if that fails. The actions share the injected services and
 * the static JaldaLinContext multitenant config, whose TenantDbInfo must be set for login, for the
 * super-user check and for saving resource groups.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.ApiFramework;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql;
using Selmerel.Persistence;
using Selmerel.Services;
using Selmerel.Transfer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Options;
using MultitenantLandlordService.Common;
using MultitenantLandlordService.Services;
using Organization = Selmerel.DataContracts.Organization;

namespace MultitenantLandlordService.Controllers
{
    /// <summary>
    /// All actions share the MultiTenant route prefix; [ApiController] answers 400 on its own when
    /// model binding fails and treats complex parameters such as TokenRequest as [FromBody].
    /// </summary>
    [ApiController]
    [Route("MultiTenant")]
    public class AccountController : Controller
    {
        private readonly IHttpContextAccessor _contextAccessor;
        /// <summary>
        /// Options object resolved once in the constructor and passed with the factory to token
        /// generation in LoginUser.
        /// </summary>
        private readonly JwtIssuerOptions _jwtOptions;
        private readonly IJwtFactory _jwtFactory;
        /// <summary>
        /// Every user lookup by e-mail or name, and every create, update, delete and password check
        /// in this controller, goes through this manager.
        /// </summary>
        private readonly AUserManager _selmerelUserManager;
        private readonly ITenantManagementService _tenantManagementService;
        private readonly OrganizationService _organizationService;
        private readonly IUserManagementService _userManagementService;
        private readonly IAzureB2CUserService _azureB2CUserService;
        private readonly IAzureAuthService _azureAuthService;
        private readonly TenantStorageCreationService _tenantStorageCreationService;
        /// <summary>
        /// Builds cloud resource descriptions from an organization name and supplies the configured
        /// default resource group; the storage creation service provisions and persists what it
        /// builds.
        /// </summary>
        private readonly ICloudResourceBuilder _cloudResourceBuilder;
        private readonly IInvitationService _invitationService;
        private readonly AppConfig _appConfig;

        public AccountController(
            IHttpContextAccessor contextAccessor, 
            OrganizationService organizationService, 
            ITenantManagementService tenantManagementService, 
            AUserManager selmerelUserManager,
            IJwtFactory jwtFactory, 
            IOptions<JwtIssuerOptions> jwtOptions,
            IUserManagementService userManagementService,
            IAzureAuthService azureAuthService,
            TenantStorageCreationService tenantStorageCreationService,
            ICloudResourceBuilder cloudResourceBuilder,
            IInvitationService invitationService,
            IAzureB2CUserService azureB2CUserService,
            AppConfig appConfig)
        {
            _selmerelUserManager = selmerelUserManager;
            _jwtFactory = jwtFactory;
            // IOptions<T>.Value is read here once, and the controller keeps the resolved object
            // for as long as it lives.
            _jwtOptions = jwtOptions.Value;
            _tenantManagementService = tenantManagementService;
            _organizationService = organizationService;
            _contextAccessor = contextAccessor;
            _userManagementService = userManagementService;
            _azureAuthService = azureAuthService;
            _tenantStorageCreationService = tenantStorageCreationService;
            _cloudResourceBuilder = cloudResourceBuilder;
            _invitationService = invitationService;
            _azureB2CUserService = azureB2CUserService;
            _appConfig = appConfig;
        }

        /// <summary>
        /// Constant reply wrapped in an already completed task, so this probe touches no service.
        /// </summary>
        [HttpGet("test")]
        public Task<IActionResult> Test()
        {
            return Task.FromResult<IActionResult>(Ok("Test Successful"));
        }

        /// <summary>
        /// Anonymous lookup by e-mail only; any e-mail with no matching user answers 200 with false
        /// rather than 404.
        /// </summary>
        [HttpGet("CheckUserExists")]
        [AllowAnonymous]
        public async Task<IActionResult> DoesUserExists([FromQuery] string email)
        {
            var user = await CheckIfUserExist(email);
            var doesUserExists = user != null;

            return Ok(doesUserExists);
        }

        /// <summary>
        /// Anonymous e-mail sign-up: a user that exists but is unconfirmed gets a message;
        /// otherwise a new local-account user is created and a confirmation mail is queued.
        /// </summary>
        [HttpPost("Register")]
        [AllowAnonymous]
        public async Task<IActionResult> Register([FromBody] UserSignUpDTO model)
        {
            try
            {
                // The new user gets two separate random GUIDs as UserName and Name, so the e-mail
                // is its only readable identifier until a profile save replaces them.
                var userSignUpDTO = AssignValuesToUser(model);

                // A user found here that is already confirmed falls through to CreateAsync, and
                // any errors that call reports are returned as 400.
                var existingButUnRegistered = await CheckIfUserExist(model.Email);

                // The property pattern matches only a non-null user whose EmailConfirmed is false;
                // it answers 200 with an Error field, not 400, so the client must read the body.
                if (existingButUnRegistered is { EmailConfirmed: false })
                {
                    return Ok(new
                    {
                        Error = "Your account is already registered, complete your verification through email"
                    });

                }
                // The password is passed next to the user object, which also carries it from
                // AssignValuesToUser.
                var result = await _selmerelUserManager.CreateAsync(userSignUpDTO, model.Password);

                if (result.Errors.Any())
                {
                    // Error descriptions are joined with no separator into one 400 message.
                    return BadRequest(string.Join("", result.Errors.Select(x => x.Description)));
                }

                // The mail is sent on a thread-pool task that is not awaited, so the response does
                // not wait for it and an exception thrown there never reaches the catch below.
                Task.Run(() =>
                {
                    _tenantManagementService.SendConfirmationEmail(model);
                });

                if (result.Succeeded)
                {
                    return Ok();
                }

                // Reached only when Succeeded is false but Errors is empty; the catch below turns
                // this into a 400 with the joined text.
                throw new CPException(string.Join("", result.Errors.Select(x => x.Description)));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Resends the confirmation mail; here the task is awaited, so a send failure comes back as
        /// 400 with its message.
        /// </summary>
        [HttpPost("SendVerificationEmail")]
        [AllowAnonymous]
        public async Task<IActionResult> SendVerificationEmail([FromBody] UserSignUpDTO model)
        {
            try
            {
                await Task.Run(() =>
                {
                    _tenantManagementService.SendConfirmationEmail(model);
                });
                return Ok();
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpPost("Login")]
        [AllowAnonymous]
        public async Task<IActionResult> Login([FromBody] LoginModel model)
        {
            
                // GetUser looks up by e-mail or by name and throws a bad-request exception when
                // nothing matches, so an unknown login never reaches the checks below.
                var user = await GetUser(model.User);

                // while redirecting from azure we verify email , if user login with username and pass directly
                if (user != null && !user.EmailConfirmed && user.UserAuthenticationProvider != UserAuthenticationProvider.LocalAccountAuthentication)
                {
                    throw new SelmerelApiBadRequestException(Messages.VerifyEmail.Text);
                }

                // Login through this endpoint is always passed as a local-account sign-in,
                // whatever provider the stored user has.
                return await LoginUser(model, UserAuthenticationProvider.LocalAccountAuthentication);
            
        }

        /// <summary>
        /// Confirms an account from the protected token in the link: unprotect it, load the user
        /// named inside it, then mark the user confirmed and active.
        /// </summary>
        [HttpGet("Verify")]
        [AllowAnonymous]
        public async Task<IActionResult> VerifyEmail([FromQuery] string verify)
        {
            try
            {
                // Any failure to unprotect or parse the token comes back as the
                // InvalidConfirmationLink message, which the catch returns as 400.
                var confirmationEmailDTO = DecryptVerificationLink(verify);

                var userInfo = await GetUserByEmail(confirmationEmailDTO.Email);

                if (userInfo == null)
                {
                    return BadRequest(Messages.InvalidConfirmationLink.Text);
                }
                // IsActive serves as the already-confirmed marker, so opening the same link a
                // second time answers ExpiredConfirmationLink.
                if (userInfo.IsActive)
                {
                    return BadRequest(Messages.ExpiredConfirmationLink.Text);
                }

                // Sets IsActive and EmailConfirmed to true and saves through the tenant management
                // service, so the returned user already shows both flags.
                PostEmailConfirmationEmailAction(userInfo);
                return Ok(new { user = userInfo });
            }
            catch (Exception exception)
            {
                return BadRequest(exception.Message);

            }
        }

        /// <summary>
        /// Signs in a user who holds an Azure access token: the e-mail is read from the token and
        /// the platform decides how an existing or missing user is handled.
        /// </summary>
        [HttpGet("AuthenticateAzureUser")]
        [AllowAnonymous]
        public async Task<IActionResult> AuthenticateUserForPortal(
            [FromQuery] string accessToken,
            [FromQuery] Platform platform,
            [FromQuery] string username)
        {
            try
            {
             
            var email = OAuth2HelperMethods.GetEmailFromAzureToken(accessToken);
            var existingUser = await CheckIfUserExist(email);

            // The null-conditional lets unknown users through; the forbidden exception for locked
            // users is caught below like every other failure and answered as 400.
            if (existingUser?.IsLockedOut == true)
            {
                throw new SelmerelApiForbiddenException(Messages.YouAreLockedOutOfYourAccountPleaseContactTheAdministrator.Text);
            }

            // SelfServicePortal creates a missing user as already confirmed;
            // TenantManagementPortal needs an existing SUPERADMIN user; any other platform value
            // answers 400.
            switch (platform)
            {
                case Platform.SelfServicePortal:
                    return Ok(await AuthenticateSelfServicePortalUserAsync(email, username, existingUser));

                case Platform.TenantManagementPortal:
                    return Ok(await AuthenticateTenantPortalUserAsync(existingUser));

                default:
                    return BadRequest();
            }
            }
            catch (Exception exception)
            {
                return BadRequest(exception.Message);
            }
        }

        /// <summary>
        /// HttpPost with no template, so this answers POST on the bare MultiTenant route; both
        /// uniqueness checks run before anything is written.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> RegisterSelfServiceUser([FromBody] RegisterPortalUserDTO model)
        {
            await ValidateUsernameAndEmail(model.UserName,model.Email);
            ValidateOrganizationName(model.OrganizationName);

            // The user is created unconfirmed and with no organization, so the assignment below
            // always links it and sets it active.
            var user = await CreateSelfServiceUser(model.Email,model.UserName, false);

            var organization = await CreateOrganization(model.OrganizationName);

            AssignOrganizationToUserIfNecessary(user, organization);

            // Records the configured default resource group for the new organization and sets it
            // as that organization's DefaultResourceGroupId.
            AssignResourceGroupToOrganizationAndSave(user, organization);

            return Ok(user);
        }

        /// <summary>
        /// An existing user is returned as it is, whatever its platform; only a missing user is
        /// created.
        /// </summary>
        private async Task<User> AuthenticateSelfServicePortalUserAsync(string email, string name,User existingUser)
        {
            if (existingUser != null)
            {
                return existingUser;
            }

            // Created as confirmed, since the e-mail comes from an Azure token and not from a link
            // the user has to click.
            return  await CreateSelfServiceUser(email, name, true);
        }

        /// <summary>
        /// Creates a user with no password through the user manager; on failure it throws an
        /// InvalidOperationException listing every error description joined with ", ".
        /// </summary>
        private async Task<User> CreateSelfServiceUser(string email,string name,bool emailConfirmed)
        {
            var newUser = getUserModelForSelfServicePortal(email,name , emailConfirmed);

            var result = await _selmerelUserManager.CreateAsync(newUser);

            if (result.Succeeded)
            {
                return newUser;
            }

            throw new InvalidOperationException($"User creation failed: {string.Join(", ", result.Errors.Select(e => e.Description))}");
        }

        /// <summary>
        /// All four conditions must hold: the user exists, is not locked out, belongs to the tenant
        /// management portal, and has a role string exactly equal to SUPERADMIN. Otherwise an
        /// UnauthorizedAccessException is thrown.
        /// </summary>
        private Task<User> AuthenticateTenantPortalUserAsync(User user)
        {
            if (user != null && !user.IsLockedOut && user.Platform == Platform.TenantManagementPortal &&
                (user.GetRoles()?.Contains("SUPERADMIN")) == true)
            {
                return Task.FromResult(user);
            }

            throw new UnauthorizedAccessException(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
        }

        /// <summary>
        /// Marks the account confirmed and active, then saves it; the catch only rethrows, so a
        /// failed save reaches VerifyEmail's catch and becomes a 400.
        /// </summary>
        private void PostEmailConfirmationEmailAction(User userInfo)
        {
            try
            {
                userInfo.IsActive = true;
                userInfo.EmailConfirmed = true;
                _tenantManagementService.UpdateUser(userInfo);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Admin-only: the e-mail is checked first, then the username, and either match answers 400
        /// with a specific message before any create is tried.
        /// </summary>
        [HttpPost("AddUser")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public async Task<IActionResult> AddUser([FromBody] User userInfo)
        {
            try
            {
                var user = await _selmerelUserManager.FindByEmailAsync(userInfo.EmailAddress);
                var userName = await _selmerelUserManager.FindByNameAsync(userInfo.UserName);

                if (user != null)
                {
                    return BadRequest(string.Format(Messages.EmailAlreadyAdded.Text, userInfo.EmailAddress));
                }
                else if (userName != null)
                {
                    return BadRequest(Messages.UserNameAlreadyTaken.Text);
                }

                var result = await _selmerelUserManager.CreateAsync(userInfo);

                // The whole IdentityResult goes back as the 200 body, so the caller must read
                // Succeeded and Errors from it to know whether the user was created.
                return Ok(result);
            }
            catch (Exception exception)
            {
                return BadRequest(exception.Message);
            }
        }

        /// <summary>
        /// Admin-only list of every user; the Users collection is handed to the result as it is and
        /// serialized when the response is written.
        /// </summary>
        [HttpGet("GetAllUsers")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public Task<IActionResult> GetAllUsers()
        {
            try
            {
                return Task.FromResult<IActionResult>(Ok(_selmerelUserManager.Users));
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// The body is a raw JSON string holding the e-mail; a missing user becomes a bad-request
        /// exception carrying the UserNotFoundTenant text.
        /// </summary>
        [HttpPost("GetUser")]
        [Authorize(Policy = "CloudPortalAllUsers")]
        public async Task<IActionResult> GetUserInfo([FromBody] string email)
        {
            try
            {

                var user = await GetUserByEmail(email);

                return Ok(user);
            }
            catch (Exception exception)
            {
                throw new SelmerelApiBadRequestException(exception.Message);
            }
        }

        /// <summary>
        /// Reports how far a user has got through onboarding; any failure, including an unknown
        /// e-mail, answers 200 with only IsEmailConfirmed set to true.
        /// </summary>
        [HttpPost("OrganizationAndTenantStatus")]
        [Authorize("CloudPortalAdminOrRootPolicy")]
        public async Task<IActionResult> GetOrganizationAndTenantStatus([FromBody] GetUserProfileDTO getUserProfileDTO)
        {
            try
            {
                var user = await GetUserByEmail(getUserProfileDTO.Email);
                var status = await GetStatus(user);
                return Ok(status);


            }
            catch (Exception exception)
            {
                return Ok(new OrganizationAndTenantStatusDTO()
                {
                    IsEmailConfirmed = true,
                    IsOrganizationCreated = false,
                    IsTenantCreated = false,
                });
            }
        }
        /// <summary>
        /// Each stage assumes the one before it: confirmed, then has an organization, then has a
        /// tenant. For example, a confirmed user with an organization but no tenant gives true,
        /// true, false.
        /// </summary>
        private async Task<OrganizationAndTenantStatusDTO> GetStatus(User userInfo)
        {
            if (userInfo is not { EmailConfirmed: true })
            {
                return new OrganizationAndTenantStatusDTO()
                {
                    IsEmailConfirmed = false,
                    IsOrganizationCreated = false,
                    IsTenantCreated = false,
                };
            }

            if (userInfo.OrganizationId == null)
            {
                return new OrganizationAndTenantStatusDTO()
                {
                    IsEmailConfirmed = true,
                    IsOrganizationCreated = false,
                    IsTenantCreated = false,
                };
            }

            // Looked up by the user's nullable OrganizationId; the tenant check then uses the
            // loaded organization's Id.
            var organizationInfo = _organizationService.GetOrganizationById(userInfo.OrganizationId);

            if (_tenantManagementService.GetTenantByOrganizationId(organizationInfo.Id) == null)
            {
                return new OrganizationAndTenantStatusDTO()
                {
                    IsEmailConfirmed = true,
                    IsOrganizationCreated = true,
                    IsTenantCreated = false,
                };
            }

            return new OrganizationAndTenantStatusDTO()
            {
                IsEmailConfirmed = true,
                IsOrganizationCreated = true,
                IsTenantCreated = true,
            };
        }

        /// <summary>
        /// Saves the caller's own profile, then makes sure an organization, a default resource
        /// group and a default tenant exist for it.
        /// </summary>
        [HttpPost("SaveProfile")]
        public async Task<IActionResult> SaveProfile([FromBody] UserProfileDTO model)
        {
            try
            {
                var loggedInUserEmail = GetUserName();

                // An empty string is used when the request has no identity name; GetUser then
                // throws because no user matches.
                var logInUser = await GetUser(loggedInUserEmail ?? "");

                var userInfo = await GetUserByEmail(model.Email);

                // A caller may save only their own profile, found by comparing e-mails exactly.
                // The forbidden exception is logged here, caught below, logged again and rethrown
                // as a bad request.
                if (logInUser.EmailAddress != userInfo.EmailAddress)
                {
                    var exception = new SelmerelApiForbiddenException(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
                    JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception, this));
                    throw exception;
                }

                if (userInfo == null)
                {
                    return BadRequest(Messages.UserNotFoundTenant.Text);
                }

                // Returns false only when another user, with a different Id, already holds
                // model.UserName.
                bool isValidAndUnique = await ValidateUserNameOrReturnBadRequest(model.UserName, userInfo.Id);

                if (!isValidAndUnique)
                {
                    return BadRequest(string.Format(Messages.UserNameAlreadyInuseP0.Text, model.UserName));
                }

                UpdateUserInfo(userInfo, model);

                // The user's stored organization wins over the one in the model; a null or empty
                // id creates a new organization, and any other id renames the existing one.
                var organization = await GetOrCreateOrganization(userInfo.OrganizationId ?? model.OrganizationId, model.OrganizationName, userInfo);

                AssignOrganizationToUserIfNecessary(userInfo, organization);

                // Runs on every profile save, writing a new resource-group record each time and
                // pointing the organization's DefaultResourceGroupId at it.
                AssignResourceGroupToOrganizationAndSave(userInfo, organization);

                // Guid.Empty stands in when the user has no organization; a default tenant is
                // created only when the lookup finds none.
                if (_tenantManagementService.GetTenantByOrganizationId(userInfo.OrganizationId ?? Guid.Empty) == null)
                {
                    await CreateDefaultTenantForOrganization(userInfo, organization);
                }

                return Ok(Messages.ProfileSaved.Text);
            }
            catch (Exception exception)
            {
                // Every failure in this action is logged with no sender and surfaces as a
                // bad-request exception carrying the original message.
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception, null));
                throw new SelmerelApiBadRequestException(exception.Message);
            }
        }

        /// <summary>
        /// Admin-only update: requires a user with the same e-mail, writes the identity record,
        /// then mirrors the change into the organization's default tenant if one exists.
        /// </summary>
        [HttpPut("UpdateCloudPortalUserInfo")]
        [Authorize(Policy = "CloudPortalAdminOrRootPolicy")]
        public async Task<ActionResult> UpdateCloudPortalUserInfo([FromBody] User user)
        {
            try
            {
                await UpdateUserInfo(user);

                return Ok();
            }
            catch (Exception e)
            {
                return ExceptionHandler.HandleExceptions(e);
            }
        }

        /// <summary>
        /// EnsureUserExists checks by e-mail only; the update itself applies the posted User object
        /// as sent.
        /// </summary>
        private async Task UpdateUserInfo(User user)
        {
            await EnsureUserExists(user);

            await _selmerelUserManager.UpdateAsync(user);

            var defaultTenant = GetDefaultTenant(user.OrganizationId ?? Guid.Empty);

            if (defaultTenant != null)
            {
                _userManagementService.UpdateTenantUser(user, defaultTenant);
            }
        }

        /// <summary>
        /// Admin-only delete; exceptions are mapped to a response by the shared ExceptionHandler.
        /// </summary>
        [HttpDelete("DeleteCloudPortalUser")]
        [Authorize(Policy = "CloudPortalAdminOrRootPolicy")]
        public async Task<ActionResult> DeleteCloudPortalUser([FromBody] User user)
        {
            try
            {
                await DeleteUser(user);

                return Ok();
            }
            catch (Exception e)
            {
                return ExceptionHandler.HandleExceptions(e);
            }
        }

        /// <summary>
        /// Removes the user from the identity store, from invitations, from the default tenant and
        /// from Azure B2C, in that order. A step runs only if the ones before it did not throw, and
        /// steps that finished stay done.
        /// </summary>
        private async Task DeleteUser(User user)
        {
            await EnsureUserExists(user);

            await _selmerelUserManager.DeleteAsync(user);

            await _invitationService.DeleteInvitation(user.EmailAddress);

            var defaultTenant = GetDefaultTenant(user.OrganizationId ?? Guid.Empty);

            if (defaultTenant != null)
            {
                _userManagementService.DeleteTenantUser(user.EmailAddress, defaultTenant);
            }

            await _azureB2CUserService.DeleteUserByEmailAsync(user.EmailAddress);
        }

        /// <summary>
        /// An organization's default tenant is simply the tenant found for that organization id.
        /// </summary>
        private TenantInfo GetDefaultTenant(Guid organizationId)
        {
            return _tenantManagementService.GetTenantByOrganizationId(organizationId);

        }
        /// <summary>
        /// Looks the user up by e-mail and throws a plain Exception carrying the UserNotFound text
        /// when nothing matches.
        /// </summary>
        private async Task EnsureUserExists(User user)
        {
            var existingUser = await CheckIfUserExist(user.EmailAddress);

            if (existingUser == null)
            {
                throw new Exception(Messages.UserNotFound.Text);
            }
        }


        /// <summary>
        /// Creates an organization named in the body for the calling admin, links it to them if
        /// they have none, and creates its default tenant.
        /// </summary>
        [HttpPost("Organization")]
        [Authorize(Policy = "CloudPortalAdminOrRootPolicy")]
        public async Task<ActionResult> CreateOrganizationAndDefaultTenant(
            [FromBody] Organization organization,
            [FromQuery] bool setupResources = true)
        {
            var loggedInUserEmail = GetUserName();
            var userInfo = await GetUser(loggedInUserEmail);

            if (userInfo == null)
            {
                var exception = new SelmerelApiBadRequestException(Messages.YouAreNotAuthorizedToPerformThisAction.Text);
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception, this));
                throw exception;
            }

            var organizationInfo = await CreateOrganization(organization.Name);

            AssignOrganizationToUserIfNecessary(userInfo, organizationInfo);

            await CreateDefaultTenantForOrganization(userInfo, organizationInfo);

            // Checked only after the tenant has been created, so the organization and tenant
            // already exist when this exception is thrown.
            if (organizationInfo.CloudResource == null)
            {

                var exception = new CPException("Could not create cloud resource for organization " + organizationInfo.Name);

                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception, this));

                throw exception;
            }

            return Ok(organizationInfo.Id);

        }


        /// <summary>
        /// Callers with the Service.Access role add the posted organization as it is, with no name
        /// check and no cloud setup, and get back the stored copy re-read by its Id.
        /// </summary>
        [HttpPost("CreateOrganization")]
        [Authorize(Roles = "Service.Access")]
        public Organization CreateOrganizationWithoutTenant(
           [FromBody] Organization organization)
        {

            _organizationService.AddOrganization(organization);

            return _organizationService.GetOrganizationById(organization.Id);

        }



        /// <summary>
        /// Wraps validateUserName: true when the name is free or already belongs to userId.
        /// </summary>
        private async Task<bool> ValidateUserNameOrReturnBadRequest(string userName, long userId)
        {
            return await this.validateUserName(userName, userId);
        }

        private void UpdateUserInfo(User userInfo, UserProfileDTO model)
        {
            userInfo.UserName = model.Email;
            userInfo.Name = model.Email.ToUpper();
            userInfo.FirstName = model.FirstName;
            userInfo.LastName = model.LastName;
            userInfo.AccountType = model.AccountType;

            _tenantManagementService.UpdateUser(userInfo);
        }

        /// <summary>
        /// Only the first organization assignment counts: it also sets the user active and saves,
        /// and a user who already has an organization is left unchanged.
        /// </summary>
        private void AssignOrganizationToUserIfNecessary(User userInfo, Organization organizationInfo)
        {
            if (userInfo.OrganizationId == null)
            {
                userInfo.OrganizationId = organizationInfo.Id;
                userInfo.IsActive = true;
                _tenantManagementService.UpdateUser(userInfo);
            }
        }

        private async Task<Organization> GetOrCreateOrganization(Guid? organizationId, string organizationName, User userInfo)
        {
            return organizationId == null || organizationId == Guid.Empty
                ? await CreateOrganization(organizationName)
                : UpdateOrganization(organizationId.Value, organizationName);
        }

        /// <summary>
        /// Validates the new name first, so a clash throws before the organization is loaded or
        /// changed.
        /// </summary>
        private Organization UpdateOrganization(Guid organizationId, string organizationUpdatedName)
        {
            ValidationOrganizationName(organizationId, organizationUpdatedName);

            var organization = _organizationService.GetOrganizationById(organizationId);

            organization.Name = organizationUpdatedName;

            _organizationService.UpdateOrganization(organization);

            return organization;
        }

        /// <summary>
        /// Any non-null result from the service counts as a name clash and aborts with the
        /// OrganizationWithNameP0AlreadyExists message.
        /// </summary>
        private void ValidationOrganizationName(Guid organizationId, string organizationName)
        {
            var validOrg = _organizationService.ValidateOrganizationName(organizationId, organizationName);
            if (validOrg != null)
            {
                throw new Exception(string.Format(Messages.OrganizationWithNameP0AlreadyExists.Text,
                organizationName));
            }
        }

        /// <summary>
        /// The organization gets a fresh Guid and a local-time creation stamp and is saved before
        /// its cloud resources are built, so a failure in that setup can remove it.
        /// </summary>
        private async Task<Organization> CreateOrganization(string organizationName)
        {
            var organizationInfo = new Organization
            {
                Name = organizationName,
                IsActive = true,
                Id = Guid.NewGuid(),
                CreateDtTm = DateTime.Now
            };

            try
            {
                _organizationService.AddOrganization(organizationInfo);

                var cloudResources = _cloudResourceBuilder.Build(organizationInfo.Name);

                // Real storage is created and saved only when running on the cloud outside QA or
                // debug; otherwise a default resource built from configuration is attached.
                var canCreateAndPersistCloudResources = JaldaLinContext.IsCurrentlyRunningOnCloud && !_appConfig.IsQaOrDebug;

                organizationInfo.CloudResource = canCreateAndPersistCloudResources ?
                        await _tenantStorageCreationService.CreateAndSaveCloudStorage(cloudResources, organizationInfo) :
                        MultitenantRepositoryBuilder.CreateDefaultCloudResourceFromConfig(organizationInfo.Id, _appConfig);

                return organizationInfo;
            }
            catch (SelmerelApiBadRequestException)
            {
                // Bad-request exceptions skip the cleanup below and leave the organization stored.
                throw;
            }
            catch
            {
                // Delete the organization if tenants setup fails
                await _organizationService.DeleteOrganization(organizationInfo.Id);
                // Any other failure deletes the just-added organization, then rethrows the same
                // exception.
                throw;
            }
        }



        /// <summary>
        /// A user found by name counts as a conflict only when its Id differs, so saving your own
        /// unchanged name passes.
        /// </summary>
        private async Task<bool> validateUserName(string userName, long userId)
        {
            var user = await _selmerelUserManager.FindByNameAsync(userName);

            if (user != null && user.Id != userId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects a missing user first, then an unconfirmed one, each with a plain Exception.
        /// </summary>
        private void ValidateUser(User userInfo)
        {
            if (userInfo == null)
            {
                throw new Exception(Messages.UserNotFound.Text);
            }
            if (!userInfo.EmailConfirmed)
            {
                throw new Exception(Messages.VerifyEmail.Text);
            }
        }

        /// <summary>
        /// Returns the profile for the e-mail in the body; users with no organization get a short
        /// profile without organization or tenant fields.
        /// </summary>
        [HttpPost("GetProfile")]
        public async Task<IActionResult> GetProfile([FromBody] GetUserProfileDTO getUserProfileDTO)
        {
            try
            {
                var userInfo = await GetUserByEmail(getUserProfileDTO.Email);

                ValidateUser(userInfo);

                if (!userInfo.OrganizationId.HasValue)
                {
                    return Ok(new UserProfileDTO
                    {
                        FirstName = userInfo.FirstName,
                        LastName = userInfo.LastName,
                        Email = userInfo.EmailAddress,
                        UserName = userInfo.UserName,
                        UserId = userInfo.Id,
                        AccountType = userInfo.AccountType
                    });
                }

                var organizationInfo = _organizationService.GetOrganizationById(userInfo.OrganizationId);

                // The tenant found for the organization gives SubDomain in the returned profile,
                // through CreateUserProfileDTO.
                var tenantInfo = _tenantManagementService.GetTenantByOrganizationId(organizationInfo.Id);

                return Ok(CreateUserProfileDTO(userInfo, organizationInfo, tenantInfo));
            }
            catch (Exception exception)
            {
                return BadRequest(exception.Message);
            }
        }

        /// <summary>
        /// Swaps an authorization code for tokens through the Azure auth service; any other
        /// grant_type answers 400 with an empty body.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("GetAzureToken")]
        public async Task<IActionResult> AuthenticateDesktopUser(TokenRequest tokenRequestData)
        {
            try
            {
                if (tokenRequestData.GrantType != "authorization_code")
                {
                    return BadRequest();
                }

                var token = await _azureAuthService.GetAccessTokenUsingCodeAsync(tokenRequestData);

                return Ok(token);
            }
            catch (Exception exception)
            {
                // Failures go back as 400 with an ErrorInfo built from the exception; the refresh
                // endpoints below do the same.
                return BadRequest(new ErrorInfo(exception));
            }
        }


        /// <summary>
        /// Asks the Azure auth service for a new access token based on an existing one.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("RefreshAzureAuthTokenUsingAccessToken")]
        public async Task<IActionResult> RefreshAzureAuthTokenUsingAccessToken(TokenRequest tokenRequestData)
        {
            try
            {
                var token = await _azureAuthService.GetNewAccessTokenUsingExistingTokenAsync(tokenRequestData);

                return Ok(token);
            }
            catch (Exception exception)
            {
                return BadRequest(new ErrorInfo(exception));
            }
        }


        /// <summary>
        /// Refresh with the policy name and the local-account flag taken from the query string;
        /// IsLocalAccount is false when it is left out.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("RefreshAzureAuthToken")]
        public async Task<IActionResult> RefreshAzureAuthToken(TokenRequest tokenRequestData, [FromQuery] string policyName, [FromQuery] bool IsLocalAccount = false)
        {
            try
            {
                var token = await _azureAuthService.RefreshAccessToken(tokenRequestData, IsLocalAccount, policyName);

                return Ok(token);
            }
            catch (Exception exception)
            {
                return BadRequest(new ErrorInfo(exception));
            }
        }

        /// <summary>
        /// Refresh for public client applications, handed straight to the Azure auth service.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("RefreshPublicClientAzureAuthToken")]
        public async Task<IActionResult> RefreshPublicClientAzureAuthToken(TokenRequest tokenRequestData)
        {
            try
            {
                var token = await _azureAuthService.RefreshPublicClientAccessToken(tokenRequestData);

                return Ok(token);
            }
            catch (Exception exception)
            {
                return BadRequest(new ErrorInfo(exception));
            }
        }

        /// <summary>
        /// Maps user, organization and tenant into one profile. UserId falls back to 0, and
        /// SubDomain is the tenant's Name.
        /// </summary>
        private UserProfileDTO CreateUserProfileDTO(User userInfo, Organization organizationInfo, TenantInfo tenantInfo)
        {
            return new UserProfileDTO
            {
                Email = userInfo?.EmailAddress,
                UserName = userInfo?.UserName,
                UserId = userInfo?.Id ?? 0,
                SubDomain = tenantInfo?.Name,
                OrganizationName = organizationInfo?.Name,
                FirstName = userInfo?.FirstName,
                LastName = userInfo?.LastName,
                OrganizationId = organizationInfo?.Id,
                AccountType = userInfo.AccountType
            };
        }

        /// <summary>
        /// Trailing slashes are trimmed first, so "token//" is unprotected as "token". Any
        /// unprotect or JSON failure is rethrown as the InvalidConfirmationLink message.
        /// </summary>
        private EmailConfirmationDTO DecryptVerificationLink(string link)
        {
            try
            {
                link = link.TrimEnd('/');
                return JsonSerializer.Deserialize<EmailConfirmationDTO>(EmailUtility.ConfirmationLinkProtector.Unprotect(link));
            }
            catch (Exception)
            {
                throw new Exception(Messages.InvalidConfirmationLink.Text);
            }
        }

        /// <summary>
        /// Checks the tenant database config, then model state, then the credentials, and only then
        /// issues the token.
        /// </summary>
        private async Task<IActionResult> LoginUser(LoginModel model, UserAuthenticationProvider? provider)
        {
            ThrowIfClusterUnConfigured();

            if (!ModelState.IsValid)
            {
                return BadRequest();
            }

            var (identity, user) = await GetIdentityThroughProvider(model, provider);

            if (identity == null)
            {
                throw new SelmerelApiBadRequestException(Messages.InvalidCredentials_UnableToLoginWithTheProvidedCredentials.Text);
            }

            // The predicate handed to GenerateJwt answers false for every user.
            static bool ShouldIssueLowPrivilegedToken(User u) => false;

            // The token's user name is the value of the standard name claim in the identity built
            // by GenerateClaimsIdentity.
            var model1 = await Tokens.GenerateJwt(identity, _jwtFactory, identity.Claims.First(c => c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name").Value, _jwtOptions, user, ShouldIssueLowPrivilegedToken);

            return Ok(model1);
        }

        /// <summary>
        /// Hands the credentials to the username and password check in GetClaimsIdentity.
        /// </summary>
        private async Task<(ClaimsIdentity userIdentity, User user)> GetIdentityThroughProvider(LoginModel model,
            UserAuthenticationProvider? provider)
        {
            return await GetClaimsIdentity(model.User, model.Password);
        }

        /// <summary>
        /// Input that passes IsValidEmail is looked up by e-mail, anything else by username; no
        /// match throws a bad-request exception.
        /// </summary>
        private async Task<User> GetUser(string userName)
        {
            var userInfo = userName.IsValidEmail() ? await _selmerelUserManager.FindByEmailAsync(userName) : await _selmerelUserManager.FindByNameAsync(userName);

            if (userInfo == null)
            {
                throw new SelmerelApiBadRequestException(Messages.UserNotFoundTenant.Text);
            }

            return userInfo;
        }

        /// <summary>
        /// Also sets IsSuperUser on every call, which opens a read-only tenant database connection;
        /// a missing user is logged and thrown as a bad request.
        /// </summary>
        private async Task<User> GetUserByEmail(string userName)
        {
            var userInfo = await _selmerelUserManager.FindByEmailAsync(userName);

            if (userInfo == null)
            {
                var exception = new SelmerelApiBadRequestException(Messages.UserNotFoundTenant.Text);
                JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(exception, this));
                throw exception;
            }

            userInfo.IsSuperUser = IsSuperUser(userInfo, JaldaLinContext.MultitenantConfig?.TenantDbInfo);

            return userInfo;
        }

        /// <summary>
        /// Plain lookup by e-mail that returns null when nothing matches, so callers choose their
        /// own handling for that case.
        /// </summary>
        private async Task<User> CheckIfUserExist(string email)
        {
            var userInfo = await _selmerelUserManager.FindByEmailAsync(email);
            return userInfo;
        }

        /// <summary>
        /// An empty user name or password gives (null, null), which LoginUser reports as invalid
        /// credentials.
        /// </summary>
        private async Task<(ClaimsIdentity userIdentity, User user)> GetClaimsIdentity(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return await Task.FromResult<(ClaimsIdentity, User)>((null, null));
            }

            var user = await GetUser(userName);

            if (user == null)
            {
                return await Task.FromResult<(ClaimsIdentity, User)>((null, null));
            }

            // The lockout check runs before the password check, so a locked account gets the
            // lockout message whatever password was sent.
            if (user.IsLockedOut)
            {
                throw new SelmerelApiBadRequestException(Messages.YouAreLockedOutOfYourAccountPleaseContactTheAdministrator.Text);
            }

            if (await _selmerelUserManager.CheckPasswordAsync(user, password))
            {
                // The claims identity is built from the user name, the numeric Id as a string, and
                // the e-mail.
                return await Task.FromResult((_jwtFactory.GenerateClaimsIdentity(user.UserName, user.Id.ToString(), user.EmailAddress), user));
            }

            return await Task.FromResult<(ClaimsIdentity, User)>((null, null));
        }

        private bool IsValidAndUnique(RegisterModel model)
        {
            ThrowIfClusterUnConfigured();

            if (!ModelState.IsValid)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Login stops here unless the multitenant config carries tenant database info.
        /// </summary>
        private void ThrowIfClusterUnConfigured()
        {
            if (JaldaLinContext.MultitenantConfig?.TenantDbInfo == null)
            {
                throw new Exception("Database is not configured");
            }
        }

        private void ThrowIfUserNameOrEmailTaken(UserSignUpDTO model)
        {
            if (_selmerelUserManager.Users.Any(u => u.EmailAddress.ToUpper() == model.Email.ToUpper()))
            {
                throw new Exception(string.Format(Messages.EmailAlreadyInuseP0.Text, model.Email));
            }
        }

        private void ThrowIfDomainTaken(long id, string domain)
        {
            var tenant = _tenantManagementService.ValidateDomainName(id, domain);

            if (tenant != null)
            {
                throw new Exception(string.Format(Messages.DomainAlreadyInuseP0.Text, domain));
            }
        }

        /// <summary>
        /// Loads every role record and returns true as soon as one of the user's role names matches
        /// a record with IsSuperUser set. For example, roles ROOT and ADMIN with only ROOT flagged
        /// give true; a user with no roles gives false.
        /// </summary>
        private static bool IsSuperUser(User user, DatabaseInfo dbInfo)
        {
            if (dbInfo == null)
            {
                return false;
            }
            var role = user?.GetRoles();
            var rolePersister = new RolePersister(dbInfo);
            // The persister is built from dbInfo, but the connection always comes from the static
            // multitenant config.
            using (var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo.CreateAndOpenConnection(HostConnectionUsage.ReadOnly))
            {
                var roleUserFilter = rolePersister.Query(new RoleUserFilter(), connection);
                if (role?.Count() > 0)
                {
                    foreach (var userRole in role)
                    {
                        if (roleUserFilter.FirstOrDefault(t => t.Name == userRole) is { IsSuperUser: true })
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        private User CreateUserForRegistration(RegisterModel model)
        {
            return new User()
            {
                UserName = model.UserName,
                EmailAddress = model.Email,
                FirstName = model.FirstName,
                MiddleName = model.MiddleName,
                LastName = model.LastName,
                EmailConfirmed = true,
                IsLockedOut = false,
                CreatedBy = HttpContext?.User?.Identity?.Name,
                CreateDtTm = DateTime.UtcNow,
                UserAuthenticationProvider = model.UserAuthenticationProvider
            };
        }

        /// <summary>
        /// Self-service users use their e-mail as UserName, its upper-case form as Name, and start
        /// active with no organization and the ROOT and ADMIN roles.
        /// </summary>
        private User getUserModelForSelfServicePortal(string email,string name, bool emailConfirmed = false)
        {
            var newUser = new User();

            newUser.UserName = email;

            newUser.Name = email.ToUpper();

            newUser.EmailAddress = email;

            newUser.EmailConfirmed = emailConfirmed;

            newUser.UserAuthenticationProvider = UserAuthenticationProvider.SelfService;

            newUser.Platform = Platform.SelfServicePortal;

            newUser.CreateDtTm = DateTime.UtcNow;
            
            newUser.OrganizationId = null;
            
            newUser.IsActive = true;

            newUser.XmlData = UserProcessingUtility.CreateRoleInXml(new[] { "ROOT", "ADMIN" });

            return newUser;
        }

        /// <summary>
        /// Username and display name come from two separate random GUIDs, and the account starts as
        /// an unconfirmed cloud-portal local account.
        /// </summary>
        private User AssignValuesToUser(UserSignUpDTO userSignUpDTO)
        {
            var newUser = new User
            {
                UserName = Guid.NewGuid().ToString(),
                Name = Guid.NewGuid().ToString(),
                Password = userSignUpDTO.Password,
                EmailAddress = userSignUpDTO.Email,
                EmailConfirmed = false,
                UserAuthenticationProvider = UserAuthenticationProvider.LocalAccountAuthentication,
                Platform = Platform.CloudPortal,
                CreateDtTm = DateTime.UtcNow,
                OrganizationId = null
            };
            return newUser;
        }


        /// <summary>
        /// Builds a resource-group record from the configured default group, saves it, and points
        /// the organization at it inside one transaction.
        /// </summary>
        private void AssignResourceGroupToOrganizationAndSave(User userInfo, Organization organization)
        {
            var defaultResourceGroup = _cloudResourceBuilder.GetDefaultResourceGroup();
            
            if (defaultResourceGroup == null)
            {
                // Thrown before any database work when configuration holds no default resource
                // group.
                throw new SelmerelApiBadRequestException("Resource group not found in configuration");
            }

            var defaultCloudResource = new CloudResource
            {
                Name = defaultResourceGroup.Name,
                ResourceType = Selmerel.Core.Multitenancy.CloudResourceType.ResourceGroup, 
                Data = XmlConverter.ClassObjectToXml(defaultResourceGroup),
                OrganizationId = organization.Id
            };

            var cloudResourcePersister = new CloudResourcePersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

            using var connection = cloudResourcePersister.CreateAndOpenConnection();
            using var transaction = connection.BeginTransaction();
            try
            {
                // Blocking on the save keeps the following steps in order inside the same
                // transaction.
                cloudResourcePersister.SaveAsync(defaultCloudResource, connection, transaction).Wait();

                // Set before the organization row is written, so the update below stores the new
                // group's id.
                organization.DefaultResourceGroupId = defaultCloudResource.Id;

                var orgPersister = new OrganizationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

                orgPersister.Update(organization, connection, transaction);

                transaction.Commit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                transaction.Rollback();
            }
        }

        /// <summary>
        /// Creates the organization's tenant, named after the organization, and records its
        /// database info against the organization's cloud resource.
        /// </summary>
        private async Task<TenantInfo> CreateDefaultTenantForOrganization(User userInfo, Organization organization)
        {
            if (organization == null)
            {
                throw new SelmerelApiBadRequestException(Messages.NoOrganizationFound.Text);
            }

            // The user is reloaded by e-mail so the super-user flag is computed before it goes to
            // SaveTenant.
            var userInfoWithRoles = await GetUserByEmail(userInfo.EmailAddress);

            var tenantInfo = new TenantInfo()
            {
                CreateDtTm = default,
                OrganizationId = organization.Id,
                IsActive = true,
                Name = CapitalizeWords(organization.Name),
                CloudResource = organization.CloudResource
            };

            // The tenant is saved along with its repository; ServerDbInfo is read from tenantInfo
            // after this call.
            _tenantManagementService.SaveTenant(tenantInfo, userInfoWithRoles, createRepo: true);

            var isCurrentlyRunningOnCloud = JaldaLinContext.IsCurrentlyRunningOnCloud;
            _tenantStorageCreationService.SaveToDatabase(tenantInfo.ServerDbInfo, organization.CloudResource);

            return tenantInfo;
        }

        /// <summary>
        /// Both lookups finish before any check, and a taken username is reported before a taken
        /// e-mail.
        /// </summary>
        private async Task ValidateUsernameAndEmail(string username,string email)
        {
            var userByEmail = await _selmerelUserManager.FindByEmailAsync(email);

            if (await _selmerelUserManager.FindByNameAsync(username) != null)
            {
                throw new SelmerelApiBadRequestException(String.Format(Messages.UserNameAlreadyInuseP0.Text, username));
            }

            if (userByEmail != null)
            {
                throw new SelmerelApiBadRequestException(String.Format(Messages.EmailAlreadyInuseP0.Text, email));
            }

        }

        /// <summary>
        /// Any organization already stored under this exact name makes this throw a bad-request
        /// exception.
        /// </summary>
        private void ValidateOrganizationName(string name)
        {

            if (_organizationService.GetOrganizationByName(name) != null)
            {
                throw new SelmerelApiBadRequestException(String.Format(Messages.OrganizationWithNameP0AlreadyExists.Text, name));
            }
        }

        /// <summary>
        /// Returns the authenticated identity's name, or null when there is no current HttpContext
        /// or identity.
        /// </summary>
        private string GetUserName()
        {
            return _contextAccessor.HttpContext?.User?.Identity?.Name;
        }

        /// <summary>
        /// Splits on single spaces and drops empty pieces, so runs of spaces collapse to one. Each
        /// word gets an upper-case first letter and lower-case rest, e.g. "mcDONALD farm" gives
        /// "Mcdonald Farm". An empty string gives "".
        /// </summary>
        internal static string CapitalizeWords(string input)
        {
            return string.Join(" ", input.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(word => char.ToUpper(word[0]) + word.Substring(1).ToLower()));
        }
    }
}
