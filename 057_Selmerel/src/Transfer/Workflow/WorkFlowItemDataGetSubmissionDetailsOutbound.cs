/*
 * Carries the results of a submission lookup out of the workflow step. It copies the detail fields
 * of WorkFlowItemDataGetSubmissionDetails, and none of its request inputs.
 */
using System;

namespace Selmerel.Transfer.Workflow;

    public class WorkFlowItemDataGetSubmissionDetailsOutbound : WorkflowOutboundBase
    {
        /// <summary>
        /// Leaves every property at its type default.
        /// </summary>
        public WorkFlowItemDataGetSubmissionDetailsOutbound()
        {
        }

        /// <summary>
        /// Copies the detail values one by one. ApiUrl, UserName, Password and SubmissionId are not
        /// carried over, so the output does not hold the credentials used for the request.
        /// </summary>
        public WorkFlowItemDataGetSubmissionDetailsOutbound(
            WorkFlowItemDataGetSubmissionDetails details)
        {
            Channel = details.Channel;
            CreatedByName = details.CreatedByName;
            EdiDialectInd = details.EdiDialectInd;
            FileIdentifier = details.FileIdentifier;
            FileName = details.FileName;
            FileSize =  details.FileSize;
            FileType = details.FileType;
            FileTypeID = details.FileTypeID;
            FileTypeSummary  = details.FileTypeSummary;
            LastActionDtTm = details.LastActionDtTm;
            MappingId = details.MappingId;
            Notes = details.Notes;
            OrganizationID = details.OrganizationID;
            OrganizationName = details.OrganizationName;
            // The source's Status value is exposed here under the name SubmissionStatus.
            SubmissionStatus = details.Status;
            StatusDescription = details.StatusDescription;
            UpdatedByName = details.UpdatedByName;
            UserId = details.UserId;
            EmailResponseTo = details.EmailResponseTo;
        }

        /// <summary>
        /// Each property mirrors the field of the same name on the source, except SubmissionStatus.
        /// </summary>
        public long FileTypeID { get; set; }
        public string? FileName { get; set; }
        public long? MappingId { get; set; }
        public int SubmissionStatus { get; set; }
        public  string? StatusDescription { get; set; }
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
        
}
