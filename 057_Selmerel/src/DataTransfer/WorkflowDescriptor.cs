/*
 * Supplies the workflow type label and the actions section for the flow document descriptor base.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using System.Text;

namespace Selmerel.DataTransfer
{
    public class WorkflowDescriptor : FlowDocumentDescriptorBase
    {
        private readonly WorkflowDocumentBase _workflowDocument;

        public WorkflowDescriptor(WorkflowDocumentBase workflowDocument)
            : base(workflowDocument)
        {
            _workflowDocument = workflowDocument;
        }

        public override string GetDocumentType()
        {
            return "Workflow Document";
        }

        protected override void AppendActions(StringBuilder sb)
        {
            sb.Append("Actions: \n\n");
            foreach (FlowDocumentItemAction action in _workflowDocument.Actions)
            {
                sb.AppendLine($"Name: {action.Name}");
                sb.AppendLine($"Template: {action.ActionTemplateName}");
                
                // Unlike the dataflow descriptor, every action's item data is asked to append its
                // descriptor text, so an action with null ItemData would throw here.
                action.ItemData.AppendDescriptor(sb);
            }
        }
    }
}
