/*
 * Workflow diagram document. Nodes come from a WorkflowShapeFactory built on DefaultView, so
 * DefaultView must be set before CreateNode runs; DiagramViewWorkflow sets it right after it
 * creates the document. RecreateLink rebuilds a link from stored link data and checks that both
 * end actions exist and that the link is new. It then attaches the link to the source's outgoing
 * port for its link type and to the destination's incoming port. AddTask prepares each action
 * before the base class adds it.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Northwoods.Go;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
    class DiagramDocumentWorkflow : DiagramDocumentFlowBase
    {
        public DiagramDocumentWorkflow()
        {
            // When new colours are on, the paper colour comes from the skin's "Workflow" canvas
            // entry; otherwise it is the fixed RGB(245, 255, 255).
            if (FlowColors.USE_NEW_COLORS)
            {
                PaperColor = FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["Workflow"].BackgroundColor);
            }
            else
                PaperColor = Color.FromArgb(245, 255, 255);
        }

        /// <summary>
        /// Gets and sets the flow document associated with this document
        /// </summary>
        public WorkflowDocumentBase FlowDocument
        {
            // The as cast yields null when the base document is not a WorkflowDocumentBase, so
            // callers can get null here even though a document is set.
            get { return base.FlowDocument as WorkflowDocumentBase; }
            set { base.FlowDocument = value; }
        }

        /// <summary>
        /// Returns the shape object that represents the action and adds it to the diagram.
        /// </summary>
        public override IFlowNode CreateNode(IFlowActionTemplate template, string nodeName, bool isReferenced)
        {
            return new WorkflowShapeFactory(DefaultView).Create(template, nodeName, isReferenced); 
        }

        public override IFlowNode CreateNode(FlowDocumentItemAction action, bool isReferenced)
        {
            return new WorkflowShapeFactory(DefaultView).Create(action, isReferenced); 
        }

        /// <summary>
        /// Recreates a link using link data from the document
        /// </summary>
        /// <param name="itemLink">Link data</param>
        public override IFlowLink RecreateLink(IFlowDocumentLink itemLink)
        {
            

            // itemLink must be a FlowDocumentItemLink, because any other type throws
            // InvalidCastException at this cast. Start and End below are the stored ids of the two
            // actions the link joins.
            ControlFlowLinkBase link = CreateLink((FlowDocumentItemLink)itemLink);
            FlowDocumentItemLink flowLink = (FlowDocumentItemLink)itemLink;
            link.Connector = flowLink;

            IFlowNode sourceNode = GetNode(flowLink.Start);
            IFlowNode destinationNode = GetNode(flowLink.End);

            if (sourceNode == null)
            {
                throw new TransferException(string.Format(Localizable.Messages.ActionP0DoesNotExistInTheDiagramForLinkP1ToOccur.Text, flowLink.Start,
                    flowLink));
            }

            if (destinationNode == null)
            {
                throw new TransferException(string.Format(Localizable.Messages.ActionP0DoesNotExistInTheDiagramForLinkP1ToOccur.Text, flowLink.End,
                    flowLink));
            }

            // If DoesLinkAlreadyExist reports a match, loading stops with a TransferException that
            // names both ends, so no second link is made between them.
            if (DoesLinkAlreadyExist(flowLink, sourceNode, destinationNode))
            {
                throw new TransferException(string.Format(Localizable.Messages.LinkP0P1AlreadyExistsInDiagram.Text, flowLink.Start, flowLink.End ));
            }
            
            // The link's LinkType picks the source port, while the destination takes the one port
            // that GetIncomingPort returns.
            link.FromPort = sourceNode.GetOutGoingPort(flowLink.LinkType);
            link.ToPort = destinationNode.GetIncomingPort();


           
            return link;
        }

        protected virtual ControlFlowLinkBase CreateLink(FlowDocumentItemLink item)
        {
            return new FlowLinkFactory().CreateLink(item) as ControlFlowLinkBase;
        }

        protected override void AddTask(FlowDocument flowDocument, IFlowNode node)
        {
            // node.Item must be a FlowDocumentItemAction. Before base.AddTask runs, Description is
            // overwritten from the action's template and ItemData is replaced with the object its
            // Clone() returns.
            FlowDocumentItemAction action = (FlowDocumentItemAction)node.Item;
            action.Description = action.ActionTemplate.Description;
            action.ItemData = (IFlowItemData)action.ItemData.Clone();
            base.AddTask(flowDocument, node);
        }

    }
}
