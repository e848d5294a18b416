/*
 * Manages organization invitations from issue to acceptance. SendInvitation validates the request
 * and refuses users who already hold the roles or belong to another organization. It then creates,
 * refreshes or recreates the stored invitation and emails a portal link that carries its token.
 * AcceptInvitation looks the token up, checks expiry and status, creates or updates the user with
 * the invited roles, places the user in the organization's tenant and marks the invitation
 * accepted. Invitations live in the tenant database from JaldaLinContext and are reached through a
 * new InvitationPersister and a connection opened for each operation.
 */
using System.Data;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Multitenancy;
using Selmerel.Localization;
using Microsoft.AspNetCore.Identity;
using MultitenantLandlordService.Persisters;

namespace MultitenantLandlordService.Services;
public class InvitationService : IInvitationService
{
    private readonly AUserManager _selmerelUserManager;
    private readonly OrganizationService _organizationService;
    private readonly ITenantManagementService _tenantManagementService;
    private readonly IUserManagementService _userManagementService;
    private readonly IEmailService _emailService;
    private readonly AppConfig _appConfig;

    public InvitationService(
        AUserManager selmerelUserManager,
        OrganizationService organizationService,
        IEmailService emailService,
        AppConfig appConfig, ITenantManagementService tenantManagementService, IUserManagementService userManagementService)
    {
        _selmerelUserManager = selmerelUserManager;
        _organizationService = organizationService;
        _emailService = emailService;
        _appConfig = appConfig;
        _tenantManagementService = tenantManagementService;
        _userManagementService = userManagementService;
    }

    /// <summary>
    /// The checks that can throw run before anything is written. The email goes out only after the
    /// token is stored, so a failed send still leaves the stored invitation in place.
    /// </summary>
    public async Task<string> SendInvitation(InviteUserRequest request)
    {
        ValidateRequestData(request);
        await HandleExistingUserCases(request);

        var token = CreateOrUpdateInvitation(request);

        await SendInvitationEmail(request, token);
        return token;
    }

    /// <summary>
    /// Resending issues a fresh token and a new three-day expiry, resets the status to Active and
    /// keeps the roles. The link in any earlier email then no longer matches.
    /// </summary>
    public async Task ResendInvitationEmail(Guid token)
    {
        var invitation = GetInvitationByToken(token);
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        using IDbConnection connection = databaseInfo.CreateAndOpenConnection();
        var updateRequest = new InviteUserRequest { Roles = invitation.Roles };
        UpdateInvitation(invitation, updateRequest, connection);
        // The private overload reads invitation.Token, which UpdateInvitation has already
        // replaced, so the email carries the new token.
        await ResendInvitationEmail(invitation);
    }

    public async Task AcceptInvitation(Guid token)
    {
        ValidateToken(token);
        var invitation = GetInvitationByToken(token);
        ValidateInvitationForAcceptance(invitation);

        // The user is changed before the status is written. If this step fails, the invitation
        // stays Active and acceptance can be tried again.
        await AddUserToOrganization(invitation);

        UpdateInvitationStatusToAccepted(invitation);
    }

    /// <summary>
    /// Any status is written as given. The current status is not checked first.
    /// </summary>
    public Task UpdateInvitationStatus(Guid token, InvitationRequestStatus status)
    {
        ValidateToken(token);
        Invitation invitation = GetInvitationByToken(token);
        invitation.Status = status;
        UpdateInvitation(invitation);
        return Task.CompletedTask;
    }

    public Task DeleteInvitation(string email)
    {
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var invitationPersister = new InvitationPersister(databaseInfo);
        using var connection = databaseInfo.CreateAndOpenConnection();
        // Deletes by email alone; no organization is passed to the persister.
        invitationPersister.DeleteInvitationByEmail(email, connection);
        return Task.CompletedTask;
    }

    public Task DeleteInvitation(Guid token)
    {
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var invitationPersister = new InvitationPersister(databaseInfo);
        using var connection = databaseInfo.CreateAndOpenConnection();
        invitationPersister.DeleteInvitationByToken(token, connection);
        return Task.CompletedTask;
    }

    public IEnumerable<Invitation> GetAllInvitationOfOrganization(string organizationId)
    {
        var filter = new InvitationFilter
        {
            OrganizationId = organizationId
        };

        return GetInvitation(filter);
    }

    private async Task SendInvitationEmail(InviteUserRequest request, string token)
    {
        var invitationLink = $"{_appConfig.CloudPortalUrl}?token={token}";

        // An organization that is not found yields an empty name rather than an error.
        var organizationName = _organizationService.GetOrganizationById(request.OrganizationId)?.Name ?? "";
        await _emailService.SendInvitationEmailAsync(request.Email, organizationName, invitationLink);
    }

