/*
 * Holds the settings for an action that adds or updates one transaction within a submission:
 * endpoint and credentials, the submission and transaction identifiers, the interchange, group and
 * set control numbers, the set id and the content. ApplyInboundMapValues copies mapped values onto
 * these properties by checking which property name appears in each mapped path's text. ToString
 * builds the display text from the control numbers. CreateTaskProcessor passes this instance to
 * the processor that does the work at run time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("AddUpdateSubmissionTransaction")]
    public class WorkflowItemDataAddUpdateSubmissionTransaction : WorkflowItemDataBuiltIn, IFlowItemDataAddUpdateSubmissionTransaction, IWorkflowTaskWithInboundMap
    {
        /// <summary>
        /// Same text as ToString, so it changes whenever the control numbers or TransactionSetId
        /// change.
        /// </summary>
        public string DisplayText
        {
            get => this.ToString();
        }

        [Parameterize]
        [Required]
        public string ApiUrl { get; set; }

        [Parameterize]
        [Required]
        public string UserName { get; set; }

        [Parameterize]
        [Required]
        public string Password { get; set; }

        [Parameterize]
        [Required]
        public int? SubmissionId { get; set; }
        public long TransactionId { get; set; }

        [Required]
        public long InterchangeControlNumber { get; set; }

        [Required]
        public long FunctionGroupControlNumber { get; set; }

        [Required]
        public long TransactionSetControlNumber { get; set; }

        [Required]
        public string TransactionSetId { get; set; }

        [Required]
        public string Content { get; set; }

        public WorkflowItemDataAddUpdateSubmissionTransaction()
        {
            // The inbound class declared below is registered as this action's inbound type, and
            // its property names are the names the mapping loop looks for.
            InboundType = typeof(WorkflowItemDataAddUpdateSubmissionTransactionInbound);
        }

        /// <summary>
        /// The mappedValue argument is cast but not read further, because every value comes from
        /// the dictionary. Branches are tested in order and the first one whose name appears
        /// anywhere in the path text wins, so a path containing two property names only sets the
        /// earlier one. Paths matching no name are ignored.
        /// </summary>
        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
        {
            var data = (WorkflowItemDataAddUpdateSubmissionTransactionInbound)mappedValue;

            foreach (var mappedPath in inboundMappedValues.Keys)
            {
                if (mappedPath.ToString().Contains("SubmissionId"))
                {
                    // A null entry, or one that is not a boxed int, makes .Value throw
                    // InvalidOperationException and stops the loop, leaving later paths unapplied.
                    var mappingValue = (inboundMappedValues[mappedPath] as int?).Value.ToString();
                    SubmissionId = Convert.ToInt32(mappingValue);
                }

                else if (mappedPath.ToString().Contains("ApiUrl"))
                {
                    // The as cast yields null for a non-string value, so the property is cleared
                    // rather than left unchanged. The same holds for UserName, Password,
                    // TransactionSetId and Content.
                    var mappingValue = inboundMappedValues[mappedPath] as string;
                    ApiUrl = mappingValue;
                }

                else if (mappedPath.ToString().Contains("UserName"))
                {
                    var mappingValue = inboundMappedValues[mappedPath] as string;
                    UserName = mappingValue;
                }

                else if (mappedPath.ToString().Contains("Password"))
                {
                    var mappingValue = inboundMappedValues[mappedPath] as string;
                    Password = mappingValue;
                }

                else if (mappedPath.ToString().Contains("TransactionId"))
                {
                    // As with SubmissionId, the value must be a boxed long, or .Value throws on
                    // null or another type. The same applies to the three control numbers below.
                    var mappingValue = (inboundMappedValues[mappedPath] as long?).Value.ToString();
                    TransactionId = Convert.ToInt64(mappingValue);
                }

                else if (mappedPath.ToString().Contains("InterchangeControlNumber"))
                {
                    var mappingValue = (inboundMappedValues[mappedPath] as long?).Value.ToString();
                    InterchangeControlNumber = Convert.ToInt64(mappingValue);
                }

                else if (mappedPath.ToString().Contains("FunctionGroupControlNumber"))
                {
                    var mappingValue = (inboundMappedValues[mappedPath] as long?).Value.ToString();
                    FunctionGroupControlNumber = Convert.ToInt64(mappingValue);
                }

                else if (mappedPath.ToString().Contains("TransactionSetControlNumber"))
                {
                    var mappingValue = (inboundMappedValues[mappedPath] as long?).Value.ToString();
                    TransactionSetControlNumber = Convert.ToInt64(mappingValue);
                }

                else if (mappedPath.ToString().Contains("TransactionSetId"))
                {
                    var mappingValue = inboundMappedValues[mappedPath] as string;
                    TransactionSetId = mappingValue;
                }

                else if (mappedPath.ToString().Contains("Content"))
                {
                    var mappingValue = inboundMappedValues[mappedPath] as string;
                    Content = mappingValue;
                }
            }
        }

        public override string ToString()
        {
            // For example, control numbers 12, 34 and 56 with set id X1 give "12;34;56;X1". A null
            // TransactionSetId leaves the text ending in ";".
            var displayText = $"{InterchangeControlNumber};{FunctionGroupControlNumber};{TransactionSetControlNumber};{TransactionSetId}";
            return displayText;
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new AddUpdateSubmissionTransactionProcessor(context, this);
        }
    }

    /// <summary>
    /// Inbound shape whose property names match the substrings tested in ApplyInboundMapValues.
    /// Here SubmissionId is a plain int, while the action property is nullable.
    /// </summary>
    public class WorkflowItemDataAddUpdateSubmissionTransactionInbound
    {
        public string ApiUrl{ get; set; }
        public string UserName { get; set; }
        public string Password  { get; set; }
        public int SubmissionId { get; set; }
        public long TransactionId { get; set; }
        public long InterchangeControlNumber { get; set; }
        public long FunctionGroupControlNumber { get; set; }
        public long TransactionSetControlNumber { get; set; }
        public string TransactionSetId { get; set; }
        public string Content { get; set; }

    }
}
