/*
 * Describes the mapped input of the submission-details step: API URL, credentials and submission
 * id.
 */
namespace Selmerel.Transfer.Workflow
{
    public class WorkFlowItemDataGetSubmissionDetailsInbound
    {
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int SubmissionId { get; set; }
    }
}
