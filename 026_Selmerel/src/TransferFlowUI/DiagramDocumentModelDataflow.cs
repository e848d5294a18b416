/*
 * Diagram model for dataflow documents. It picks the background colour, refreshes the diagram,
 * clones dropped actions, clears unique-file writing on copied nodes, and rebuilds document links
 * as Normal diagram links with port ids.
 */
using Selmerel.BaseControls.IDE.Diagram;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using static Selmerel.TransferControls.Assest;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using System.Windows.Media;
using Diagram = Northwoods.GoXam.Diagram;

namespace Selmerel.TransferFlowUI
{
    class DiagramDocumentModelDataflow : DiagramDocumentFlowModel
    {
        public DiagramDocumentModelDataflow(Northwoods.GoXam.Diagram diagram) : base(diagram)
        {
        }
        public DiagramDocumentModelDataflow(IDiagramViewComponent diagramViewComponent)
            : base(diagramViewComponent)
        {
        }

        public override void SetDiagramColor()
        {
            if (IsViewUnavailable) return;

            if (!FlowColors.USE_NEW_COLORS)
            {
                // Fixed RGB(255, 255, 245) background when the new colour scheme is off.
                DiagramViewComponent.PaperColor = System.Drawing.Color.FromArgb(255, 255, 245).ToBrush();
            }
            else
            {
                // A saved int under "DataflowUserBackground" plus the scheme type is read as ARGB;
                // otherwise the skin's "Dataflow" canvas colour is used.
                var userBackgroundColor = $"DataflowUserBackground" + $"{IdeForm.VisualColorSchemaType}";
                object color = JaldaLinContext.UserContext.RetrieveAndDeserialize(userBackgroundColor, typeof(int));
                if (color != null)
                    DiagramViewComponent.PaperColor = System.Drawing.Color.FromArgb((int)color).ToBrush();
                else
                    DiagramViewComponent.PaperColor = new SolidColorBrush(FlowColors.GetColor(FlowColors.DiagramSkin.Canvas["Dataflow"].BackgroundColor));
            }
            // Reads back the brush set above and casts it to SolidColorBrush, so each branch must
            // have produced one.
            DiagramViewComponent.PaperColor = new CanvasColorHelper().SetColorsToDocument("Dataflow", ((SolidColorBrush)DiagramViewComponent.PaperColor).Color);
        }
        public override void RefreshDiagram(bool needsLayoutRefresh = false)
        {
            if (IsViewUnavailable) return;

            SetDiagramColor();
            RefreshBaseDiagram();
        }
        /// <summary>
        /// Runs the base refresh without the colour step; the API flow model calls this after
        /// setting its own colour.
        /// </summary>
        public void RefreshBaseDiagram()
        {
            base.RefreshDiagram();
        }
        /// <summary>
        /// Copies the template's description onto the action and replaces ItemData with its Clone()
        /// result.
        /// </summary>
        protected virtual void AddTask(FlowDocument flowDocument, IFlowNode node)
        {
            var action = node.Item;
            action.Description = action.ActionTemplate.Description;
            action.ItemData = (IFlowItemData)action.ItemData.Clone();
        }
        protected override void DisableWriteToUniqueFilesWhileCopying(BaseNodeData flowNode, FlowDocumentItemAction action)
        {
            // API nodes are left untouched while copying.
            if (flowNode is ApiNodeData)
            {
                return;
            }

            // Turns off WriteToUniqueFiles on a copied action only when its data supports the flag
            // and has it on.
            if (action.ItemData is IWriteToUniqueFiles writeToUniqueFiles && writeToUniqueFiles.WriteToUniqueFiles)
            {
                writeToUniqueFiles.WriteToUniqueFiles = false;
            }
        }

        protected virtual BaseLinkData CreateLink(FlowDocumentItemLink itemLink)
        {
            // Every dataflow link is created as Normal, whatever the document link's type.
            BaseLinkData flowLink = new FlowLinkFactory().CreateLink(FlowDocumentLinkType.Normal);
            flowLink.Connector = itemLink;
            return flowLink;
        }
        /// <summary>
        /// Ports are set only for ends whose node is found in the diagram. A missing node leaves
        /// that port as CreateLink left it, without an error.
        /// </summary>
        protected override BaseLinkData RecreateLink(IFlowDocumentLink itemLink)
        {
            BaseLinkData flowLink = CreateLink((FlowDocumentItemLink)itemLink);
            flowLink.Orthogonal = OrthogonallinksDefault;
            var link = (FlowDocumentItemLink)itemLink;
            var fromNode = GetNode(link.Start);
            var toNode = GetNode(link.End);

            if (fromNode != null)
            {
                // The outgoing port id depends on both the link and its link type.
                flowLink.FromPort = BaseLinkData.GetOutGoingPortId(link, itemLink.LinkType);
            }

            if (toNode != null)
            {
                flowLink.ToPort = BaseLinkData.GetIncomingPortId(link);
            }

            return flowLink;
        }
    }
}
