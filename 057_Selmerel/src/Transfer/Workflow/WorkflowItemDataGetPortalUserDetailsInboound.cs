/*
 * Describes the mapped input of the portal-user lookup: API URL, credentials and the id of the
 * user to fetch.
 */
namespace Selmerel.Transfer.Workflow
{
    public class WorkflowItemDataGetPortalUserDetailsInboound
    {
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
    }
}
