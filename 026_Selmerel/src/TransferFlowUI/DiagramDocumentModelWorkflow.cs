/*
 * Diagram model for workflow documents. It picks the background colour and exposes the document as
 * WorkflowDocumentBase. It creates nodes through WorkflowShapeFactory and turns document links
 * into diagram links. Links from a source action become Execution links. Recreating a link first
 * removes any diagram link with the same Start and End. It throws when either end action is
 * absent.
 */
using Selmerel.BaseControls.IDE.Diagram;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE.WPF;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using System.Linq;
using System.Windows.Media;
using Diagram = Northwoods.GoXam.Diagram;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Represents methods and properties associated with Workflow shapes.
    /// </summary>
    class DiagramDocumentModelWorkFlow : DiagramDocumentFlowModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramDocumentModelWorkFlow"/> class.
        /// </summary>
        /// <param name="diagram">Diagram object belonging to the Workflow</param>
        public DiagramDocumentModelWorkFlow(Northwoods.GoXam.Diagram diagram) : base(diagram)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagramDocumentModelWorkFlow"/> class.
        /// </summary>
        /// <param name="diagramViewComponent">Diagram shape component object belonging to the Workflow</param>
        public DiagramDocumentModelWorkFlow(IDiagramViewComponent diagramViewComponent)
            : base(diagramViewComponent)
        {
        }
        /// <summary>
        /// Same steps as the dataflow model, with workflow-specific colours and keys.
        /// </summary>
        public override void SetDiagramColor()
        {
            if (IsViewUnavailable) return;

            if (!FlowColors.USE_NEW_COLORS)
            {
                // Fixed RGB(245, 255, 255) background when the new colour scheme is off.
                DiagramViewComponent.PaperColor = System.Drawing.Color.FromArgb(245, 255, 255).ToBrush();
            }
            else
            {
                // A saved int under "WorkflowUserBackground" plus the scheme type is read as ARGB;
                // otherwise the skin's "Workflow" canvas colour is used.
                var userBackgroundColor = $"WorkflowUserBackground" + $"{IdeForm.VisualColorSchemaType}";
                object color = JaldaLinContext.UserContext.RetrieveAndDeserialize(userBackgroundColor, typeof(int));
                if (color != null)
                    DiagramViewComponent.PaperColor = System.Drawing.Color.FromArgb((int)color).ToBrush();
                else
                    DiagramViewComponent.PaperColor = new SolidColorBrush(FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["Workflow"].BackgroundColor));
            }
            // The cast needs PaperColor to hold a SolidColorBrush after the branches above.
            DiagramViewComponent.PaperColor = new CanvasColorHelper().SetColorsToDocument("Workflow", ((SolidColorBrush)DiagramViewComponent.PaperColor).Color);
        }

        public override void RefreshDiagram(bool needsLayoutRefresh = false)
        {
            if (IsViewUnavailable) return;

            SetDiagramColor();
            RefreshBaseDiagram();
        }
        /// <summary>
        /// Runs the base refresh without the colour step.
        /// </summary>
        public void RefreshBaseDiagram()
        {
            base.RefreshDiagram();
        }

        /// <summary>
        /// Document to save in or populate the diagram
        /// </summary>
        public new WorkflowDocumentBase FlowDocument
        {
            // Returns null when the stored document is not a WorkflowDocumentBase.
            get { return base.FlowDocument as WorkflowDocumentBase; }
            set { base.FlowDocument = value; }
        }
        /// <summary>
        /// Called when any action is dropped on the flow
        /// </summary>
        /// <param name="flowDocument"></param>
        /// <param name="node">The action that is dropped</param>
        protected virtual void AddTask(FlowDocument flowDocument, IFlowNode node)
        {
            var action = node.Item;
            action.Description = action.ActionTemplate.Description;
            // The action gets the Clone() result of its data in place of the original object.
            action.ItemData = (IFlowItemData)action.ItemData.Clone();
        }
        /// <summary>
        /// Used to create the shape in the diagram
        /// </summary>
        /// <param name="template"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        protected override BaseNodeData CreateNode(IFlowActionTemplate template, string nodeName, bool isShared = false)
        {
            // DefaultView must be a DiagramViewFlowBaseWpf for the factory cast.
            return new WorkflowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(template, nodeName, isShared);
        }
        /// <summary>
        /// Used to create the shape in the diagram
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public override BaseNodeData CreateNode(FlowDocumentItemAction action, bool isShared = false)
        {
            return new WorkflowShapeFactory((DiagramViewFlowBaseWpf)DefaultView).Create(action, isShared);
        }

       
        protected virtual BaseLinkData CreateLink(FlowDocumentItemLink item)
        {
            // Start may carry a port suffix, so only the part before the first '.' is used as the
            // node key. For example, "Read1.Out" looks up "Read1".
            var startAction = SearchNodeByKey(item.Start.Split('.')[0])?.Item;

            if (startAction != null && startAction.IsSource)
            {
                // Links leaving a source action are always Execution links, whatever the document
                // link says. Other links get their type from the factory based on the item.
                return new FlowLinkFactory().CreateLink(FlowDocumentLinkType.Execution);
            }

            return new FlowLinkFactory().CreateLink(item);
        }

        /// <summary>
        /// Keeps only diagram links joining the same two nodes and takes the data of those that are
        /// BaseLinkControl. It returns true if any such data's connector Equals the given link.
        /// </summary>
        protected bool DoesLinkAlreadyExist(FlowDocumentItemLink linkInQuestion, BaseNodeData from, BaseNodeData to)
        {
            return Links.Where(link => IsSameLink(from, to, link))
                    .Select(ExtractLinkData)
                    .Any(flowLink => flowLink?.Connector != null && flowLink.Connector.Equals(linkInQuestion));

            BaseLinkData ExtractLinkData(object link) => (link as BaseLinkControl)?.Data;
        }

        /// <summary>
        /// Each end resolves from a header's DataContext or from a node control's Data. Any other
        /// end type stays null. The comparison is by reference.
        /// </summary>
        private static bool IsSameLink(BaseNodeData from, BaseNodeData to, IFlowLink link)
        {
            BaseNodeData linkFrom = null;
            BaseNodeData linkTo = null;

            if (link.FromNode is BaseNodeHeader linkFormHeader)
            {
                linkFrom = (BaseNodeData)linkFormHeader.DataContext;
            }
            else if (link.FromNode is BaseNodeControl baseNodeFrom)
            {
                linkFrom = baseNodeFrom.Data;
            }

            if (link.ToNode is BaseNodeHeader linkToNodeHeader)
            {
                linkTo = (BaseNodeData)linkToNodeHeader.DataContext;
            }
            else if (link.ToNode is BaseNodeControl baseNodeTo)
            {
                linkTo = baseNodeTo.Data;
            }

            return linkFrom == from && linkTo == to;
        }
        protected override BaseLinkData RecreateLink(IFlowDocumentLink itemLink)
        {
            // CreateLink does not set the connector, so it is attached here.
            BaseLinkData newLink = CreateLink((FlowDocumentItemLink)itemLink);
            var link = (FlowDocumentItemLink)itemLink;
            newLink.Connector = link;
            // Start is trimmed at the first '.', as in CreateLink, while End is used whole as a
            // node key.
            var fromNode = SearchNodeByKey(link.Start.Split('.')[0]);
            var toNode = SearchNodeByKey(link.End);
            // A missing start or end action throws TransferException with the localized message
            // naming that endpoint and the link.
            if (fromNode == null) throw new TransferException(string.Format(Selmerel.Localization.Localizable.Messages.ActionP0DoesNotExistInTheDiagramForLinkP1ToOccur.Text, link.Start, link));
            if (toNode == null) throw new TransferException(string.Format(Selmerel.Localization.Localizable.Messages.ActionP0DoesNotExistInTheDiagramForLinkP1ToOccur.Text, link.End, link));
            
            // Compares full Start and End strings, including any port suffix. The first match is
            // removed, so rebuilding a link does not leave an older copy beside it.
            var existingLink = LinksSource.Cast<BaseLinkData>().FirstOrDefault(l => {
                var connector = l.Connector;
                return connector != null && connector.Start == link.Start && connector.End == link.End;
                });
            if (existingLink != null)
            {
                RemoveLink(existingLink);
            }
            // Port ids come from the document link, not from the nodes found.
            newLink.FromPort = BaseLinkData.GetOutGoingPortId(link, link.LinkType);
            newLink.ToPort = BaseLinkData.GetIncomingPortId(link);
            return newLink;
        }
    }
}
