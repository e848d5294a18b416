/*
 * Defines a workflow step holding one local file path that it also adds to the item's FilePaths.
 * An inbound map can supply the path, and every mapped value is written into that single slot.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("UploadFile")]
    public class WorkflowItemDataUploadFile : WorkflowItemDataBuiltIn
    {
        [Parameterize("FilePath"), Required]
        public FilePath LocalPath { get; set; }

        /// <summary>
        /// LocalPath is added even when null, unlike the null filtering in the send-email step.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { LocalPath });

        public override void ApplyInboundMapValues(object mappedValue, ObjectPathDictionary<object> inboundMappedValues, IFlowRuntimeContext context = null)
        {
            var workflowItem = (WorkflowItemDataUploadFileInbound) mappedValue;

            // Every key writes into LocalPath, so with several keys the last one enumerated wins,
            // and a non-string value sets a null path.
            foreach (var path in inboundMappedValues.Keys)
            {
                var value = inboundMappedValues[path] as string;
                SetLoaclPath(value);
            }
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return null;
        }

        /// <summary>
        /// Creates the slot if missing, then sets the path with its UNC form updated.
        /// </summary>
        private void SetLoaclPath(string value)
        {
            LocalPath ??= new FilePath();
            LocalPath.SetPath(value, true);
        }
    }
}
