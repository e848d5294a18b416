/*
 * Node data for annotation items. It sets the AnnotationNode category, and Init marks the control
 * height as user-set and copies the item's comment into Comment. Comment raises a change
 * notification only when its value changes.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.TransferControls;
using System;

namespace Selmerel.TransferFlowUI
{
    public class AnnotationNodeData : DataflowNodeData
    {
        private String _Comment;
        public AnnotationNodeData(IFlowActionTemplate taskTemplate, string name, DiagramViewFlowBaseWpf view, bool workflowMaps = false)
            : base(taskTemplate, name, view, workflowMaps)
        {
            Category = "AnnotationNode";
        }

        public AnnotationNodeData(FlowDocumentItemAction action, DiagramViewFlowBaseWpf view, bool workflowMaps = false)
        : base(action, view, workflowMaps)
        {
            Category = "AnnotationNode";
        }

        public override void Init()
        {
            base.Init();
            // Flags the node's height as user-set during Init.
            IsUserSetControlHeight = true;
            Comment = Item.ItemData.Comment;
        }

        public String Comment
        {
            get => this._Comment;
            set
            {
                // String != compares contents, so assigning an equal comment raises no
                // notification.
                if (this._Comment != value)
                {
                    var oldValue = this._Comment;
                    this._Comment = value;
                    RaisePropertyChanged("Comment", oldValue, value);
                }
            }
        }

    }
}
