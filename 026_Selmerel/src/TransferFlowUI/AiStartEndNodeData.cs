/*
 * Node data for AI start and end items. It reuses AiNodeData's setup, then overrides the category
 * with AiStartEnd and exposes an ImageLabel of START or END. The label is chosen from the
 * item-data type for existing actions, or from the template type for new ones.
 */
using System.ComponentModel;
using Selmerel.Transfer;
using Selmerel.Transfer.Ai;
using Selmerel.Transfer.AiAgent;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Localization;
namespace Selmerel.TransferFlowUI
{
    public class AiStartEndNodeData : AiNodeData
    {
        private string imageLabel;

        public AiStartEndNodeData(FlowDocumentItemAction task, DiagramViewFlowBaseWpf view) : base(task, view)
        {
            Category = "AiStartEnd";
            // Any item data other than AiFlowItemDataStart, null included, gets the END label.
            ImageLabel = task.ItemData is AiFlowItemDataStart ? "START" : "END";
        }
        public AiStartEndNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view) : base(taskTemplate, name, view)
        {
            Category = "AiStartEnd";
            ImageLabel = taskTemplate is AiFlowTemplateStart ? "START" : "END";
        }

        public string ImageLabel
        {
            get => imageLabel;
            set
            {
                // The change notification fires on every assignment, even when the value is
                // unchanged, and carries both the old and new values.
                var oldValue = ImageLabel;
                imageLabel = value;
                RaisePropertyChanged("ImageLabel", oldValue, imageLabel);
            }
        }
    }
}