    private async Task ResendInvitationEmail(Invitation invitation)
    {
        var invitationLink = $"{_appConfig.CloudPortalUrl}?token={invitation.Token}";

        var organizationName = _organizationService.GetOrganizationById(invitation.OrganizationId)?.Name ?? "";
        await _emailService.SendInvitationEmailAsync(invitation.Email, organizationName, invitationLink);
    }

    private void ValidateToken(Guid token)
    {
        if (token == Guid.Empty)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.TheUrlBrokenOrExpired.Text);
        }
    }

    /// <summary>
    /// The lookup compares the token's string form. Zero matches throws a bad-request error, so
    /// callers never receive null.
    /// </summary>
    public Invitation GetInvitationByToken(Guid token)
    {
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var invitationPersister = new InvitationPersister(databaseInfo);
        using var connection = databaseInfo.CreateAndOpenConnection();
        var invitation = invitationPersister.Query(new InvitationFilter { Token = token.ToString() }, connection).FirstOrDefault();
        if (invitation == null)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.TheInvitationIsNotFound.Text);
        }

        return invitation;
    }

    public void DeleteOrganizationInvitation(Guid organizationId)
    {
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var invitationPersister = new InvitationPersister(databaseInfo);
        using var connection = databaseInfo.CreateAndOpenConnection();
        invitationPersister.DeleteOrganizationInvitation(organizationId, connection);
    }

    private void ValidateInvitationForAcceptance(Invitation invitation)
    {
        // An invitation with no expiry never expires here.
        if (invitation.ExpiresAt.HasValue)
        {
            if (DateTime.UtcNow > invitation.ExpiresAt.Value)
            {
                // The Expired status is saved before the throw so that later reads see it. For
                // example, an invitation created at 09:00 UTC is refused after 09:00 UTC three
                // days later.
                invitation.Status = InvitationRequestStatus.Expired;
                UpdateInvitation(invitation);
                throw new SelmerelApiBadRequestException(Localizable.Messages.TheInvitationIsExpired.Text);
            }
        }

        // This runs after the expiry check, so invitations that are Accepted, Rejected, Cancelled
        // or already Expired are refused.
        if (invitation.Status != InvitationRequestStatus.Active)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.TheInvitationIsNotValid.Text);
        }
    }

    private async Task AddUserToOrganization(Invitation invitation)
    {
        // The email is upper-cased for the lookup, matching the form CreateNewUser stores in
        // NormalizedEmailAddress.
        var user = await _selmerelUserManager.FindByEmailAsync(invitation.Email.ToUpper());

        if (user != null)
        {
            // Throws when the user belongs to a different organization. A user in no organization,
            // or in this one, passes.
            ValidateUserOrganization(user, invitation.OrganizationId);
            // A member of the organization keeps the roles it has and gains the invited ones; anyone
            // else holds only the invited roles.
            user.XmlData = AddRolesToXml(user.OrganizationId == invitation.OrganizationId ? user.XmlData : string.Empty, invitation.Roles);
            user.OrganizationId = invitation.OrganizationId;

            await _selmerelUserManager.UpdateAsync(user);
            // This runs after UpdateAsync, so the tenant lookup uses the newly assigned
            // OrganizationId.
            AddUserToDefaultTenant(user);
        }
        else
        {
            User newUser = CreateNewUser(invitation);
            await _selmerelUserManager.CreateAsync(newUser);
            AddUserToDefaultTenant(newUser);
        }
    }

    // Helper method for validating user organization
    private void ValidateUserOrganization(User user, Guid organizationId)
    {
        // A null OrganizationId prints as an empty string, so null, Guid.Empty and the invited
        // organization all pass. Only a different real organization throws.
        if (!string.IsNullOrWhiteSpace(user.OrganizationId.ToString()) &&
            user.OrganizationId != Guid.Empty &&
            user.OrganizationId != organizationId)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.YouAreAPartOfAnOrganization.Text);
        }
    }

    // Helper method for creating a new user
    private User CreateNewUser(Invitation invitation)
    {
        // Name and NormalizedEmailAddress are upper-cased, while UserName and EmailAddress keep
        // the invitation's casing. The user starts with the email marked confirmed.
        return new User
        {
            UserName = invitation.Email,
            Name = invitation.Email.ToUpper(),
            EmailAddress = invitation.Email,
            NormalizedEmailAddress = invitation.Email.ToUpper(),
            EmailConfirmed = true,
            UserAuthenticationProvider = UserAuthenticationProvider.Host,
            Platform = Platform.Host,
            CreateDtTm = DateTime.UtcNow,
            OrganizationId = invitation.OrganizationId,
            XmlData = UserProcessingUtility.CreateRoleInXml(invitation.Roles)
        };
    }

    private void UpdateInvitationStatusToAccepted(Invitation invitation)
    {
        invitation.Status = InvitationRequestStatus.Accepted;
        UpdateInvitation(invitation);
    }

    /// <summary>
    /// Opens its own connection, unlike the three-argument overload, which uses the caller's
    /// connection.
    /// </summary>
    private void UpdateInvitation(Invitation invitation)
    {
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var invitationPersister = new InvitationPersister(databaseInfo);
        using var connection = databaseInfo.CreateAndOpenConnection();
        invitationPersister.UpdateInvitation(invitation, connection);
    }

    private string AddRolesToXml(string xmlRoles, string[] newRoles)
    {
        // Empty or blank XML builds a fresh role list from the new roles alone.
        if (string.IsNullOrWhiteSpace(xmlRoles))
        {
            return UserProcessingUtility.CreateRoleInXml(newRoles);
        }

        // Existing roles are read back as a string array. A new role is appended in upper case
        // only when the list does not already contain it as given. For example, [ADMIN] plus
        // [ADMIN, viewer] gives [ADMIN, VIEWER].
        var existingRoles = XmlConverter.XmlToClassObject<string[]>(xmlRoles).ToList();

        foreach (var role in newRoles)
        {
            if (!existingRoles.Contains(role))
            {
                existingRoles.Add(role.ToUpper());
            }
        }

        return XmlConverter.ClassObjectToXml(existingRoles);
    }

    /// <summary>
    /// Validates the request data to ensure emails, roles, and organization ID are valid.
    /// </summary>
    /// <param name="request">The request object containing user and organization details.</param>
    /// <exception cref="SelmerelApiBadRequestException">Thrown if validation fails.</exception>
    private void ValidateRequestData(InviteUserRequest request)
    {
        // The checks run in order. A blank email or null or empty roles fail first, then an empty
        // organization ID, then an ID that resolves to no organization.
        if (string.IsNullOrWhiteSpace(request.Email) || request.Roles == null || !request.Roles.Any())
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.EmailAndRolesRequired.Text);
        }

        if (request.OrganizationId == Guid.Empty)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.OrganizationIdMustValid.Text);
        }

        if (_organizationService.GetOrganizationById(request.OrganizationId) == null)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.NoOrganizationFound.Text);
        }
    }

    /// <summary>
    /// Handles cases where the user already exists:
    /// - Validates organization membership.
    /// - Ensures no duplicate roles are assigned.
    /// </summary>
    /// <param name="request">The request object containing user and organization details.</param>
    /// <exception cref="SelmerelApiBadRequestException">Thrown if validation fails.</exception>
    private async Task HandleExistingUserCases(InviteUserRequest request)
    {
        // The email is trimmed and upper-cased before the user lookup, the same form
        // AddUserToOrganization looks up after upper-casing.
        var email = request.Email.Trim().ToUpper();

        var existingUser = await _selmerelUserManager.FindByEmailAsync(email);
        if (existingUser != null)
        {
            var existingUserRoles = existingUser.GetRoles();
            if (existingUser.OrganizationId == request.OrganizationId)
            {
                // Roles compare case-insensitively. If the user holds ADMIN, a request for [admin]
                // throws the all-held error, [admin, viewer] throws the partial-overlap error, and
                // [viewer] passes.
                var normalizedExistingUserRoles = existingUserRoles.Select(role => role.ToUpper()).ToHashSet();
                if (request.Roles.All(role => normalizedExistingUserRoles.Contains(role.ToUpper())))
                {
                    throw new SelmerelApiBadRequestException(Localizable.Messages.TheUserHasTheseRoles.Text);
                }

                if (request.Roles.Any(role => normalizedExistingUserRoles.Contains(role.ToUpper())))
                {
                    throw new SelmerelApiBadRequestException(Localizable.Messages.ThisUserAlreadyOneOrMoreRequestedRoles.Text);
                }
            }

            // A user with no organization, or with this one, may be invited. Only membership in
            // another organization throws.
            if (!string.IsNullOrWhiteSpace(existingUser.OrganizationId.ToString()) 
                && existingUser.OrganizationId != Guid.Empty
                && existingUser.OrganizationId != request.OrganizationId)
            {
                throw new SelmerelApiBadRequestException(string.Format(Localizable.Messages.ThisUserIsAPartOfAnOrganization.Text, request.Email));
            }
        }
    }

    /// <summary>
    /// Creates a new invitation or updates an existing one, handling all scenarios:
    /// - Resends a new token if an invitation already exists and is in a valid state.
    /// - Recreates an invitation if the existing one has been rejected or deleted.
    /// </summary>
    /// <param name="request">The request object containing user and organization details.</param>
    /// <returns>New token.</returns>
    private string CreateOrUpdateInvitation(InviteUserRequest request)
    {
        // The lookup uses the trimmed upper-case email, while CreateNewInvitation stores the email
        // as it was sent.
        var email = request.Email.Trim().ToUpper();
        var filter = new InvitationFilter { Email = email, OrganizationId = request.OrganizationId.ToString() };
        var existingInvitation = GetInvitation(filter).FirstOrDefault();
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        // One connection serves whichever update, delete or save follows.
        using var connection = databaseInfo.CreateAndOpenConnection();

        return existingInvitation != null
            ? HandleExistingInvitation(existingInvitation, request, connection)
            : CreateNewInvitation(request, connection);
    }

    private string RecreateInvitation(Invitation existingInvitation, InviteUserRequest request, IDbConnection connection)
    {
        var invitationPersister = new InvitationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

        // The old row is removed by email before a fresh invitation with a new token is saved on
        // the same connection.
        invitationPersister.DeleteInvitationByEmail(existingInvitation.Email, connection);

        return CreateNewInvitation(request, connection);
    }

    private string UpdateInvitation(Invitation existingInvitation, InviteUserRequest request, IDbConnection connection)
    {
        var invitationPersister = new InvitationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
        // A new token replaces the old one, so earlier links no longer find this invitation.
        // Expiry is three days from now: 09:00 UTC now gives 09:00 UTC three days on.
        existingInvitation.Token = Guid.NewGuid();
        existingInvitation.CreatedAt = DateTime.UtcNow;
        existingInvitation.ExpiresAt = DateTime.UtcNow.AddDays(3);
        existingInvitation.Status = InvitationRequestStatus.Active;
        existingInvitation.Roles = request.Roles;
        invitationPersister.UpdateInvitation(existingInvitation, connection);
        return existingInvitation.Token.ToString();
    }

    private string CreateNewInvitation(InviteUserRequest request, IDbConnection connection)
    {
        var invitationPersister = new InvitationPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

        // Email is stored as sent, without trimming or upper-casing.
        var invitation = new Invitation
        {
            Email = request.Email,
            Token = Guid.NewGuid(),
            CreatedAt = DateTime.UtcNow,
            ExpiresAt = DateTime.UtcNow.AddDays(3),
            Status = InvitationRequestStatus.Active,
            Roles = request.Roles,
            OrganizationId = request.OrganizationId
        };

        invitationPersister.Save(invitation, connection);
        return invitation.Token.ToString();
    }

    /// <summary>
    /// Retrieves invitations based on the provided filter criteria.
    /// </summary>
    /// <param name="filter">
    /// The filter used to specify the criteria for retrieving invitations.
    /// </param>
    /// <returns>
    /// The invitations that match the specified filter criteria.
    /// </returns>
    private IEnumerable<Invitation> GetInvitation(IPersistableFilter filter)
    {
        var databaseInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
        var invitationPersister = new InvitationPersister(databaseInfo);
        using var connection = databaseInfo.CreateAndOpenConnection();
        return invitationPersister.Query(filter, connection);
    }

    /// <summary>
    /// Handles the existing invitation based on its status and modifies or regenerates it if necessary.
    /// </summary>
    private string HandleExistingInvitation(Invitation existingInvitation, InviteUserRequest request, IDbConnection connection)
    {
        if (existingInvitation.Status == InvitationRequestStatus.Accepted)
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.TheInvitationHasAlreadyAccepted.Text);
        }

        // Rejected or Cancelled invitations are replaced rather than edited.
        if (existingInvitation.Status == InvitationRequestStatus.Rejected || existingInvitation.Status == InvitationRequestStatus.Cancelled)
        {
            return RecreateInvitation(existingInvitation, request, connection);
        }

        // Role lists compare ignoring order but not case. Active or Expired invitations with the
        // same roles are refused; with different roles they are updated in place with a new token
        // and expiry.
        if (existingInvitation.Roles.OrderBy(x => x).SequenceEqual(request.Roles.OrderBy(x => x)))
        {
            throw new SelmerelApiBadRequestException(Localizable.Messages.TheUserAlreadyInvited.Text);
        }

        return UpdateInvitation(existingInvitation, request, connection);
    }

    /// <summary>
    /// Adds new user to the default tenant.
    /// </summary>
    private void AddUserToDefaultTenant(User userInfo)
    {
        // A user with no organization is looked up under Guid.Empty.
        TenantInfo tenant = _tenantManagementService.GetTenantByOrganizationId(userInfo.OrganizationId ?? Guid.Empty);
        // The user is passed as a one-element collection.
        _userManagementService.AddTenantUser([userInfo], tenant);
    }
}
