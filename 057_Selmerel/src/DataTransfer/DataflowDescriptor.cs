/*
 * Builds the text description of a dataflow document. The base class writes the header line and
 * the maps section, and this subclass supplies the type label and lists each action's name and
 * template.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Text;

namespace Selmerel.DataTransfer
{
    public class DataflowDescriptor : FlowDocumentDescriptorBase
    {
        private readonly DataflowDocument _dataflowDocument;

        public DataflowDescriptor(DataflowDocument dataflowDocument)
            : base(dataflowDocument)
        {
            _dataflowDocument = dataflowDocument;
        }

        public override string GetDocumentType()
        {
            return "Dataflow Document";
        }

        protected override void AppendActions(StringBuilder sb)
        {
            sb.Append("Actions: \n\n");
            foreach (FlowDocumentItemAction action in _dataflowDocument.Actions)
            {
                sb.AppendLine($"Name: {action.Name}");
                sb.AppendLine($"Template: {action.ActionTemplateName}");

                // Only actions whose item data is DataflowItemDataWithDualMeta add their own
                // descriptor text. Other actions contribute just the name and template lines.
                if (action.ItemData is DataflowItemDataWithDualMeta itemData)
                {
                    itemData.AppendDescriptor(sb);
                }
            }
        }
    }
}
