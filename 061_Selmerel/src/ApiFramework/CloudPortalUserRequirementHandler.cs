/*
 * Authorization handler that finds the caller's user record from identity claims and checks it
 * against the requirement's allowed roles. Every failure goes through RaiseError. RaiseError may
 * attach the Authorization header and raise a logging event, and then it throws. So the handler
 * either succeeds the requirement or ends with an unauthorized or forbidden exception.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Localization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Selmerel.ApiFramework
{
    public class CloudPortalUserRequirementHandler : AuthorizationHandler<CloudPortalUserRequirement>
    {
        public CloudPortalUserRequirementHandler(
            IHttpContextAccessor contextAccessor,
            AUserManager userManager,
            AppConfig appConfig)
        {
            _contextAccessor = contextAccessor;
            _userManager = userManager;
            _appConfig = appConfig;
        }

        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, CloudPortalUserRequirement requirement)
        {
            if (context.User.Identity?.IsAuthenticated != true)
            {
                // RaiseError always throws, so unauthenticated callers stop here; no token is
                // passed, so none is attached.
                RaiseError(new SelmerelApiUnauthorizedException(Localizable.Messages.PleaseLoginToPerformThisAction.Text));
            }

            // The header value is used only as diagnostic data for RaiseError; with no HTTP
            // context it becomes an empty string.
            var authToken = _contextAccessor?.HttpContext?.Request?.Headers["Authorization"] ?? "";

            var nameClaim = context.User.TryGetNameClaimFirst();
            // Cloud deployments prefer an email-type claim and fall back to the name claim; other
            // deployments use the name-first lookup, which itself falls back to email claims.
            var email = (JaldaLinContext.IsCloudDeployment ? context.User.TryGetEmailClaimFirst() ?? nameClaim : nameClaim)?.Value;

            // We don't want to log the email within the exception since email is found for authenticated users anyways
            if (string.IsNullOrWhiteSpace(email))
            {
                RaiseError(new SelmerelApiUnauthorizedException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text), authToken);
            }

            Core.User user;

            // The null-forgiving operator holds because a blank value already threw above; a value
            // passing IsValidEmail is looked up by email, any other value by user name.
            if (email!.IsValidEmail())
            {
                user = await _userManager.FindByEmailAsync(email);
            }
            else
            {
                user = await _userManager.FindByNameAsync(email);
            }

            // User must exist and not be locked out, otherwise a 403 response will be returned, indicating that the user is locked out
            if (user is null || user.IsLockedOut)
            {
                RaiseError(new SelmerelApiForbiddenException(Localizable.Messages.YouAreLockedOutOfYourAccountPleaseContactTheAdministrator.Text), authToken);
            }

            var userRoles = user.GetRoles();
            var allowedRoles = requirement.AllowedRoles;

            // The "CloudPortalAllUsers" marker admits any found, unlocked user whatever their
            // roles; this check is case-sensitive, unlike the role match below.
            if (allowedRoles.Contains("CloudPortalAllUsers"))
            {
                context.Succeed(requirement);
            }
            else if (allowedRoles.Any(policy => userRoles.Contains(policy, StringComparer.OrdinalIgnoreCase)))
            {
                context.Succeed(requirement);
            }
            else
            {
                RaiseError(new SelmerelApiForbiddenException(Localizable.Messages.YouAreNotAuthorizedToPerformThisAction.Text), authToken);
            }
        }

        private void RaiseError(ApiExceptionBase error, string token = "")
        {
            // The token is attached only when one was passed and the config reports QA or debug.
            if (!string.IsNullOrWhiteSpace(token) && _appConfig.IsQaOrDebug)
            {
                error.AdditionalData = "Token: " + token;
            }

            if (_appConfig.EnableAuthLogs)
            {
                var log = new HandledExceptionEvent(error, this);
                JaldaLinContext.EventManager.RaiseEvent(log);
            }

            throw error;
        }

        private IHttpContextAccessor _contextAccessor;
        private AUserManager _userManager;
        private AppConfig _appConfig;
    }
}
