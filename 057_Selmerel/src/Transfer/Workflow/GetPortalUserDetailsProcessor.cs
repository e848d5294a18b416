/*
 * Looks up one portal user by id on a remote API and copies the returned profile onto the step's
 * item data. StartTask blocks on GetPortalUserDetails, which gets a bearer token, sends a GET for
 * ItemData.UserId, deserializes the JSON into User and hands it to MapItemData. Non-success
 * replies and exceptions are recorded as ErrorInfo with TerminatedDueToError status instead of
 * thrown, and completion is raised in every case.
 */
using System.Net.Http.Headers;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Workflow;

internal class GetPortalUserDetailsProcessor : TaskProcessorBase
{
    private WorkflowItemDataGetPortalUserDetails ItemData { get; }

    public GetPortalUserDetailsProcessor(WorkflowRuntimeContext context, WorkflowItemDataGetPortalUserDetails data)
        : base(context, data.Name)
    {
        ItemData = data;
        TaskMonitoringInfo = new FileTaskMonitoringInfo
        {
            Name = Name
        };
    }

    protected override void StartTask()
    {
        try
        {
            // Wait blocks until the lookup ends; GetPortalUserDetails records its own failures, so
            // this catch handles only what escapes it.
            GetPortalUserDetails().Wait();
        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new Selmerel.Core.ErrorInfo(ex);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
        finally
        {
            RaiseCompleted();
        }
    }

    private async Task GetPortalUserDetails()
    {
        try
        {
            var token = SubmissionAuthenticationToken.GetToken(ItemData.ApiUrl, ItemData.UserName, ItemData.Password);

            // UserId is appended as a path segment, so ApiUrl must end with a slash.
            var baseUrl = ItemData.ApiUrl + "api/AppUserById/" + ItemData.UserId;

            using var client = new HttpClient();
            // With a blank token the GET goes out without an Authorization header.
            if (!string.IsNullOrWhiteSpace(token.access_token))
            {
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token.access_token);
            }

            var response = await client.GetAsync(baseUrl);
            if (response.IsSuccessStatusCode)
            {
                var user = JsonConvert.DeserializeObject<User>(
                    AsyncHelpers.RunAndResult<string>(response.Content.ReadAsStringAsync));
                // A JSON null body gives a null user; MapItemData then throws into the catch
                // below, ending in TerminatedDueToError.
                MapItemData(user);
            }
            else
            {
                TaskMonitoringInfo.ErrorInfo = new Selmerel.Core.ErrorInfo(response.ReasonPhrase);
                TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
            }
        }
        catch (Exception exp)
        {
            TaskMonitoringInfo.ErrorInfo = new Selmerel.Core.ErrorInfo(exp.Message);
            TaskMonitoringInfo.Status = JobStatus.TerminatedDueToError;
        }
    }

    /// <summary>
    /// Copies only profile, lockout, organization, role and status fields; the Guid, confirmation
    /// flags and password-related members of User are not copied.
    /// </summary>
    private void MapItemData(User user)
    {
        ItemData.RequestedUserName = user.UserName;
        ItemData.FirstName = user.FirstName;
        ItemData.LastName = user.LastName;
        ItemData.Email = user.Email;
        ItemData.PhoneNumber = user.PhoneNumber;
        ItemData.LockoutEndDateUtc = user.LockoutEndDateUtc;
        ItemData.LockoutEnabled = user.LockoutEnabled;
        ItemData.AccessFailedCount = user.AccessFailedCount;
        ItemData.OrganizationID = user.OrganizationID;
        ItemData.RoleID = user.RoleID;
        ItemData.OrganizationName = user.OrganizationName;
        ItemData.DomainName = user.DomainName;
        ItemData.RoleName = user.RoleName;
        ItemData.StatusID = user.StatusID;
        ItemData.StatusDescription = user.StatusDescription;
    }

    /// <summary>
    /// Shape of the JSON user reply; Newtonsoft matches property names case-insensitively by
    /// default.
    /// </summary>
    internal class User
    {
        public string Guid { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public DateTime? LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public long OrganizationID { get; set; }
        public long RoleID { get; set; }
        public string OrganizationName { get; set; }
        public string DomainName { get; set; }
        public string RoleName { get; set; }
        public string StatusID { get; set; }
        public string StatusDescription { get; set; }
        public string PasswordHash { get; set; }
        public string OldPassword { get; set; }
        public string OrgActive { get; set; }
    }
}
