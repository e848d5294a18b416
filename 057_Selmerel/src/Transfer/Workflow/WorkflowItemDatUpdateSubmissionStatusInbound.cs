/*
 * Declares the inbound map shape that ApplyInboundMapValues on the update-submission step reads by
 * element name.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    public class WorkflowItemDatUpdateSubmissionStatusInbound
    {
        public string ApiUrl { set; get; }
        public string UserName { set; get; }
        public string Password { set; get; }
        public int Status { set; get; }
        public string ErrorMessage { set; get; }
        public int SubmissionId { set; get; }
    }
}
