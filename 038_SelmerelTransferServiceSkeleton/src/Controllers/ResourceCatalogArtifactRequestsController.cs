/*
 * Exposes HTTP endpoints under api/AccessManagement for requesting access to catalog artifacts,
 * and for listing, approving, denying, cancelling and expiring those requests. Each call is handed
 * to a ResourceCatalogArtifactRequestsManager built over the tenant's Server. The caller's id and
 * name are read from the current HTTP context and written onto request bodies before the manager
 * sees them. Adding a request that is not a cancel looks up the owner and the requester through
 * UserRolesManager and starts an email to the owner. Approve and deny then walk the affected ids
 * to build response messages.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferServiceSkeleton.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;

namespace Selmerel.TransferServiceSkeleton.Controllers
{
    /// <summary>
    /// Provides API endpoints for managing Resource Catalog Artifact Requests (RCARequests), including retrieving, approving, denying, and cancelling requests.
    /// </summary>
    [Authorize(Policy = "SelmerelUserRequirement")]
    [Authorize(Policy = "BasicAuthRequirement")]
    [Route("api/AccessManagement")]
    [ApiController]
    public class ResourceCatalogArtifactRequestsController : ApiControllerBaseWithTenant
    {
        private ResourceCatalogArtifactRequestsManager _RCARequestsManager;
        private readonly IHttpContextAccessor _ContextAccessor;
        private readonly IEmailSender _EmailSender;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceCatalogArtifactRequestsController"/> class.
        /// </summary>
        public ResourceCatalogArtifactRequestsController(
            IHttpContextAccessor contextAccessor,
            IEmailSender emailSender,
            IProvidesHost tenantService,
            Selmerel.TransferServiceSkeleton.Services.ServiceProvider serviceProvider) : base(
            tenantService,
            serviceProvider)
        {
            // Built once per controller instance from the Server supplied by the base class, so
            // every endpoint of one request shares this manager.
            _RCARequestsManager = new ResourceCatalogArtifactRequestsManager(Server);
            _ContextAccessor = contextAccessor;
            _EmailSender = emailSender;
        }

        /// <summary>
        /// Retrieves logs for a specific artifact request.
        /// </summary>
        [HttpGet("logs")]
        public async Task<IActionResult> GetRequestLogs([FromQuery] long artifactId, [FromQuery] long requestInitiatorId)
        {
            // Task.Run moves the synchronous Server call onto the thread pool. The artifact and
            // initiator ids come straight from the query string without further checks here.
            return await Task.Run(() => Server.GetRequestLogs(artifactId, requestInitiatorId));
        }

        /// <summary>
        /// Retrieves all artifact requests for the current user.
        /// </summary>
        [HttpGet("getallrequests")]
        public async Task<IActionResult> GetAllRequestsForCurrentUser()
        {
            // Passes both the claim-derived id and the identity name, while the received and sent
            // variants below each take only one of them.
            return await Task.Run(() => _RCARequestsManager.GetAllRequestsForCurrentUser(GetCurrentUserId(), GetCurrentUserName()));
        }

        /// <summary>
        /// Retrieves all artifact requests received by the current user.
        /// </summary>
        [HttpGet("getallreceivedrequests")]
        public async Task<IActionResult> GetAllReceivedRequestsForCurrentUser()
        {
            return await Task.Run(() =>
                _RCARequestsManager.GetAllReceivedRequestsForCurrentUser(GetCurrentUserName())
            );
        }

        /// <summary>
        /// Retrieves all artifact requests sent by the current user.
        /// </summary>
        [HttpGet("getallsendrequests")]
        public async Task<IActionResult> GetAllSendRequestsForCurrentUser()
        {
            return await Task.Run(() =>
                _RCARequestsManager.GetAllSendRequestsForCurrentUser(GetCurrentUserId())
            );
        }

        /// <summary>
        /// Adds a new artifact access request or updates an existing one.
        /// </summary>
        [HttpPost("addnewrequest")]
        public async Task<IActionResult> AddOrUpdateRequestForCurrentUser(RCARequestsAddNewRequest body)
        {
            // The server's local clock overwrites any date the client sent, and the same value is
            // then shown in the notification email.
            body.RequestDate = DateTime.Now;
            IActionResult result = _RCARequestsManager.ManageRequestsForCurrentUser(GetCurrentUserId(), body);
            // Cancels return as soon as the manager has run, so no owner lookup or email happens
            // for them.
            if (body.Action == RCARequestsActions.CANCEL)
            {
                return result;
            }

            var manager = new UserRolesManager(Server);
            // The owner is found by the user name carried in the body, but the requester is found
            // by the caller's identity name.
            var userInfo = manager.GetUserInfoByUserName(body.ArtifactOwnerName);
            var requestingUserInfo = manager.GetUserInfoByUserName(GetCurrentUserName());

            // Construct URLs
            string baseUrl = GetDataGovernanceUrl();
            // With ArtifactId 42 this yields the governance base URL followed by /overview/42.
            string overviewUrl = $"{baseUrl}/overview/{body.ArtifactId}";
            string allRequestsUrl = baseUrl + "/allrequests";

            var body1 = Messages.EmailBodyForDataAccessRequest.Text;
            // Fills the localized template's placeholders in order: {0} requester name, {1}
            // requester email, {2} request date, {3} overview URL, {4} artifact name, {5} purpose,
            // {6} all-requests URL.
            var formattedBody = string.Format(body1, requestingUserInfo.UserName, requestingUserInfo.EmailAddress, body.RequestDate, overviewUrl, body.ArtifactName, body.Purpose, allRequestsUrl);
            var body2 = Messages.EmailSubjectForDataAccessRequest.Text;
            // The email is started after the manager has returned its result, so the response the
            // client receives does not depend on delivery.
            SendEmail(userInfo.EmailAddress, body2, formattedBody);
            return result;
        }


        /// <summary>
        /// Approves one or more pending artifact requests.
        /// </summary>
        [HttpPost("approverequests")]
        public async Task<IActionResult> ApproveRequests(RCARequestsUpdateBody approveBody)
        {
            // Caller identity is taken from the HTTP context and replaces whatever the body
            // carried, before the manager applies the new status.
            approveBody.CurrentUserId = GetCurrentUserId();
            approveBody.CurrentUserName = GetCurrentUserName();
            IActionResult response =
                await Task.Run(() => _RCARequestsManager.UpdateRCARequestsBasedOnRequestStatus(approveBody, RCARequestsStatus.APPROVED)
            );

            // Runs only after the status update has completed, so each row it reads by id already
            // reflects the update.
            ProcessEmailWithStatus(approveBody, RCARequestsStatus.APPROVED);

            return response;
        }

        /// <summary>
        /// Denies one or more pending artifact requests.
        /// </summary>
        [HttpPost("denyrequests")]
        public async Task<IActionResult> DenyRequests(RCARequestsUpdateBody denyRequestBody)
        {
            denyRequestBody.CurrentUserId = GetCurrentUserId();
            denyRequestBody.CurrentUserName = GetCurrentUserName();
            IActionResult response =
                await Task.Run(() => _RCARequestsManager.UpdateRCARequestsBasedOnRequestStatus(denyRequestBody, RCARequestsStatus.DENIED)
            );

            // Uses the same IdsToApprove list as approval; the status argument is what selects the
            // Denied wording.
            ProcessEmailWithStatus(denyRequestBody, RCARequestsStatus.DENIED);
            return response;
        }

        /// <summary>
        /// Cancels one or more pending artifact requests.
        /// </summary>
        [HttpPost("cancelrequests")]
        public async Task<IActionResult> CancelRequests(RCARequestsUpdateBody cancelRequestBody)
        {
            cancelRequestBody.CurrentUserId = GetCurrentUserId();
            cancelRequestBody.CurrentUserName = GetCurrentUserName();
            // Unlike approve and deny, cancelling builds no email messages.
            return await Task.Run(() =>
                _RCARequestsManager.UpdateRCARequestsBasedOnRequestStatus(cancelRequestBody, RCARequestsStatus.CANCELREQUEST)
            );
        }

        /// <summary>
        /// Returns the status and purpose of the current user's request for the artifact named in
        /// the body.
        /// </summary>
        [HttpPost("getstatus")]
        public async Task<IActionResult> GetArtifactIdByRequest(RCARequestsGetStatusFromIdBody body)
        {
            return await Task.Run(() =>
                _RCARequestsManager.ExtractStatusAndPurposeFromArtifactId(GetCurrentUserId(), GetCurrentUserName(), body.RequestedArtifactId)
            );
        }

        /// <summary>
        /// Updates the status of a request to expired based on its expiration date.
        /// </summary>
        [HttpPost("expire")]
        public async Task<IActionResult> UpdateStatusToExpiration(UpdateExpirationDate requestBody)
        {
            return await Task.Run(() =>
                _RCARequestsManager.UpdateStatusToExpiration(requestBody, GetCurrentUserName())
            );
        }


        private void ProcessEmailWithStatus(RCARequestsUpdateBody body, RCARequestsStatus status)
        {
            // For each id, this loads the stored request row and then its initiator through a
            // fresh UserRolesManager.
            foreach (var id in body.IdsToApprove)
            {
                var manager = new UserRolesManager(Server);
                var row = _RCARequestsManager.GetRequestById(id);
                var userInfo = manager.GetUserInfoById(row.RequestInitiatorId);

                // Construct URLs
                string baseUrl = GetDataGovernanceUrl();
                string overviewUrl = $"{baseUrl}/overview/{row.RequestedArtifactId}";
                string allRequestsUrl = baseUrl + "/allrequests";

                // DateTime.MinValue marks a request with no expiry, so the message shows N/A for
                // it.
                string formattedExpiration = row.ExpirationDate != DateTime.MinValue ? row.ExpirationDate.ToString() : "N/A";

                // Any status other than APPROVED is worded as Denied.
                var statusContent = status == RCARequestsStatus.APPROVED ? "Approved" : "Denied";
                var subject = Messages.EmailSubjectForDataAccessRequest.Text;
                var body2 = Messages.EmailBodyForDataAccessResponse.Text;
                var formattedBody = string.Format(body2, overviewUrl, row.RequestedArtifactName, statusContent, formattedExpiration);
            }
        }

        private void SendEmail(string email, string subject, string body)
        {
            // The returned task is not awaited, so the caller continues before the message is
            // sent.
            Task.Run(() => _EmailSender.SendEmailAsync(email, subject, body));
        }

        private string GetCurrentUserName()
        {
            // Returns an empty string when there is no HTTP context or identity, rather than null.
            return _ContextAccessor.HttpContext?.User.Identity?.Name ?? string.Empty;
        }

        private long GetCurrentUserId()
        {
            // Takes the eighth claim of the principal and parses its value as a long. With no HTTP
            // context the argument is null, and Convert.ToInt64 turns that into 0.
            return Convert.ToInt64(_ContextAccessor.HttpContext?.User.Claims.ToList()[7].Value);
        }

        /// <summary>
        /// Both the request and the response emails build their links from this base.
        /// </summary>
        private string GetDataGovernanceUrl()
        {
            return "http://localhost:3004";
        }
    }
}
