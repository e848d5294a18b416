/*
 * Defines a workflow step carrying an API address, credentials, a submission id, a status and an
 * error message. UpdateSubmissionProcessor receives the step when it runs. Its fields can be
 * filled from an inbound map, where each key is matched by a substring of the last dot-separated
 * segment of its path.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("UpdateSubmission")]
    public class WorkflowItemDataUpdateSubmission : WorkflowItemDataBuiltIn, IFlowItemDataUpdateSubmission, IWorkflowTaskWithInboundMap
    {
        public WorkflowItemDataUpdateSubmission()
        {
            InboundType = typeof(WorkflowItemDatUpdateSubmissionStatusInbound);
        }

        public string DisplayText => ToString();
        
        [Parameterize, Required]
        public string ApiUrl { get; set; }

        [Parameterize, Required]
        public string UserName { get; set; }

        [Parameterize, Required]
        public string Password { get; set; }

        [Required]
        public int Status { get; set; }

        public string ErrorMessage { get; set; }
        
        /// <summary>
        /// Nullable so an unset id can be told apart from 0; ToString prints an unset id as an
        /// empty segment.
        /// </summary>
        [Parameterize, Required]
        public int? SubmissionId { get; set; }

        /// <summary>
        /// Keys whose last segment matches none of the names are ignored without error. Branches
        /// are tested in order and the first substring match wins, so a segment such as
        /// "SubmissionIdStatus" sets SubmissionId only.
        /// </summary>
        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
        {
            var workflowItem = (WorkflowItemDatUpdateSubmissionStatusInbound) mappedValue;

            foreach (var path in inboundMappedValues.Keys)
            {
                // For a path "Inbound.Status" the split gives ["Inbound","Status"], and the last
                // segment "Status" is matched.
                var paths = path.ToString().Split('.');
                string metadataElement = paths[paths.Length - 1];
                
                if (metadataElement.Contains("SubmissionId"))
                {
                    // A value that is not a boxed int, including null, makes .Value throw
                    // InvalidOperationException; the string round trip then turns it back into the
                    // same int.
                    var value = (inboundMappedValues[path] as int?).Value.ToString();
                    SubmissionId = Convert.ToInt32(value);
                }
                else if (metadataElement.Contains("ApiUrl"))
                {
                    var value = (inboundMappedValues[path] as string);
                    ApiUrl = value;
                }
                else if (metadataElement.Contains("UserName"))
                {
                    var value = (inboundMappedValues[path] as string);
                    UserName = value;
                }
                else if (metadataElement.Contains("Password"))
                {
                    var value = (inboundMappedValues[path] as string);
                    Password = value;
                }
                else if (metadataElement.Contains("Status"))
                {
                    var value = (inboundMappedValues[path] as int?).Value.ToString();
                    Status = Convert.ToInt32(value);
                }
                else if (metadataElement.Contains("ErrorMessage"))
                {
                    var value = (inboundMappedValues[path] as string);
                    ErrorMessage = value;
                }
            }
        }

        /// <summary>
        /// Joins id, status and error message with semicolons, and DisplayText returns the same
        /// text.
        /// </summary>
        public override string ToString()
        {
            return $"{SubmissionId};{Status};{ErrorMessage}";
        }


        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new UpdateSubmissionProcessor(context, this);
        }
    }
}
