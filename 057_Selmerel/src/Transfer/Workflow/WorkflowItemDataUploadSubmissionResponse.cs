/*
 * Holds the settings of an "UploadSubmissionResponse" workflow step: API URL, credentials, file
 * path, acknowledgement flags and submission id. ApplyInboundMapValues copies values mapped from
 * the inbound class onto these settings. CreateTaskProcessor hands this instance to
 * UploadSubmissionResponseProcessor to do the work. WorkflowJobOutboundBase adds a job id to the
 * common outbound status fields.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("UploadSubmissionResponse")]
    public class WorkflowItemDataUploadSubmissionResponse : WorkflowItemDataBuiltIn,
        IFlowItemDataUploadSubmissionResponse
    {
        public WorkflowItemDataUploadSubmissionResponse()
        {
            // InboundType names the inbound class below; its property names are the texts
            // ApplyInboundMapValues searches for in each key.
            InboundType = typeof(WorkflowItemDataUploadSubmissionResponseInbound);
        }

        /// <summary>
        /// Reuses ToString, so a step with SubmissionId 42 and no FilePath shows as "42;".
        /// </summary>
        public string DisplayText => ToString();

        [Parameterize(15), Required]
        public string ApiUrl { get; set; }

        [Parameterize(17), Required]
        public string UserName { get; set; }

        [Parameterize(19), Required]
        public string Password { get; set; }

        [Required] public string FilePath { get; set; }

        [Required] public bool IsTechnicalAcknowledgement { get; set; }
        
        [Required] public bool IsFunctionalAcknowledgement { get; set; }

        [Parameterize(27), Required]
        public int? SubmissionId { get; set; }
        
        public override void ApplyInboundMapValues(
          object mappedValue,
          ObjectPathDictionary<object> inboundMappedValues,
          IFlowRuntimeContext context = null)
        {
            var inbound = (WorkflowItemDataUploadSubmissionResponseInbound)mappedValue;
            // Each key is matched by substring in the order shown, and only the first matching
            // branch runs. SubmissionId and the two flags test just the last node's name, while
            // the string settings test the whole path text, so "ApiUrl" anywhere in the path
            // selects ApiUrl. Keys that match nothing are ignored.
            foreach (ObjectPath key in inboundMappedValues.Keys)
            {
                if (key.LastNode.Name.Contains("SubmissionId"))
                {
                    // The unbox to int? and .Value throw on a null mapped value, and the cast
                    // throws on a boxed type other than int. A value of 42 goes to "42" and back
                    // to 42.
                    string stringForValue1 = ((int?)inboundMappedValues[key]).Value.ToString();
                    SubmissionId = Convert.ToInt32((object)stringForValue1);

                }
                else if (key.ToString().Contains("ApiUrl"))
                {
                    // The as-cast turns a non-string mapped value into null instead of throwing.
                    var stringForValue1 = inboundMappedValues[key] as string;
                    ApiUrl = stringForValue1;
                }
                else if (key.ToString().Contains("UserName"))
                {
                    var stringForValue1 = inboundMappedValues[key] as string;
                    UserName = stringForValue1;
                }
                else if (key.ToString().Contains("Password"))
                {
                    var stringForValue1 = inboundMappedValues[key] as string;
                    Password = stringForValue1;
                }
                else if (key.ToString().Contains("FilePath"))
                {
                    var stringForValue1 = inboundMappedValues[key] as string;
                    FilePath = stringForValue1;
                }
                else if (key.LastNode.Name.Contains("IsTechnicalAcknowledgement"))
                {
                    // Same round trip as SubmissionId: true becomes "True" and then true again. A
                    // null value throws here.
                    var stringForValue2 = ((bool?)inboundMappedValues[key]).Value.ToString();
                    IsTechnicalAcknowledgement = Convert.ToBoolean(stringForValue2);
                }
                else if (key.LastNode.Name.Contains("IsFunctionalAcknowledgement"))
                {
                    var stringForValue2 = ((bool?)inboundMappedValues[key]).Value.ToString();
                    IsFunctionalAcknowledgement = Convert.ToBoolean(stringForValue2);
                }
            }
        }
        
        public override string ToString() => $"{SubmissionId};{FilePath}";
        
        public override ITaskProcessor CreateTaskProcessor(
          WorkflowRuntimeContext context)
        {
            return new UploadSubmissionResponseProcessor(context, this);
        }
    }

    /// <summary>
    /// Shape of the mapped inbound data; unlike the step, its SubmissionId is not nullable.
    /// </summary>
    public class WorkflowItemDataUploadSubmissionResponseInbound
    {
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FilePath { get; set; }
        public int SubmissionId { get; set; }
        
        public bool IsTechnicalAcknowledgement { get; set; }
        
        public bool IsFunctionalAcknowledgement { get; set; }
    }

    public class WorkflowJobOutboundBase : WorkflowOutboundBase
    {
        public WorkflowJobOutboundBase()
        {
        }

        public WorkflowJobOutboundBase(ITaskMonitoringInfo info) : base(info)
        {
            // JobId is filled only when the monitoring info is a JobMonitoringInfoBase; otherwise
            // it stays 0.
            if (info is JobMonitoringInfoBase monitoringInfoBase)
            {
                JobId = monitoringInfoBase.Id;
            }
        }

        public long JobId { get; set; }


        internal override MetaObject CreateOutboundMeta()
        {
            // Appends JobId as an Integer element after the four status elements of the base meta.
            var meta = base.CreateOutboundMeta();

            meta.AddElement(nameof(JobId), DataType.Integer);
            return meta;
        }
    }
}
