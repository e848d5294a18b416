/*
 * Holds the settings and results for a workflow step that looks up one submission. The request
 * inputs are the API URL, user name, password and submission id. They are filled either as
 * parameters or by inbound mapping in ApplyInboundMapValues. CreateTaskProcessor passes this same
 * instance to GetSubmissionDetailsProcessor. CreateOutput copies the detail fields, from
 * FileTypeID to UserId, into a new outbound object. Within this class, those detail fields are
 * only read, by CreateOutput.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("GetSubmissionDetails")]
public class WorkFlowItemDataGetSubmissionDetails : WorkflowItemDataBuiltIn, IFlowItemDataGetSubmissionDetails
{
    public WorkFlowItemDataGetSubmissionDetails()
    {
        InboundType = typeof(WorkFlowItemDataGetSubmissionDetailsInbound);
        OutboundType = typeof(WorkFlowItemDataGetSubmissionDetailsOutbound);
    }

    public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues,
        IFlowRuntimeContext? context = null)
    {
        var customActionData = (WorkFlowItemDataGetSubmissionDetailsInbound)mappedValue;
        foreach (var objectPathKey in inboundMappedValues.Keys)
        {
            // This branch matches on the last path node's name, while the branches below match on
            // the whole path string. All matches are substring tests, and the first hit wins
            // because of the continue. A SubmissionId value that is not a boxed int makes the cast
            // yield null, so .Value throws.
            if (objectPathKey.LastNode.Name.Contains(nameof(SubmissionId)))
            {
                var submissionIdString = (inboundMappedValues[objectPathKey] as int?)!.Value.ToString();
                SubmissionId = Convert.ToInt32(submissionIdString);
                continue;
            }

            // A value that is not a string leaves the property null. Keys that match none of the
            // four names are skipped without error.
            if (objectPathKey.ToString().Contains(nameof(ApiUrl)))
            {
                var submissionIdString = inboundMappedValues[objectPathKey] as string;
                ApiUrl = submissionIdString!;
                continue;
            }

            if (objectPathKey.ToString().Contains(nameof(UserName)))
            {
                var submissionIdString = inboundMappedValues[objectPathKey] as string;
                UserName = submissionIdString!;
                continue;
            }

            if (objectPathKey.ToString().Contains(nameof(Password)))
            {
                var submissionIdString = inboundMappedValues[objectPathKey] as string;
                Password = submissionIdString!;
                continue;
            }
        }
    }

    /// <summary>
    /// The monitoring info is not used. The output is a snapshot of this instance's detail fields
    /// taken at the time of the call.
    /// </summary>
    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        return new WorkFlowItemDataGetSubmissionDetailsOutbound(this);
    }

    public override ITaskProcessor? CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new GetSubmissionDetailsProcessor(context, this);
    }

    [Parameterize(52)]
    [Required]
    public string ApiUrl { get; set; } = null!;

    [Parameterize(54)]
    [Required]
    public string UserName { get; set; } = null!;

    [Parameterize(56)]
    [Required]
    public string Password { get; set; } = null!;

    [Parameterize(58)]
    [Required]
    public int? SubmissionId { get; set; }
    public long FileTypeID { get; set; }
    public string? FileName { get; set; }
    public long? MappingId { get; set; }
    public int Status { get; set; }
    public string? StatusDescription { get; set; }
    public DateTime? LastActionDtTm { get; set; }
    public string? FileIdentifier { get; set; }
    public long FileSize { get; set; }
    public string? FileType { get; set; }
    public string? FileTypeSummary { get; set; }
    public string? CreatedByName { get; set; }
    public string? UpdatedByName { get; set; }
    public long OrganizationID { get; set; }
    public string? OrganizationName { get; set; }
    public string? Notes { get; set; }
    public string? Channel { get; set; }
    public string? EmailResponseTo { get; set; }
    public int EdiDialectInd { get; set; }
    public string? UserId { get; set; } 
    public string? DisplayText => ToString();
    /// <summary>
    /// The result is the submission id as text, so DisplayText shows it. When SubmissionId is null,
    /// Convert.ToString returns an empty string.
    /// </summary>
    public override string ToString()
    {
        return Convert.ToString(SubmissionId);
    }
}
