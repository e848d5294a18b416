/*
 * Workflow diagram view. It creates a DiagramDocumentWorkflow, points the document's DefaultView
 * back at itself, and swaps in workflow linking and dragging tools. Each time the flow document is
 * replaced, it subscribes to the new document's UndoManager and passes undo-stack changes on as
 * its own undo/redo event. Green and red colours, pens and brushes for normal and error flow are
 * static objects shared by every view.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class DiagramViewWorkflow : DiagramViewFlowBase
    {
        public static readonly Color NormalFlowColor = Color.Green;

        public static readonly Color ErrorFlowColor = Color.Red;

        public static readonly Pen NormalPen = new Pen(NormalFlowColor);

        public static readonly Pen ErrorPen = new Pen(ErrorFlowColor);

        public static readonly SolidBrush NormalBrush = new SolidBrush(NormalFlowColor);

        public static readonly SolidBrush ErrorBrush = new SolidBrush(ErrorFlowColor);

        public DiagramViewWorkflow()
        {
            InitializeComponent();

            Document = new DiagramDocumentWorkflow();
            (Document as DiagramDocumentBase).DefaultView = this;

            ReplaceMouseTool(typeof (GoToolLinkingNew), new WorkflowLinkingTool(this));
            ReplaceMouseTool(typeof(GoToolDragging), new FlowDraggingTool(this));

           
            
            WorkflowDocument.FlowDocumentReplaced += DiagramViewDataflow_FlowDocumentReplaced;
        }

        internal DiagramDocumentWorkflow WorkflowDocument
        {
            get { return Document as DiagramDocumentWorkflow; }
        }

        void DiagramViewDataflow_FlowDocumentReplaced(object sender, System.EventArgs e)
        {
            // A subscription is added on every replacement, to the UndoManager of whichever flow
            // document is held at that moment.
            FlowDocument.UndoManager.UndoRedoStackChanged += UndoManager_UndoRedoStackChanged;
        }

        void UndoManager_UndoRedoStackChanged(object sender, System.EventArgs e)
        {
            RaiseUndoRedoUpdatedEvent();
        }

        protected override FlowDocumentItemAction CreateNewAction(IFlowActionTemplate actionTemplate)
        {
            var newAction = base.CreateNewAction(actionTemplate);

            // Only actions from WorkflowAction templates are marked singleton; actions of other
            // template types keep what the base class created.
            if (actionTemplate.TemplateType == FlowActionTemplateType.WorkflowAction)
            {
                newAction.IsSingleton = true;
            }

            return newAction;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // DiagramViewWorkflow
            // 
            BackColor = Color.Gray;
            ResumeLayout(false);
        }
    }
}
